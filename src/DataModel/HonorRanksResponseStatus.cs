namespace DataModel
{
	/// <summary>
	/// 殿堂入りランキングの通信ステータス
	/// </summary>
	public enum HonorRanksResponseStatus
	{
		/// <summary>
		/// OK is 0 and is the only member.
		/// </summary>
		OK
	}
}
