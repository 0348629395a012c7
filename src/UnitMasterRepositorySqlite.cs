/*
 * Serves hero, skill, battle soldier, battle building and siege weapon master data to callers. The
 * constructor reads most master tables once into arrays, a list and a dictionary, and the lookup
 * methods then scan those in memory, returning the first match or null. Three lookups (initial
 * heroes, soldier categories, deck packs) instead query the stored connection on every call, so it
 * must stay usable after construction. Maximum rarity is computed lazily from the hero list and
 * cached.
 */
using DataStorage;
using Sisters;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// SQLiteクラスを使うUnitMasterRepository実装
/// </summary>
public class UnitMasterRepositorySqlite : IUnitMasterRepository
{
	/// <summary>
	/// Kept after construction only for the per-call queries in GetInitialHeroesMaster,
	/// GetBattleSoldierCategoryMaster and GetDeckPackMaster.
	/// </summary>
	SqliteConnection conn;
	private List<HeroMaster> heroMasters;
	private HeroLevelMaster[] heroLevelMasters;
	private HeroLevelCapMaster[] heroLvCapMasters;
	private HeroSkillMaster[] skillMasters;
	private HeroSkillTargetMaster[] skillTargetMasters;
	private SkillStateChangeMaster[] skillStateMasters;
	private HeroListSkillFilteringMaster[] heroListSkillFilteringMasters;
	private HeroListSkillFilteringSettingMaster[] heroListSkillFilteringSettingMasters;
	private BattleSoldierMaster[] battleSoldierMasters;
	private BattleSoldierGraphicMaster[] battleSoldierGraphicMasters;
	private BattleBuildingMaster[] battleBuildingMasters;
	private BattleBuildingLevelMaster[] battleBuildingLevelMasters;
	private BattleBuildingGraphicMaster[] battleBuildingGraphicMaster;
	private BattleBuildingUnderlayGraphicMaster[] battleBuildingUnderlayGraphicMaster;
	/// <summary>
	/// Preparation factor per battle building age, already divided by 1,000,000; filled in the
	/// constructor and read by GetBattleBuildingPrepFactor.
	/// </summary>
	private Dictionary<int, float> battleBldgPrepMaster;
	private BattleWeaponSiegeMaster[] weapons;
	private BattleWeaponSiegeGraphicMaster[] weaponGraphics;
	/// <summary>
	/// -1 marks the max rarity as not yet computed; MaxRarityDefined fills it on first read.
	/// </summary>
	private int maxRarityCache = -1;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UnitMasterRepositorySqlite(SqliteConnection conn)
	{
		this.conn = conn;
		this.heroMasters = HeroMaster.LoadAll(conn, string.Empty).ToList();
		this.heroLevelMasters = HeroLevelMaster.LoadAll(conn, string.Empty).ToArray();
		this.heroLvCapMasters = HeroLevelCapMaster.LoadAll(conn, string.Empty).ToArray();
		this.skillMasters = HeroSkillMaster.LoadAll(conn, string.Empty).ToArray();
		this.skillTargetMasters = HeroSkillTargetMaster.LoadAll(conn, string.Empty).ToArray();
		this.skillStateMasters = SkillStateChangeMaster.LoadAll(conn, string.Empty).ToArray();
		// Sorted by sort once here so GetHeroListSkillFilteringMasters can hand back the array in
		// sort order; OrderBy is stable, so rows with equal sort keep the order LoadAll returned.
		this.heroListSkillFilteringMasters = HeroListSkillFilteringMaster.LoadAll(conn, string.Empty).OrderBy(m => m.sort).ToArray();
		this.heroListSkillFilteringSettingMasters = HeroListSkillFilteringSettingMaster.LoadAll(conn, string.Empty).ToArray();
		this.battleSoldierMasters = BattleSoldierMaster.LoadAll(conn, string.Empty).ToArray();
		this.battleSoldierGraphicMasters = BattleSoldierGraphicMaster.LoadAll(conn, string.Empty).ToArray();
		this.battleBuildingMasters = BattleBuildingMaster.LoadAll(conn, string.Empty).ToArray();
		this.battleBuildingLevelMasters = BattleBuildingLevelMaster.LoadAll(conn, string.Empty).ToArray();
		this.battleBuildingGraphicMaster = BattleBuildingGraphicMaster.LoadAll(conn, string.Empty).ToArray();
		this.battleBuildingUnderlayGraphicMaster = BattleBuildingUnderlayGraphicMaster.LoadAll(conn, string.Empty).ToArray();
		this.battleBldgPrepMaster = new Dictionary<int, float>();
		foreach (var master in BattleBuildingPreparationMaster.LoadAll(conn, string.Empty))
		{
			// Each row's rate is stored scaled down by 1,000,000, e.g. 1500000 becomes 1.5; when
			// two rows share an age the later one overwrites the earlier.
			this.battleBldgPrepMaster[master.battle_building_age] = master.preparation_rate / 1000000f;
		}
		this.weapons = BattleWeaponSiegeMaster.LoadAll(conn, string.Empty).ToArray();
		this.weaponGraphics = BattleWeaponSiegeGraphicMaster.LoadAll(conn, string.Empty).ToArray();
	}

	/// <summary>
	/// Heroマスター取得
	/// </summary>
	/// <param name="hero_m_id">取得するHeroマスター(ヒーローマスターID)</param>
	/// <returns>取得したHeroマスター</returns>
	public HeroMaster GetHeroMaster(int hero_m_id)
	{
		// Linear scan of the cached list; the first match wins and null is returned when no hero
		// has that id.
		return heroMasters.FirstOrDefault(t => t.hero_m_id == hero_m_id);
	}

	/// <summary>
	/// 全Heroマスター取得
	/// </summary>
	/// <returns>取得したHeroマスター</returns>
	public List<HeroMaster> GetHeroMasters()
	{
		// Returns the cached list itself, not a copy, so a caller that adds or removes entries
		// changes what GetHeroMaster sees; MaxRarityDefined does not recompute once its cache is
		// positive.
		return this.heroMasters;
	}

	/// <summary>
	/// 定義されている最高のレアリティを取得。
	/// </summary>
	public int MaxRarityDefined
	{
		get
		{
			// Recomputes while the cache is not positive: an empty hero list returns -1 and is
			// rescanned on every read, and the same rescan happens when every rarity is 0 or less.
			if (this.maxRarityCache <= 0)
			{
				foreach (var heroMaster in this.heroMasters)
				{
					// Running maximum starting from -1, e.g. rarities 3, 5, 4 give -1→3→5→5,
					// caching 5.
					this.maxRarityCache = Math.Max(this.maxRarityCache, heroMaster.Rarity);
				}
			}

			return this.maxRarityCache;
		}
	}

	/// <summary>
	/// HeroLevelマスター取得
	/// </summary>
	/// <param name="hero_m_id">hero_m_id</param>
	/// <param name="level">レベル</param>
	/// <returns>取得したHeroLevelマスター</returns>
	public HeroLevelMaster GetHeroLevelMaster(int hero_m_id, int level)
	{
		// Both hero_m_id and level must match; first such row or null.
		return heroLevelMasters.FirstOrDefault(t => t.hero_m_id == hero_m_id && t.level == level);
	}

	public IEnumerable<InitialHeroesMaster> GetInitialHeroesMaster(CivilizationType type)
	{
		// Queried on each call; the condition carries ORDER BY sort_id so rows come back ordered
		// by sort_id, and the enum is cast to int so its numeric value is used.
		return InitialHeroesMaster.LoadAll(conn, string.Format("civilization_m_id = {0} ORDER BY sort_id", (int)type));
	}

	/// <summary>
	/// HeroLevelCapマスター取得
	/// </summary>
	/// <param name="rarity">レアリティ</param>
	/// <param name="capUps">限界突破回数</param>
	/// <returns>取得したHeroLevelCapマスター</returns>
	public HeroLevelCapMaster GetHeroLevelCapMaster(int rarity, int capUps)
	{
		// Exact match on rarity and cap-up count; null when that pair is not defined.
		return heroLvCapMasters.FirstOrDefault(t => t.rarity == rarity && t.level_cap_up_count == capUps);
	}

	/// <summary>
	/// 指定レアリティにおける最大レベルキャップ取得
	/// </summary>
	/// <param name="rarity">指定レアリティ</param>
	/// <returns>最大レベルキャップ</returns>
	public int GetHeroMaxLevelCap(int rarity)
	{
		// Starts at 0, so a rarity with no rows, or only non-positive caps, returns 0.
		int levelCap = 0;
		foreach (var heroLvCapMaster in heroLvCapMasters.Where(t => t.rarity == rarity))
		{
			// Keeps the largest level_cap among the rarity's rows, e.g. caps 50, 60, 70 give 70
			// whatever their order.
			if (heroLvCapMaster.level_cap > levelCap)
			{
				levelCap = heroLvCapMaster.level_cap;
			}
		}
		return levelCap;
	}

	/// <summary>
	/// 指定レアリティにおける最大限界突破回数取得
	/// </summary>
	/// <param name="rarity">指定レアリティ</param>
	/// <returns>最大限界突破回数</returns>
	public int GetHeroMaxLevelCapCount(int rarity)
	{
		// Same scheme as GetHeroMaxLevelCap but over level_cap_up_count, e.g. rows with counts 0,
		// 1, 2 give 2; no rows gives 0.
		int levelCapUp = 0;
		foreach (var heroLvCapMaster in heroLvCapMasters.Where(t => t.rarity == rarity))
		{
			if (heroLvCapMaster.level_cap_up_count > levelCapUp)
			{
				levelCapUp = heroLvCapMaster.level_cap_up_count;
			}
		}
		return levelCapUp;
	}

	/// <summary>
	/// HeroSkillマスター取得
	/// </summary>
	/// <param name="id">スキルマスター取得のキー(ヒーロスキルマスターID)</param>
	/// <returns>取得したHeroSkillマスター</returns>
	public HeroSkillMaster GetSkillMaster(int id)
	{
		return skillMasters.FirstOrDefault(t => t.id == id);
	}

	/// <summary>
	/// ヒーロースキルの攻撃対象マスター取得
	/// </summary>
	/// <returns>取得したHeroSkillマスター</returns>
	public IEnumerable<HeroSkillTargetMaster> GetSkillTargetMaster()
	{
		// AsEnumerable returns the cached array itself typed as IEnumerable, so no copy is made
		// per call.
		return skillTargetMasters.AsEnumerable<HeroSkillTargetMaster>();
	}

	/// <summary>
	/// ヒーロースキルの状態変化マスター取得
	/// </summary>
	/// <param name="skill_add_status">スキルによって付与される状態（状態変化マスターid）</param>
	/// <returns>取得したスキル状態変化マスター</returns>
	public SkillStateChangeMaster GetSkillStateChangeMaster(int skill_add_status)
	{
		return skillStateMasters.FirstOrDefault(t => t.id == skill_add_status);
	}

	/// <summary>
	/// ヒーローリストスキルフィルターのマスターを取得する。
	/// ／ 召喚画面で使用するときの並び順でIEnumerableで返します。
	/// </summary>
	/// <returns>取得したヒーローリストスキルフィルタリングマスター群</returns>
	public IEnumerable<HeroListSkillFilteringMaster> GetHeroListSkillFilteringMasters()
	{
		return this.heroListSkillFilteringMasters.AsEnumerable<HeroListSkillFilteringMaster>();
	}

	/// <summary>
	/// ヒーローリストスキルフィルターの条件設定のマスターを取得する。
	/// </summary>
	/// <param name="id">ヒーローリストスキルフィルタID</param>
	/// <returns></returns>
	public IEnumerable<HeroListSkillFilteringSettingMaster> GetHeroListSkillFilteringSettingMasters(int id)
	{
		// Where is deferred, so the filter runs over the cached array each time the result is
		// enumerated; an unknown id yields an empty sequence.
		return this.heroListSkillFilteringSettingMasters.Where(setting => setting.hero_list_skill_filtering_m_id == id);
	}

	/// <summary>
	/// バトルユニットマスター取得
	/// </summary>
	/// <param name="battle_soldier_m_id">取得するバトルユニットのマスターID</param>
	/// <returns>バトルユニットマスター</returns>
	public BattleSoldierMaster GetBattleSoldierMaster(int battle_soldier_m_id)
	{
		return battleSoldierMasters.FirstOrDefault(master => master.id == battle_soldier_m_id);
	}

	/// <summary>
	/// 技術IDからユニットのマスターを取得する
	/// </summary>
	/// <param name="technology_m_id">技術ID</param>
	/// <returns>該当するユニットのマスターがあればマスターを返し、なければnull</returns>
	public BattleSoldierMaster GetBattleSoldierMasterByTechnology(int technology_m_id)
	{
		// Returns the first soldier in load order whose required technology matches, or null.
		return battleSoldierMasters.FirstOrDefault(master => master.required_technology_m_id == technology_m_id);
	}

	/// <summary>
	/// バトルユニットカテゴリマスター取得
	/// </summary>
	/// <param name="type">バトルユニット種別</param>
	/// <returns>取得したユニットカテゴリマスター</returns>
	public BattleSoldierCategoryMaster GetBattleSoldierCategoryMaster(SoldierType type)
	{
		// Queried on each call rather than cached; the first row is returned and enumeration stops
		// there, with null when the type has no row.
		foreach (var soldierCategory in BattleSoldierCategoryMaster.LoadAll(conn, string.Format("soldier_type = {0}", (int)type)))
		{
			return soldierCategory;
		}

		return null;
	}

	/// <summary>
	/// バトルユニットのグラフィックについてのマスター取得
	/// </summary>
	/// <param name="battle_soldier_m_id">取得するバトルユニットのマスターID</param>
	/// <param name="civilization_m_id">取得する文明のマスターID</param>
	/// <returns>バトルユニットマスター</returns>
	public BattleSoldierGraphicMaster GetBattleSoldierGraphicMaster(int battle_soldier_m_id, int civilization_m_id)
	{
		// Graphic rows are per soldier and civilization, so both ids must match.
		return battleSoldierGraphicMasters.FirstOrDefault(master => master.battle_soldier_m_id == battle_soldier_m_id && master.civilization_m_id == civilization_m_id);
	}

	/// <summary>
	/// 指定年代のバトル建物準備係数を取得する
	/// </summary>
	/// <param name="age">年代</param>
	/// <returns>指定年代のバトル建物準備係数(定義がなければ1)</returns>
	public float GetBattleBuildingPrepFactor(int age)
	{
		// Ages with no preparation row give a factor of 1, e.g. a row with rate 500000 gives 0.5
		// for its age while any other age gives 1.
		return this.battleBldgPrepMaster.ContainsKey(age) ? this.battleBldgPrepMaster[age] : 1;
	}

	/// <summary>
	/// バトル建物マスター取得
	/// </summary>
	/// <param name="battle_building_m_id">バトル建物マスターID</param>
	/// <returns>取得したバトル建物マスター</returns>
	public BattleBuildingMaster GetBattleBuildingMaster(int battle_building_m_id)
	{
		return battleBuildingMasters.FirstOrDefault(t => t.battle_building_m_id == battle_building_m_id);
	}

	/// <summary>
	/// 駐留に使われるバトル建物を取得する
	/// </summary>
	/// <returns>駐留用バトル建物のマスターIDの配列</returns>
	public int[] GetIdsForGarrison()
	{
		// Builds a new array on each call from buildings whose type is garrison; empty when none
		// are.
		return battleBuildingMasters.Where(t => t.building_type == BattleBuildingType.garrison).Select(t => t.battle_building_m_id).ToArray();
	}

	/// <summary>
	/// バトル建物のレベルマスター取得
	/// </summary>
	/// <param name="technology_m_id">技術ID</param>
	/// <returns></returns>
	public BattleBuildingLevelMaster GetBattleBuildingLevelMaster(int technology_m_id)
	{
		// Looks up by required technology rather than by building and level; the first matching
		// row or null.
		return battleBuildingLevelMasters.FirstOrDefault(t => t.required_technology_m_id == technology_m_id);
	}

	/// <summary>
	/// バトル建物のレベルマスター取得
	/// </summary>
	/// <param name="battle_building_m_id">バトル建物マスターID</param>
	/// <param name="level">建物レベル</param>
	/// <returns>取得したバトル建物レベルマスター</returns>
	public BattleBuildingLevelMaster GetBattleBuildingLevelMaster(int battle_building_m_id, int level)
	{
		// Matches on building id and level together; null when that level is not defined for the
		// building.
		var battleBuildingLevelMaster = battleBuildingLevelMasters.FirstOrDefault(t => t.battle_building_m_id == battle_building_m_id && t.level == level);
		return battleBuildingLevelMaster;
	}

	/// <summary>
	/// バトル建物のレベルマスター取得
	/// </summary>
	/// <returns>取得したバトル建物レベルマスター</returns>
	public IEnumerable<BattleBuildingLevelMaster> GetBattleBuildingLevelMasters()
	{
		return this.battleBuildingLevelMasters.AsEnumerable<BattleBuildingLevelMaster>();
	}

	/// <summary>
	/// バトル建物のグラフィックについて文明ごとのマスターを取得
	/// </summary>
	/// <param name="battle_building_m_id">バトル建物マスターID</param>
	/// <param name="level">レベル</param>
	/// <param name="civ">文明マスターID</param>
	/// <returns>取得したバトル建物グラフィックマスター</returns>
	public BattleBuildingGraphicMaster GetBattleBuildingGraphicMaster(int battle_building_m_id, int level, int civ)
	{
		// Building id, level and civilization must all match; null if no graphic row exists for
		// that combination.
		return battleBuildingGraphicMaster.FirstOrDefault(t => t.battle_building_m_id == battle_building_m_id && t.level == level && t.civilization_m_id == civ);
	}

	/// <summary>
	/// バトル建物の下地グラフィックについて文明ごとのマスターを取得
	/// </summary>
	/// <param name="battle_building_m_id">バトル建物マスターID</param>
	/// <param name="level">レベル</param>
	/// <param name="civ">文明マスターID</param>
	/// <returns>取得したバトル建物下地グラフィックマスター</returns>
	public BattleBuildingUnderlayGraphicMaster GetBattleBuildingUnderlayGraphicMaster(int battle_building_m_id, int level, int civ)
	{
		// Same three-key match as GetBattleBuildingGraphicMaster, over the underlay rows.
		return this.battleBuildingUnderlayGraphicMaster.FirstOrDefault(t => t.battle_building_m_id == battle_building_m_id && t.level == level && t.civilization_m_id == civ);
	}

	/// <summary>
	/// 投擲/攻城兵器マスターを取得する。
	/// </summary>
	/// <param name="battle_weapon_siege_m_id">投擲/攻城兵器マスターID</param>
	/// <returns>投擲/攻城兵器マスター</returns>
	public BattleWeaponSiegeMaster GetWeaponSiegeMaster(int battle_weapon_siege_m_id)
	{
		// First weapon with that id in load order, or null.
		return weapons.FirstOrDefault(t => t.battle_weapon_siege_m_id == battle_weapon_siege_m_id);
	}

	/// <summary>
	/// 投石/攻城兵器マスターを取得する。
	/// </summary>
	/// <param name="technology_m_id">技術マスターID</param>
	public BattleWeaponSiegeMaster GetWeaponSiegeMasterByTechnology(int technology_m_id)
	{
		// Matches on the weapon's technology_m_id, first match or null.
		return weapons.FirstOrDefault(t => t.technology_m_id == technology_m_id);
	}

	/// <summary>
	/// 投石/攻城兵器グラフィックマスターを取得する。
	/// </summary>
	/// <param name="battle_weapon_siege_m_id">投擲/攻城兵器マスターID</param>
	/// <param name="civilization_m_id">文明マスターID</param>
	/// <returns></returns>
	public BattleWeaponSiegeGraphicMaster GetWeaponSiegeGraphicMaster(int battle_weapon_siege_m_id, int civilization_m_id)
	{
		// Both weapon id and civilization must match.
		return weaponGraphics.FirstOrDefault(t => t.battle_weapon_siege_m_id == battle_weapon_siege_m_id && t.civilization_m_id == civilization_m_id);
	}

	/// <summary>
	/// 投石/攻城兵器マスターを全件取得する。
	/// </summary>
	public IEnumerable<BattleWeaponSiegeMaster> GetWeaponSiegeMasters()
	{
		return this.weapons.AsEnumerable<BattleWeaponSiegeMaster>();
	}

	/// <summary>
	/// デッキパックマスターを取得する
	/// </summary>
	/// <param name="packId"></param>
	/// <returns></returns>
	public IEnumerable<DeckPackMaster> GetDeckPackMaster(int packId)
	{
		// Not cached: each call queries the connection with the pack id condition.
		return DeckPackMaster.LoadAll(conn, String.Format("deck_pack_id = {0}", packId));
	}
}
