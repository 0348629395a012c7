using Sisters;

namespace DataModel
{
	#region リスト並び替えパラメータ

	/// <summary>
	/// 敵の陣地を調査で表示されている建物をソートするパラメータ
	/// </summary>
	public enum BattleBuildingSortType
	{
		/// <summary>
		/// HP
		/// </summary>
		Hp,
		/// <summary>
		/// 攻撃力
		/// </summary>
		Attack,
		/// <summary>
		/// 防御力
		/// </summary>
		Defence,
		/// <summary>
		/// 遠距離からの防御力
		/// </summary>
		RangeDefence,
		/// <summary>
		/// 防衛能力を持つ場合の最大攻撃到達距離
		/// </summary>
		MaxAttackRange,
		/// <summary>
		/// 防衛能力を持つ場合の攻撃間隔
		/// </summary>
		AttackSpeed,
		/// <summary>
		/// 資源施設の場合の生産周期
		/// </summary>
		PeriodProduceSec,
		/// <summary>
		/// サーバ側から指定されるソート順
		/// </summary>
		Sort
	}

	/// <summary>
	/// ソートオーダー
	/// </summary>
	public enum BattleBuildingOrderType
	{
		/// <summary>
		/// 昇順
		/// </summary>
		SortAsc,
		/// <summary>
		/// 降順
		/// </summary>
		SortDesc,
	}
	#endregion
}
