namespace DataModel
{
	/// <summary>
	/// 兵士一括製造機能関連のエラー
	/// </summary>
	public enum BatchTrainingError
	{
		/// <summary>
		/// エラー無し
		/// </summary>
		NoError,
		/// <summary>
		/// 兵士数の保有限界に達している
		/// </summary>
		ReachHoldingLimit,
		/// <summary>
		/// 実行可能な兵士生産建物なし
		/// </summary>
		NoAvailableBuilding,
		/// <summary>
		/// リソースの保有限界に到達している
		/// </summary>
		ResourceLimitNotEnough,
		/// <summary>
		/// 資源不足の為、生産総数に上限がかかっている
		/// </summary>
		TrainingLimitBuildCapacity,
		/// <summary>
		/// 生産対象の兵士数に達していないが、建物の数不足により上限がかかっている
		/// </summary>
		TrainingLimitBuildNumber
	}
}
