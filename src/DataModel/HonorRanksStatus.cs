namespace DataModel
{
	/// <summary>
	/// 殿堂入りランキング取得ステータス
	/// </summary>
	public enum HonorRanksStatus
	{
		/// <summary>
		/// The only member is OK, value 0, which is also the default of this enum.
		/// </summary>
		OK	// 成功
	}
}
