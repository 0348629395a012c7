using Sisters;


namespace DataModel
{
	/// <summary>
	/// キャンペーンレベルの状態
	/// </summary>
	public enum CampaignLevelStatus
	{
		/// <summary>
		/// ロックされている(前のレベルを未クリア)
		/// </summary>
		LOCKED,
		/// <summary>
		/// 未クリア
		/// </summary>
		NOT_CLEARED,
		/// <summary>
		/// クリア済み
		/// </summary>
		CLEARED
	}
}
