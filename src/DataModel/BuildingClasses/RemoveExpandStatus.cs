namespace DataModel.BuildingClasses
{
	/// <summary>
	/// 拡張資源撤去ステータス
	/// 　撤去できない理由
	/// 　　・　AVAILABLE 撤去可能
	/// 　　・　NOT_ENOUGH_MONEY お金が足りない
	/// 　　・　NOT_ENOUGH_RESOURCE 資源が足りない
	/// 　　・　IMPOSSIBLE 撤去不可能
	/// </summary>
	public enum RemoveExpandStatus{
		/// <summary>
		/// The reasons clearing an expansion may be refused.
		/// </summary>
		AVAILABLE,
		NOT_ENOUGH_MONEY,
		NOT_ENOUGH_RESOURCE,
		IMPOSSIBLE,
	}
}
