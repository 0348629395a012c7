namespace DataModel.BuildingClasses{

	/// <summary>
	/// レベル昇進ステータス
	/// 　レベル昇進ステータスが昇進できない理由
	/// 　　・　AVAILABLE 可能
	/// 　　・　RESOURCE_OVERFLOW 資源過剰
	/// 　　・　NOT_AVAILABLE 昇進不可能
	/// 　　・　MAX_LEVEL 最大レベル
	/// 　　・　RESOURCE_NOT_ENOUGH 資源不足
	/// 　　・　LOCKED 	LockConditionMasterにデータがありロックされている
	/// </summary>
	public enum RaiseLevelStatus{
		/// <summary>
		/// The reasons a level-up may be refused.
		/// </summary>
		AVAILABLE,
		RESOURCE_OVERFLOW,
		NOT_AVAILABLE,
		MAX_LEVEL,
		RESOURCE_NOT_ENOUGH,
		LOCKED,
	}
}
