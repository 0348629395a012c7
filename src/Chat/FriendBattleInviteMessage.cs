using DataModelImplements;
using Sisters;

namespace Chat
{
	/// <summary>
	/// An alliance member's open friend battle invitation, read from that member's chat user info.
	/// SentAt is the time of the invitation, which also names it to the server.
	/// </summary>
	public class FriendBattleInviteMessage : ChatMessage
	{
		private readonly int heroMId;

		public FriendBattleInviteMessage(string channelId, string userId, string userName, FriendBattleInvitation invitation)
			: base("invite_" + userId + "_" + invitation.time, channelId, userId, userName, invitation.msg, invitation.time)
		{
			PlayerLevel = invitation.plv;
			CivilizationMId = (int)invitation.cid;
			CivilizationLevel = invitation.clv;
			Age = invitation.age;
			RoomName = invitation.room;
			heroMId = invitation.hid;
		}

		public int PlayerLevel { get; private set; }

		public int CivilizationMId { get; private set; }

		public int CivilizationLevel { get; private set; }

		public int Age { get; private set; }

		/// <summary>
		/// The room the inviting player waits in.
		/// </summary>
		public string RoomName { get; private set; }

		/// <summary>
		/// Sprite of the commander the invitation was sent with.
		/// </summary>
		public string HeroThumbnailGraphic
		{
			get { return G.unitMRepos.GetHeroMaster(heroMId).SpriteName; }
		}

		public override bool MatchesActivityType(ChatActivityType activityType)
		{
			return activityType == ChatActivityType.FriendBattleInvitation;
		}
	}
}
