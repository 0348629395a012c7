namespace DataModel
{
	/// <summary>
	/// What the battle start has to do about missing soldiers (IBattleService.ChargeSoldierStatus)
	/// </summary>
	public enum BattleAutoChargeLogicType
	{
		/// <summary>
		/// The deck is full: the battle can start
		/// </summary>
		BattleStart,
		/// <summary>
		/// Soldiers are missing and can be charged automatically
		/// </summary>
		AutoChargeRequired,
		/// <summary>
		/// Too few gems to charge the missing soldiers
		/// </summary>
		BuyGem,
		/// <summary>
		/// The missing soldiers do not fit into the soldier pool
		/// </summary>
		LimitSoldierPool,
		/// <summary>
		/// The training buildings cannot hold the missing soldiers
		/// </summary>
		LimitBuildCapacity
	}
}
