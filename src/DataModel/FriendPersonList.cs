namespace DataModel
{
	/// <summary>
	/// 殿堂入り自分の順位取得レスポンス
	/// </summary>
	public enum HonorMyRanksResponseStatus
	{
		/// <summary>
		/// The single member is OK = 0; no other value is named here.
		/// </summary>
		OK	// 成功
	}

	/// <summary>
	/// 殿堂入り自分の順位取得ステータス
	/// </summary>
	public enum HonorMyRanksStatus
	{
		OK	// 成功
	}
}
