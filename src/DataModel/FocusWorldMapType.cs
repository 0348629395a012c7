namespace DataModel
{
	/// <summary>
	/// 世界地図のフォーカス種別
	/// </summary>
	public enum FocusWorldMapType
	{
		/// <summary>
		/// 最新のキャンペーン
		/// </summary>
		NewestCampaign = 0,
		/// <summary>
		/// 最後にクリアしたキャンペーン
		/// </summary>
		ClearedCampaign,
		/// <summary>
		/// 非同期対戦
		/// </summary>
		AsyncBattle,
		/// <summary>
		/// 部族対抗戦
		/// </summary>
		Dominance,
	}
}
