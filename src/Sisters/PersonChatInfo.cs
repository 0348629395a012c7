/*
 * Wraps an optional friend battle invitation, turning a nested dictionary into a
 * FriendBattleInvitation on read and back into its dictionary on Serialize.
 */
namespace Sisters
{
	[System.Serializable]
	public class PersonChatInfo : IDLiteBase
	{
		public FriendBattleInvitation friend_battle_invitation;
		public PersonChatInfo(FriendBattleInvitation friend_battle_invitation)
		{
			this.friend_battle_invitation = friend_battle_invitation;
		}
		public PersonChatInfo(System.Collections.Generic.Dictionary<string, object> dict)
		{
			// A null item yields a null invitation, and Serialize writes null back, so an absent
			// invitation stays absent across a round trip.
			this.friend_battle_invitation = ((IDLiteBase.GetItem(dict, "friend_battle_invitation") == null) ? null : new FriendBattleInvitation((System.Collections.Generic.Dictionary<string, object>)IDLiteBase.GetItem(dict, "friend_battle_invitation")));
		}
		public override string ToString()
		{
			// A null invitation concatenates as empty text, giving
			// "PersonChatInfo(friend_battle_invitation=)".
			return "PersonChatInfo(friend_battle_invitation=" + this.friend_battle_invitation + ")";
		}
		public override System.Collections.Generic.Dictionary<string, object> Serialize()
		{
			return new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"friend_battle_invitation",
					(this.friend_battle_invitation == null) ? null : this.friend_battle_invitation.Serialize()
				}
			};
		}
	}
}
