namespace DataModel
{
	/// <summary>
	/// 外装変更の可否判定ステータス
	/// </summary>
	public enum ExteriorChangeStatus
	{
		/// <summary>
		/// 変更可
		/// </summary>
		Available,
		/// <summary>
		/// 資源不足にて変更不可
		/// </summary>
		ResourceNotEnough,
		/// <summary>
		/// 系統が不適切なため変更不可
		/// </summary>
		NotAvailableBuilding,
		/// <summary>
		/// レベルが足りず変更不可
		/// </summary>
		LevelNotEnough,
	}
}
