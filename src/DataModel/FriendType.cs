namespace DataModel
{
	/// <summary>
	/// 友達リストの種類
	/// </summary>
	public enum FriendType
	{
		/// <summary>
		/// 友達リスト（申請中以外）
		/// </summary>
		FRIEND,
		/// <summary>
		/// リクエストしてる相手リスト
		/// </summary>
		REQUESTED,
		/// <summary>
		/// リクエストされた相手リスト
		/// </summary>
		APPROVAL,
		/// <summary>
		/// 自分以外
		/// </summary>
		OTHER,
		/// <summary>
		/// 自分
		/// </summary>
		ME,
	}
}
