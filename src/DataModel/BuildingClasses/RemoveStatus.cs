namespace DataModel.BuildingClasses
{
	/// <summary>
	/// 撤去ステータス
	/// 　撤去できない理由
	/// 　　・　AVAILABLE 撤去可能
	/// 　　・　RESOURCE_OVERFLOW 資源過剰
	/// 　　・　SOLDIER_OVERFLOW 兵士過剰
	/// 　　・　SOLDIER_TRAINING 兵士を訓練中
	/// 　　・　NOT_AVAILABLE 撤去不可能
	/// 　　・　IMPOSSIBLE 撤去不可能
	/// 　　・　LAST_ONE 最大撤去数に到達しています
	/// 　　・　RESOURCE_DESTROY_CHECK 資源を消費して撤去しようとしています
	/// </summary>
	public enum RemoveStatus{
		/// <summary>
		/// Order matters if these values are stored or compared as numbers.
		/// </summary>
		AVAILABLE,
		RESOURCE_OVERFLOW,
		SOLDIER_OVERFLOW,
		SOLDIER_TRAINING,
		NOT_AVAILABLE,
		IMPOSSIBLE,
		LAST_ONE,
		RESOURCE_DESTROY_CHECK,
	}
}
