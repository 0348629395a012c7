namespace DataModel
{
	/// <summary>
	/// 収穫状態
	/// </summary>
	public enum HarvestStatus
	{
		/// <summary>
		/// 収穫可能(非表示)
		/// </summary>
		AVAILABLE_HIDDEN,

		/// <summary>
		/// 収穫可能(表示中)
		/// </summary>
		AVAILABLE_SHOWN,

		/// <summary>
		/// 資源ボーナス
		/// </summary>
		RESOURCE_BONUS,

		/// <summary>
		/// ストレージが満杯
		/// </summary>
		STORAGE_FULL,

		/// <summary>
		/// 収穫不可
		/// </summary>
		NOT_AVAILABLE,

		/// <summary>
		/// 収穫不能
		/// </summary>
		IMPOSSIBLE
	}
}
