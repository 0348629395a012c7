namespace DataModel
{
	/// <summary>
	/// ユーザに表示する仮想通貨種別。
	/// </summary>
	public enum DisplayableVirtualMoneyCategory
	{
		/// <summary>
		/// Unknown is 0, so an unset category never shows as Gem.
		/// </summary>
		Unknown = 0,
		Gem,
		Goblet,
	}
}
