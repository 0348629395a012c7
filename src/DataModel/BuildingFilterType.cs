namespace DataModel
{
	/// <summary>
	/// 建設地タップ時の表示フィルタ種別
	/// </summary>
	public enum BuildingFilterType
	{
		/// <summary>
		/// 全て
		/// </summary>
		All,
		/// <summary>
		/// 建設可能なもの
		/// </summary>
		BuildableAll,
		/// <summary>
		/// 資源
		/// </summary>
		Resources,
		/// <summary>
		/// 兵士
		/// </summary>
		Soldier,
		/// <summary>
		/// 装飾
		/// </summary>
		Decoration,
		/// <summary>
		/// その他
		/// </summary>
		Other
	};
}
