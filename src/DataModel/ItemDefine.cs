namespace DataModel
{
	/// <summary>
	/// ブーストアイテム利用ステータス
	/// </summary>
	public enum BoostItemUseStatus : int
	{
		/// <summary>
		/// OK is 0 in both status enums, and nonzero values are failures.
		/// </summary>
		OK					= 0,
		WEAPON_TECHNOLOGY_NOT_UNLOCK		= 1,

	}

	/// <summary>
	/// アイテム購入ステータス
	/// </summary>
	public enum BuyItemStatus : int
	{
		/// <summary>
		/// 成功
		/// </summary>
		OK					= 0,
		/// <summary>
		/// お金が足りない
		/// </summary>
		MONEY_NOT_ENOUGH			= 1,

	}
}
