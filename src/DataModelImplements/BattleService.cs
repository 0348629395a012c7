/*
 * Prepares player-versus-player battles on the client and answers the checks that come before
 * them. It compares the active deck with the soldiers the city owns, prices the gem cost of
 * filling any gap, and can pay that cost by speeding up production or adding soldiers to the pool.
 * It builds both armies and passes them to the static BattleCondition. The rival comes from the
 * server response or, during the first-battle tutorial, from an NPC master record. Start, finish,
 * world-map, treasure and restore requests go through G.battleServiceRemote, and each callback
 * stores its response on this object for later reads. The class also lists the battle buildings
 * and siege weapons that the unlocked technologies allow, and looks up time-limited bonus events.
 */
using Jackpot;
using System.Collections.Generic;
using DataModel;
using System.Diagnostics;
using DataStorage;
using System.Linq;
using Sisters;
using DataModel.TroopsClasses;
using System;

namespace DataModelImplements
{
    /// <summary>
    /// Most state is read from and written to the shared G services, so results depend on the
    /// current city, deck and player. A read of a computed property can give a different answer
    /// after any of those services change.
    /// </summary>
    public class BattleService : IBattleService, IBattleSortiedSoldiersData
    {
        #region Fields
        /// <summary>
        /// Seeded from the low 32 bits of the current tick count. Used for the random map choice
        /// and for the group number in AsyncReportStart.
        /// </summary>
        private System.Random rnd = new System.Random((int)System.DateTime.Now.Ticks);
        private ILogger logger;
        #endregion

        #region Local Properties
        /// <summary>
        /// Backing field for SelectedMap. It stays null until the getter first runs or SetSelectMap
        /// assigns it.
        /// </summary>
        private Sisters.BattleMapMaster selectedMap;
        /// <summary>
        /// Holds the rival-change cost from the last WorldMap response. While it has no value, Cost
        /// computes the price locally.
        /// </summary>
        private int? rivalChangeCost;
        #endregion

        #region Constructors
        /// <summary>
        /// With a zero win count, IsAsyncBattleTutorial becomes true whenever async battle is
        /// already released. Type 0 and id 0 are cast to the battle type and stored as the
        /// pending-restore values.
        /// </summary>
        public BattleService() : this(new AsyncOffensiveBattleCount(0, 0), 0, 0)
        {
        }
        #endregion

        #region Sortied Soldiers
        /// <summary>
        /// Master hero ids recorded by AddSortieHero. SortieSoldiers uses them to pick which MyArmy
        /// entries go into the finish report.
        /// </summary>
        private List<int> sortieHeroes = new List<int>();
        #endregion

        /// <summary>
        /// The three arguments describe the player's async win count and any battle left
        /// unfinished. IsExistRestartBattle and GetRestoreParam read these values unchanged later.
        /// </summary>
        public BattleService(AsyncOffensiveBattleCount count, int incompleteBattleType, long incompleteBattleId)
        {
            this.logger = Jackpot.Logger.Get<BattleService>();
            this.TierPromotionCount = 0;

            this.BattleWinCount = count.battle_win_count;
            // Evaluating CanAsyncBattle here reads G.campaignService, so campaign status must
            // already be loaded before this constructor runs.
            this.IsAsyncBattleTutorial = (BattleWinCount == 0 && CanAsyncBattle);

            // The raw int is cast straight to the enum without a range check.
            this.IncompleteBattleType = (Sisters.BattleType)incompleteBattleType;
            this.IncompleteBattleId = incompleteBattleId;
        }

        /// <summary>
        /// Count of tier up
        /// </summary>
        public int TierPromotionCount { get; private set; }

        /// <summary>
        /// Battle win count.
        /// </summary>
        public int BattleWinCount { get; private set; }

        /// <summary>
        /// Battle introduction for the first time.
        /// </summary>
        public bool IsAsyncBattleTutorial { get; set; }

        /// <summary>
        /// Incomplete Battle Type
        /// </summary>
        public Sisters.BattleType IncompleteBattleType { get; private set; }

        /// <summary>
        /// Incomplete Battle Id
        /// </summary>
        public long IncompleteBattleId { get; private set; }

        /// <summary>
        /// Passes straight through to the persisted person data, so it keeps its value across
        /// sessions, unlike IsAsyncBattleTutorial.
        /// </summary>
        public bool IsClearAsyncBattleTutorialDisplay
        {
            get
            {
                return G.personDataService.IsClearAsyncBattleTutorialDisplay;
            }
        }

        /// <summary>
        /// Lazy: the first read with no map chosen picks one at random from the async maps. After
        /// that, the same map is returned until SetSelectMap replaces it.
        /// </summary>
        public Sisters.BattleMapMaster SelectedMap
        {
            get
            {
                if (selectedMap == null)
                {
                    selectedMap =  RandomMap();
                }

                return selectedMap;
            }

            private set
            {
                selectedMap = value;
            }
        }

        /// <summary>
        /// Stores the map and hands it to BattleCondition in one step, so the battle scene and this
        /// service agree on the map. Assign the map only through here.
        /// </summary>
        private void SetSelectMap(Sisters.BattleMapMaster mapMaster){
            SelectedMap = mapMaster;
            BattleCondition.SetSelectMap(SelectedMap);
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are removed from builds that do
        /// not define DEBUG. It installs a map with the given ids and time limit and fixed weather,
        /// effect and a 1280 reference resolution.
        /// </summary>
        [Conditional("DEBUG")]
        public void InjectMap(int mapNo, int mapObjectNo, int timeLimit, int mapId)
        {
            SetSelectMap(new Sisters.BattleMapMaster(
                mapId,
                mapNo,
                "map description",
                Sisters.MapWeatherType.sunny,
                mapObjectNo,
                Sisters.MapEffectType.none,
                timeLimit,
                Sisters.MapUseTargetType.all,
                1280, // ReferenceResolutionX
                1280  // ReferenceResolutionY
            ));
        }

        /// <summary>
        /// Both armies are null until the setup methods run. SetUpMyArmyData fills MyArmy.
        /// SetUpEnemyArmyData or SetUpNPCEnemyArmyData fill Enemy.
        /// </summary>
        public ActiveArmy MyArmy { get; private set; }
        public ActiveArmy Enemy { get; private set; }

        /// <summary>
        /// True once any soldier type in the active deck has a positive owned count, even if that
        /// count is below what the deck needs. An empty deck or one with only null slots gives
        /// false.
        /// </summary>
        public bool CanStartBattle
        {
            get
            {
                // Null soldier entries are skipped, and a type missing from the owned-count
                // dictionary counts as zero.
                Dictionary<int, int> soldierCounts = G.city.GetSoldierCounts();
                foreach (var soldier in G.deckService.ActiveDeckInternal.GetSoldiers())
                {
                    if (soldier == null) continue;
                    if (soldierCounts.ContainsKey(soldier.ID) && soldierCounts[soldier.ID] > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// SoldierShortage only stores positive gaps, so this is true exactly when that dictionary
        /// is empty.
        /// </summary>
        public bool CanDeckFullStartBattle
        {
            get
            {
                var soldierShortageDict = SoldierShortage;
                foreach (var pair in soldierShortageDict)
                {
                    if (0 < pair.Value)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Builds a new dictionary on each read, keyed by soldier type, giving how many more
        /// soldiers the deck needs than the city owns. Example: two heroes each leading 10 of type
        /// 5 need 20; with 12 owned, the result is {5: 8}.
        /// </summary>
        public Dictionary<int, int> SoldierShortage
        {
            get
            {
                // 編成兵
                var deck = G.deckService.ActiveDeckInternal;
                var heroes = deck.GetHeroes();
                var soldiers = deck.GetSoldiers();
                var DeckSoldierCounts = new Dictionary<int, int>();
                // The hero and soldier arrays are indexed by the same deck slot. A slot with a
                // hero must also have a soldier entry, because soldiers[i].ID is read without a
                // null check.
                for (int i = 0; i < heroes.Length; i++)
                {
                    if (heroes[i] == null) continue;
                    if (!DeckSoldierCounts.ContainsKey(soldiers[i].ID))
                    {
                        DeckSoldierCounts.Add(soldiers[i].ID, 0);
                    }
                    // Several slots that use the same soldier type add into one total.
                    DeckSoldierCounts[soldiers[i].ID] += heroes[i].NumberOfSoldier;
                }

                // 所持兵
                var ownSoldierCounts = G.city.GetSoldierCounts();

                // 不足分
                var soldierShortageDict = new Dictionary<int, int>();
                foreach (var pair in DeckSoldierCounts)
                {
                    int ownCount = 0;
                    // TryGetValue leaves ownCount at 0 when the city has none of that type, so the
                    // whole deck requirement becomes the shortage.
                    ownSoldierCounts.TryGetValue(pair.Key, out ownCount);
                    var shortage = pair.Value - ownCount;
                    if (shortage > 0)
                    {
                        soldierShortageDict.Add(pair.Key, shortage);
                    }
                }

                return soldierShortageDict;
            }
        }

        /// <summary>
        /// The shortage still left after counting soldiers already queued in production buildings.
        /// Example: a gap of 8 with one building holding 5 not ready leaves 3. Entries can drop to
        /// 0 but are kept in the dictionary.
        /// </summary>
        Dictionary<int, int> AllShortenTimeSoldierShortage
        {
            get
            {
                var shortageDict = SoldierShortage;
                foreach (var building in G.city.ProducingSoldiers.Values)
                {
                    if (shortageDict.ContainsKey(building.SoldierTypeId))
                    {
                        // Math.Min caps the reduction at the remaining gap, so one building cannot
                        // push a value below zero. Several buildings of the same type reduce the
                        // gap one after another.
                        var amount = Math.Min(
                            shortageDict[building.SoldierTypeId],
                            building.NumberNotReady);
                        shortageDict[building.SoldierTypeId] -= amount;
                    }
                }
                return shortageDict;
            }
        }

        /// <summary>
        /// 製兵中のため足りない兵が完成すると一時停止で解消されるか
        /// </summary>
        /// <returns>Yes/No</returns>
        public bool CalcProducingSoldiersShortenDeckFull()
        {
            // Returns true when the soldiers still in production would cover every gap in the
            // deck, meaning a speed-up alone fills it. Buildings with nothing pending are skipped,
            // since a zero or negative NumberNotReady would give a zero or negative amount.
            var shortageDict = SoldierShortage;
            foreach (var building in G.city.ProducingSoldiers.Values)
            {
                if (building.NumberNotReady <= 0)
                {
                    continue;
                }
                if (shortageDict.ContainsKey(building.SoldierTypeId))
                {
                    var amount = Math.Min(
                        shortageDict[building.SoldierTypeId],
                        building.NumberNotReady);
                    shortageDict[building.SoldierTypeId] -= amount;
                }
            }
            // Covered types remain in the dictionary with value 0, so only positive values count
            // as a gap still open.
            foreach (var pair in shortageDict)
            {
                if (pair.Value > 0)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// 製兵スピードアップにかかる時間の合計のみ（施設毎は考慮しない）
        /// </summary>
        public int CalcShortenTimeOnlyCost
        {
            get
            {
                // The total is the full build time of every pending soldier: period times the
                // number not ready, summed over all producing buildings. It does not use the
                // remaining time. Example: period 30 with 4 pending adds 120 before conversion to
                // gems.
                long shortenTime = 0;
                foreach (var building in G.city.ProducingSoldiers.Values)
                {
                    if (0 < building.NumberNotReady)
                    {
                        // SoldierType ごとに製兵時間は immutable
                        var period = ProduceSoldierBuilding.GetPeriod(building.BuildingClassId, building.SoldierTypeId);
                        shortenTime += period * building.NumberNotReady;
                    }
                }
                // The summed seconds are turned into one gem price for the whole total, not priced
                // per building.
                return Building.CalculateCostShortenTime(shortenTime);
            }
        }

        /// <summary>
        /// 兵士充当や、最速完成で出力される費用
        /// </summary>
        private int CalcChargeSoldierCost
        {
            // Prices the soldiers still missing after production, as if they were bought outright.
            // Resource cost comes from the cheapest building and time cost from the fastest one.
            // The result is in the same gem unit as CalcShortenTimeOnlyCost.
            get{
                int cost = 0;

                var shortageDict = AllShortenTimeSoldierShortage;

                // キャラ毎足りない分を集計
                var maxBuildSpeed = new Dictionary<int, int>();
                var cheapestResource = new Dictionary<int, DataModel.ResourceSet>();

                // 足りない兵の中で一番使うリソースが安いリソースで充当する費用をだす
                var cheapestResourceRates = new Dictionary<int, int>();

                foreach (var building in G.city.ProducingSoldiers.Values)
                {
                    // Each building offers every soldier class it can make, so a type can appear
                    // under several buildings. Both tables keep the best value across all of them.
                    foreach (var soldierId in building.GetAvailableSoldierClassIds())
                    {
                        var period = ProduceSoldierBuilding.GetPeriod(building.BuildingClassId, soldierId);
                        // 最早完成時間求める
                        if (!maxBuildSpeed.ContainsKey(soldierId) || period < maxBuildSpeed[soldierId])
                        {
                            maxBuildSpeed[soldierId] = period;
                        }

                        var resourceRate = ProduceSoldierBuilding.cost_resource_rate(building.BuildingClassId, building.Building.Level);
                        // 最安リソースで製兵する場合の費用計算
                        if (!cheapestResource.ContainsKey(soldierId))
                        {
                            cheapestResourceRates.Add(soldierId, resourceRate);
                            cheapestResource.Add(soldierId, ProduceSoldierBuilding.GetCost(
                                building.BuildingClassId,
                                building.Building.Level,
                                soldierId));
                        }
                        else if (cheapestResourceRates[soldierId] > resourceRate)
                        {
                            // 兵士消費リソースレートが安ければ処理対象
                            cheapestResourceRates[soldierId] = resourceRate;

                            // コストに一時停止スピードアップは計上しない
                            cheapestResource[soldierId] = ProduceSoldierBuilding.GetCost(
                                building.BuildingClassId,
                                building.Building.Level,
                                soldierId);
                        }
                    }
                }

                long shortenTime = 0;
                DataModel.ResourceSet ucost = new DataModel.ResourceSet();

                foreach (var pair in shortageDict) // 足りない兵士
                {
                    // Example: a gap of 3 for a type whose fastest period is 20 adds 60 seconds to
                    // shortenTime. A type with value 0 adds nothing.
                    if (maxBuildSpeed.ContainsKey(pair.Key))
                    {
                        // 該当soldier_typeを作成する最速生産ビルでの完成時間
                        shortenTime += maxBuildSpeed[pair.Key] * pair.Value; // 足りない数
                    }
                    else
                    {
                        // When no current building can make this type, the period comes from the
                        // building class the repository names for that type.
                        int buildingClassId = G.buildingMRepos.GetBuildingClassIdForPeriod(pair.Key);
                        shortenTime += ProduceSoldierBuilding.GetPeriod(buildingClassId, pair.Key) * pair.Value;
                    }

                    if (cheapestResource.ContainsKey(pair.Key))
                    {
                        ucost += cheapestResource[pair.Key] * pair.Value; // 足りない数
                    }
                    else
                    {
                        // The fallback cost uses the class the repository names for cost, priced
                        // at building level 1.
                        int buildingClassId = G.buildingMRepos.GetBuildingClassIdForCost(pair.Key);
                        ucost += ProduceSoldierBuilding.GetCost(
                            buildingClassId,
                            1, // レベル1の製兵所のものとしておく
                            pair.Key) * pair.Value; // 足りない数
                    }
                }

                // Resource cost is converted to gems through TotalBuyingCost. The time cost for
                // all missing soldiers together is then added in a single conversion.
                cost = ucost.TotalBuyingCost;
                cost += Building.CalculateCostShortenTime(shortenTime);
                return cost;
            }
        }

        /// <summary>
        /// The total gem price of a full deck fill: speeding up everything in production plus
        /// buying the remaining gap. ChargeSoldier checks these two parts separately, in that
        /// order.
        /// </summary>
        public int ChargeSoldierCost
        {
            get
            {
                return CalcShortenTimeOnlyCost + CalcChargeSoldierCost;
            }
        }

        /// <summary>
        /// Picks the next step for the battle-start button. The checks run in order, and the first
        /// match wins: deck already full, not enough gems, soldier pool too small, one category's
        /// training capacity too small, and otherwise an automatic charge.
        /// </summary>
        public BattleAutoChargeLogicType ChargeSoldierStatus
        {
            get
            {
                // The cost is computed before the full-deck test, so it is evaluated even when
                // BattleStart is returned.
                int charge_soldier_cost = ChargeSoldierCost;
                if (CanDeckFullStartBattle)
                {
                    return BattleAutoChargeLogicType.BattleStart;
                }
                else if (charge_soldier_cost > G.playerService.VirtualMoney)
                {
                    return BattleAutoChargeLogicType.BuyGem;
                }

                // soldier_pool キャパオーバーのチェック
                int totalShortenedSoldierShortage = 0;
                // All remaining gaps are summed across types. The total is compared with the free
                // space in the soldier pool.
                foreach (var pair in AllShortenTimeSoldierShortage)
                {
                    totalShortenedSoldierShortage += pair.Value;
                }
                if (totalShortenedSoldierShortage > G.city.SoldierPoolVacancy)
                {
                    return BattleAutoChargeLogicType.LimitSoldierPool;
                }


                // 施設別キャパシティを求める
                var availablebuildlingsIdSetForBuilding = new Dictionary<int, List<IProduceSoldierBuilding>>();
                var buildingClassIds = G.city.GetAvailableBuildingClassData();
                var capacities = new Dictionary<BuildingCategory, int>();
                
                for (var i = 0; i < buildingClassIds.Count; i++)
                {
                    // Only the four soldier-producing building categories add to capacity. Every
                    // other category is skipped.
                    if (buildingClassIds[i].BuildingCategory != BuildingCategory.produce_soldier_militia
                        && buildingClassIds[i].BuildingCategory != BuildingCategory.produce_soldier_archer
                        && buildingClassIds[i].BuildingCategory != BuildingCategory.produce_soldier_cavalry
                        && buildingClassIds[i].BuildingCategory != BuildingCategory.produce_soldier_spearman)
                    {
                        continue;
                    }

                    var classId = buildingClassIds[i].BuildingClassID;
                    if (!availablebuildlingsIdSetForBuilding.ContainsKey(classId))
                    {
                        availablebuildlingsIdSetForBuilding.Add(classId, new List<IProduceSoldierBuilding>());
                    }

                    foreach (var produceSoldierBuilding in G.city.GetBuildingsByBuildingClassId(classId))
                    {
                        var buildingId = produceSoldierBuilding.BuildingId;
                        var building = G.city.GetProduceSoldierBuilding(buildingId);
                        availablebuildlingsIdSetForBuilding[classId].Add(building);

                        if (capacities.ContainsKey(buildingClassIds[i].BuildingCategory))
                        {
                            // Capacity per category is the sum of LimitTraining over all buildings
                            // of every class in that category. Example: two cavalry buildings with
                            // limit 5 each give 10.
                            capacities[buildingClassIds[i].BuildingCategory] += building.LimitTraining;
                        }
                        else
                        {
                            capacities.Add(buildingClassIds[i].BuildingCategory, building.LimitTraining);
                        }
                    }
                }

                var shortages = AllShortenTimeSoldierShortage;
                foreach (var pair in shortages)
                {
                    var capacity = 0;
                    // A soldier category outside the four handled cases leaves capacity at 0, so
                    // any positive gap of that type returns LimitBuildCapacity.
                    switch (G.deckService.GetSoldier(pair.Key).SoldierCategory)
                    {
                        case SoldierCategory.spear_man:
                            if (capacities.ContainsKey(BuildingCategory.produce_soldier_spearman))
                                capacity = capacities[BuildingCategory.produce_soldier_spearman];
                            break;
                        case SoldierCategory.militia:
                            if (capacities.ContainsKey(BuildingCategory.produce_soldier_militia))
                                capacity = capacities[BuildingCategory.produce_soldier_militia];
                            break;
                        case SoldierCategory.cavalry:
                            if (capacities.ContainsKey(BuildingCategory.produce_soldier_cavalry))
                                capacity = capacities[BuildingCategory.produce_soldier_cavalry];
                            break;
                        case SoldierCategory.archer:
                            if (capacities.ContainsKey(BuildingCategory.produce_soldier_archer))
                                capacity = capacities[BuildingCategory.produce_soldier_archer];
                            break;
                        default:
                            break;
                    }

                    // The check is per soldier type, not per category. Example: a cavalry gap of
                    // 12 against a capacity of 10 stops here, even if the other categories have
                    // spare room.
                    if (pair.Value > capacity)
                    {
                        return BattleAutoChargeLogicType.LimitBuildCapacity;
                    }
                }

                return BattleAutoChargeLogicType.AutoChargeRequired;
            }
        }

        /// <summary>
        /// Builds the player's army from the active deck and the current soldier counts, then
        /// registers it with BattleCondition. AsyncReportStart calls this again, so the army
        /// reflects the counts at the time of that call.
        /// </summary>
        public void SetUpMyArmyData()
        {
            ICivilization civ = G.playerCivilization.CurrentCivilization;
            int civ_id = civ.CivilizationID;
            int current_age = civ.Age;
            List<int> unlocked_technologies = G.city.TechnologyTree.UnlockedTechnologies;
            IDeck defence_deck = G.deckService.ActiveDeck;
            IHero[] heroes = defence_deck.GetHeroes();
            int[] soldier_type_ids = defence_deck.GetTroops().Select(t => t.SoldierTypeId).ToArray();
            int[] num_of_soldiers = new int[DataModel.Constants.DECK_MEMBER_COUNT];
            // GetSoldierCounts switches to the restored loss table when an interrupted battle
            // exists, so a resumed battle gets the remaining strength.
            var soldierCounts = GetSoldierCounts();
            for (int i = 0; i < DataModel.Constants.DECK_MEMBER_COUNT; ++i)
            {
                int current_actual_soldier_count = 0;
                // An empty slot keeps a requested count of 0 and so receives no soldiers, though
                // its soldier type id is still passed on.
                if (heroes[i] != null)
                {
                    current_actual_soldier_count = heroes[i].NumberOfSoldier;
                }
                int n = 0;
                int soldierTypeId = soldier_type_ids[i];
                if (soldierCounts.ContainsKey(soldierTypeId)){
                    int ownCount = soldierCounts[soldierTypeId];
                    // 足りなかったら所持数分は入れて残りは0
                    n = Math.Min(current_actual_soldier_count, ownCount);
                    soldierCounts[soldierTypeId] = ownCount - n;
                }
                num_of_soldiers[i] = n;
            }
            this.MyArmy = new ActiveArmy(
                G.playerService.ID,
                defence_deck.ID,
                civ_id,
                current_age,
                unlocked_technologies,
                heroes,
                soldier_type_ids,
                num_of_soldiers,
                G.playerService.Name,
                G.playerService.Level,
                string.Empty);

            BattleCondition.SetUpMyArmyData(MyArmy);
        }

        /// <summary>
        /// Builds the rival army from RivalInfo, which must already hold the server response. Then
        /// it passes the army, the battle-resource gain settings and the enemy AI from the rival's
        /// tier class to BattleCondition.
        /// </summary>
        void SetUpEnemyArmyData()
        {
            // 敵兵リソース自動追加 事前計算値
            BattleCondition.SetEnemyAddBrInfo(
                RivalInfo.rival_args.person.TireClassMaster.battle_resource_get_base,
                RivalInfo.rival_args.person.TireClassMaster.battle_resource_add_interval,
                RivalInfo.rival_args.person.TireClassMaster.battle_resource_start_value
            );

            // The first deck is the default. The first deck marked favorite replaces it, so decks
            // must contain at least one entry.
            var deck = RivalInfo.rival_args.decks[0];
            foreach (var d in RivalInfo.rival_args.decks)
            {
                if (d.is_favorite)
                {
                    deck = d;
                    break;
                }
            }
            var unlocked_technologies = RivalInfo.rival_args.technologies;
            IHero[] heroes = new IHero[DataModel.Constants.DECK_MEMBER_COUNT];
            int[] soldier_type_ids = new int[DataModel.Constants.DECK_MEMBER_COUNT];
            int[] num_of_soldiers = new int[DataModel.Constants.DECK_MEMBER_COUNT];

            // Each hero is placed at its order_id slot. Slots not named by any hero keep null, 0
            // soldiers and soldier type 0.
            foreach (var hero in deck.hero_list)
            {
                int n = hero.order_id;
                var personHero = RivalInfo.rival_args.heroes.FirstOrDefault(t => t.id == hero.hero_id);
                // If the hero id is not in the rival's hero list, the slot stays empty with 0
                // soldiers, but its soldier type is still recorded.
                if (personHero == null)
                {
                    heroes[n] = null;
                    num_of_soldiers[n] = 0;
                }
                else
                {
                    var h = new Hero(personHero, RivalInfo.rival_args.person.MainCivilizationID, RivalInfo.rival_args.person.Age);
                    heroes[n] = h;
                    // The enemy's soldier count is the hero's full NumberOfSoldier. Unlike MyArmy,
                    // it is not limited by any owned stock.
                    num_of_soldiers[n] = h.NumberOfSoldier;
                }

                soldier_type_ids[n] = hero.soldier_id;
            }

            var person = RivalInfo.rival_args.person;
            this.Enemy = new ActiveArmy(
                person.id,
                deck.id,
                person.MainCivilizationID,
                person.Age,
                unlocked_technologies,
                heroes,
                soldier_type_ids,
                num_of_soldiers,
                person.Name,
                person.Level,
                string.Empty);

            BattleCondition.SetUpEnemyArmyData(Enemy);

            BattleCondition.SetEnemyPlayerAIData(
                RivalInfo.rival_args.person.TireClassMaster.enemy_ai,
                true,
                RivalInfo.rival_args.person.TireClassMaster.enemy_ai_setting);
        }

        /// <summary>
        /// Builds an NPC opponent from a battle NPC master. It creates a RivalInfo for it whose
        /// heroes, decks and technologies are null, then fills Enemy and BattleCondition from the
        /// master's deck pack and technology pack.
        /// </summary>
        void SetUpNPCEnemyArmyData(int battleNPCMasterId)
        {
            var master = G.battleMRepos.GetBattleNPCMaster(battleNPCMasterId);

            // サーバで作成している値を再現した値。未実装箇所には暫定値
            var person = new OtherPerson(
                                id: 0,
                                name: master.name,
                                level: master.level,
                                title_m_id: master.title_m_id,
                                main_civilization_id: master.civilization_m_id,
                                main_age: master.civilization_age,
                                main_civilization_level: master.civilization_level,
                                last_login_at: 0,
                                sns_type: SnsType.no_sns,
                                icon_hero_m_id: master.icon_hero_m_id,
                                honor_points: 0,
                                tier_class_m_id: master.tier_class_m_id);

            // サーバで作成している値を再現した値。未実装箇所には暫定値
            this.RivalInfo = new RivalInfoResponse(new RivalArgs(
                                person: person,
                                heroes: null,
                                decks: null,
                                technologies: null,
                                async_resource_reward: new Sisters.ResourceSet(0, 0, 0, 0),
                                alliance: null
                                ));

            BattleCondition.SetEnemyAddBrInfo(
                this.RivalInfo.rival_args.person.TireClassMaster.battle_resource_get_base,
                this.RivalInfo.rival_args.person.TireClassMaster.battle_resource_add_interval,
                this.RivalInfo.rival_args.person.TireClassMaster.battle_resource_start_value);

            var deckPacks = G.unitMRepos.GetDeckPackMaster(master.deck_pack_m_id);
            IHero[] heroes = new IHero[DataModel.Constants.DECK_MEMBER_COUNT];
            int[] soldier_type_ids = new int[DataModel.Constants.DECK_MEMBER_COUNT];
            int[] num_of_soldiers = new int[DataModel.Constants.DECK_MEMBER_COUNT];

            foreach (DeckPackMaster deckPack in deckPacks)
            {
                int order_id = deckPack.order_id;
                // Deck-pack rows whose order_id falls outside 0 to DECK_MEMBER_COUNT-1 are dropped
                // rather than written out of range.
                if (order_id < 0 || DataModel.Constants.DECK_MEMBER_COUNT <= order_id)
                {
                    continue;
                }

                // サーバで作成している値を再現した値。未実装箇所には暫定値
                var hero = new PersonHero(
                    id: Int32.MaxValue,
                    exp: 0,
                    level_cap_up_count: 0,
                    level: deckPack.hero_level,
                    hero_m_id: deckPack.hero_m_id,
                    created_at: 0);

                // 導出するのにlatecomer_ratioが欲しいのでHeroにcivをセットしてから
                var h = new Hero(hero, master.civilization_m_id, master.civilization_age);

                heroes[order_id] = h;
                soldier_type_ids[order_id] = deckPack.soldier_id;
                // The NPC soldier count comes straight from the deck pack, not from the hero's
                // NumberOfSoldier.
                num_of_soldiers[order_id] = deckPack.soldier_quantity;

                // Each filled slot also registers its own AI setting by order_id. This is on top
                // of the army-wide AI set at the end of the method.
                BattleCondition.AddEnemyAIData(order_id, deckPack.enemy_ai);
            }


            var unlocked_technologies = new List<int>();
            var unlockTechnologies = G.technologyMRepos.GetTechnologyPackMaster(master.technology_pack_id);
            // Technology ids are copied in the order the pack returns them.
            for (int order_id = 0; order_id < unlockTechnologies.Count(); ++order_id)
            {
                unlocked_technologies.Add(unlockTechnologies.ElementAt(order_id).technology_m_id);
            }

            // int.MaxValue as the id and 0 as the deck id set this army apart from the
            // server-backed rival armies.
            this.Enemy = new ActiveArmy(
                int.MaxValue,
                0,
                master.civilization_m_id,
                master.civilization_age,
                unlocked_technologies,
                heroes: heroes,
                soldierTypeIds: soldier_type_ids,
                numOfSoldiers: num_of_soldiers,
                name: master.name,
                level: master.level,
                rivalName: string.Empty);

            BattleCondition.SetUpEnemyArmyData(Enemy);

            BattleCondition.SetEnemyPlayerAIData(
                person.TireClassMaster.enemy_ai,
                true,
                person.TireClassMaster.enemy_ai_setting);
        }

        /// <summary>
        /// Picks a map uniformly from the async battle maps, which must hold at least one entry.
        /// rnd.Next(n) returns an index from 0 to n-1.
        /// </summary>
        private Sisters.BattleMapMaster RandomMap()
        {
            var maps = G.battleMRepos.GetAsyncBattleMaps();
            return maps[rnd.Next(maps.Count)];
        }

        /// <summary>
        /// The rival-change price. Once WorldMap has run, the server value is used. Before that,
        /// bronze tier is free, and other tiers pay (changes so far + 1) squared times the base
        /// cost. Example: counter 2 and base 100 give 9 × 100 = 900.
        /// </summary>
        public int Cost
        {
            get
            {
                if (!rivalChangeCost.HasValue)
                {
                    if (G.playerService.TireClassMaster.tier_type == TierType.bronze)
                        return 0;

                    var changed_counter = G.playerService.MatchingChangedCounter + 1;
                    return (int)(Math.Pow(changed_counter, 2) * G.constant.ASYNC_CHANGE_BASE_COST);
                }

                return rivalChangeCost.Value;
            }
        }

        /// <summary>
        /// Reads the campaign status held by G.campaignService each time. WorldMap replaces that
        /// service, so the answer can change after a world-map response.
        /// </summary>
        public bool CanAsyncBattle
        {
            get
            {
                IList<CampaignStatus> campaignStatuses = G.campaignService.CampaignStatus;
                return is_async_battle_released(campaignStatuses);
            }
        }

        /// <summary>
        /// 対人戦がリリースされているかを確認する
        /// </summary>
        /// <param name="campaignStatuses">キャンペーンステータスリスト</param>
        public bool is_async_battle_released(IList<CampaignStatus> campaignStatuses)
        {
            // A null or empty list means async battle is treated as not yet released.
            if (campaignStatuses == null || campaignStatuses.Count < 1)
            {
                return false;
            }

            int async_unlock_scenario_number = G.constant.ASYNC_UNLOCK_SCENARIO_NUMBER;

            // One campaign entry at or beyond the unlock scenario number is enough to return true.
            foreach (var campaignStatus in campaignStatuses)
            {
                // キャンペーンのシナリオ解放チェック
                if (campaignStatus.campaign_scenario_id >= async_unlock_scenario_number)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Saves interior state first, and only then requests the world map, so the server sees the
        /// latest city before matching. On success it rebuilds the campaign and chronicle services,
        /// refreshes dominance when present, stores the change cost and tier promotions, updates
        /// possessions, and only then invokes onResponse.
        /// </summary>
        public void WorldMap(bool change, Action onResponse, Action onAsyncMatchLogNotFound)
        {
            G.interiorServiceRemote.Save(
                () => {
                    bool isDominanceEvent = false;
                    IDominance dominance = G.dominanceService.Dominance;
                    // The dominance flag is true only when a dominance exists and its event status
                    // is OPEN.
                    if (dominance != null
                        && dominance.EventStatus == DominanceEventStatus.OPEN)
                    {
                        isDominanceEvent = true;
                    }

                    string assetState = string.Empty;
                    // Both this call and the logged seed take the first six characters of the
                    // device token, which must therefore be at least six characters long.
                    assetState = Jackpot.Platform.GenerateAssetStateLog(DeviceInfo.Instance.Token.Substring(0, 6));
                    logger.Debug("assetState:" + assetState);
                    logger.Debug("seed:" + DeviceInfo.Instance.Token.Substring(0, 6));
                    G.battleServiceRemote.CallWorldMap(
                         change,
                        isDominanceEvent,
                        assetState,
                         (WorldMapResponse response) =>
                         {
                             // New service instances replace the old ones, so anything holding the
                             // previous campaign or chronicle service keeps stale data.
                             G.campaignService = new CampaignService();
                             G.campaignService.SelfRefresh(response.campaign_status, response.world_map_rivals, response.person_world_map_treasures);

                             G.chronicleService = new ChronicleService();
                             G.chronicleService.SelfRefresh(response.chronicle_scenario_status);

                             if (response.dominance_info != null)
                             {
                                 G.dominanceService.SelfRefresh(response.dominance_info, response.dominance_rivals);
                             }

                             // From here on Cost returns this server value instead of its local
                             // formula.
                             this.rivalChangeCost = response.matching_change_cost;
                             this.TierPromotionCount = response.tier_promotion_counter;
                             G.playerService.UpdatePossession(response.possession);
                             onResponse.Invoke();
                         },
                         new Dictionary<ErrorCode, Action>
                        {
                            { ErrorCode.ASYNC_MATCH_LOG_NOT_FOUND, onAsyncMatchLogNotFound },
                        });
                },
                false);
        }

        /// <summary>
        /// Each of food, gold, wood and stone must separately be at least Cost. Example: with Cost
        /// 900, Food 1000 and Gold 800 give false.
        /// </summary>
        public bool HaveEnoughChangeCost()
        {
            var resource = G.city.Resource;

            int cost = Cost;

            if (resource.Food < cost || resource.Gold < cost
                || resource.Wood < cost || resource.Stone < cost)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Claims a world-map treasure and updates possessions before calling onResponse. The empty
        /// error map adds no special handling for any error code.
        /// </summary>
        public void worldMapTreasureReceive(long world_map_treasure_id, Action onResponse)
        {
            G.battleServiceRemote.CallWorldMapTreasureReceive(world_map_treasure_id,
                (WorldMapTreasureReceiveResponse response) =>
                {
                    G.playerService.UpdatePossession(response.possession);
                    onResponse.Invoke();
                },
                new Dictionary<ErrorCode, Action>());
        }

        /// <summary>
        /// A plain settable slot for a treasure response.
        /// </summary>
        public WorldMapTreasureReceiveResponse worldMapTreasureReceiveData{get;set;}

        #region IBattleSortiedSoldiersData implementation
        /// <summary>
        /// RivalInfo.
        /// </summary>
        public RivalInfoResponse RivalInfo { get; private set; }

        /// <summary>
        /// Load of enemy data.
        /// </summary>
        public void LoadRivalInfo(long rival_person_id, Action onResponse)
        {
            // BattleCondition is reset before any setter in this method, and fog is turned on for
            // this battle. MyArmy is built before the enemy in both branches.
            BattleCondition.Initialize();

            // Option：戦場にフォグを発生させるかのフラグ。対人戦ではTrueをセットします。
            BattleCondition.SetExistsFog(true);

            SetUpMyArmyData();

            // In the tutorial, rival_person_id is used as a battle NPC master id. No request is
            // sent, and onResponse runs before this method returns.
            if (IsAsyncBattleTutorial)
            {
                SetUpNPCEnemyArmyData((int)rival_person_id);
                onResponse();
                return;
            }

            // In the normal path, RivalInfo is stored before SetUpEnemyArmyData runs, because that
            // method reads it. onResponse is called only after the enemy exists.
            G.battleServiceRemote.CallRivalInfo(rival_person_id, (RivalInfoResponse response) => {
                this.RivalInfo = response;
                SetUpEnemyArmyData();
                onResponse();
            });
        }

        /// <summary>
        /// StartResponse.
        /// </summary>
        public AsyncStartResponse startResponse{get; private set; }

        /// <summary>
        /// Async report start.
        /// </summary>
        public void AsyncReportStart(long rivalPersonId, bool isNpc,int mapId,IList<int> itemMIds, Action<bool> onResponse, Action onSoldierNotEnoughError, Action onRestrictedBattleError)
        {
            // A positive mapId chooses that map, and anything else picks one at random. Enemy must
            // already exist from LoadRivalInfo, since its GroupID is set below.
            SetSelectMap(mapId > 0 ? G.battleMRepos.GetMap(mapId) : RandomMap());
            SetUpMyArmyData();

            MyArmy.GroupID = rnd.Next(1);
            // The enemy takes 1 minus the player's group, so the two armies get different group
            // numbers while MyArmy's is 0 or 1.
            Enemy.GroupID = 1 - MyArmy.GroupID;

            // Interior state is saved before the start request, as in WorldMap.
            G.interiorServiceRemote.Save(
                () => {
                    G.battleServiceRemote.CallAsyncStart(rivalPersonId,  SelectedMap.id ,itemMIds, G.objectiveService.PreAchievedIdsForServerCheck, isNpc,
                        (AsyncStartResponse response) =>
                        {
                            this.startResponse = response;

                            if (response != null)
                            {
                                // Looks up the chosen map again by the same id and sets it through
                                // SetSelectMap, which hands it to BattleCondition again.
                                SetSelectMap(G.battleMRepos.GetMap(SelectedMap.id));
                            }

                            // All other battle modes are switched off, so leftover campaign, rob,
                            // revenge or dominance settings from an earlier battle do not carry
                            // over.
                            BattleCondition.SetCampaignMode(false);
                            BattleCondition.SetRobMode(false);
                            BattleCondition.SetRevengeMode(false);
                            BattleCondition.SetDominanceMode(false);
                            BattleCondition.SetTimeLimit(SelectedMap.time_limit_sec);
                            BattleCondition.SetBattleID(response.battle_id);
                            BattleCondition.SetUsingBoostItem(response.used_items);

                            onResponse(response != null ? true : false);
                        },
                        new Dictionary<ErrorCode, Action>
                        {
                            { ErrorCode.SOLDIER_NOT_ENOUGH, onSoldierNotEnoughError },
                            { ErrorCode.RESTRICTED_BATTLE, onRestrictedBattleError }
                        });
                }, false);
        }
        #endregion

        #region Sortied Soldiers
        /// <summary>
        /// Adding the same hero again has no effect, so the list holds each id at most once.
        /// </summary>
        public void AddSortieHero(int heroMId)
        {
            if (!sortieHeroes.Contains(heroMId))
            {
                sortieHeroes.Add(heroMId);
            }
        }

        /// <summary>
        /// 出陣ユニット設定リスト取得
        /// </summary>
        /// <value>出陣ユニット設定リスト</value>
        public IList<SortieSoldier> SortieSoldiers
        {
            // Requires MyArmy. Only valid army entries whose hero was added through AddSortieHero
            // are reported, each with its soldier type and count.
            get
            {
                IList<SortieSoldier> sortieSoldiers = new List<SortieSoldier>();
                for (int i = 0; i < MyArmy.Length; ++i)
                {
                    if (MyArmy[i].isValid && sortieHeroes.Contains(MyArmy[i].hero_m_id))
                    {
                        sortieSoldiers.Add(new SortieSoldier(MyArmy[i].hero_m_id, MyArmy[i].s_battle_soldier_m_id, MyArmy[i].s_num));
                    }
                }
                return sortieSoldiers;
            }
        }
        #endregion


        /// <summary>
        /// FinishResponse.
        /// </summary>
        public AsyncFinishResponse FinishResponse { get; private set; }

        /// <summary>
        /// Async report finish.
        /// </summary>
        public void AsyncReportFinish(BattleFinishReason finishType, long damageRatio, Action onResponse, Action onAsyncStarted)
        {
            // SortieSoldiers is evaluated at call time, so the heroes recorded so far are the ones
            // reported. On success the response is stored and its resource bonuses are added to
            // the city. Objective totals are updated before onResponse.
            G.battleServiceRemote.CallAsyncFinish(
                finishType,
                damageRatio,
                SortieSoldiers,
                G.objectiveService.PreAchievedIdsForServerCheck,
                (AsyncFinishResponse response) =>
                {
                    FinishResponse = response;
                    ApplyBattleResult(response.battle_result_rewards);

                    foreach (var personObjectiveStatistic in response.battle_result_rewards.objective_statistics)
                    {
                        G.objectiveService.UpdateObjectiveCriteriaTotal(personObjectiveStatistic.ObjectiveGroup, personObjectiveStatistic.TotalValue);
                    }

                    onResponse();
                },
            new Dictionary<ErrorCode, Action>
            {
                { ErrorCode.ASYNC_STARTED, onAsyncStarted },
            });
        }

        /// <summary>
        /// Adds every resource bonus in the reward to the city, one by one.
        /// </summary>
        void ApplyBattleResult(BattleResultRewards results)
        {
            foreach (var resource_bonus in results.resource_bonuses)
            {
                G.city.AddResourceBonus(resource_bonus);
            }
        }

        /// <summary>
        /// RestoreResponse.
        /// </summary>
        public RestoreBattleResponse RestoreResponse { get; private set; }

        /// <summary>
        /// 開始処理（再開用）呼出し
        /// </summary>
        /// <param name="callback">コールバック</param>
        public void CallRestoreBattle(Action<bool> callback)
        {
            // RestoreResponse is stored before the callback runs, so the callback can call
            // GetRestoreParam. The value passed depends only on the constructor's incomplete type
            // and id, not on the response.
            G.battleServiceRemote.CallRestoreBattle(
                this.IncompleteBattleType, 
                this.IncompleteBattleId, 
                (RestoreBattleResponse response) =>
                {
                    this.RestoreResponse = response;
                    bool isExistRestartBattle = IsExistRestartBattle();
                    callback(isExistRestartBattle);
                }
            );
        }

        /// <summary>
        /// 終了処理（再開用）呼び出し
        /// </summary>
        /// <param name="callback">コールバック</param>
        public void CallRestoreBattleFinish(Action callback)
        {
            // Sends the stored incomplete type and id unchanged. The callback is passed directly
            // to the remote call.
            G.battleServiceRemote.CallRestoreBattleFinish(this.IncompleteBattleType, this.IncompleteBattleId, callback);
        }

        /// <summary>
        /// 中断していた戦闘の復帰
        /// </summary>
        /// <returns></returns>
        public Boolean IsExistRestartBattle()
        {
            // A restore is pending only when both a battle type other than none and a nonzero id
            // were given to the constructor.
            if (this.IncompleteBattleType == Sisters.BattleType.none || this.IncompleteBattleId == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 復帰時に各バトルに戻すために必要な情報を取得
        /// </summary>
        /// <returns>戦闘復帰情報</returns>
        public RestoreParam GetRestoreParam()
        {
            // Requires RestoreResponse from CallRestoreBattle. Defaults are id 0, no NPC, map 0
            // and easy. Battle types without a case below return these defaults with the stored
            // type and items.
            long battleId = 0;
            bool isNpc = false;
            int mapId = 0;
            CampaignDifficulty difficulty = CampaignDifficulty.easy;
            IList<int> useItems = this.RestoreResponse.used_items;

            switch (this.IncompleteBattleType)
            {
                case Sisters.BattleType.campaign:
                    battleId = this.RestoreResponse.campaign_scenario_args.campaign_scenario_id;
                    difficulty = this.RestoreResponse.campaign_scenario_args.difficulty;
                    break;

                case Sisters.BattleType.chronicle:
                    // The chronicle id is reduced by one. Example: scenario 5 yields battleId 4.
                    battleId = this.RestoreResponse.chronicle_scenario_args.chronicle_scenario_id - 1;
                    break;

                case Sisters.BattleType.async:
                    // A positive NPC id marks an NPC rival, and that id becomes battleId.
                    // Otherwise the rival person's ID is used.
                    isNpc = (this.RestoreResponse.async_npc_id > 0);
                    if (isNpc)
                    {
                        battleId = this.RestoreResponse.async_npc_id;
                    }
                    else
                    {
                        battleId = this.RestoreResponse.rival_args.person.ID;
                    }
                    mapId = this.RestoreResponse.map_id;
                    break;

                case Sisters.BattleType.rob:
                    battleId = this.RestoreResponse.battle_rob_info.rob_id;
                    mapId = this.RestoreResponse.map_id;
                    break;

                case Sisters.BattleType.revenge:
                    // Revenge uses the incomplete battle id itself, not a field of the response.
                    battleId = this.IncompleteBattleId;
                    mapId = this.RestoreResponse.map_id;
                    break;

                case Sisters.BattleType.dominance:
                    battleId = this.RestoreResponse.rival_args.person.ID;
                    mapId = this.RestoreResponse.map_id;
                    break;
            }

            return new RestoreParam(this.IncompleteBattleType, battleId, isNpc, mapId, difficulty, useItems);
        }

        /// <summary>
        /// 戦闘画面に渡す所有兵情報を取得する
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, int> GetSoldierCounts()
        {
            // 中断戦闘からの復帰時は残存戦力から取得した兵士減少値から再計算した値、それ以外は所有兵をそのまま返す
            // 注）各戦場での部隊配備により編成の正確な残数となる

            Dictionary<int, int> soldierCounts = new Dictionary<int, int>();
            // The restore branch builds its table only from decrease_soldiers. Each soldier id
            // must appear once, because Dictionary.Add throws on a duplicate key.
            if (this.IsExistRestartBattle())
            {
                List<BattleDecreaseSoldier> list = this.RestoreResponse.decrease_soldiers;
                for (int i = 0, cnt = list.Count; i < cnt; ++i)
                {
                    soldierCounts.Add(list[i].battle_soldier_m_id, list[i].amount);
                }
            }
            else
            {
                soldierCounts = G.city.GetSoldierCounts();
            }

            return soldierCounts;
        }


        /// <summary>
        /// A new list is built on every read, holding one win condition: destroying the enemy
        /// garrison.
        /// </summary>
        public List<ICampaignCondition> AsyncBattleWinConditions
        {
            get
            {
                List<ICampaignCondition> conditions = new List<ICampaignCondition>();

                // 対人戦勝利条件リスト（敵大本営）
                CampaignConditionMaster asyncBattleWinCondition0 = new CampaignConditionMaster(0, string.Empty, string.Empty, CampaignTargetType.enemy_garrison, -1, 1, CampaignActionType.destroy, 0, 0);
                conditions.Add(new AsyncBattleCondition(asyncBattleWinCondition0, true));

                return conditions;
            }
        }

        /// <summary>
        /// Returns two loss conditions in a new list: losing the player's own garrison, or running
        /// out of time.
        /// </summary>
        public List<ICampaignCondition> AsyncBattleLoseConditions
        {
            get
            {
                List<ICampaignCondition> conditions = new List<ICampaignCondition>();

                // 対人戦敗戦条件リスト（大本営 → 制限時間OVER）
                CampaignConditionMaster asyncBattleFailCondition0 = new CampaignConditionMaster(0, string.Empty, string.Empty, CampaignTargetType.player_garrison, -1, 1, CampaignActionType.destroy, 0, 0);
                conditions.Add(new AsyncBattleCondition(asyncBattleFailCondition0, false));

                CampaignConditionMaster asyncBattleFailCondition1 = new CampaignConditionMaster(0, string.Empty, string.Empty, CampaignTargetType.none, -1, 1, CampaignActionType.timeout, 0, 0);
                conditions.Add(new AsyncBattleCondition(asyncBattleFailCondition1, false));

                return conditions;
            }
        }

        /// <summary>
        /// Only the four WIN reasons count as a victory. Every other finish reason returns false.
        /// </summary>
        public static bool IsVictorious(BattleFinishReason val)
        {
            return val == BattleFinishReason.WIN_BUILD
                || val == BattleFinishReason.WIN_GIVE_UP
                || val == BattleFinishReason.WIN_SOLDIER
                || val == BattleFinishReason.WIN_TIME;
        }

        /// <summary>
        /// 配置可能な施設を取得する
        /// </summary>
        /// <param name="technologies">技術リスト</param>
        /// <returns></returns>
        public AvailableBattleBuildingsSet GetAvailableBattleBuildings(IList<int> technologies, int civId, int age)
        {
            // The technology ids are sorted so that Array.BinarySearch below gives correct
            // answers. The garrison id array is sorted for the same reason.
            int[] techs = technologies.ToArray();
            Array.Sort(techs);

            IUnitMasterRepository unitMRepos = G.unitMRepos;
            ITechnologyMasterRepository technologyMRepos = G.technologyMRepos;
            int[] garrisonIds = unitMRepos.GetIdsForGarrison();
            Array.Sort(garrisonIds);

            // 同じbuilding_m_iddのbattleBuildingLevelMasterで、
            // levelが最大のものを取ってくる
            IEnumerable<IGrouping<int, BattleBuildingLevelMaster>> group =
                unitMRepos.GetBattleBuildingLevelMasters()
                    .Where(t => t.required_technology_m_id <= 0 || 0 <= Array.BinarySearch(techs, t.required_technology_m_id))
                    .GroupBy(m => m.battle_building_m_id);
            List<BattleBuildingLevelMaster> masters = new List<BattleBuildingLevelMaster>();
            foreach(IGrouping<int, BattleBuildingLevelMaster> g in group) {
                // From each group, only the highest allowed level is kept. Example: with levels 1
                // and 2 unlocked but 3 locked, level 2 is offered.
                BattleBuildingLevelMaster m = g.OrderByDescending(t => t.level).FirstOrDefault();
                if(m != null) {
                    masters.Add(m);
                }
            }

            Dictionary<int, BattleBuildingDeployable> available = new Dictionary<int, BattleBuildingDeployable>();
            List<int> garrisons = new List<int>();
            foreach(BattleBuildingLevelMaster master in masters) {
                BattleBuildingMaster buildingMaster = unitMRepos.GetBattleBuildingMaster(master.battle_building_m_id);
                // Graphics and civilization strengthening are chosen for the given civilization,
                // and the civilization bonus also depends on age. Technology strengthening is
                // looked up from the sorted technology list and the building type.
                BattleBuildingGraphicMaster graphic = unitMRepos.GetBattleBuildingGraphicMaster(master.battle_building_m_id, master.level, civId);
                BattleBuildingUnderlayGraphicMaster underlay = unitMRepos.GetBattleBuildingUnderlayGraphicMaster(master.battle_building_m_id, master.level, civId);
                IEnumerable<CivilizationBattleBuildingStrengthenMaster> civilizationMaster = technologyMRepos.GetCivilizationBattleBuildingStrengthenMaster(civId, age, buildingMaster.building_type);
                IEnumerable<TechnologyBattleBuildingStrengthenMaster> technologyMaster = technologyMRepos.GetTechnologyBattleBuildingStrengthenMaster(techs, buildingMaster.building_type);

                BattleBuildingDeployable m = new BattleBuildingDeployable(
                        buildingMaster,
                        master,
                        graphic,
                        underlay,
                        civilizationMaster,
                        technologyMaster,
                        technologyMRepos.GetTechnologyMaster(master.required_technology_m_id));
                available.Add(m.BattleBuildingMId, m);

                // A negative BinarySearch result means the id is absent. Ids that
                // GetIdsForGarrison does not contain are collected into garrisons, which is passed
                // to the result as its second set.
                if(Array.BinarySearch(garrisonIds, m.BattleBuildingMId) < 0) {
                    garrisons.Add(m.BattleBuildingMId);
                }
            }

            var availablebuildings = new AvailableBattleBuildingsSet(available, garrisons);
            return availablebuildings;
        }

        /// <summary>
        /// 配置可能な施設を戦闘に表示するソート状態で取得する
        /// </summary>
        /// <param name="technologies">技術リスト</param>
        /// <returns></returns>
        public IList<BattleBuildingDeployable> GetSortedAvailableBattleBuildings(IList<int> technologies, int civId, int age, BattleBuildingSortType sortType = BattleBuildingSortType.Sort, BattleBuildingOrderType sortOrder = BattleBuildingOrderType.SortAsc)
        {
            // Sorts the full available set by the chosen field. OrderBy is stable, so entries with
            // equal values keep the dictionary's enumeration order.
            AvailableBattleBuildingsSet set = GetAvailableBattleBuildings(technologies, civId, age);

            if (sortOrder == BattleBuildingOrderType.SortDesc)
            {
                return set.AvailableBattleBuildings.Values.OrderByDescending(t => this.GetBattleBuildingsSortField(t, sortType)).ToList();
            }
            else
            {
                return set.AvailableBattleBuildings.Values.OrderBy(t => this.GetBattleBuildingsSortField(t, sortType)).ToList();
            }
        }

        /// <summary>
        /// 配置可能な施設を戦闘に表示するソート状態で取得する
        /// </summary>
        /// <param name="technologies">技術リスト</param>
        /// <returns></returns>
        private double GetBattleBuildingsSortField(DataModel.BattleBuildingDeployable model, BattleBuildingSortType sortType){
            // Maps the sort type to the numeric field used as the sort key. An unmatched value
            // falls back to Sort.
            switch(sortType) {
                case BattleBuildingSortType.Sort:
                    return model.Sort;
                case BattleBuildingSortType.Hp:
                    return model.Hp;
                case BattleBuildingSortType.Attack:
                    return model.AttackPower;
                case BattleBuildingSortType.Defence:
                    return model.DefencePower;
                case BattleBuildingSortType.RangeDefence:
                    return model.RangeDefencePower;
                case BattleBuildingSortType.MaxAttackRange:
                    return model.MaxAttackRange;
                case BattleBuildingSortType.AttackSpeed:
                    return model.AttackSpeed;
                case BattleBuildingSortType.PeriodProduceSec:
                    return model.BuildTime;
            }
            return model.Sort;
        }

        /// <summary>
        /// 利用されている攻城兵器Trueか
        /// </summary>
        /// <param name="technologies"></param>
        /// <returns>Yes/No</returns>
        public bool IsExistAvailableWeaponSieges(IList<int> technologies)
        {
            // True when at least one siege weapon needs no technology or needs one that is in the
            // given list. Sorting enables the binary search.
            int[] techs = technologies.ToArray();
            Array.Sort(techs);
            return G.unitMRepos.GetWeaponSiegeMasters()
                .Any(t => t.technology_m_id <= 0 || 0 <= Array.BinarySearch(techs, t.technology_m_id));
            
        }

        /// <summary>
        /// 配置可能な攻城兵器を取得する
        /// </summary>
        /// <param name="technologies">技術リスト</param>
        /// <param name="civId">文明ID</param>
        /// <param name="age">時代ID</param>
        /// <returns>配置可能な攻城兵器リスト</returns>
        public IList<WeaponSiegeDeployable> GetAvailableWeaponSieges(IList<int> technologies, int civId, int age)
        {
            // Keeps one deployable per siege type: the highest level whose technology is unlocked.
            // Strengthening and graphics are looked up for the civilization and age.
            int[] techs = technologies.ToArray();
            Array.Sort(techs);

            IUnitMasterRepository unitMRepos = G.unitMRepos;
            ITechnologyMasterRepository technologyRepos = G.technologyMRepos;
            // 同じweapon_siege_typeの攻城兵器で、
            // levelが一番大きいものを取ってくる
            IEnumerable<BattleWeaponSiegeMaster> all_weaponSieges = unitMRepos.GetWeaponSiegeMasters()
                .Where(t => t.technology_m_id <= 0 || 0 <= Array.BinarySearch(techs, t.technology_m_id));
            Dictionary<WeaponSiegeType, WeaponSiegeDeployable> weaponSiegeMasters = new Dictionary<WeaponSiegeType, WeaponSiegeDeployable>();
            foreach(BattleWeaponSiegeMaster m in all_weaponSieges) {
                // Because the test uses greater-or-equal, a later row of the same level replaces
                // the earlier one. Example: levels 1, 3, 2 in that order leave level 3.
                if(!weaponSiegeMasters.ContainsKey(m.weapon_siege_type) || m.level >= weaponSiegeMasters[m.weapon_siege_type].Level) {
                    IEnumerable<CivilizationBattleWeaponStrengthenMaster> civilizationMaster = technologyRepos.GetCivilizationBattleWeaponStrengthenMaster(civId, age, m);
                    IEnumerable<TechnologyBattleWeaponStrengthenMaster> technologyMaster = technologyRepos.GetTechnologyBattleWeaponStrengthenMaster(techs, m.weapon_siege_category);
                    BattleWeaponSiegeGraphicMaster graphic = unitMRepos.GetWeaponSiegeGraphicMaster(m.battle_weapon_siege_m_id, civId);

                    weaponSiegeMasters[m.weapon_siege_type] = new WeaponSiegeDeployable(
                        m,
                        graphic,
                        civilizationMaster,
                        technologyMaster,
                        technologyRepos.GetTechnologyMaster(m.technology_m_id));
                }
            }

            return weaponSiegeMasters.Values.ToList<WeaponSiegeDeployable>();
        }

        /// <summary>
        /// 配置可能な攻城兵器を戦闘に表示するソート状態で取得する
        /// </summary>
        /// <param name="technologies">技術リスト</param>
        /// <returns>配置可能な攻城兵器リスト</returns>
        public IList<WeaponSiegeDeployable> GetSortedAvailableWeaponSieges(IList<int> technologies, int civId, int age, WeaponSiegeSortType sortType = WeaponSiegeSortType.Sort, WeaponSiegeOrderType sortOrder = WeaponSiegeOrderType.SortAsc)
        {
            // Same ordering rule as the building list: ascending unless SortDesc, with ties kept
            // in their original order.
            IList<WeaponSiegeDeployable> weaponSiegeMasters = GetAvailableWeaponSieges(technologies, civId, age);

            if (sortOrder == WeaponSiegeOrderType.SortDesc)
            {
                return weaponSiegeMasters.OrderByDescending(t => this.GetWeaponSegeSortField(t, sortType)).ToList();
            }
            else
            {
                return weaponSiegeMasters.OrderBy(t => this.GetWeaponSegeSortField(t, sortType)).ToList();
            }
        }

        /// <summary>
        /// 配置可能な攻城兵器を戦闘に表示するソート状態で取得する
        /// </summary>
        /// <param name="technologies">技術リスト</param>
        /// <returns>ソートされた配置可能な攻城兵器リスト</returns>
        private double GetWeaponSegeSortField(DataModel.WeaponSiegeDeployable model, WeaponSiegeSortType sortType)
        {
            // Maps the sort type to the field used as the sort key. Unknown values fall back to
            // Sort.
            switch (sortType)
            {
                case WeaponSiegeSortType.Sort:
                    return model.Sort;
                case WeaponSiegeSortType.Hp:
                    return model.Hp;
                case WeaponSiegeSortType.Attack:
                    return model.AttackPower;
                case WeaponSiegeSortType.Defence:
                    return model.DefencePower;
                case WeaponSiegeSortType.RangeDefence:
                    return model.RangeDefencePower;
                case WeaponSiegeSortType.MoveSpeed:
                    return model.MoveSpeed;
                case WeaponSiegeSortType.MaxAttackRange:
                    return model.MaxAttackRange;
                case DataModel.WeaponSiegeSortType.AttackSpeed:
                    return model.AttackSpeed;
                case DataModel.WeaponSiegeSortType.PeriodProduceSec:
                    return model.PeriodProduceSec;
            }
            return model.Sort;
        }

        /// <summary>
        /// The stored flag only changes when IsAsyncBattleTutorial is true. If the flag is already
        /// set, writing true again leaves it as it is. In every other case nothing happens.
        /// </summary>
        public void ClearAsyncBattleTutorialDisplay()
        {
            if (!(IsAsyncBattleTutorial || IsClearAsyncBattleTutorialDisplay)) return;

            G.personDataService.IsClearAsyncBattleTutorialDisplay = true;
        }

        /// <summary>
        /// 対人戦ランキングが表示可能か判定
        /// </summary>
        /// <value>Yes/No</value>
        public bool IsHonorRankingDisplay
        {
            // Shown only after at least one async win and once async battle is released.
            get
            {
                return BattleWinCount > 0 && CanAsyncBattle;
            }
        }

        /// <summary>
        /// 戦闘可能かチェックする
        /// </summary>
        public void CheckBattleRestricted(Action<RestrictedInfo> callback)
        {
            // A null callback returns at once without sending the restricted-check request.
            if (callback == null) return;

            G.battleServiceRemote.CallRestrictedCheck(
                (RestrictedCheckResponse response) =>
                {
                    RestrictedCheckResponse l_response = response;

                    RestrictedInfo serviceRespJson = new RestrictedInfo(l_response.is_near_maintenance, l_response.remaining_time);

                    callback(serviceRespJson);
                }
            );
        }

        /// <summary>
        /// Checks six override keys in a fixed order: async civilization, hero and both, then
        /// campaign civilization, hero and both. Only the first one active at the current clock
        /// time is returned, even if several are active. It returns null when none is active.
        /// </summary>
        public BattleExpBonusEvent GetBattleExpBonusEvent()
        {
            long now = G.Clock.Now;

            // 対人戦の文明経験値上昇
            AoeParameterOverride asyncCivExpUp = G.parameterOverride.GetAoeParameterOverride("EVENT_ASYNC_CIV_EXP_RATE", now);
            if (asyncCivExpUp != null)
            {
                return new BattleExpBonusEvent(asyncCivExpUp);
            }

            // 対人戦のヒーロー経験値上昇
            AoeParameterOverride asyncHeroExpUp = G.parameterOverride.GetAoeParameterOverride("EVENT_ASYNC_HERO_EXP_RATE", now);
            if (asyncHeroExpUp != null)
            {
                return new BattleExpBonusEvent(asyncHeroExpUp);
            }

            // 対人戦の文明・ヒーロー経験値上昇
            AoeParameterOverride asyncBothExpUp = G.parameterOverride.GetAoeParameterOverride("EVENT_ASYNC_CIV_HERO_EXP_RATE", now);
            if (asyncBothExpUp != null)
            {
                return new BattleExpBonusEvent(asyncBothExpUp);
            }

            // キャンペーンの文明経験値上昇
            AoeParameterOverride campaignCivExpUp = G.parameterOverride.GetAoeParameterOverride("EVENT_CAMPAIGN_CIV_EXP_RATE", now);
            if (campaignCivExpUp != null)
            {
                return new BattleExpBonusEvent(campaignCivExpUp);
            }

            // キャンペーンのヒーロー経験値上昇
            AoeParameterOverride campaignHeroExpUp = G.parameterOverride.GetAoeParameterOverride("EVENT_CAMPAIGN_HERO_EXP_RATE", now);
            if (campaignHeroExpUp != null)
            {
                return new BattleExpBonusEvent(campaignHeroExpUp);
            }

            // キャンペーンの文明・ヒーロー経験値上昇
            AoeParameterOverride campaignBothExpUp = G.parameterOverride.GetAoeParameterOverride("EVENT_CAMPAIGN_CIV_HERO_EXP_RATE", now);
            if (campaignBothExpUp != null)
            {
                return new BattleExpBonusEvent(campaignBothExpUp);
            }

            return null;
        }

        /// <summary>
        /// The last result of FindResourceNotConsumeEventByNow. It stays null until
        /// GetResourceNotConsumeEvent runs with isCache false.
        /// </summary>
        private ResourceNotConsumeEvent resourceNotConsumeEventCache = null;

        /// <summary>
        /// With isCache true the stored result is returned without a new lookup. It may be null if
        /// no lookup has run yet or if the last one found nothing.
        /// </summary>
        public ResourceNotConsumeEvent GetResourceNotConsumeEvent(bool isCache = false)
        {
            if (!isCache)
            {
                resourceNotConsumeEventCache = FindResourceNotConsumeEventByNow();
            }
            return resourceNotConsumeEventCache;
        }

        /// <summary>
        /// Checks four override keys in priority order: all battles, campaign, offline player and
        /// arena. It returns the first active one at the current clock time, or null.
        /// </summary>
        private ResourceNotConsumeEvent FindResourceNotConsumeEventByNow()
        {
            long now = G.Clock.Now;

            // 戦闘リソース消費無効化（全バトル）
            AoeParameterOverride allBattle = G.parameterOverride.GetAoeParameterOverride("EVENT_WIN_NO_CONSUME_ALL_BATTLE", now);
            if (allBattle != null)
            {
                return new ResourceNotConsumeEvent(allBattle);
            }

            // 戦闘リソース消費無効化（キャンペーンバトル）
            AoeParameterOverride campaignBattle = G.parameterOverride.GetAoeParameterOverride("EVENT_WIN_NO_CONSUME_CAMPAIGN_BATTLE", now);
            if (campaignBattle != null)
            {
                return new ResourceNotConsumeEvent(campaignBattle);
            }

            // 戦闘リソース消費無効化（オフラインプレイヤーバトル）
            AoeParameterOverride offlinePlayerBattle = G.parameterOverride.GetAoeParameterOverride("EVENT_WIN_NO_CONSUME_OFFLINE_PLAYER_BATTLE", now);
            if (offlinePlayerBattle != null)
            {
                return new ResourceNotConsumeEvent(offlinePlayerBattle);
            }

            // 戦闘リソース消費無効化（コロセオ）
            AoeParameterOverride arenaBattle = G.parameterOverride.GetAoeParameterOverride("EVENT_WIN_NO_CONSUME_ARENA_BATTLE", now);
            if (arenaBattle != null)
            {
                return new ResourceNotConsumeEvent(arenaBattle);
            }

            return null;
        }

        /// <summary>
        /// リソース消費が発生するバトルか？
        /// </summary>
        /// <param name="battleType">バトルタイプ</param>
        /// <returns>リソース消費イベント適用対象バトルタイプならばtrue</returns>
        public bool IsResourceNotConsumeEventBattleType(BattleType battleType)
        {
            // Exactly five battle types qualify: campaign, async, revenge, rob and sync arena.
            return battleType == BattleType.campaign ||
                battleType == BattleType.@async ||
                battleType == BattleType.revenge ||
                battleType == BattleType.rob ||
                battleType == BattleType.sync_arena;
        }

        /// <summary>
        /// 現時点で即完成できる製兵を即完成させる
        /// </summary>
        public void ShortTimeAllProducingSoldiers() 
        {
            // Uses the city's owned soldier counts as a filter. A building is skipped when its
            // soldier type has no entry there. It does not check the gem balance itself, so
            // ChargeSoldier checks before calling it.
            Dictionary<int, int> shortages = G.city.GetSoldierCounts();
            foreach(var pb in G.city.ProducingSoldiers.Values)
            {
                if (!shortages.ContainsKey(pb.SoldierTypeId)) continue;

                // 製兵時間（残り時間の合計 or 所要時間の合計）
                int period = ProduceSoldierBuilding.GetPeriod(pb.BuildingClassId, pb.SoldierTypeId);
                // The time cut is the smaller of the remaining time and the full build time of the
                // pending soldiers. Example: 50 seconds remaining, period 30 and 4 pending give
                // 50.
                long shortenTime = Math.Min(pb.RemainingTimeTotal, period * pb.NumberNotReady);
                int cost = Building.CalculateCostShortenTime(shortenTime);
                // The server command is queued first. The same time and cost are then applied to
                // the local building and the gem balance, so local state matches what was sent.
                G.commandQueue.ProduceSoldierShortenTime(cost, pb.BuildingId, shortenTime, pb.SoldierTypeId, false);

                pb.ReadyTime -= shortenTime;
                G.playerService.VirtualMoney -= cost;
                pb.DecrementNumber(shortenTime);
            }
        }

        /// <summary>
        /// Fills the deck in two paid steps. First it finishes all production using the time-only
        /// cost, then it buys the remaining gap using the freshly computed charge cost. Each step
        /// throws when gems are short.
        /// </summary>
        public void ChargeSoldier()
        {
            var cost = CalcShortenTimeOnlyCost;
            if (cost > G.playerService.VirtualMoney)
            {
                throw new Exception("not enough money");
            }
            // 現時点で即完成できるものを即完成
            ShortTimeAllProducingSoldiers();

            // Recomputed after the speed-up, because finished production has changed the soldier
            // pool and the remaining gap.
            cost = CalcChargeSoldierCost; // only chargeSoldier

            // If this check throws, the speed-up has already been applied and paid for.
            if (cost > G.playerService.VirtualMoney)
            {
                throw new Exception("not enough money");
            }

            var shortages = AllShortenTimeSoldierShortage;
            var list = new List<PersonSoldier>();

            // With a zero cost, nothing is added and no command is queued. When it is positive,
            // every type in the shortage table is added, including those whose value is 0.
            if (cost > 0)
            {
                G.playerService.VirtualMoney -= cost;

                foreach (var pair in shortages)
                {
                    G.city.AddSoldiersInPool(pair.Key, pair.Value);
                    list.Add(new PersonSoldier(pair.Key, pair.Value));
                    G.objectiveService.SetIncreaseProduceSoldierObjective(pair.Key, pair.Value);
                }

                G.commandQueue.ChargeSoldiers(list, cost, false);
            }
        }
    }
}
