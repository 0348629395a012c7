using Sisters;


namespace DataModel
{
	/// <summary>
	/// キャンペーンカテゴリの状態
	/// </summary>
	public enum CampaignCategoryStatus
	{
		/// <summary>
		/// ロックされている(前のレベルのキャンペーンをクリアしていない)
		/// </summary>
		LOCKED,
		/// <summary>
		/// かがやき中
		/// </summary>
		BLINKING,
		/// <summary>
		/// 解放済み
		/// </summary>
		UNLOCKED,
		/// <summary>
		/// 全レベルクリア済み
		/// </summary>
		COMPLETED
	}
}
