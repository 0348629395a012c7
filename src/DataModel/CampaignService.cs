/*
 * Tracks campaign progress and sets up campaign battles. SelfRefresh takes server status lists and
 * rebuilds the scenario-to-difficulty map, the highest scenario id and the category wrappers,
 * which most other queries then read. BattleStart saves interior data, asks the server to start a
 * battle, then fills BattleCondition with the player's deck army and the enemy and reinforcement
 * armies from master data. ReportBattleFinish sends the result using the battle id stored by
 * BattleStart and the sortie list built from the player army and AddSortieHero calls. World-map
 * focus is loaded lazily from person data and written back on request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;
using DataModel;
using DataModel.TroopsClasses;

namespace DataModel
{
	/// <summary>
	/// battle data.
	/// </summary>
	public class CampaignReinforcementEvent
	{
		//これらは作成時から変更しないように
		public CampaignReinforcementEvent(int reinforcementPositionId, int reinforcementDeckId, int startingCount, float sortieTime, bool isSpecialEffect)
		{
			// Every property has a private setter, so all values but isSortie are fixed once the
			// constructor finishes.
			this.reinforcementPositionId = reinforcementPositionId;
			this.reinforcementDeckId = reinforcementDeckId;
			this.startingCount = startingCount;
			this.sortieTime = sortieTime;
			// A new event always starts not yet sortied.
			this.isSortie = false;
			this.isSpecialEffect = isSpecialEffect;
		}

		public int reinforcementPositionId { get; private set; }
		public int reinforcementDeckId { get; private set; }
		public int startingCount { get; private set; }
		public float sortieTime { get; private set; }
		public bool isSortie { get; private set; }
		public bool isSpecialEffect { get; private set; }

		/// <summary>
		/// The flag only moves one way: nothing in this class sets isSortie back to false.
		/// </summary>
		public void Sortie()
		{
			isSortie = true;
		}
	}
}

namespace DataModelImplements
{
    /// ビルドサーバでマスタが反映されているはずなので、マスタ系情報は個別データを除きリポジトリのキャッシュからひっぱってくる
    /// getterとかで使っているのは、CampaignModel上にcampaignStatusやWorldMapRivals等を置いて参照する前に、他のサービスを参照するような場合
    public class CampaignService : IBattleSortiedSoldiersData, DataModel.ICampaignService
	{
		/// <summary>
		/// Holds the id from the last start response and stays 0 until one arrives, so
		/// ReportBattleFinish refuses to report before a battle has started.
		/// </summary>
		long currentBattleId;

		/// <summary>
		/// Set only by SetUpMyArmyData, and SortieSoldiers indexes into it, so that property needs
		/// a battle setup to have run first.
		/// </summary>
		ActiveArmy myArmy;

		public IList<CampaignStatus> CampaignStatus { get; set; }

        public IList<Sisters.WorldMapRival> WorldMapRivals { get; set; }

        public IList<PersonWorldMapTreasure> PersonWorldMapTreasures { get; set; }

        public IList<ICampaignCategory> CampaignCategories { get; set; }

        public ICampaignCategory BlinkingCampaignCategory { get; set; }

        public int FinalCampaingScenarioId { get; set; }

        /// <summary>
        /// Run this before the category, scenario and clear-state queries, since they read the
        /// collections and the difficulty map it builds.
        /// </summary>
        public void SelfRefresh (IList<CampaignStatus> campaignStatus, IList<Sisters.WorldMapRival> worldMapRivals, IList<PersonWorldMapTreasure> personWorldMapTreasures)
        {
			// A fresh map replaces the old one on each call, and Add throws if two statuses share
			// a campaign_scenario_id.
			CampaignDifficulty = new Dictionary<int, CampaignDifficulty>();
			foreach(var status in campaignStatus)
			{
				CampaignDifficulty.Add(status.campaign_scenario_id, status.difficulty);
			}
            CampaignStatus = campaignStatus;
			// The async battle tutorial applies only while the player has no battle wins and async
			// battles are allowed.
			G.battleSrvc.IsAsyncBattleTutorial = (G.battleSrvc.BattleWinCount == 0) && G.battleSrvc.CanAsyncBattle;
			WorldMapRivals = worldMapRivals;
            PersonWorldMapTreasures = personWorldMapTreasures;
            var setCampaignCategories = new List<ICampaignCategory>();

            FinalCampaingScenarioId = 0;
            // With scenario ids 3, 1 and 7, the sorted list is 1, 3, 7 and the final id is 7. With
            // no statuses it stays 0.
            int count = campaignStatus.Count;
            if (count > 0)
            {
                List<int> list = new List<int>();
                foreach (var item in campaignStatus)
                {
                    list.Add(item.campaign_scenario_id);
                }
                list.Sort();
                FinalCampaingScenarioId = list[list.Count -1]; // 昇順でソートしているので一番後ろを最後にする
            }

            // Builds one category per master entry. If several are blinking, the last one in
            // master order wins. If none blinks, BlinkingCampaignCategory keeps whatever value it
            // had before.
            foreach (var baseCategory in G.campaignMRepos.GetWorldMapCampaignCategoryMasterList())
            {
                var setCategory = new CampaignCategory(baseCategory, this.CampaignDifficulty, WorldMapRivals, PersonWorldMapTreasures, FinalCampaingScenarioId);
                setCampaignCategories.Add(setCategory);
                if (setCategory.IsBlinking)
                {
                    this.BlinkingCampaignCategory = setCategory;
                }
            }
            this.CampaignCategories = setCampaignCategories;
        }

		#region テクノロジーで必要になるキャンペーン情報
		Dictionary<int, CampaignRewardMaster> campTechCondition;
		/// <summary>
		/// Lazily maps each technology element id to its reward master. It is built on first read
		/// and never rebuilt, and a repeated element_m_id makes Add throw.
		/// </summary>
		public Dictionary<int, CampaignRewardMaster> CampaignTechCondition
		{
			get
			{
				if (campTechCondition == null)
				{
					campTechCondition = new Dictionary<int, CampaignRewardMaster>();
					var campaignRewardMaster = G.campaignMRepos.GetTechnologyRewardMasterList();
					foreach (var master in campaignRewardMaster)
					{
						campTechCondition.Add(master.element_m_id, master);
					}
				}
				return campTechCondition;
			}
		}

		/// <summary>
		/// A technology with no campaign reward entry counts as cleared. Otherwise its scenario
		/// must be cleared at the listed difficulty or higher.
		/// </summary>
		public bool IsCampaignClearedForTechnology(int technologyMId)
		{
			if (!CampaignTechCondition.ContainsKey(technologyMId))
				return true;

			return HasCleared(
				CampaignTechCondition[technologyMId].campaign_scenario_id,
				CampaignTechCondition[technologyMId].difficulty);
		}
		#endregion

		/// <summary>
		/// Returns a new CampaignCategory each call, not the instance held in CampaignCategories,
		/// so compare by CampaignCategoryID.
		/// </summary>
		public ICampaignCategory GetNewestCategory()
		{
            WorldMapCampaignCategoryMaster baseCategory;
            if (BlinkingCampaignCategory == null)
			{
                // クリアしたステータスを持っていない場合には、最新として最終シナリオを返却する
                var lastScenario = G.campaignMRepos.GetWorldMapCampaignLastScenarioMaster();
                baseCategory = G.campaignMRepos.GetWorldMapCampaignCategoryMaster(lastScenario.campaign_category_id);
			}
			else
            {
                baseCategory = G.campaignMRepos.GetWorldMapCampaignCategoryMaster(this.BlinkingCampaignCategory.CampaignCategoryID);
			}
			return new CampaignCategory(baseCategory, this.CampaignDifficulty, WorldMapRivals, PersonWorldMapTreasures, FinalCampaingScenarioId);
		}

		/// <summary>
		/// Finds the newest category in CampaignCategories by id and steps back `before` places.
		/// For example, newest at index 3 with before 1 returns index 2. If before exceeds the
		/// newest's index, the list indexer gets a negative index.
		/// </summary>
		public ICampaignCategory GetBeforeCategoryFromNewest(int before = 1)
		{
			var newest = GetNewestCategory();
			var categorys = this.CampaignCategories;
			for (int i = 0, cnt = categorys.Count; i < cnt; ++i)
			{
				if (categorys[i].CampaignCategoryID == newest.CampaignCategoryID)
				{
					return categorys[i - before];
				}
			}
			return null;
		}

        /// <summary>
        /// With no status at all, the first scenario is newest. With status but no blinking
        /// scenario, the last one is. First() throws on an empty scenario list.
        /// </summary>
        public ICampaignScenario GetNewestScenario(ICampaignCategory category)
        {
            if (this.CampaignStatus.Count < 1)
            {
                return category.CampaignScenarios.First();
            }
            else if (category.BlinkingCampaignScenario == null)
            {
                return category.CampaignScenarios.Last();
            }
            return category.BlinkingCampaignScenario;
        }

        /// <summary>
        /// Scenarios in locked categories are skipped, so their ids yield null here just like
        /// unknown ids.
        /// </summary>
        public DataModel.ICampaignScenario GetCampaignScenarioByScenarioId(int scenarioId)
        {
            foreach (var category in CampaignCategories)
            {
                if (!category.IsUnlocked)
                {
                    continue;
                }
                foreach (var scenario in category.CampaignScenarios)
                {
                    if (scenario.CampaignScenarioID == scenarioId)
                    {
                        return scenario;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Random.Next(1) can only return 0, so the player is always group 0 and the enemy group 1.
        /// Unlike BattleStart, this neither initializes BattleCondition nor sets map, fog or battle
        /// id.
        /// </summary>
        public void SetUpDeckData(DataModel.ICampaignLevel level)
		{
			var rnd = new System.Random((int)(DateTime.Now.Ticks));
			var myArmyGroup = rnd.Next(1);
			var enemyArmyGroup = 1 - myArmyGroup;
			SetUpMyArmyData(myArmyGroup);
			SetUpEnemyArmyData(enemyArmyGroup, (CampaignLevel)level);
			BattleCondition.SetCampaignMode(true);
			BattleCondition.SetTimeLimit(level.TimeLimit);
		}

		public void BattleStart(CampaignLevel level, bool is_event, IList<int> itemMIds, Action<bool> onResponse, Action onBattleEventFinished, Action onSoldierNotEnough, Action onRestrictedBattleError)
		{
			// Set before the remote calls, so it is already set even if the start request fails.
			CurrentlyRagingCampaignBattle = level;

			// Replaced with a no-op so the error table maps BATTLE_EVENT_FINISHED to a callable
			// handler. The other two handlers go in as given.
			if (onBattleEventFinished == null) onBattleEventFinished = () => { };

			// The interior save completes before CallStart is issued, and battle setup runs only
			// inside the start response callback.
			G.interiorServiceRemote.Save(() =>
			{
				G.campaignServiceRemote.CallStart(level.CampaignScenario.CampaignScenarioID, level.Difficulty, is_event, itemMIds, response =>
				{
				    if (response != null) {
				        // currentBattleId is updated only for a non-null response, so a null
				        // response leaves the previous id in place.
				        this.currentBattleId = response.campaign_battle_id;
				    }
					// Initialize is called before the setters so map, fog, armies, mode, time
					// limit, battle id and boost items all apply to a freshly initialized
					// condition.
					BattleCondition.Initialize();
					BattleCondition.SetSelectMap(level.CampaignScenario.Map);
					BattleCondition.SetExistsFog(level.FogEnable);
					var rnd = new System.Random((int)(DateTime.Now.Ticks));
					var myArmyGroup = rnd.Next(1);
					var enemyArmyGroup = 1 - myArmyGroup;
					SetUpMyArmyData(myArmyGroup);
					SetUpEnemyArmyData(enemyArmyGroup, level);
					BattleCondition.SetCampaignMode(true);
					BattleCondition.SetTimeLimit(level.TimeLimit);
					BattleCondition.SetBattleID(response.campaign_battle_id);
					BattleCondition.SetUsingBoostItem(response.used_items);
					// onResponse gets true only when the server returned a response.
					onResponse(response != null);
				},
				new Dictionary<ErrorCode, Action>{
					{ ErrorCode.BATTLE_EVENT_FINISHED, onBattleEventFinished },
					{ ErrorCode.SOLDIER_NOT_ENOUGH, onSoldierNotEnough },
					{ ErrorCode.RESTRICTED_BATTLE, onRestrictedBattleError}});
			}, false);
		}

		public ICampaignLevel CurrentlyRagingCampaignBattle { get; set; }

        /// <summary>
        /// False until SelfRefresh has built the map. A higher stored difficulty satisfies a lower
        /// request: stored 2 and asked 1 is true, stored 2 and asked 3 is false.
        /// </summary>
        public bool HasCleared(int campaignScenarioID, CampaignDifficulty difficulty)
        {
			if (CampaignDifficulty == null) return false;

			if (!CampaignDifficulty.ContainsKey(campaignScenarioID) || CampaignDifficulty[campaignScenarioID] < difficulty)
				return false;
			return true;
		}

		#region 留守番の為の情報
		/// <summary>
		/// Hero master ids added through AddSortieHero, kept without duplicates. Nothing in this
		/// class clears the list.
		/// </summary>
		List<int> sortieHeroes = new List<int>();

		public void AddSortieHero(int heroMId)
		{
			if (!sortieHeroes.Contains(heroMId))
				sortieHeroes.Add(heroMId);
		}

		/// <summary>
		/// Builds a new list on every read from the valid slots of myArmy whose hero was registered
		/// with AddSortieHero, in army slot order.
		/// </summary>
		public IList<SortieSoldier> SortieSoldiers
		{
			get
			{
				IList<SortieSoldier> result = new List<SortieSoldier>();
				for (int i = 0; i < myArmy.Length; i++)
				{
					if (myArmy [i].isValid == false)
						continue;

					if (sortieHeroes.Contains(myArmy [i].hero_m_id))
						result.Add(new SortieSoldier(myArmy [i].hero_m_id, myArmy [i].s_battle_soldier_m_id, myArmy [i].s_num));
				}
				return result;
			}
		}
		#endregion

		public bool ReportBattleFinish(bool didWin, Action<BattleResultRewards, List<CampaignStatus>> callback)
		{
			// Returns false without contacting the server when no battle id is stored. Otherwise
			// it returns true at once, before the response arrives.
			if (currentBattleId < 1) return false;
			G.campaignServiceRemote.CallFinish(currentBattleId, didWin, SortieSoldiers, G.objectiveService.PreAchievedIdsForServerCheck, (response) =>
			{
				// The caller's callback runs before the current battle is cleared and before
				// limit-break and objective updates are applied.
				if (callback != null)
					callback(response.battle_result_rewards, response.unlocked_campaigns);

				CurrentlyRagingCampaignBattle = null;

				// Each limit-break result and each objective statistic from the rewards is pushed
				// into the deck and objective services.
				var limitBreakResults = response.battle_result_rewards.limit_break_results;
				foreach (var item in limitBreakResults)
				{					
					G.deckService.UpdateMergeHeroAndSocialPoint(item);
				}			

				foreach (var stat in response.battle_result_rewards.objective_statistics)
				{
					G.objectiveService.UpdateObjectiveCriteriaTotal(stat.ObjectiveGroup, stat.TotalValue);
				}	
			});

			return true;
		}

        public string MapDescription { get; private set; }
        public string ScenarioName { get; private set; }

        #region PvPデータ
		/// <summary>
		/// Splits the shared soldier pool among deck slots in slot order. Each slot takes the
		/// smaller of its hero's NumberOfSoldier and what is left of that soldier type. For
		/// example, with two slots of one type each wanting 10 and a pool of 15, they get 10 and 5.
		/// A slot with no hero, or a type missing from the pool, gets 0.
		/// </summary>
		void SetUpMyArmyData(int groupId)
		{
			var currentCivilization = G.playerCivilization.CurrentCivilization;
			int civilizationId = currentCivilization.CivilizationID;
			int age = currentCivilization.Age;
			var unlockedTechnologies = G.city.TechnologyTree.UnlockedTechnologies;
			var deck = G.deckService.ActiveDeck;
			var heroes = deck.GetHeroes();
			var soldierTypeIds = deck.GetTroops().Select(t => t.SoldierTypeId).ToArray();
			var soldierSupplyCounts = new int[Constants.DECK_MEMBER_COUNT];
			var supplyMap = G.battleSrvc.GetSoldierCounts();
			for (int i = 0; i < Constants.DECK_MEMBER_COUNT; i++)
			{
				int defaultNum = 0;
				if (heroes[i] != null)
				{
					defaultNum = heroes[i].NumberOfSoldier;
				}
				int suppliedNum = 0;
				int soldierTypeId = soldierTypeIds[i];
				if (supplyMap.ContainsKey(soldierTypeId))
				{
					int total = supplyMap[soldierTypeId];
					suppliedNum = System.Math.Min(defaultNum, total);
					// Reduces the pool entry so later slots of the same soldier type see only the
					// remainder.
					supplyMap[soldierTypeId] = total - suppliedNum;
				}
				soldierSupplyCounts[i] = suppliedNum;
			}
			myArmy = new ActiveArmy(
				G.playerService.ID, deck.ID, civilizationId, age, unlockedTechnologies, heroes, soldierTypeIds, soldierSupplyCounts,
				G.playerService.Name, G.playerService.Level, string.Empty);
			// The group id is set before the army is handed to BattleCondition.
			myArmy.GroupID = groupId;

			BattleCondition.SetUpMyArmyData(myArmy);
		}

		/// <summary>
		/// The enemy main deck is placed by each entry's order_id, while reinforcements are packed
		/// into slots 0, 1, 2 and so on in master order. Both armies share the same technology list
		/// and group id.
		/// </summary>
		void SetUpEnemyArmyData(int groupId, CampaignLevel level)
		{
			BattleCondition.SetEnemyPlayerAIData(level.EnemyAI, false, level.EnemyAISetting);
			BattleCondition.SetEnemyAddBrInfo(level.BattleResourceGetBase, level.BattleResourceAddInterval, level.BattleResourceStartValue);
			var deckPackMaster = G.unitMRepos.GetDeckPackMaster(level.EnemyDeckId);
			var reinforcementDeckInfo = G.campaignMRepos.GetEnemyReinforcementMaster(level.ReinforcementDeckId);
			var heroes = new IHero[Constants.DECK_MEMBER_COUNT];
			var soldierIds = new int[Constants.DECK_MEMBER_COUNT];
			var soldierQuantities = new int[Constants.DECK_MEMBER_COUNT];
			var reinforceHeroes = new IHero[Constants.DECK_MEMBER_COUNT];
			var reinforceSoldierIds = new int[Constants.DECK_MEMBER_COUNT];
			var reinforceSoldierQuantities = new int[Constants.DECK_MEMBER_COUNT];
			foreach (var enemyHero in deckPackMaster)
			{
				var orderId = enemyHero.order_id;
				// Entries whose order_id falls outside the deck are dropped, and a later entry
				// with the same order_id overwrites an earlier one.
				if (orderId < 0 || orderId >= Constants.DECK_MEMBER_COUNT)
					continue;

				var person = new PersonHero(int.MaxValue, 0, 0, enemyHero.hero_level, enemyHero.hero_m_id, 0L);

				var hero = new Hero(person, level.EnemyCivilizationId, level.EnemyAge);
				heroes[orderId] = hero;
				soldierIds[orderId] = enemyHero.soldier_id;
				soldierQuantities[orderId] = enemyHero.soldier_quantity;
				BattleCondition.AddEnemyAIData(orderId, enemyHero.enemy_ai);
			}
			var reinforceIndex = 0;

            foreach (var reinforceInfo in reinforcementDeckInfo) 
            {
				// Reinforcement entries beyond DECK_MEMBER_COUNT are ignored.
				if (reinforceIndex >= Constants.DECK_MEMBER_COUNT)
					break;

				var person = new PersonHero(int.MaxValue, 0, 0, reinforceInfo.hero_level, reinforceInfo.hero_m_id, 0L);

				var hero = new Hero(person, level.EnemyCivilizationId, level.EnemyAge);
				reinforceHeroes[reinforceIndex] = hero;
				reinforceSoldierIds[reinforceIndex] = reinforceInfo.soldier_id;
				reinforceSoldierQuantities[reinforceIndex] = reinforceInfo.soldier_quantity;
				// The event's deck id is the reinforcement slot index just filled, and its
				// starting count comes from reinforcement_type, so the event and the reinforcement
				// army refer to the same slot.
				var sortieEvent = new CampaignReinforcementEvent(reinforceInfo.reinforcement_point_id, reinforceIndex, reinforceInfo.reinforcement_type, reinforceInfo.reinforcement_time, reinforceInfo.special_effect);
				BattleCondition.AddReinforcementEvent(sortieEvent);
				BattleCondition.AddReinforcementAIData(reinforceIndex, reinforceInfo.reinforcement_ai);
				reinforceIndex++;
			}

			var technologyIds = new List<int>();
			var technologies = G.technologyMRepos.GetTechnologyPackMaster(level.EnemyTechnologyPackId);
			foreach (var technology in technologies)
			{
				technologyIds.Add(technology.technology_m_id);
			}

			BattleCondition.SetUpEnemyArmyData(new ActiveArmy(int.MaxValue, 0L,
				level.EnemyCivilizationId, level.EnemyAge, technologyIds,
				heroes, soldierIds, soldierQuantities, "campaign enemy name.", 1, string.Empty){ GroupID = groupId } );

            
			BattleCondition.SetUpReinforcementArmyData(new ActiveArmy(int.MaxValue, 0L,
				level.EnemyCivilizationId, level.EnemyAge, technologyIds,
				reinforceHeroes, reinforceSoldierIds, reinforceSoldierQuantities, "campaign reinforce enemy name.", 1, string.Empty){ GroupID = groupId } );

		}
		#endregion

		/// <summary>
		/// Wraps each graphic master row for the given map type as a CampaignWorldMapInfo, in
		/// repository order.
		/// </summary>
		public IList<ICampaignWorldMapInfo> GetCampaignWorldMapInfoForSplice( WorldMapGraphicType mapType)
		{
			var mapData = new List<ICampaignWorldMapInfo>();
			
			var core =  G.campaignMRepos.GetWorldMapGraphicMasterList(mapType);
			foreach (var c in core)
			{
				mapData.Add(new CampaignWorldMapInfo(c.map_x, c.map_y, c.type, c.graphic));
			}
			return mapData;
		}

		/// <summary>
		/// Null until the first SelfRefresh, which is why HasCleared checks for null.
		/// </summary>
		private Dictionary<int, CampaignDifficulty> CampaignDifficulty;

		#region PvPで使われているプロパティ
		/// <summary>
		/// These properties read the player service and the tier master on every access, with no
		/// caching.
		/// </summary>
		public int HonorPoints
		{
			get
			{
				return G.playerService.HonorPoints;
			}
		}
		public string TireTitle
		{
			get
			{
				return G.tireMRepos.GetTireClassesMaster(G.playerService.TireClassMId).title;
			}
		}
		/// <summary>
		/// Null when there is no tier at TireClassMId + 1, so the top tier has no promotion point.
		/// </summary>
		public int? TireClassesPromotionPoint
		{
			get
			{
				if (TireClassesHigherTitle != null)
					return G.tireMRepos.GetTireClassesMaster(G.playerService.TireClassMId).promotion_point;
				else
					return null;
			}
		}

		public int TireClassesDemotionPoint
		{
			get
			{
				return G.tireMRepos.GetTireClassesMaster(G.playerService.TireClassMId).demotion_point;
			}
		}

		public string TireClassesHigherTitle
		{
			get
			{
				// Neighbouring tiers are looked up as TireClassMId plus or minus 1, and the result
				// is null when that id has no master entry.
				var tmp = G.tireMRepos.GetTireClassesMaster(G.playerService.TireClassMId + 1);
				if (tmp != null)
					return tmp.title;
				else
					return null;
			}
		}

		public string TireClassesLowerTitle
		{
			get
			{
				var tmp = G.tireMRepos.GetTireClassesMaster(G.playerService.TireClassMId - 1);
				if (tmp != null)
					return tmp.title;
				else
					return null;
			}
		}
		#endregion

		[Obsolete ("FIXME: omit")]
		public bool IsEventModeNow {
			get {
				// True while a reward-rate override for CAMP_REWARD_AMOUNT_RATE exists at the
				// current clock time.
				var aoe = G.parameterOverride.GetAoeParameterOverride("CAMP_REWARD_AMOUNT_RATE", G.Clock.Now);
				return aoe != null;
			}
		}

		public long EventRemainingSeconds {
			get {
				var aoe = G.parameterOverride.GetAoeParameterOverride("CAMP_REWARD_AMOUNT_RATE", G.Clock.Now);
				if (aoe == null)
					return 0;

				// Remaining time is end minus now, clamped at zero. For example, end 1000 and now
				// 400 gives 600, and a past end gives 0.
				var sec = (aoe.end - G.Clock.Now);
				if (sec > -1)
					return sec;
				else
					return 0;
			}
		}

		public float GetResourceEventRate()
		{
			var aoe = G.parameterOverride.GetAoeParameterOverride("CAMP_REWARD_AMOUNT_RATE", G.Clock.Now);
			if (aoe == null)
				return 1.0f;
			// Without an active override the rate is 1.0. Otherwise parameter_value goes through
			// Permillion.ToRate.
			return (float)Permillion.ToRate(aoe.parameter_value);
		}

        public bool IsShowOpenEffectCampaignCategory()
        {
            if (CampaignCategories == null)
            {
                return false;
            }
			// With nothing stored, 1 is used, so the effect is shown only when an unlocked
			// category id above 1 exists. After this default, HasValue is always true.
			var userLast = G.personDataService.OpenEffectCampaignCategoryId;
			if (!userLast.HasValue)
			{
				// 1章クリアして訪問してたら演出表示しない
				userLast = 1;
			}
            foreach (var category in this.CampaignCategories)
            {
                if (category.IsUnlocked)
                {
					if (userLast.HasValue && category.CampaignCategoryID > userLast.Value)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Stores the highest unlocked category id, which makes IsShowOpenEffectCampaignCategory
        /// return false until a higher category unlocks. If no category is unlocked, nothing is
        /// stored.
        /// </summary>
        public void OpenEffectCampaignCategory()
        {
            if (CampaignCategories == null)
            {
                return;
            }
            int openId = 0;
            foreach (var category in this.CampaignCategories)
            {
                if (category.IsUnlocked && category.CampaignCategoryID > openId)
                {
                    openId = category.CampaignCategoryID;
                }
            }
            if (openId != 0)
            {
                G.personDataService.OpenEffectCampaignCategoryId = openId;
            }
        }

        FocusWorldMapInfo focusWorldMapPosition;

        public IFocusWorldMapInfo FocusWorldMapPosition
        {
            get
            {
                if (focusWorldMapPosition == null)
                {
                    // Loads the saved focus once. If nothing deserializes, it creates one focused
                    // on the newest scenario and writes it back immediately.
                    focusWorldMapPosition = FocusWorldMapInfo.Deserialize(G.personDataService.LastFocusedWorldMapInfo);

                    //saveDataがなかったら初期値をセットしておく
                    if (focusWorldMapPosition == null)
                    {
                        focusWorldMapPosition = new FocusWorldMapInfo();
                        focusWorldMapPosition.SetFocusNewestCampaignScenario();
                        G.personDataService.LastFocusedWorldMapInfo = focusWorldMapPosition.Serialize();
                    }
                }
                return focusWorldMapPosition;
            }
        }

        public void SetFocusNewestCampaignScenario()
        {
            this.FocusWorldMapPosition.SetFocusNewestCampaignScenario();
        }

        public void SetFocusClearedCampaignScenario(ICampaignScenario scenario)
        {
            if (scenario == null)
            {
                return;
            }
            this.FocusWorldMapPosition.SetFocusClearedCampaignScenario(scenario.CampaignScenarioID);
        }

        public void SetFocusAasynBattleRival(IWorldMapRival opponent)
        {
            if (opponent == null)
            {
                return;
            }
            this.FocusWorldMapPosition.SetFocusAsyncBattleRival(opponent.PinX, opponent.PinY);
        }

        public void SetFocusDominanceRival(IDominanceWorldMapRivalPin opponent)
        {
            if (opponent == null)
            {
                return;
            }
            this.FocusWorldMapPosition.SetFocusDominanceRival(opponent.PinX, opponent.PinY);
        }

        public void SaveLastFocusedWorldMapInfo()
        {
            // Serializes the cached field directly, so FocusWorldMapPosition must have been read
            // or set at least once before this is called.
            G.personDataService.LastFocusedWorldMapInfo = this.focusWorldMapPosition.Serialize();
        }
    }
}
