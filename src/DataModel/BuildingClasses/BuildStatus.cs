namespace DataModel.BuildingClasses{

	/// <summary>
	/// 建設ステータス
	/// 　建設できない理由
	/// 　　・　AVAILABLE 建設可能
	/// 　　・　NOT_VACANT 空き地がない
	/// 　　・　RESOURCE_NOT_ENOUGH 資源が足りない
	/// 　　・　MAX_SAME_TIME_BUILD_NUM 建設上限
	/// 　　・　CIVILIZATION_DISCREPANCY 文明が一致しない
	/// 　　・　INSUFFICIENT_LEVEL レベル不足
	/// 　　・　INSUFFICIENT_AGE 年齢不足
	/// </summary>
	public enum BuildStatus {
		AVAILABLE,
		NOT_VACANT,
		RESOURCE_NOT_ENOUGH,
		MAX_SAME_TIME_BUILD_NUM,
		CIVILIZATION_DISCREPANCY,
		INSUFFICIENT_LEVEL,
		INSUFFICIENT_AGE,
		/// <summary>
		/// MAX_NUMBER_BUILT means the building count cap is reached; the summary above leaves it
		/// out.
		/// </summary>
		MAX_NUMBER_BUILT
	}
}
