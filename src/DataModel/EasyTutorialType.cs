using System;


namespace DataModel
{
	/// <summary>
	/// Easyチュートリアル区分
	/// </summary>
	[Flags]
	public enum EasyTutorialType
	{
		NONE = 0, // HINT無し
		/// <summary>
		/// The bits start at 1 &lt;&lt; 1 = 2, so bit 0 (value 1) is unused.
		/// </summary>
		GACHA = 1 << 1, // 召喚
		ENCHANT = 1 << 2, // 強化
		TECHNOLOGY = 1 << 3, // 研究所
		OBJECTIVE = 1 << 4, //　目標
		DECK = 1 << 5, // 編成
		WORLD_MAP = 1 << 6, // 世界地図
		BATTLE = 1 << 7, // バトル
		RANKING = 1 << 8, //　ランキング
		ARENA = 1 << 9, //　アリーナ
	}
}
