/*
 * Wraps a row of technology_m as the program's technology object and answers questions about it
 * from the repositories and player state on G. It reports whether the technology is unlocked or
 * recommended, which civilizations it belongs to, what blocks its unlock and what it opens. Level
 * chains follow the precondition table: a prerequisite of the same category and one level lower
 * counts as the previous level. Unlocking marks the tree and adds the spent points to the consumed
 * total. Outside the technology tutorial, it also queues a command carrying the resulting building
 * productivity changes.
 */
using System.Collections.Generic;
using System.Linq;
using DataModelImplements;

namespace Sisters
{
	/// <summary>
	/// A technology row is the technology itself: the technology tree hands it out as ITechnology.
	/// Its state (unlocked, unlockable) comes from the player's technology tree and civilization.
	/// </summary>
	public class TechnologyMaster : DataModel.ITechnology
	{
		/// <summary>
		/// This column order fixes the reader indexes used in LoadAll, so a column that is added or
		/// moved must be changed in both places.
		/// </summary>
		private const string SELECT_STMT = "SELECT technology_m_id, name, effect_description, target_category, age, level, age_unlock, campaign_scenario_id, civilization_point_to_unlock, effect_value, effect_factor, is_display_no_rate, value_unit, graphic, common_bundle, background_graphic, confirm_background_graphic, class_icon_graphic FROM technology_m";

		public readonly int technology_m_id;
		public readonly string name;
		public readonly string effect_description;
		public readonly TechnologyCategory target_category;
		public readonly int age;
		public readonly int level;
		public readonly bool age_unlock;
		/// <summary>
		/// Null for ordinary technologies; a value marks a campaign technology and names its
		/// scenario.
		/// </summary>
		public readonly int? campaign_scenario_id;
		public readonly int civilization_point_to_unlock;
		public readonly int effect_value;
		public readonly double effect_factor;
		public readonly bool is_display_no_rate;
		public readonly string value_unit;
		public readonly string graphic;
		public readonly bool common_bundle;
		public readonly string background_graphic;
		public readonly string confirm_background_graphic;
		public readonly string class_icon_graphic;

		public TechnologyMaster(int technology_m_id, string name, string effect_description, TechnologyCategory target_category, int age, int level, bool age_unlock, int? campaign_scenario_id, int civilization_point_to_unlock, int effect_value, double effect_factor, bool is_display_no_rate, string value_unit, string graphic, bool common_bundle, string background_graphic, string confirm_background_graphic, string class_icon_graphic)
		{
			this.technology_m_id = technology_m_id;
			this.name = name;
			this.effect_description = effect_description;
			this.target_category = target_category;
			this.age = age;
			this.level = level;
			this.age_unlock = age_unlock;
			this.campaign_scenario_id = campaign_scenario_id;
			this.civilization_point_to_unlock = civilization_point_to_unlock;
			this.effect_value = effect_value;
			this.effect_factor = effect_factor;
			this.is_display_no_rate = is_display_no_rate;
			this.value_unit = value_unit;
			this.graphic = graphic;
			this.common_bundle = common_bundle;
			this.background_graphic = background_graphic;
			this.confirm_background_graphic = confirm_background_graphic;
			this.class_icon_graphic = class_icon_graphic;
		}

		/// <summary>
		/// Lazy like the other master loaders: an empty whereClause reads the whole table, and the
		/// reader stays open until enumeration ends.
		/// </summary>
		public static IEnumerable<TechnologyMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new TechnologyMaster(
						reader.GetInt32(0),
						reader.GetString(1),
						reader.GetString(2),
						(TechnologyCategory)reader.GetInt32(3),
						reader.GetInt32(4),
						reader.GetInt32(5),
						reader.GetBoolean(6),
						reader.IsDBNull(7) ? (int?)null : reader.GetInt32(7),
						reader.GetInt32(8),
						reader.GetInt32(9),
						reader.GetDouble(10),
						reader.GetBoolean(11),
						reader.GetString(12),
						reader.GetString(13),
						reader.GetBoolean(14),
						reader.GetString(15),
						reader.GetString(16),
						reader.GetString(17));
				}
			}
		}

		public override string ToString()
		{
			return "TechnologyMaster(technology_m_id=" + technology_m_id + ", name=" + name + ", effect_description=" + effect_description + ", target_category=" + target_category + ", age=" + age + ", level=" + level + ", age_unlock=" + age_unlock + ", campaign_scenario_id=" + campaign_scenario_id + ", civilization_point_to_unlock=" + civilization_point_to_unlock + ", effect_value=" + effect_value + ", effect_factor=" + effect_factor + ", is_display_no_rate=" + is_display_no_rate + ", value_unit=" + value_unit + ", graphic=" + graphic + ", common_bundle=" + common_bundle + ", background_graphic=" + background_graphic + ", confirm_background_graphic=" + confirm_background_graphic + ", class_icon_graphic=" + class_icon_graphic + ")";
		}

		public int TechnologyId { get { return technology_m_id; } }
		/// <summary>
		/// Name, EffectDescription and ValueUnit pass the stored text through Localizer.Translate
		/// on every read instead of caching the result.
		/// </summary>
		public string Name { get { return Localizer.Translate(name); } }
		public string EffectDescription { get { return Localizer.Translate(effect_description); } }
		public TechnologyCategory Category { get { return target_category; } }
		public int Age { get { return age; } }
		public int Level { get { return level; } }
		public int CivilizationPointToUnlock { get { return civilization_point_to_unlock; } }
		public int EffectValue { get { return effect_value; } }
		public double EffectFactor { get { return effect_factor; } }
		public bool IsDisplayNoRate { get { return is_display_no_rate; } }
		public string ValueUnit { get { return Localizer.Translate(value_unit); } }
		public string Graphic { get { return graphic; } }
		public bool CommonBundle { get { return common_bundle; } }
		public bool IsAgeUnlockTechnology { get { return age_unlock; } }
		public bool IsCampaignTechnology { get { return campaign_scenario_id.HasValue; } }
		/// <summary>
		/// Looks the scenario up on each read; null when the technology has no campaign scenario
		/// id.
		/// </summary>
		public DataModel.ICampaignScenario CampaignScenario { get { return campaign_scenario_id.HasValue ? G.campaignService.GetCampaignScenarioByScenarioId(campaign_scenario_id.Value) : null; } }
		/// <summary>
		/// Both unlock flags ask G.technologyTree on each read, so they follow the tree's current
		/// state rather than a value captured at load.
		/// </summary>
		public bool IsUnlocked { get { return G.technologyTree.IsUnlockedTechnology(technology_m_id); } }
		public bool IsEverUnlocked { get { return G.technologyTree.IsEverUnlockedTechnology(technology_m_id); } }

		/// <summary>
		/// The unlock categories open a soldier, building, weapon or building level; every other category strengthens.
		/// </summary>
		public bool IsStrengthenTech
		{
			get {
				// Example: soldier_unlock gives false, and any category outside these four gives
				// true.
				return target_category != TechnologyCategory.soldier_unlock && target_category != TechnologyCategory.battle_building_unlock
					&& target_category != TechnologyCategory.weapon_unlock && target_category != TechnologyCategory.building_level_unlock;
			}
		}

		public IEnumerable<int> BelongsToCivilizations
		{
			// Builds a new list from the civilization link table on each read, so every test of
			// this property repeats the lookup.
			get { return G.technologyMRepos.GetTechnologyCivilizationMasterList(technology_m_id).Select(t => t.civilization_m_id).ToList(); }
		}

		public IList<CivilizationMaster> BelongsToCivilizationMasters
		{
			// Ids with no civilization master are dropped by the null filter, so this list can be
			// shorter than BelongsToCivilizations.
			get { return BelongsToCivilizations.Select(id => G.technologyMRepos.GetCivilizationMaster(id)).Where(m => m != null).ToList(); }
		}

		public bool IsBelongsToAllCivilizations
		{
			// Compares counts only. With 3 civilization masters, a technology linked to 3 ids
			// counts as belonging to all of them; the ids themselves are not compared.
			get { return BelongsToCivilizations.Count() >= G.technologyMRepos.GetCivilizationMaster().Count(); }
		}

		/// <summary>
		/// Recommended for the current civilization while still locked.
		/// </summary>
		public bool IsRecommend
		{
			// Always false once unlocked. Otherwise true when a recommend row exists for this
			// technology and the current civilization's id.
			get { return !IsUnlocked && G.technologyMRepos.GetTechnologyRecommendMaster(technology_m_id, G.playerCivilization.CurrentCivilization.CivilizationID) != null; }
		}

		/// <summary>
		/// Campaign technologies open by clearing their scenario and age technologies by reaching their age; the others
		/// need the current civilization, its age, every prerequisite and the civilization points.
		/// </summary>
		public DataModel.TechnologyUnlockStatus UnlockStatus
		{
			get {
				// An unlocked technology returns at once, so none of the other checks run.
				if (IsUnlocked) return DataModel.TechnologyUnlockStatus.ALREADY_UNLOCKED;
				// Starts at 0 and adds a flag for every failing condition, so several reasons can
				// be reported together.
				DataModel.TechnologyUnlockStatus status = 0;
				if (IsCampaignTechnology) {
					// A campaign technology is never AVAILABLE here; it carries UNLOCK_CAMPAIGN
					// until it is unlocked.
					status |= DataModel.TechnologyUnlockStatus.UNLOCK_CAMPAIGN;
				} else if (IsAgeUnlockTechnology) {
					// Uses the player's MaxAge, not the current civilization's age, and checks
					// nothing else for age technologies.
					if (G.playerCivilization.MaxAge < age) status |= DataModel.TechnologyUnlockStatus.INSUFFICIENT_AGE_AUTO;
				} else {
					var civilization = G.playerCivilization.CurrentCivilization;
					if (!BelongsToCivilizations.Contains(civilization.CivilizationID)) status |= DataModel.TechnologyUnlockStatus.CIVILIZATION_DISCREPANCY;
					if (civilization.Age < age) status |= DataModel.TechnologyUnlockStatus.INSUFFICIENT_AGE;
					// Any locked prerequisite sets the flag; an empty precondition list leaves it
					// clear.
					if (G.technologyMRepos.GetTechnologyPreconditionMasterList(technology_m_id).Any(p => !G.technologyTree.IsUnlockedTechnology(p.pre_technology_m_id)))
						status |= DataModel.TechnologyUnlockStatus.PREREQUISITE_NOT_MET;
					if (G.playerService.CivilizationPoint < civilization_point_to_unlock) status |= DataModel.TechnologyUnlockStatus.CIVILIZATION_POINT_SHORTAGE;
				}
				// Example: with the current civilization at age 2, a technology of age 3, and 30
				// points held against 50 needed, the result is INSUFFICIENT_AGE together with
				// CIVILIZATION_POINT_SHORTAGE. If no check fails, the result is AVAILABLE.
				return status == 0 ? DataModel.TechnologyUnlockStatus.AVAILABLE : status;
			}
		}

		public void Unlock()
		{
			// Charges civilization_point_to_unlock as given; UnlockStatus is not consulted here.
			Unlock(civilization_point_to_unlock);
		}

		/// <summary>
		/// Age technologies open by themselves and cost no points.
		/// </summary>
		public void AutoUnlock()
		{
			Unlock(0);
		}

		/// <summary>
		/// During the technology tutorial only the tree and the tutorial's point count change; TechnologyTree.TutorialEnd
		/// replays the unlock afterwards, which sends the command with the buildings whose production the technology changes.
		/// </summary>
		private void Unlock(int usedPoint)
		{
			// The tutorial state is read before the tree is changed, so the branch below depends
			// on the progress at the start of the call.
			bool inTutorial = G.personDataService.TechnologyTutorialProgress == TechnologyTutorialProgress.Started;
			G.technologyTree.Unlock(technology_m_id);
			// Adds to the consumed total rather than subtracting from a balance. AutoUnlock passes
			// 0, which leaves the total unchanged.
			G.playerService.ConsumedCivilizationPoint += usedPoint;
			if (inTutorial) return;
			var buildings = new List<BuildingProductivityChange>();
			// Every building in the city is asked for its change. Ids that are not a Building, or
			// whose UnlockTechnology returns null, add nothing.
			foreach (var buildingId in G.city.GetBuildingIds()) {
				var building = G.city.GetBuilding(buildingId) as Building;
				var change = building == null ? null : building.UnlockTechnology(this);
				if (change != null) buildings.Add(change);
			}
			// The soldier production change list is always sent empty; only building changes
			// travel with the command, along with the technology id and the points used.
			G.commandQueue.UnlockTechnology(technology_m_id, usedPoint, new CityProductivityChange(new List<ProduceSoldierProductivityChange>(), buildings));
		}

		public DataModel.ITechnologyGridGraphics GetTechnologyGridGraphics()
		{
			return new TechnologyGridGraphics(background_graphic, confirm_background_graphic, class_icon_graphic);
		}

		/// <summary>
		/// 0 when no soldier needs this technology.
		/// </summary>
		public int GetTechnologyUnlockSoldierId()
		{
			var soldier = G.unitMRepos.GetBattleSoldierMasterByTechnology(technology_m_id);
			return soldier == null ? 0 : soldier.id;
		}

		/// <summary>
		/// The building that this technology opens, as the current civilization builds it; null when none.
		/// </summary>
		public DataModel.BattleBuildingBasic GetTechnologyUnlockBattleBuilding()
		{
			// The technology id selects the building level master. Its building id and level,
			// together with the current civilization id, then pick the base master and both
			// graphics.
			var levelMaster = G.unitMRepos.GetBattleBuildingLevelMaster(technology_m_id);
			if (levelMaster == null) return null;
			int civilizationId = G.playerCivilization.CurrentCivilization.CivilizationID;
			return new DataModel.BattleBuildingBasic(G.unitMRepos.GetBattleBuildingMaster(levelMaster.battle_building_m_id), levelMaster,
				G.unitMRepos.GetBattleBuildingGraphicMaster(levelMaster.battle_building_m_id, levelMaster.level, civilizationId),
				G.unitMRepos.GetBattleBuildingUnderlayGraphicMaster(levelMaster.battle_building_m_id, levelMaster.level, civilizationId), this);
		}

		/// <summary>
		/// The weapon that this technology opens, as the current civilization builds it; null when none.
		/// </summary>
		public DataModel.WeaponSiegeBasic GetTechnologyUnlockWeaponSiege()
		{
			var master = G.unitMRepos.GetWeaponSiegeMasterByTechnology(technology_m_id);
			if (master == null) return null;
			int civilizationId = G.playerCivilization.CurrentCivilization.CivilizationID;
			// The graphics come from the weapon's battle_weapon_siege_m_id and the current
			// civilization id, and this technology is passed along with them.
			return new DataModel.WeaponSiegeBasic(master, G.unitMRepos.GetWeaponSiegeGraphicMaster(master.battle_weapon_siege_m_id, civilizationId), this);
		}

		/// <summary>
		/// The prerequisite of the same category one level lower; null at level 1.
		/// </summary>
		public DataModel.ITechnology PrevLevelTechnology
		{
			get {
				// Scans the preconditions in repository order and returns the first match. A
				// precondition whose master is missing is skipped.
				foreach (var precondition in G.technologyMRepos.GetTechnologyPreconditionMasterList(technology_m_id)) {
					var technology = G.technologyMRepos.GetTechnologyMaster(precondition.pre_technology_m_id);
					// Example: a level 3 technology whose prerequisites are one of another
					// category and one same-category level 2 technology returns the level 2 one.
					if (technology != null && technology.target_category == target_category && technology.level == level - 1) return technology;
				}
				return null;
			}
		}

		/// <summary>
		/// The nearest lower level that is unlocked; null when none is.
		/// </summary>
		public DataModel.ITechnology FindUnlockedTechnologyLVDown()
		{
			// Starts one level below, so this technology's own state is never checked. With levels
			// 1 and 2 unlocked under level 4, level 2 is returned.
			for (var technology = PrevLevelTechnology; technology != null; technology = technology.PrevLevelTechnology) {
				if (technology.IsUnlocked) return technology;
			}
			return null;
		}

		/// <summary>
		/// This technology followed by its lower levels down to level 1.
		/// </summary>
		public List<DataModel.ITechnology> TechnologyListLVDown()
		{
			var list = new List<DataModel.ITechnology>();
			// The first element is always this technology; a level 3 technology with a complete
			// chain yields levels 3, 2 and 1 in that order.
			for (DataModel.ITechnology technology = this; technology != null; technology = technology.PrevLevelTechnology) list.Add(technology);
			return list;
		}
	}
}
