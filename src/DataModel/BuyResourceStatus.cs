namespace DataModel
{
	/// <summary>
	/// 資源購入可能状態
	/// </summary>
	public enum BuyResourceStatus
	{
		/// <summary>
		/// 購入可能
		/// </summary>
		AVAILABLE,

		/// <summary>
		/// 購入不能
		/// </summary>
		NOT_AVAILABLE,

		/// <summary>
		/// 容量が不足しているため購入できない
		/// </summary>
		CAPACITY_OVER,

		/// <summary>
		/// 資金が不足しているため購入できない
		/// </summary>
		INOUGH_MONEY
	}
}
