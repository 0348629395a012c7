/*
 * Runs the raid flow. It polls the server for a pending raid, counts down to the next request,
 * keeps the flags that drive the city's cut-in, result and time-up events, builds both armies and
 * reports start, finish, restart and shown calls. Two nested IEventTriggerable classes read the
 * shared G.battleRobService: one checks every second and emits events, the other runs at
 * IntervalSeconds and calls LoadBattleRobInfo when no raid is held or pending. Raid state is held
 * in BattleRobInfo, FinishResponse and LastCheckAt, while the encounter, lose and expect flags
 * live on G.personDataService. LoadRivalInfo must run before BattleRobReportStart or
 * BattleRobReStart, because those set Enemy.GroupID.
 */
using DataModel;
using Sisters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataModelImplements
{
    public class BattleRobService : IBattleRobService, IBattleSortiedSoldiersData
    {
		/// <summary>
		/// Returns at most one event. Outside an encounter it gives a cut-in when the remaining
		/// time has reached zero and the time-up count has not started, otherwise a result when a
		/// lose event is flagged and the finish response holds loot. During an encounter it gives a
		/// time-up event once time is out and the count has started.
		/// </summary>
		public class BattleRobEventCheckService : IEventTriggerable
		{
			public int IntervalSeconds
			{
				get
				{
					return 1;
				}
			}
			public List<CityEvent> GetEvents()
			{
				if (!G.battleRobService.IsBattleRobEncounter)
				{
					if (G.battleRobService.CanTimeUpCountStart() && !G.battleRobService.IsTimeUpCountStart)
					{
						return new List<CityEvent>(1) { new BattleRobCutinEvent() };
					}
					if (G.battleRobService.IsBattleRobLoseEvent && G.battleRobService.HasBattleRobLooted())
					{
						return new List<CityEvent>(1) { new BattleRobResultEvent() };
					}
				}
				else
				{
					if (G.battleRobService.IsTimeUp() && G.battleRobService.IsTimeUpCountStart)
					{
						return new List<CityEvent>(1) { new BattleRobTimeUpEvent() };
					}
				}
				// Returns null, not an empty list, when no case matches.
				return null;
			}
			public void Save(CityEvent cityEvent)
			{
			}
		}
		/// <summary>
		/// Asks for a reload only when there is no encounter, no pending lose event and no raid
		/// info; LoadBattleRobInfo then applies its own guards and throttle.
		/// </summary>
		public class BattleRobLoadCheckService : IEventTriggerable
		{
			public int IntervalSeconds
			{
				get
				{
					return G.battleRobService.IntervalSeconds;
				}
			}
			public List<CityEvent> GetEvents()
			{
				if (!G.battleRobService.IsBattleRobEncounter
					&& !G.battleRobService.IsBattleRobLoseEvent
					&& !G.battleRobService.HasBattleRob()
					&& !G.battleRobService.CanBattleRob())
				{
					G.battleRobService.LoadBattleRobInfo();
				}
				return null;
			}
			public void Save(CityEvent cityEvent)
			{
			}
		}

		private System.Random rnd;
		private BattleMapMaster selectedMap;

		public BattleRobService(int robReq)
		{
			// The seed is the current tick count cut down to an int. This generator chooses the
			// random map and the group id.
			this.rnd = new System.Random((int)DateTime.Now.Ticks);
			// Seconds until the next raid request; LoadBattleRobInfo counts it down and resets it
			// from server replies.
			this.BattleRobRequestCountDownTime = robReq;
			this.BattleRobEventCheck = new BattleRobEventCheckService();
			this.BattleRobLoadCheck = new BattleRobLoadCheckService();
			// Forced load, but the tier, win-count and null-countdown guards in LoadBattleRobInfo
			// still apply.
			this.LoadBattleRobInfo(true);
		}
		/// <summary>
		/// 襲撃のリクエストまでの残り時間
		/// </summary>
		public int? BattleRobRequestCountDownTime { get; private set; }
        /// <summary>
        /// Picks a random async battle map on the first read when none has been set, and keeps it
        /// afterwards.
        /// </summary>
        public BattleMapMaster SelectedMap
        {
            get
            {
                if(selectedMap == null)
                {
                    selectedMap = RandomMap();                    
                }
                return selectedMap;
            }
            private set { selectedMap = value; }
        }

        /// <summary>
        /// Keeps the local selection and BattleCondition pointing at the same map.
        /// </summary>
        private void SetSelectMap(BattleMapMaster mapMaster)
        {            
            this.SelectedMap = mapMaster;
            BattleCondition.SetSelectMap(SelectedMap);
        }

        private BattleMapMaster RandomMap()
        {
            var maps = G.battleMRepos.GetAsyncBattleMaps();
            // The map list must not be empty; rnd.Next(Count) gives an index from 0 to Count − 1.
            return maps[rnd.Next(maps.Count)];
        }

        public ActiveArmy MyArmy { get; private set; }
		public ActiveArmy Enemy { get; private set; }

		//プレイヤー情報
		public int Civ { get; private set; }
		public int Age { get; private set; }
		public IList<int> Techs { get; private set; }
		// カウントダウンサービス最終実行時刻
		public int LastCheckAt { get; private set; }

		public BattleRobEventCheckService BattleRobEventCheck { get; private set; }
		public BattleRobLoadCheckService BattleRobLoadCheck { get; private set; }

		public bool IsTimeUpCountStart { get; set; }

		/// <summary>
		/// Backing flag for IsDisrupt. It counts only while raid info is held.
		/// </summary>
		private bool isDisrupt;

		/// <summary>
		/// 襲撃を乱入するかどうか(バトル開始直前に行います)
		/// </summary>
		public bool IsDisrupt 
		{
			get { return HasBattleRob() && isDisrupt; }
			set { isDisrupt = value; }	
		}

		/// <summary>
		/// Becomes true as soon as any deck soldier type has a positive count in the city. Null
		/// slots are skipped, so an empty deck gives false.
		/// </summary>
		public bool CanStartBattle
		{
			get
			{
				// 持ち兵数を計算
				var soldierCounts = G.city.GetSoldierCounts();
				var deck = G.deckService.ActiveDeckInternal;

				foreach (var soldier in deck.GetSoldiers())
				{
					if (soldier == null) continue;
					if (soldierCounts.ContainsKey(soldier.ID) && soldierCounts[soldier.ID] > 0)
					{
						// 出撃可能な兵は持ち兵から一種類以上いる
						return true;
					}
				}
				return false;
			}

		}

		/// <summary>
		/// Adds up, for each soldier type, what each deck hero needs, matching heroes to soldiers
		/// by slot index, then subtracts city stock and keeps only positive gaps. Example: two
		/// type-3 heroes needing 100 and 50 against a stock of 120 gives {3: 30}.
		/// </summary>
		private Dictionary<int, int> SoldierShortage
		{
			get
			{
				// 不足分の計算
				// 当プレイヤーの状況
				var deck = G.deckService.ActiveDeckInternal;
				var heroes = deck.GetHeroes();
				var soldiers = deck.GetSoldiers();
				var totalNums = new Dictionary<int, int>();

				for (var i = 0; i < heroes.Length; i++)
				{
					if (heroes[i] == null) continue;
					// soldiers[i] must be non-null whenever heroes[i] is set, because the arrays
					// are read in parallel.
					if (!totalNums.ContainsKey(soldiers[i].ID))
					{
						totalNums.Add(soldiers[i].ID, 0);
					}
					totalNums[soldiers[i].ID] += heroes[i].NumberOfSoldier;
				}

				var soldierCounts = G.city.GetSoldierCounts();
				var shortage = new Dictionary<int, int>();

				foreach (var total in totalNums)
				{
					var count = 0;
					soldierCounts.TryGetValue(total.Key, out count);
					if (total.Value - count > 0)
					{
						shortage.Add(total.Key, total.Value - count);
					}
				}
				return shortage;
			}
		}

		/// <summary>
		/// Turns a shortage into a single cost. Units already in production are charged first for
		/// their period, and the rest at the fastest known period and the cheapest cost rate among
		/// producing buildings. The result is the resource buying cost plus the cost of shortening
		/// the total time.
		/// </summary>
		private int CalcChargeSoldierCost(Dictionary<int, int> shortage)
		{
			// Working copy, so in-production units lower the remainder without changing the
			// caller's dictionary.
			var restShortage = new Dictionary<int, int>(shortage);
			var pPs = new Dictionary<int, int>();
			var cheapestCosts = new Dictionary<int, DataModel.ResourceSet>();
			var cheapestCostDates = new Dictionary<int, int>();


			long necessaryTime = 0;
			foreach (var producingSoldier in G.city.ProducingSoldiers.Values)
			{
				//生産中のユニット
				if (producingSoldier.NumberNotReady > 0 && shortage.ContainsKey(producingSoldier.SoldierTypeId))
				{
					var period = ProduceSoldierBuilding.GetPeriod(producingSoldier.BuildingClassId, producingSoldier.SoldierTypeId);
					// Charges only up to what is still missing. Example: a gap of 30 with 50 not
					// ready charges 30 periods and leaves 0.
					var count = Math.Min(restShortage[producingSoldier.SoldierTypeId], producingSoldier.NumberNotReady);
					necessaryTime += period * count;
					restShortage[producingSoldier.SoldierTypeId] -= count;
				}

				// 生産可能なユニット
				foreach (var classId in producingSoldier.GetAvailableSoldierClassIds())
				{
					// 一番安い時間を計算する
					var time = ProduceSoldierBuilding.GetPeriod(producingSoldier.BuildingClassId, classId);
					// pPs holds the shortest period per soldier class across every building that
					// can produce it.
					if (!pPs.ContainsKey(classId) || time < pPs[classId])
					{
						pPs[classId] = time;
					}

					// 一番安い金額を計算する
					var price = ProduceSoldierBuilding.cost_resource_rate(producingSoldier.BuildingClassId, producingSoldier.Building.Level);
					// cheapestCostDates keeps the lowest cost rate per class, and cheapestCosts
					// keeps the full cost at that building's level.
					if (!cheapestCosts.ContainsKey(classId))
					{
						cheapestCostDates.Add(classId, price);
						cheapestCosts.Add(classId, ProduceSoldierBuilding.GetCost(producingSoldier.BuildingClassId, producingSoldier.Building.Level, classId, true));
					}
					else if (cheapestCostDates[classId] > price)
					{
						cheapestCostDates[classId] = price;
						cheapestCosts[classId] = ProduceSoldierBuilding.GetCost(producingSoldier.BuildingClassId, producingSoldier.Building.Level, classId, true);
					}
				}
			}

			DataModel.ResourceSet ps;
			ps = new DataModel.ResourceSet();

			// Prices what is left from the cached minimums. Classes no building offers fall back
			// to repository lookups, costed at level 1. Entries reduced to 0 add nothing.
			foreach (var losts in restShortage)
			{
				// 時間を計算
				if (pPs.ContainsKey(losts.Key))
				{
					necessaryTime += pPs[losts.Key] * losts.Value;
				}
				else
				{
					var buildingClassId = G.buildingMRepos.GetBuildingClassIdForPeriod(losts.Key);
					necessaryTime += ProduceSoldierBuilding.GetPeriod(buildingClassId, losts.Key) * losts.Value;
				}
				//費用を計算
				if (cheapestCosts.ContainsKey(losts.Key))
				{
					ps = ps + cheapestCosts[losts.Key] * losts.Value;
				}
				else
				{
					var buildingClassId = G.buildingMRepos.GetBuildingClassIdForCost(losts.Key);
					ps = ps + ProduceSoldierBuilding.GetCost(buildingClassId, 1, losts.Key, true) * losts.Value;
				}
			}
			return ps.TotalBuyingCost + Building.CalculateCostShortenTime(necessaryTime);
		}

		public int ChargeSoldierCost
		{
			get
			{
				return CalcChargeSoldierCost(this.SoldierShortage);
			}
		}


		/// <summary>
		/// The shortage and cost are recomputed on every read. A cost of zero or less starts the
		/// battle, a cost within the player's virtual money needs an auto-charge, and anything more
		/// asks the player to buy gems.
		/// </summary>
		public BattleAutoChargeLogicType ChargeSoldierStatus
		{
			get
			{
				var cost = ChargeSoldierCost;

				if (cost <= 0)
				{
					return BattleAutoChargeLogicType.BattleStart;
				}
				else if (cost <= G.playerService.VirtualMoney)
				{
					return BattleAutoChargeLogicType.AutoChargeRequired;
				}
				return BattleAutoChargeLogicType.BuyGem;
			}
		}


#region データ管理
		/// <summary>
		/// Gives each slot min(hero capacity, remaining stock) soldiers, using up stock in slot
		/// order so earlier slots claim first. Example: two type-5 slots needing 100 each with a
		/// stock of 150 get 100 and 50.
		/// </summary>
		public void SetUpMyArmyData()
		{
			var currentCivilization = G.playerCivilization.CurrentCivilization;
			Civ = currentCivilization.CivilizationID;
			Age = currentCivilization.Age;
			Techs = G.city.TechnologyTree.UnlockedTechnologies;

			var deck = G.deckService.ActiveDeck;
			IHero[] troopHeroes = deck.GetHeroes();
			int[] troopSoldiers = deck.GetTroops().Select(t => t.SoldierTypeId).ToArray();

			// A slot whose soldier type has no stock entry, or that has no hero, keeps 0 soldiers.
			int[] troopSoldierNums = new int[Constants.DECK_MEMBER_COUNT];
			var soldierCounts = G.battleSrvc.GetSoldierCounts();

			for (int i = 0; i < Constants.DECK_MEMBER_COUNT; i++)
			{
				// 残り人数
				int soldierNum = 0;
				if (troopHeroes[i] != null)
				{
					soldierNum = troopHeroes[i].NumberOfSoldier;
				}

				//所持している数の方が多ければ影響しない
				var minusSoldierNum = 0;

				if (soldierCounts.ContainsKey(troopSoldiers[i]))
				{
					//持ってる数
					var soldierCount = soldierCounts[troopSoldiers[i]];

					minusSoldierNum = Math.Min(soldierNum, soldierCount);
					soldierCounts[troopSoldiers[i]] = soldierCount - minusSoldierNum;
				}
				troopSoldierNums[i] = minusSoldierNum;
			}
			this.MyArmy = new ActiveArmy(
			    G.playerService.ID,
				deck.ID,
				Civ,
				Age,
				Techs,
				troopHeroes,
				troopSoldiers,
				troopSoldierNums,
				G.playerService.Name,
				G.playerService.Level,
				string.Empty);
			BattleCondition.SetUpMyArmyData(MyArmy);
		}

		/// <summary>
		/// 自分側と襲撃相手側のデータを作る
		/// </summary>
		private void SetUpEnemyArmyData()
		{
			// During a restart the enemy comes from the restore response; otherwise it comes from
			// the current raid info, which must be present.
			BattleRobInformation info;
			if (G.battleSrvc.IsExistRestartBattle())
			{
				info = G.battleSrvc.RestoreResponse.battle_rob_info;
			}
			else
			{
				info = this.BattleRobInfo.battle_rob_info;
			}

			var technologies = info.battle_rob_technologies.technologies;
			IHero[] robHeroes = new IHero[Constants.DECK_MEMBER_COUNT];
			int[] robSoldiers = new int[Constants.DECK_MEMBER_COUNT];
			int[] robSoldierNums = new int[Constants.DECK_MEMBER_COUNT];

			// 持ち兵を集計
			Dictionary<int, int> soldierCounts = new Dictionary<int, int>();

			// The enemy's stock comes from the decrease list; a repeated soldier id would throw on
			// Add.
			foreach (var dsp in info.battle_rob_decrease_soldier.decrease_soldier_list)
			{
				soldierCounts.Add(dsp.battle_soldier_m_id, dsp.amount);
			}

			// order_id is the slot index and must be below DECK_MEMBER_COUNT. Slots not listed
			// stay null with 0 soldiers.
			foreach (var detail in info.battle_rob_deck_heroes.deck_details)
			{
				var orderId = detail.order_id;
				// The detail's hero must appear in the heroes list, because hero is dereferenced
				// right after.
				var hero = info.battle_rob_heroes.heroes.FirstOrDefault(t => t.hero_m_id == detail.hero_id);

				PersonHero person = new PersonHero(hero.hero_m_id, 0, 0, hero.level, hero.hero_m_id, 0);
				if (person == null)
				{
					robHeroes[orderId] = null;
					robSoldierNums[orderId] = 0;
				}
				else
				{
					Hero t = new Hero(person, info.battle_rob_person.main_civilization_id, info.battle_rob_person.main_age);

					int minusSoldierNum = 0;
					var soldierTypeId = detail.soldier_id;

					if (soldierCounts.ContainsKey(soldierTypeId))
					{
						var soldierCount = soldierCounts[soldierTypeId];
						// Slots use up stock in order, the same way as in SetUpMyArmyData.
						minusSoldierNum = Math.Min(t.NumberOfSoldier, soldierCount);
						soldierCounts[soldierTypeId] = soldierCount - minusSoldierNum;
					}

					robHeroes[orderId] = t;
					robSoldierNums[orderId] = minusSoldierNum;

					robSoldiers[orderId] = detail.soldier_id;
				}
			}

			var rob = info.battle_rob_person;
			// The enemy's resource gain settings come from the raider's tier class.
			BattleCondition.SetEnemyAddBrInfo(rob.TireClassMaster.battle_resource_get_base,
				rob.TireClassMaster.battle_resource_add_interval,
				rob.TireClassMaster.battle_resource_start_value);

			this.Enemy = new ActiveArmy(
			    rob.id,
				int.MaxValue,
				rob.MainCivilizationID,
				rob.Age,
				technologies,
				robHeroes,
				robSoldiers,
				robSoldierNums,
				rob.Name,
				rob.Level,
				string.Empty);
			BattleCondition.SetUpEnemyArmyData(Enemy);
			BattleCondition.SetEnemyPlayerAIData(rob.TireClassMaster.enemy_ai, true, rob.TireClassMaster.enemy_ai_setting);
		}
#endregion

#region 襲撃の情報取得、終わり

		// 可能な襲撃Info APIから返ってくる結果
		public BattleRobInfoResponse BattleRobInfo
		{
			get;
			private set;
		}

		/// <summary>
		/// 情報を更新
		/// </summary>
		/// <param name="isForce">強制更新するかどうか。</param>
		public void LoadBattleRobInfo(bool isForce = false, Action onResponse = null)
		{
			// Returns early when the tier is below the start tier, there are no wins yet, or the
			// countdown is null. Each call that passes removes IntervalSeconds from the countdown,
			// so every call is one poll tick. Unless forced, the request is sent only once
			// countdown + BATTLE_ROB_INTERVAL_MIN minutes drops below zero. Example: countdown
			// 100, interval 10, 5 minutes: 90 + 300 = 390 ≥ 0, so it returns.
			if (G.playerService.TireClassMId < G.constant.BATTLE_ROB_START_TIER)
			{
				return;
			}

			if (G.battleSrvc.BattleWinCount == 0)
			{
				return;
			}

			//APIを叩く前に、まずこのBattleRobServiceが持っているカウントダウンを読み取り、すでに終わっていたら襲撃の返礼はない。
			if (BattleRobRequestCountDownTime == null)
			{
				return;
			}

			//実行間隔の秒数を差し引く
			BattleRobRequestCountDownTime = BattleRobRequestCountDownTime - IntervalSeconds;

			//強制アップデートではない時のみ、残り時間をチェックして間隔内ならリクエストしない
			if (!isForce)
			{
				// Nullable arithmetic; the null check cannot fail here because a null countdown
				// returned earlier.
				var nextUpdateReqTime = BattleRobRequestCountDownTime + G.constant.BATTLE_ROB_INTERVAL_MIN * 60;
				if (nextUpdateReqTime != null && nextUpdateReqTime >= 0)
				{
					return;
				}
			}

			// LastCheckAt is stamped with the response so RemainingTime can measure elapsed time
			// from this moment.
			G.battleRobServiceRemote.CallBattleRobInfo(response =>
			{
				BattleRobInfo = response;
				LastCheckAt = (int)G.Clock.Now;

				if (BattleRobInfo.battle_rob_info != null)
				{
					// A null remaining_time makes the countdown null, which halts later polls at
					// the guard above.
					BattleRobRequestCountDownTime = BattleRobInfo.battle_rob_info.remaining_time;

					// 襲撃が見つかったら乱入しない
					IsDisrupt = false;
					// Defaults to starting the time-up count; the branch below turns it off when
					// no time is left outside an encounter.
					IsTimeUpCountStart = true;

					// 残り時間がNullだったらクリアしちゃう
					if (BattleRobInfo.battle_rob_info.remaining_time == null)
					{
						SetIsBattleRobEncounter(false);
						SetIsBattleRobLoseEvent(false);
						SetIsShowBattleRobExpect(false);
					}

					// 襲撃マップが返ってきてて、カウントダウンが0の時にカウントダウンさせない
					if (!IsBattleRobEncounter && RemainingTime() == 0)
					{
						// LastCheckAt was just set, so zero here means the server sent null or a
						// non-positive time.
						IsTimeUpCountStart = false;
					}
					else if (!IsBattleRobEncounter && CanBattleRob())
					{
						SetIsBattleRobEncounter(true);
					}
				}
				//以前には襲撃があったが、現在には襲撃がなくなっている
				else if (IsBattleRobEncounter && !HasBattleRob())
				{
					// The new response has no raid info, so HasBattleRob is false here and the
					// flags clear whenever an encounter was flagged.
					SetIsBattleRobEncounter(false);
					SetIsBattleRobLoseEvent(false);
					SetIsShowBattleRobExpect(false);
				}

				if (onResponse != null)
				{
					onResponse();
				}
			});

		}
		///<summary>
		/// 問い合わせて見たらおそわれて、戦闘も終了
		///</summary>
		public bool HasBattleRobLooted()
		{
			// True only once a finish response has come back with loot data.
			return FinishResponse != null && FinishResponse.looted != null;
		}
		//襲撃情報を持っているかどうか。
		public bool HasBattleRob()
		{
			return BattleRobInfo != null && BattleRobInfo.battle_rob_info != null;
		}

		/// <summary>
		/// Seconds left are the server value + LastCheckAt − now, floored at 0. Example: 300 at
		/// check 1000, now 1120 → 180. No raid, a null value or a non-positive value gives 0.
		/// </summary>
		public int RemainingTime()
		{
			int RemTime = 0;
			if (!HasBattleRob())
			{
				return RemTime;
			}
			if (BattleRobInfo.battle_rob_info.remaining_time == null)
			{
				RemTime = 0;
			}
			else if (BattleRobInfo.battle_rob_info.remaining_time > 0)
			{
				RemTime = BattleRobInfo.battle_rob_info.remaining_time.Value + LastCheckAt - (int)G.Clock.Now;
				RemTime = RemTime > 0 ? RemTime : 0;
			}

			return RemTime;
		}

		/// <summary>
		/// True while the raid still has time left.
		/// </summary>
		public bool CanBattleRob()
		{
			return HasBattleRob() && RemainingTime() > 0;
		}

		/// <summary>
		/// RemainingTime never goes below 0, so this gives the same result as CanTimeUpCountStart.
		/// </summary>
		public bool IsTimeUp()
		{
			return HasBattleRob() && RemainingTime() <= 0;
		}

		public bool CanTimeUpCountStart()
		{
			return HasBattleRob() && RemainingTime() == 0;
		}

		// 襲撃相手の指定しているマップ内に設定されているリソースマスター
		public DataModel.ResourceSet GetLootResourceSet()
		{
			// Requires HasBattleRob(), because the raid info is dereferenced directly.
			var resourceSets = BattleRobInfo.battle_rob_info.loot_full_set.resource_set;
			return new DataModel.ResourceSet(resourceSets.food, resourceSets.wood, resourceSets.stone, resourceSets.gold);
		}

		//　襲撃相手が持っているリソースの量
		public DataModel.ResourceSet GetLootedResourceSet()
		{
			// Requires HasBattleRobLooted(). It uses the delta amounts, while
			// BattleRobReportFinish writes the after amounts into player resources.
			var finishResponse = FinishResponse.looted;
			return new DataModel.ResourceSet(finishResponse.food.delta, finishResponse.wood.delta, finishResponse.stone.delta, finishResponse.gold.delta);
		}

		/// <summary>
		/// For money, social points and civilization points the last row of each type wins rather
		/// than a sum. Heroes and items add up, and other types are ignored.
		/// </summary>
		public DataModel.OtherRewardResults GetWinRewardList(int tierId)
		{
			var rewardList = G.battleRobMRepos.GetBattleRobRewardMasterTierClassMId(tierId);
			int p = 0;
			int s = 0;
			int c = 0;
			var h = new List<int>();
			var i = new List<DataModel.OtherRewardResults.RewardItem>();
			foreach (var item in rewardList)
			{
				switch (item.game_element_type)
				{
					case GameElementType.money:
						p = item.amount;
						break;
					case GameElementType.hero:
						h.Add(item.element_m_id);
						break;
					case GameElementType.social_point:
						s = item.amount;
						break;
					case GameElementType.civilization_point:
						c = item.amount;
						break;
					case GameElementType.item:
						i.Add(new DataModel.OtherRewardResults.RewardItem(item.element_m_id, item.amount));
						break;
					default:
						break;
				}
			}

			return new DataModel.OtherRewardResults(p, h, new List<int>(), s, c, i);
		}

		// 襲撃相手情報・襲撃相手
		public OtherPerson GetOtherPerson()
		{
			// Prefers the raider of the current raid, then the looting raider from the finish
			// response; null if neither exists.
			if (HasBattleRob())
			{
				return BattleRobInfo.battle_rob_info.battle_rob_person;
			}
			else if (HasBattleRobLooted())
			{
				return FinishResponse.looted.person;
			}
			return null;
		}

		public BattleResultRewards GetFinishResponse()
		{
			return (FinishResponse != null) ? FinishResponse.battle_result_rewards : null;
		}

		/// <summary>
		/// 襲撃情報クリア
		/// </summary>
		public void ClearBattleRobInfo()
		{
			// The countdown and LastCheckAt stay as they are, so polling goes on with its current
			// schedule.
			BattleRobInfo = null;

			FinishResponse = null;
			SetIsBattleRobEncounter(false);
			SetIsBattleRobLoseEvent(false);
			SetIsShowBattleRobExpect(false);
		}

#endregion

#region 襲撃登場演出、負け演出フラグ

		/// <summary>
		/// These flags live on personDataService, not on this instance.
		/// </summary>
		public bool IsBattleRobEncounter { get { return G.personDataService.IsBattleRobEncounter; } }

		public void SetIsBattleRobEncounter(bool isShow)
		{
			G.personDataService.IsBattleRobEncounter = isShow;
		}

		public bool IsBattleRobLoseEvent { get { return G.personDataService.IsBattleRobLoseEvent; } }
		public void SetIsBattleRobLoseEvent(bool isEvent)
		{
			G.personDataService.IsBattleRobLoseEvent = isEvent;
		}

		public bool IsShowBattleRobExpect { get { return G.personDataService.IsShowBattleRobExpect; } }
		public void SetIsShowBattleRobExpect(bool isShow)
		{
			G.personDataService.IsShowBattleRobExpect = isShow;
		}

#endregion

#region バトル開始時
		public RivalInfoResponse RivalInfo
		{
			get;
			private set;
		}

		/// <summary>
		/// Runs synchronously. It resets BattleCondition with fog on, builds both armies, then
		/// calls onResponse at once.
		/// </summary>
		public void LoadRivalInfo(Action onResponse = null)
		{
            DataModel.BattleCondition.Initialize();
            DataModel.BattleCondition.SetExistsFog(true);

            SetUpMyArmyData();
			SetUpEnemyArmyData();

			if (onResponse != null)
			{
				onResponse();
			}
		}
		#region start_api
		// 「襲撃」ボタンをタップした際に叩くAPIを叩けた結果
		public BattleRobStartResponse startResponse
		{
			get;
			private set;
		}

		/// <summary>
		/// A mapId of zero or less picks a random map. The interior state is saved first, then the
		/// start call is made with the selected map id. The callback sets the rob mode, time limit,
		/// battle id and boost items, and passes success to onResponse.
		/// </summary>
		public void BattleRobReportStart(int mapId, IList<int> itemMIds, Action<bool> onResponse, Action onBattleRobStartError, Action onSoldierNotEnoughError, Action onRestrictedBattleError)
		{
			SetSelectMap(mapId > 0 ? G.battleMRepos.GetMap(mapId) : RandomMap());
			SetUpMyArmyData();

            //陣営を決める(キャンペーンの時はゲームデータで設定しているので無視)
            int humanGroupId = rnd.Next(1);
            // rnd.Next(1) always returns 0 because the upper bound is exclusive, so the player
            // gets group 0 and the enemy group 1.
            MyArmy.GroupID = humanGroupId;
            Enemy.GroupID = 1 - humanGroupId;

            G.interiorServiceRemote.Save(() =>
			{
				G.battleRobServiceRemote.CallBattleRobStart(selectedMap.id, itemMIds, response =>
				{
					this.startResponse = response;
					if (response != null)
					{
						// On success the map is fetched again by id from the repository and pushed
						// to BattleCondition.
						SetSelectMap(G.battleMRepos.GetMap(SelectedMap.id));
					}
					BattleCondition.SetCampaignMode(false);
					BattleCondition.SetRobMode(true);
					BattleCondition.SetRevengeMode(false);
					BattleCondition.SetTimeLimit(SelectedMap.time_limit_sec);
					BattleCondition.SetBattleID(response.battle_id);
					BattleCondition.SetUsingBoostItem(response.used_items);
					onResponse(response != null);

				}, new Dictionary<ErrorCode, Action>
				{
					{ErrorCode.BATTLE_ROB_EXPIRED, onBattleRobStartError},
					{ErrorCode.SOLDIER_NOT_ENOUGH, onSoldierNotEnoughError},
					{ErrorCode.RESTRICTED_BATTLE, onRestrictedBattleError},
				});
			});
		}

		// 出撃した武将
		private List<int> sortieHeroes = new List<int>();

		/// <summary>
		/// Duplicate hero ids are ignored, so each hero is reported once.
		/// </summary>
		public void AddSortieHero(int heroMId)
		{
			if (!sortieHeroes.Contains(heroMId))
			{
				sortieHeroes.Add(heroMId);
			}
		}

		/// <summary>
		/// Rebuilt from MyArmy on every read. It keeps only valid slots whose hero was recorded
		/// through AddSortieHero, so MyArmy must be set.
		/// </summary>
		public IList<SortieSoldier> SortieSoldiers
		{
			get
			{
				IList<SortieSoldier> result = new List<SortieSoldier>();

				for (int i = 0; i < MyArmy.Length; i++)
				{
					if (MyArmy[i].isValid && sortieHeroes.Contains(MyArmy[i].hero_m_id))
					{
						result.Add(new SortieSoldier(
							MyArmy[i].hero_m_id,
							MyArmy[i].s_battle_soldier_m_id,
							MyArmy[i].s_num
						));
					}
				}

				return result;
			}
		}


		#endregion start_api
		#region finish_api

		// 戦闘終了時に叩くAPIを叩けた結果
		public BattleRobFinishResponse FinishResponse
		{
			get;
			private set;
		}

		public void BattleRobReportFinish(BattleFinishReason finishType, long damageRatio, Action onResponse, Action onBattleRobStarted)
		{
            // SortieSoldiers needs MyArmy, so it is built here if no start came first.
            if (MyArmy == null)
            {
                BattleCondition.Initialize();
                SetUpMyArmyData();
            }

            G.interiorServiceRemote.Save(() =>
			{
				G.battleRobServiceRemote.CallBattleRobFinish(finishType, damageRatio, SortieSoldiers, G.objectiveService.PreAchievedIdsForServerCheck, response =>
				{
					this.FinishResponse = response;
					if (response.looted != null)
					{
						// Player resources are replaced with the post-loot after amounts, not
						// changed by deltas.
						var resource = new DataModel.ResourceSet(response.looted.food.after, response.looted.wood.after, response.looted.stone.after, response.looted.gold.after);
						G.playerService.Resource = resource;
					}
					if (onResponse != null)
					{
						onResponse();
					}
				}, new Dictionary<ErrorCode, Action>
				{
					{ ErrorCode.ASYNC_STARTED, onBattleRobStarted}
				});
			});
		}
		#endregion finish_api
		#region restart_api
		/// <summary>
		/// Works like BattleRobReportStart but sends the raw mapId, which may be zero or less, to
		/// the server. It does not store a start response or set the campaign or revenge modes.
		/// </summary>
		public void BattleRobReStart(long robId, int mapId, IList<int> itemMIds, Action onResponse, Action onRestrictedBattleError)
		{
			SetSelectMap(mapId > 0 ? G.battleMRepos.GetMap(mapId) : RandomMap());
			SetUpMyArmyData();

			//陣営を決める(キャンペーンの時はゲームデータで設定しているので無視)
			int humanGroupId = rnd.Next(1);
			// As in BattleRobReportStart, the player gets group 0 and the enemy group 1.
			MyArmy.GroupID = humanGroupId;
			Enemy.GroupID = 1 - humanGroupId;

			G.interiorServiceRemote.Save(() =>
			{
				G.battleRobServiceRemote.CallBattleRobReStart(robId, mapId, itemMIds, response =>
				{
					if (response != null)
					{
						// Only BattleCondition is updated; the locally selected map stays as it
						// is.
						BattleCondition.SetSelectMap(G.battleMRepos.GetMap(SelectedMap.id));
					}
					BattleCondition.SetRobMode(true);
					BattleCondition.SetTimeLimit(SelectedMap.time_limit_sec);
					BattleCondition.SetBattleID(response.battle_id);
					BattleCondition.SetUsingBoostItem(response.used_items);
					onResponse();
				}, new Dictionary<ErrorCode, Action>
				{
					{ErrorCode.RESTRICTED_BATTLE, onRestrictedBattleError},
				});
			});
		}
		#endregion restart_api
		#region showed_api
		public void BattleRobShowed(Action onResponse)
		{
			// Requires raid info. The response replaces BattleRobInfo and resets the countdown and
			// LastCheckAt from it.
			G.battleRobServiceRemote.CallBattleRobShowed(BattleRobInfo.battle_rob_info.rob_id, response =>
			{
				BattleRobInfo = response;
				LastCheckAt = (int)G.Clock.Now;
				BattleRobRequestCountDownTime = BattleRobInfo.battle_rob_info.remaining_time;
				if (onResponse != null)
				{
					onResponse();
				}
			});
		}

		#endregion showed_api

#endregion

		//襲撃：カウントダウンを実行する秒数（ここの記載変更では、速さは変わらない）
		public int IntervalSeconds
		{
			// Also taken off the countdown on every LoadBattleRobInfo call, so it sets how many
			// seconds one poll tick stands for.
			get
			{
				return G.constant.BATTLE_ROB_REQUEST_POLLING_INTERVAL;
			}
		}
    }
}
