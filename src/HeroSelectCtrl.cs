/*
 * Holds the heroes shown on a hero selection screen and works out, for each index and screen type,
 * the flags that decide each entry's badges and grey-out. The constructor takes the hero list, a
 * base hero, an optional set of in-deck hero IDs and a leader flag. The selection is a list of
 * person_hero_id values toggled by index. GetHeroData builds a fresh HeroData from all of these on
 * every call, so changes to the selection or the scene type show on the next lookup. Dispose nulls
 * all four references, and only IsAbleToSell checks for null afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ヒーローの選択状況等を管理するクラス.
/// </summary>
public class HeroSelectCtrl : IDisposable
{
	#region Public types
	public enum SceneType
	{
		/// <summary>出陣ヒーロー選択画面</summary>
		DeckHeroSelect,
		/// <summary>ヒーローリスト</summary>
		HeroList,
		/// <summary>ヒーロー売却選択画面</summary>
		HeroListForSell,
		/// <summary>スタートアップヒーロー選択画面</summary>
		StartupSelect,
		/// <summary>アバター選択画面</summary>
		AvatarSelect,
		/// <summary>スキル強化対象選択画面</summary>
		EnchantHeroSelect,
	}

	/// <summary>
	/// A read-only snapshot of one hero's display flags; GetHeroData builds a new instance on each
	/// call.
	/// </summary>
	public class HeroData
	{
		public bool IsNew { get; private set; }

		public bool IsInDeck { get; private set; }

		public bool IsSelectedHero { get; private set; }

		public bool GrayOutInDeck { get; private set; }

		public bool IsLeader { get; private set; }

		public bool IsBase { get; private set; }

		public bool IsLevelMax { get; private set; }

		public DataModel.IHero Hero { get; private set; }

		// コンストラクタ
		public HeroData(bool isNew, bool isInDeck, bool isSelectedHero, bool grayOutInDeck, bool isLeader, bool isBase, bool isLevelMax, DataModel.IHero hero)
		{
			this.IsNew = isNew;
			this.IsInDeck = isInDeck;
			this.IsSelectedHero = isSelectedHero;
			this.GrayOutInDeck = grayOutInDeck;
			this.IsLeader = isLeader;
			this.IsBase = isBase;
			this.IsLevelMax = isLevelMax;
			this.Hero = hero;
		}
	}
	#endregion

	#region Private members
	private SceneType sceneType;

	/// <summary> ヒーローデータ </summary>
	private IList<DataModel.IHero> heroes;

	/// <summary>セレクト、スクロールのきっかけとなるヒーロー</summary>
	private DataModel.IHero baseHero;

	/// <summary> デッキ中ヒーロー </summary>
	private HashSet<long> inDeckHeros;

	/// <summary>Baseのヒーローがリーダーか </summary>
	private bool isBaseHeroLeader;

	/// <summary>選択状態のヒーローリスト</summary>
	IList<long> selectedHeros = new List<long>();
	#endregion

	#region Public properties
	/// <summary>
	/// 売却実行可能か.
	/// </summary>
	/// <returns>売却可能な場合<c>true</c>。そうでない場合は<c>false</c>。</returns>
	public bool IsAbleToSell
	{
		get
		{
			// The null check covers reads after Dispose has cleared the list.
			return this.selectedHeros != null && this.selectedHeros.Count > 0;
		}
	}

	/// <summary>
	/// すべてのヒーローが出陣中かどうか.
	/// </summary>
	/// <returns>すべてのヒーローが出陣中の場合<c>true</c>。そうでない場合は<c>false</c>。</returns>
	public bool IsAllHeroInDeck
	{
		get
		{
			// Starts true, so an empty hero list reports true. The loop stops at the first hero
			// whose own IsInDeck is false; the inDeckHeros set is not read here.
			var result = true;

			foreach (var hero in this.heroes)
			{
				result = hero.IsInDeck;
				if (!result) { break; }
			}

			return result;
		}
	}


	/// <summary>
	/// 選択されたヒーローのIDのリストを返す。
	/// </summary>
	public IList<long> SelectedHeros
	{
		get
		{
			return this.selectedHeros;
		}
	}

	/// <summary>
	/// Temporary social point gained by the sell。
	/// </summary>
	public int TempSocialPoint
	{
		get
		{
			var result = 0;
			foreach (var monsterId in this.selectedHeros)
			{
				// Sums the Price of each selected hero, looked up by ID in the deck service rather
				// than in the heroes list. For example, two selected heroes priced 100 and 250
				// give 350.
				result += Model.Instance.D.DeckService.GetHeroByID(monsterId).Price;
			}

			return result;
		}
	}
	#endregion

	#region Public methods
	public HeroSelectCtrl(SceneType scecneType, IList<DataModel.IHero> heroes, DataModel.IHero baseHero, HashSet<long> inDeckHeros, bool isBaseHeroLeader = false)
	{
		this.sceneType = scecneType;
		this.heroes = heroes;
		this.baseHero = baseHero;
		this.inDeckHeros = inDeckHeros;
		this.isBaseHeroLeader = isBaseHeroLeader;
	}

	/// <summary>
	/// 指定したヒーローデータをセットする.
	/// </summary>
	/// <param name="heroes">ヒーローデータ.</param>
	public void UpdateHeroData(IList<DataModel.IHero> heroes)
	{
		this.heroes = heroes;
	}

	/// <summary>
	/// 自タイプを上書きする.
	/// </summary>
	/// <param name="type">上書き値</param>
	public void UpdateSceneType(SceneType type)
	{
		this.sceneType = type;
	}

	/// <summary>
	/// 指定したインデックスのヒーロー情報クラスを生成し返す.
	/// </summary>
	/// <param name="index">インデックス.</param>
	/// <returns>指定したインデックスの情報クラス.</returns>
	public HeroData GetHeroData(int index)
	{
		// Valid indexes run from 0 to Count - 1. Any other index, and any index on an empty list,
		// returns null, which HeroRotationItemCtrl uses to skip the slot.
		if (0 > index || index > this.heroes.Count - 1)
		{
			return null;
		}
		var hero = this.heroes[index];

		// Not display select advice on startup selecting
		if (this.sceneType == SceneType.StartupSelect)
		{
			// On the startup selection, every flag is false.
			return new HeroData(false, false, false, false, false, false, false, hero);
		}

		// isNew （各画面で共通）
		var isNew = hero.IsNew;

		// isBase(引数のBase情報と比較)（各画面で共通）
		var isBase = false;
		if (this.baseHero != null)
		{
			isBase = this.baseHero.person_hero_id == hero.person_hero_id;
		}

		// isInDeck（親からリストを受け取った場合*1、自分で判定*2）
		var isInDeck = false;
		if (this.inDeckHeros != null)
		{
			// The caller's set decides deck membership by default; HeroList, HeroListForSell and
			// EnchantHeroSelect override it with the hero's own IsInDeck.
			isInDeck = this.inDeckHeros.Contains(hero.person_hero_id); // *1
		}

		// isSelectedHero（選択リストに入っていたら）
		var isSelectedHero = this.selectedHeros.Contains(hero.person_hero_id);

		// isGrayOutInDeck
		var isGrayOutInDeck = false;

		// isLeader
		var isLeader = this.isBaseHeroLeader && isBase;

		// isLevelMax：対象のskill強化で解放されたレベル以上で最大か
		var isLevelMax = hero.CurrentLevelCap <= hero.Level;

		// 各シーンごとに細かな判定を実施。
		switch (this.sceneType)
		{
			case SceneType.DeckHeroSelect:
				// In-deck heroes are greyed out, except the base hero when it is not the leader.
				// Traced: base and not leader gives false; base and leader gives true; any other
				// in-deck hero gives true.
				isGrayOutInDeck = isInDeck && (!isBase || this.isBaseHeroLeader);
				break;
			case SceneType.HeroList:
				isInDeck = hero.IsInDeck; 			// *2
				isGrayOutInDeck = false; 			// 一応初期化
				break;
			case SceneType.HeroListForSell:
				isInDeck = hero.IsInDeck; 			// *2
				isGrayOutInDeck = isInDeck;
				break;
			// Matches by master hero ID instead of person ID, so every hero of the base hero's
			// kind is marked as base and selected. isLeader was already computed from the
			// person-ID match and is not redone.
			case SceneType.AvatarSelect:
				// 左上に「新」アイコンが出ないようにする
				isNew = false;
				// 指定済みのアバター画像を選択状態にしておく
				isBase = this.baseHero != null && this.baseHero.levelMaster.hero_m_id == hero.levelMaster.hero_m_id;
				isSelectedHero = isBase;
				break;
			// Heroes whose level has reached CurrentLevelCap are greyed out; for example, level 40
			// with a cap of 40 gives true.
			case SceneType.EnchantHeroSelect:
				isInDeck = hero.IsInDeck;
				isGrayOutInDeck = isLevelMax;
				break;
		}

		return new HeroData(isNew, isInDeck, isSelectedHero, isGrayOutInDeck, isLeader, isBase, isLevelMax, hero);
	}

	/// <summary>
	/// 指定したヒーローでリストを更新する.
	/// </summary>
	/// <param name="hero">更新したいヒーロー.</param>
	public void UpdateHeroData(DataModel.IHero hero)
	{
		if (hero == null)
		{
			return;
		}

		// Finds the position by person_hero_id in a copy of the list, then writes the replacement
		// into the original list at that position.
		var lst = new List<DataModel.IHero>(this.heroes);
		var index = lst.FindIndex(h => { return h.person_hero_id == hero.person_hero_id; });
		this.heroes[index] = hero;
	}

	/// <summary>
	/// 指定したインデックスのヒーローを選択状態に切り替える.
	/// </summary>
	/// <param name="index">インデックス.</param>
	public void ToggleSelect(int index)
	{
		// Add runs only when the ID is absent, so the list holds no duplicates, and toggling twice
		// restores the prior state.
		var hero = this.heroes[index];

		if (this.selectedHeros.Contains(hero.person_hero_id))
		{
			this.selectedHeros.Remove(hero.person_hero_id);
		}
		else
		{
			this.selectedHeros.Add(hero.person_hero_id);
		}
	}

	/// <summary>
	/// 選択状態のヒーローリストをクリアする。
	/// </summary>
	public void ClearSelectedHero()
	{
		this.selectedHeros.Clear();
	}

	/// <summary>
	/// リソースリークしないように依存関係のある参照を開放します。
	/// </summary>
	public void Dispose()
	{
		this.heroes = null;
		this.baseHero = null;
		this.inDeckHeros = null;
		this.selectedHeros = null;
	}
	#endregion
}
