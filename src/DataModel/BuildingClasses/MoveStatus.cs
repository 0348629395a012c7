namespace DataModel.BuildingClasses{

	/// <summary>
	/// 移動ステータス
	/// 　移動できない理由
	/// 　　・　AVAILABLE 移動可能
	/// 　　・　NOT_VACANT 空き地がない
	/// </summary>
	public enum MoveStatus {
		/// <summary>
		/// Only the lack of free ground blocks a move.
		/// </summary>
		AVAILABLE,
		NOT_VACANT
	}
}
