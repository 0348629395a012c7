namespace DataModel.BuildingClasses{

	/// <summary>
	/// 空き地開放ステータス
	/// 　空き地開放ステータスが開放できない理由
	/// 　　・　AVAILABLE 可能
	/// 　　・　UNAVAILABLE 不可能
	/// 　　・　NOT_LOCKED 既に開放済み
	/// 　　・　NO_ITEM 開放キーが足りない
	/// </summary>
	public enum UnlockGroundStatus {
		/// <summary>
		/// The reasons unlocking ground may be refused.
		/// </summary>
		AVAILABLE,
		UNAVAILABLE,
		NOT_LOCKED,
		NO_ITEM,
	}
}
