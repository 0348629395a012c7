namespace Chat
{
	/// <summary>
	/// This is the only member and its value is 0, so the default value is FriendBattleInvitation.
	/// </summary>
	public enum ChatActivityType
	{
		/// <summary>
		/// 一騎打ちの挑戦状
		/// </summary>
		FriendBattleInvitation
	}
}
