/*
 * Tracks one side's army in battle: its heroes, its battle resource (BR) and the checks and picks
 * the AI uses to send out heroes and weapons or to build. Each instance registers itself in a
 * static table keyed by group ID, so Get and GetOtherBattalion can find the two sides. Initialize
 * must clear that table before a new battle builds its battalions. BR is set up in the constructor
 * and grows in Step on a timer. IncreaseResources and ConsumeResources keep it between zero and
 * the configured limit, while the sync methods overwrite it directly. The sortie and build checks
 * read the global weapon and building model lists, filter them by GroupId and compare the result
 * against this army's deck caps and costs.
 */
namespace BattleModel
{
    using DataModel;
    using Sisters;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class BattleBattalionModel : BattleBasicModel
    {
        /// <summary>
        /// アクティブ軍隊情報
        /// </summary>
        public ActiveArmy activeArmy {get; private set;}

        /// <summary>
        /// 応援侍モード用のアクティブ軍隊情報
        /// </summary>
        public ActiveArmy reinforcementArmy {get; private set;}

        /// <summary>
        /// 侍リスト
        /// </summary>
        private BattleHeroModel[] heroes = null;

        /// <summary>
        /// 応援侍リスト
        /// </summary>
        private BattleHeroModel[] reinforcementHeroes = null;

        /// <summary>
        /// 侍リスト
        /// </summary>
        public BattleHeroModel[] Heroes {  get { return heroes; } }
        
        /// <summary>
        /// 侍リスト(応援時)
        /// </summary>
        public BattleHeroModel[] ReinforcementHeroes { get { return reinforcementHeroes; } }

        /// <summary>
        /// 戦場リソース
        /// </summary>
        public int BattleResources {  get; private set; }

        /// <summary>
        /// ヘッダ、戦場リソースアニメを実施するか。
        /// </summary>
        public bool PlayHeaderBRAnim;

        /// <summary>
        /// 戦場リソースが変化した時のイベント
        /// 変化量(int), ヘッダのアニメを再生するか(bool), 変化値に色付けするか(bool)
        /// </summary>
        public Action<int, bool, bool> onResourceChanged;


        /// <summary>
        /// 戦場リソース自動加算時間経過カウンタ
        /// </summary>
        private float resourceIncrementInterval;
        
        /// <summary>
        /// 戦場リソース自動加算間隔
        /// </summary>
        private readonly float resourceIncrementIntervalBase;
        
        /// <summary>
        /// 戦場リソース自動加算量
        /// </summary>
        private readonly int resourceGetBase;

        /// <summary>
        /// キャッシュされた守備位置
        /// </summary>
        public Vector3 CachedGarrisonPosition { get; private set; }
        
        /// <summary>
        /// キャッシュされた守備位置の中心位置
        /// </summary>
        public Vector3 CachedGarrisonCenterPosition { get; private set; }
        
        /// <summary>
        /// グループIDのキーで、軍隊を保持しておく
        /// </summary>
        private static Dictionary<int, BattleBattalionModel> battalions = new Dictionary<int, BattleBattalionModel>();

        /// <summary>
        /// 出撃数
        /// </summary>
        public uint HeroSortieCount { get; private set; }
        
        /// <summary>
        /// 統計 
        /// </summary>
        public BattleStatisticModel BattleStatistics { get; private set; }

        /// <summary>
        /// 課された個人ミッション用のオブジェクト履歴を保持するクラス
        /// </summary>
        public BattleFoundObjectRecordModel FoundObjectRecordModel { get; private set; }
        
        public BattleBattalionModel(int aGroupId, ActiveArmy army, ActiveArmy reinforcementArmy = null, string modelKey = null) : base(aGroupId, modelKey)
        {
            activeArmy = army;
            this.reinforcementArmy = reinforcementArmy;
            // Slots are indexed the same way as the army and stay null until AddHero fills them.
            // Every loop over heroes skips nulls for this reason.
            heroes = new BattleHeroModel[army.Length];
            if (reinforcementArmy != null)
            {
                // Stays null without a reinforcement army. The reinforcement loops check for null,
                // but AddReinforcementHero and GetReinforcementHero need this array to exist.
                reinforcementHeroes = new BattleHeroModel[reinforcementArmy.Length];
            }
            // Registration happens before the resource setup, so a duplicate group ID fails here
            // before any other state is built.
            battalions.Add(GroupId, this);

            // 戦場リソース事前準備
            // モデルがPlayerGroupならMyArmyの参加するプレイヤー陣営となる想定です。
            if (aGroupId == BattleCondition.MyArmy.GroupID)
            {
                // The player side takes its start value, interval and grant amount from the player
                // settings. Any other group takes the enemy-specific settings instead.
                BattleResources = BattleCondition.InitialBattleResource;
                resourceIncrementInterval = BattleCondition.BattleResourceAddInterval;
                resourceGetBase = Model.Instance.D.Constant.BATTLE_RESOURCE_GET_BASE;
                // The boost item only adds BR outside sync mode.
                if(!BattleCondition.IsSync && BattleCondition.BrBoostItem != null)
                {
                    BattleResources += BattleCondition.BrBoostItem.EffectValue;
                }
            }
            else
            {
                BattleResources = BattleCondition.EnemyInitialBattleResource;
                resourceIncrementInterval = BattleCondition.EnemyBattleResourceAddInterval;
                resourceGetBase = BattleCondition.EnemyBattleResourceGetBase;
            }

            // The army's own start bonus is added on both sides before the cap is applied. For
            // example, with a start of 100, a bonus of 50 and a limit of 120, BR starts at 120.
            BattleResources += army.StartBRAddValue;
            BattleResources = Math.Min(BattleResources, Model.Instance.D.Constant.BATTLE_RESOURCE_GET_LIMIT);
            // This has to follow the branch above, because the readonly base is copied from
            // whichever interval that branch chose.
            resourceIncrementIntervalBase = resourceIncrementInterval; // 基本値を保持しておく
            
            // 配置済みの建造物、魅力的な施設、兵器はラウンドの時間経過を進める前に事前に配置しておく。
            BattleBuildingModel.InitialPlacement(GroupId);

            // 兵器の初出撃毎の生産コスト倍率をリセット
            List<ActiveArmy.WeaponSlot> slots = army.WeaponDeck.ValidSlots;
            // Resets the per-first-sortie cost multiplier on every valid weapon slot, so a new
            // battle starts from base production costs.
            for(int i = 0, count = slots.Count; i < count; i++)
            {
                slots[i].Model.ResetSpawnCount();
            }
            HeroSortieCount = 0;
            BattleStatistics = new BattleStatisticModel(GroupId);
            // Records the starting BR as collected, so the statistics total includes the initial
            // amount as well as later income.
            BattleStatistics.IncrBRStatistic(BattleStatisticModel.BRType.BRCollected, BattleResources);
            FoundObjectRecordModel = new BattleFoundObjectRecordModel(GroupId);
        }

        /// <summary>
        /// グループIDを指定して、対象の軍隊を取得します。
        /// </summary>
        public static BattleBattalionModel Get(int groupId)
        {
            // Returns null for an unregistered group instead of throwing.
            if(battalions.ContainsKey(groupId))
            {
                return battalions[groupId];
            }

            return null;
        }

        /// <summary>
        /// 引数のグループID以外の軍隊を取ります。
        /// </summary>
        public static BattleBattalionModel GetOtherBattalion(int groupId)
        {
            // Returns the first registered battalion whose group differs from the argument. With
            // two sides registered, that is the opponent. It returns null when no other group is
            // registered.
            foreach(var battalion in battalions)
            {
                if(battalion.Value.GroupId != groupId)
                {
                    return battalion.Value;
                }
            }

            return null;
        }


        /// <summary>
        /// 初期化
        /// </summary>
        public static void Initialize()
        {
			// Must run before constructing battalions for a new battle. Otherwise the stale
			// entries stay findable and re-adding their group IDs throws.
			battalions.Clear();
        }

        public BattleHeroModel AddHero(int index, int groupId)
        {
            BattleHeroModel model;
            // In sync mode the hero gets a model key built from group and index. For example,
            // group 1 and index 3 give "hero_1_3", which lets key-based lookups like
            // CanSortieHero(string, string) find it.
            if (BattleCondition.IsSync)
            {
                model = new BattleHeroModel(index, groupId, false, string.Format("hero_{0}_{1}", groupId, index));
            }
            else
            {
                model = new BattleHeroModel(index, groupId, false);
            }
            // Overwrites any hero already in that slot. The index must be within the army length.
            heroes[index] = model;
            return model;
        }

        public BattleHeroModel GetHero(int index)
        {
            return heroes[index];
        }

        /// <summary>
        /// Main heroes come first, then reinforcement heroes. With isSortieOnly set, only models
        /// whose IsSortying is true are kept. Otherwise every non-null model is returned.
        /// </summary>
        public List<BattleHeroModel> GetHeroes(bool isSortieOnly)
        {
            List<BattleHeroModel> sorties = new List<BattleHeroModel>();
            for (int i = 0, count = heroes.Length; i < count; i++)
            {
                BattleHeroModel model = heroes[i];
                if(model == null)
                {
                    continue;
                }

                if (isSortieOnly && model.IsSortying())
                {
                    sorties.Add(model);
                }
                else if (!isSortieOnly)
                {
                    sorties.Add(model);
                }
            }

			if (reinforcementHeroes != null)
			{
	            for (int i = 0, count = reinforcementHeroes.Length; i < count; i++)
	            {
	                BattleHeroModel model = reinforcementHeroes[i];
	                if(model == null)
	                {
	                    continue;
	                }

	                if (isSortieOnly && model.IsSortying())
	                {
	                    sorties.Add(model);
	                }
	                else if (!isSortieOnly)
	                {
	                    sorties.Add(model);
	                }
	            }
			}

            return sorties;
        }

		/// <summary>
		/// Stops at the first sortying hero found, checking main heroes before reinforcements.
		/// Returns false when every slot is null or idle.
		/// </summary>
		public bool ExistSortieHero()
		{
			for (int i = 0, count = heroes.Length; i < count; i++)
			{
				BattleHeroModel model = heroes[i];
				if(model == null)
				{
					continue;
				}

				if (model.IsSortying())
				{
					return true;
				}
			}

			if (reinforcementHeroes != null)
			{
				for (int i = 0, count = reinforcementHeroes.Length; i < count; i++)
				{
					BattleHeroModel model = reinforcementHeroes[i];
					if(model == null)
					{
						continue;
					}

					if (model.IsSortying())
					{
						return true;
					}
				}
			}
			return false;
		}

        public BattleHeroModel AddReinforcementHero(int index, int groupId)
        {
            // Reinforcement heroes are created with the reinforcement flag set and never get a
            // sync model key.
            BattleHeroModel model = new BattleHeroModel(index, groupId, true);
            reinforcementHeroes[index] = model;
            return model;
        }

        public BattleHeroModel GetReinforcementHero(int index)
        {
            return reinforcementHeroes[index];
        }


        /// <summary>
        /// 戦場リソースの増加
        /// </summary>
        public void IncreaseResources(int amount, bool bHeaderAnim = false, bool bChangeColor = false)
        {
            // Only the part that fits under the limit is counted as collected. For example, with a
            // limit of 1000, a current value of 950 and an amount of 100, the statistic records
            // 50, BR becomes 1000 and the event still reports 100.
            BattleStatistics.IncrBRStatistic(BattleStatisticModel.BRType.BRCollected, Math.Min(Model.Instance.D.Constant.BATTLE_RESOURCE_GET_LIMIT - BattleResources, amount));
            BattleResources = Math.Min(BattleResources + amount, Model.Instance.D.Constant.BATTLE_RESOURCE_GET_LIMIT);
            // Only the player group reports its new BR total to the win/lose condition model. That
            // report is sent before listeners are notified.
            if(IsPlayerGroup()) BattleWinLoseConditionModel.SendEvent(CampaignTargetType.player_resource, CampaignActionType.get, BattleResources, this);;
            if(onResourceChanged != null) onResourceChanged(amount, bHeaderAnim, bChangeColor);
        }

        /// <summary>
        /// 戦場リソースの減少
        /// </summary>
        public void ConsumeResources(int br, bool bHeaderAnim = false, bool bChangeColor = false)
        {
            // Only the BR actually available is counted as consumed. For example, consuming 80
            // from 50 records 50 and leaves BR at 0, while the event reports -80.
            BattleStatistics.IncrBRStatistic(BattleStatisticModel.BRType.BRConsumed, Math.Min(br, BattleResources));
            if(BattleResources - br < 0)
            {
                BattleResources = 0;
            }
            else
            {
                BattleResources -= br;
            }
            if(onResourceChanged != null) onResourceChanged(-br, bHeaderAnim, bChangeColor);
        }

        /// <summary>
        /// 戦場リソースを消費できるか
        /// </summary>
        public bool HaveEnoughResources(int br)
        {
            // An exact match counts as enough. For example, 100 BR can pay a cost of 100.
            return BattleResources >= br;
        }

        /// <summary>
        /// 守備位置のキャッシュを登録する
        /// </summary>
        public void RegisterGarrisonPosition(Vector3 position, Vector3 centerPostion)
        {
            // Only stores the two positions. Nothing in this class reads them back.
            CachedGarrisonPosition = position;
            CachedGarrisonCenterPosition = centerPostion;
        }

        /// <summary>
        /// 侍が出た時に呼ばれる
        /// </summary>
        public void OnHeroSortie()
        {
            // Only increments the counter. The callers decide when a sortie happened.
            HeroSortieCount++;
        }

        /// <summary>
        /// 時間経過処理
        /// </summary>
        protected override void Step(float elapsedTime)
        {
            // 戦場リソース自動加算
            resourceIncrementInterval -= elapsedTime;
            // Loops so that a long frame can pay several grants. For example, with a base of 2.0
            // s, a counter of 0.5 and an elapsed time of 3.0, the counter goes to -2.5 and grants
            // twice, ending at 1.5. Each grant goes through IncreaseResources, so it is capped and
            // fires events.
            while(resourceIncrementInterval < 0)
            {
                IncreaseResources(resourceGetBase);

                if (resourceIncrementIntervalBase > 0f)
                {
                    resourceIncrementInterval += resourceIncrementIntervalBase;
                }
                else
                {
                    // With a base of zero, the counter is reset to 0, which ends the loop. That
                    // gives one grant per Step call that has a positive elapsed time.
                    resourceIncrementInterval = resourceIncrementIntervalBase;
                }
            }
            
            // オブジェクト探索履歴の時間経過
            FoundObjectRecordModel.Update(elapsedTime);
        }

        /// <summary>
        /// 侍が出撃可能か
        /// </summary>
        public bool CanSortieHero()
        {
            int a, b;
            // Discards the two counts and keeps only the yes/no result.
            return CanSortieHero(out a, out b);
        }

        /// <summary>
        /// 侍が出撃可能か
        /// </summary>
        public bool CanSortieHero(out int heroNum, out int buildingNum)
        {
            int heroCount = 0;
            // Only main heroes are checked here. Reinforcement heroes never count toward heroNum.
            for (int i = 0, count = heroes.Length; i < count; i++)
            {
                BattleHeroModel model = heroes[i];
                if(model == null)
                {
                    continue;
                }

                if(CheckCanSortie(model))
                {
                    heroCount++;
                }
            }

            heroNum = heroCount;
            // Lists the places a hero can leave from right now: the own garrison and own completed
            // frontline bases that are not busy producing.
            var heroBuildings = GetSortieBuildingList(BattleAIDefine.SortieObject.hero);
            buildingNum = heroBuildings.Count;

            return heroCount > 0 && heroBuildings.Count > 0; // 出撃できる侍がいて、そして出撃場所もある。
        }

        public bool CanSortieHero(string heroModelKey, string buildingModelKey)
        {
            // Looks both models up by key in the shared model registry. If either key is missing
            // or has the wrong type, the answer is false.
            BattleHeroModel heroModel = BattleBasicModel.Get(heroModelKey) as BattleHeroModel;
            BattleBuildingModel buildingModel = BattleBasicModel.Get(buildingModelKey) as BattleBuildingModel;
            if(heroModel == null || buildingModel == null)
            {
                return false;
            }

            if(!CheckCanSortie(heroModel))
            {
                return false;
            }

            // The hero can go only if the chosen building is not already producing something.
            return buildingModel.ProductingObject == null;
        }

        /// <summary>
        /// Returns the best hero that passes the category filter and can sortie now, judged by the
        /// given priority and order. Returns null when none qualifies. A null or empty filter
        /// accepts every category.
        /// </summary>
        public BattleHeroModel PickupSortieHeroModel(BattleAIDefine.Order order, BattleAIDefine.SortiePriority sortiePriority, List<SoldierCategory> soldierCategoryFilter)
        {
            BattleHeroModel model = null;
            for (int i = 0, count = heroes.Length; i < count; i++)
            {
                BattleHeroModel uncheckModel = heroes[i];
                if(uncheckModel == null)
                {
                    continue;
                }

                BattleHeroParameterModel uncheckParameter = uncheckModel.ParameterModel as BattleHeroParameterModel;
                // Only categories in the filter are kept for the hero pick, as in the weapon pick
                // below.
                if(soldierCategoryFilter != null && soldierCategoryFilter.Count > 0 && !soldierCategoryFilter.Contains(uncheckParameter.SoldierCategory))
                {
                    continue;
                }

                if (!CheckCanSortie(uncheckModel))
                {
                    continue;
                }
                // The first eligible hero becomes the candidate. A later one replaces it only when
                // the comparison returns true, so an unhandled priority keeps the first eligible
                // hero.
                if (model == null)
                {
                    model = uncheckModel;
                }
                else if(MagnitudeComparisonSortieHeroPriority(order, sortiePriority, model, uncheckModel))
                {
                    model = uncheckModel;
                }
            }

            return model;
        }

        /// <summary>
        /// 出撃建物をピックアップ
        /// </summary>
        public BattleBuildingModel PickupSortieBuilding(BattleAIDefine.SortieObject sortieObject, BattleAIDefine.SortieBuildingPriority sortieBuildingPriority)
        {
            BattleBuildingModel model = null;

            // Nearest and farthest priorities measure against the enemy garrison. The garrison
            // priority uses this side's own garrison. Any other value returns null.
            switch(sortieBuildingPriority)
            {
                case BattleAIDefine.SortieBuildingPriority.nearestEnemyBase:
                case BattleAIDefine.SortieBuildingPriority.farthestEnemyBase:
                    model = PickupSortieBuildingToBaseDistance(sortieObject, sortieBuildingPriority);
                    break;
                case BattleAIDefine.SortieBuildingPriority.garrison:
                    model = PickupSortieGarrison(sortieObject);
                    break;
                default:
                    break;
            }
            
            return model;
        }

        /// <summary>
        /// 兵器が出撃できるか
        /// </summary>
        public bool CanSortieWeapon(out int weaponNum, out int buildingNum)
        {
            // Counts valid deck slots whose weapon type is both under its field cap and
            // affordable. Slots sharing a type are each counted.
            var validSlots = activeArmy.WeaponDeck.ValidSlots;
            int weaponCount = 0;
            for (int i = 0; i < validSlots.Count; i++)
            {
                var model = validSlots[i].Model;
                if(CheckWeaponSiegeCountLimit(model.WeaponSiegeType) && CheckWeaponSiegeCost(model.WeaponSiegeType))
                {
                    weaponCount++;
                }
            }

            weaponNum = weaponCount;

            var weaponBuildings = GetSortieBuildingList(BattleAIDefine.SortieObject.weapon);
            buildingNum = weaponBuildings.Count;

            return weaponCount > 0 && weaponBuildings.Count > 0; // 出撃できる兵器があって、そして出撃場所もある。
        }

        public bool CanSortieWeapon()
        {
            // Same test as the overload with out parameters, but it returns early when no workshop
            // is free and reports no counts.
            var weaponBuildings = GetSortieBuildingList(BattleAIDefine.SortieObject.weapon);
            if(weaponBuildings.Count == 0)
            {
                return false;
            }

            var validSlots = activeArmy.WeaponDeck.ValidSlots;
            int weaponCount = 0;
            for (int i = 0; i < validSlots.Count; i++)
            {
                var model = validSlots[i].Model;
                if(CheckWeaponSiegeCountLimit(model.WeaponSiegeType) && CheckWeaponSiegeCost(model.WeaponSiegeType))
                {
                    weaponCount++;
                }
            }

            return weaponCount > 0;
        }

        /// <summary>
        /// Checks a single weapon type in order: a free workshop, then the field cap, then the
        /// cost.
        /// </summary>
        public bool CanSortieWeapon(Sisters.WeaponSiegeType siegeType)
        {
            var weaponBuildings = GetSortieBuildingList(BattleAIDefine.SortieObject.weapon);
            if(weaponBuildings.Count == 0)
            {
                return false;
            }

            if(!CheckWeaponSiegeCountLimit(siegeType))
            {
                return false;
            }

            return CheckWeaponSiegeCost(siegeType);
        }

        /// <summary>
        /// Counts every weapon model of this group and type, whether or not it is sortying. It
        /// returns false as soon as the running count reaches the cap from the deck.
        /// </summary>
        public bool CheckWeaponSiegeCountLimit(WeaponSiegeType siegeType)
        {
            int siegeCountCap = GetWeaponSiegeCountCap(siegeType);

            var weapons = BattleWeaponModel.WeaponModels;
            int existSiegeCount = 0;
            for(int i = 0; i < weapons.Count; i++)
            {
                var weapon = weapons[i];
                if(weapon.GroupId == GroupId && weapon.WeaponSiegeType == siegeType)
                {
                    existSiegeCount++;
                }

                if(existSiegeCount >= siegeCountCap)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the cost of the first deck slot of this type. Returns false if the deck has no slot
        /// of that type.
        /// </summary>
        public bool CheckWeaponSiegeCost(WeaponSiegeType siegeType)
        {
            var validSlots = activeArmy.WeaponDeck.ValidSlots;
            for(int i = 0; i < validSlots.Count; i++)
            {
                var model = validSlots[i].Model;
                if(model.WeaponSiegeType == siegeType)
                {
                    return HaveEnoughResources(model.Cost);
                }
            }

            return false;
        }

        /// <summary>
        /// Takes the cap from the first matching deck slot, or 0 when the type is not in the deck.
        /// </summary>
        public int GetWeaponSiegeCountCap(WeaponSiegeType siegeType)
        {
            var validSlots = activeArmy.WeaponDeck.ValidSlots;
            for(int i = 0; i < validSlots.Count; i++)
            {
                var model = validSlots[i].Model;
                if(model.WeaponSiegeType == siegeType)
                {
                    return model.SiegeCountCap;
                }
            }

            return 0;
        }

        /// <summary>
        /// Unlike CheckWeaponSiegeCountLimit, this count only includes weapons that are currently
        /// sortying.
        /// </summary>
        public int GetExistWeaponSiegeCount(WeaponSiegeType siegeType)
        {
            var weapons = BattleWeaponModel.WeaponModels;
            int existSiegeCount = 0;
            for(int i = 0; i < weapons.Count; i++)
            {
                var weapon = weapons[i];
                if(weapon.GroupId == GroupId && weapon.WeaponSiegeType == siegeType && weapon.IsSortying())
                {
                    existSiegeCount++;
                }
            }

            return existSiegeCount;
        }

        /// <summary>
        /// Returns an index into ValidSlots, or int.MinValue when there is no army or no slot
        /// qualifies. Callers must check for a negative result before indexing.
        /// </summary>
        public int PickupSortieWeapon(BattleAIDefine.Order order, BattleAIDefine.SortiePriority sortiePriority, List<WeaponSiegeCategory> weaponCategoryFilter)
        {
            int pickupIndex = int.MinValue;

            if(activeArmy == null)
            {
                return pickupIndex;
            }

            var validSlots = activeArmy.WeaponDeck.ValidSlots;
            for (int i = 0; i < validSlots.Count; i++)
            {
                WeaponSiegeDeployable uncheckModel = validSlots[i].Model;
                
                // A null or empty category filter accepts every weapon.
                if(weaponCategoryFilter != null && weaponCategoryFilter.Count > 0 && !weaponCategoryFilter.Contains(uncheckModel.WeaponSiegeCategory))
                {
                    continue;
                }

                // 出撃チェック
                if(!CanSortieWeapon(uncheckModel.WeaponSiegeType))
                {
                    continue;
                }

                // The first qualifying slot becomes the pick. Later slots replace it only when the
                // priority comparison returns true.
                if (pickupIndex < 0)
                {
                    pickupIndex = i;
                }
                else if(MagnitudeComparisonSortieWeaponPriority(order, sortiePriority, validSlots[pickupIndex].Model, uncheckModel))
                {
                    pickupIndex = i;
                }
            }

            return pickupIndex;
        }

        /// <summary>
        /// True only when every buildable slot passes both the count and the cost check. With no
        /// buildable slots, it returns true.
        /// </summary>
        public bool CanBuildBuilding()
        {
            foreach (var buildingSlot in activeArmy.BuildingDeck.BuildableSlots)
            {
                if (!CanBuildBuilding(buildingSlot.Model.BuildingType))
                {
                    return false;
                }
            }

            return true;
        }

        public bool CanBuildBuilding(BattleBuildingType buildingType)
        {
            if (!CheckBuildingCountLimit(buildingType))
            {
                return false;
            }

            // The count limit is checked before the cost.
            return CheckBuildingCost(buildingType); // 建物建築しても大丈夫か
        }

        /// <summary>
        /// True only when every buildable slot's type is still under its cap.
        /// </summary>
        public bool CheckBuildingCountLimit()
        {
            foreach (var buildingSlot in activeArmy.BuildingDeck.BuildableSlots)
            {
                if (!CheckBuildingCountLimit(buildingSlot.Model.BuildingType))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Counts this group's buildings of the type in the global list, whatever their
        /// construction state. It returns false once the count reaches the cap.
        /// </summary>
        public bool CheckBuildingCountLimit(BattleBuildingType buildingType)
        {
            int buildingCountCap = GetBuildingCountCap(buildingType);

            var buildings = BattleBuildingModel.BuildingModels;
            int existBuildingCount = 0;
            for(int i = 0; i < buildings.Count; i++)
            {
                var building = buildings[i];
                if(building.GroupId == GroupId && building.BuildingParameter.buildingType == buildingType)
                {
                    existBuildingCount++;
                }

                if(existBuildingCount >= buildingCountCap)
                {
                    return false;
                }
            }

            return true;
        }

        public bool CheckBuildingCost(BattleBuildingType buildingType)
        {
            // The cost comes from the deck slot found for this type. Without a slot, building is
            // not possible.
            var buildingSlot = activeArmy.BuildingDeck.SearchBuildingType(buildingType);
            if (buildingSlot != null)
            {
                return HaveEnoughResources(buildingSlot.BattleBuildCost);
            }

            return false;
        }

        public int GetBuildingCountCap(BattleBuildingType buildingType)
        {
            // Returns 0 when the deck has no slot for the type.
            var buildingSlot = activeArmy.BuildingDeck.SearchBuildingType(buildingType);
            if(buildingSlot != null)
            {
                return buildingSlot.BuildingCountCap;
            }

            return 0;
        }

        public int GetExistBuildingCount(BattleBuildingType buildingType)
        {
            int count = 0;

            // Counts only completed buildings of the type in the PlayerBuildings list.
            var buildings = BattleBuildingModel.PlayerBuildings;
            for (int i = 0; i < buildings.Count; i++)
            {
                var building = buildings[i];
                if (building.BuildingParameter.buildingType == buildingType && building.IsCompletion())
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// 建築できるかどうかをチェック
        /// </summary>
        public bool CheckCanBuild(BattleBuildingType buildingType)
        {
            // Checks that the deck has a slot for the type and that the count limit allows another
            // one. BR is not checked here.
            var buildingSlot = activeArmy.BuildingDeck.SearchBuildingType(buildingType);
            if (buildingSlot != null)
            {
                return CheckBuildingCountLimit(buildingType);
            }

            return false;
        }

        private bool CheckCanSortie(BattleBasicModel model)
        {
            // A model that is not a military unit can never sortie.
            BattleMilitaryModel military = model as BattleMilitaryModel;
            if(military == null)
            {
                return false;
            }

            if (!military.CanSortie())
            {
                return false;
            }

            // Even when the unit itself is ready, it also needs enough BR for its production cost.
            return HaveEnoughResources(military.ParameterModel.ProductionCost);
        }

        /// <summary>
        /// Returns true when the comparison model should replace the base model for the given stat
        /// and order. An unlisted priority returns false, which keeps the base.
        /// </summary>
        private bool MagnitudeComparisonSortieHeroPriority(BattleAIDefine.Order order, BattleAIDefine.SortiePriority sortiePriority, BattleHeroModel baseModel, BattleHeroModel comparisonModel)
        {
            bool result = false;
            bool isAscend = order == BattleAIDefine.Order.ascend;
            BattleHeroParameterModel basePrm = baseModel.ParameterModel as BattleHeroParameterModel;
            BattleHeroParameterModel uncheckPrm = comparisonModel.ParameterModel as BattleHeroParameterModel;
            // Heroes can be ranked by hp, cost, attack, sortie time and move speed.
            switch(sortiePriority)
            {
                case BattleAIDefine.SortiePriority.hp:
                    result = Utility.MagnitudeComparison(basePrm.MaxHP, uncheckPrm.MaxHP, isAscend);
                    break;
                case BattleAIDefine.SortiePriority.cost:
                    result = Utility.MagnitudeComparison(basePrm.ProductionCost, uncheckPrm.ProductionCost, isAscend);
                    break;
                case BattleAIDefine.SortiePriority.attack:
                    result = Utility.MagnitudeComparison(basePrm.AttackScore(), uncheckPrm.AttackScore(), isAscend);
                    break;
                case BattleAIDefine.SortiePriority.sortieTime:
                    result = Utility.MagnitudeComparison(basePrm.ProductionTime, uncheckPrm.ProductionTime, isAscend);
                    break;
                case BattleAIDefine.SortiePriority.moveSpeed:
                    result = Utility.MagnitudeComparison(basePrm.MoveSpeed, uncheckPrm.MoveSpeed, isAscend);
                    break;
            }

            return result;
        }

        private bool MagnitudeComparisonSortieWeaponPriority(BattleAIDefine.Order order, BattleAIDefine.SortiePriority sortiePriority, WeaponSiegeDeployable baseWeapon, WeaponSiegeDeployable comparisonWeapon)
        {
            bool result = false;
            bool isAscend = order == BattleAIDefine.Order.ascend;

            // Weapons have no move speed case, so a moveSpeed priority keeps the first qualifying
            // slot.
            switch(sortiePriority)
            {
                case BattleAIDefine.SortiePriority.hp:
                    result = Utility.MagnitudeComparison(baseWeapon.Hp, comparisonWeapon.Hp, isAscend);
                    break;
                case BattleAIDefine.SortiePriority.cost:
                    result = Utility.MagnitudeComparison(baseWeapon.Cost, comparisonWeapon.Cost, isAscend);
                    break;
                case BattleAIDefine.SortiePriority.attack:
                    result = Utility.MagnitudeComparison(baseWeapon.AttackPower, comparisonWeapon.AttackPower, isAscend);
                    break;
                case BattleAIDefine.SortiePriority.sortieTime:
                    result = Utility.MagnitudeComparison(baseWeapon.PeriodProduceSec, comparisonWeapon.PeriodProduceSec, isAscend);
                    break;
            }

            return result;
        }

        private BattleBuildingModel PickupSortieBuildingToBaseDistance(BattleAIDefine.SortieObject sortieObject, BattleAIDefine.SortieBuildingPriority sortieBuildingPriority)
        {
            BattleBuildingModel model = null;
            // The reference point is the other side's garrison. If that side has no garrison, no
            // building is picked.
            BattleBattalionModel comparisonBattalion = GetOtherBattalion(GroupId);
            model = BattleGarrisonModel.Get(comparisonBattalion.GroupId);
            if (model == null)
            {
                return null;
            }

            // The starting value is only a placeholder, because the first building always sets it.
            float nowMagnitude = float.NegativeInfinity;
            bool isAscend = true;
            BattleBuildingModel pickupBuildingModel = null;
            var sortieBuildings = GetSortieBuildingList(sortieObject);

            // Ascending picks the smallest distance, so nearestEnemyBase uses ascending and
            // farthestEnemyBase switches to descending.
            if (sortieBuildingPriority == BattleAIDefine.SortieBuildingPriority.farthestEnemyBase)
            {
                isAscend = false;
            }

            for (int i = 0, count = sortieBuildings.Count; i < count; i++)
            {
                BattleBuildingModel uncheckModel = sortieBuildings[i];
                // Squared distance keeps the same order as true distance without needing a square
                // root.
                float uncheckMagnitude = Vector3.SqrMagnitude(model.CenterPosition - uncheckModel.CenterPosition);

                if (pickupBuildingModel == null)
                {
                    pickupBuildingModel = uncheckModel;
                    nowMagnitude = uncheckMagnitude;
                }
                else if (Utility.MagnitudeComparison(nowMagnitude, uncheckMagnitude, isAscend))
                {
                    pickupBuildingModel = uncheckModel;
                    nowMagnitude = uncheckMagnitude;
                }
            }

            return pickupBuildingModel;
        }

        private BattleBuildingModel PickupSortieGarrison(BattleAIDefine.SortieObject sortieObject)
        {
            BattleBuildingModel model = null;

            // Only heroes can leave from the garrison. For weapons this returns null.
            if(sortieObject == BattleAIDefine.SortieObject.hero)
            {
                model = BattleGarrisonModel.Get(GroupId);
            }

            return model;
        }

        /// <summary>
        /// Builds a new list on every call. It holds only this group's buildings that are not
        /// producing. Frontlines and workshops must also be completed. The garrison is added
        /// without a completion check.
        /// </summary>
        private List<BattleBuildingModel> GetSortieBuildingList(BattleAIDefine.SortieObject sortieObject)
        {
            var sortieBuildings = new List<BattleBuildingModel>();
            
            if(sortieObject == BattleAIDefine.SortieObject.hero)
            {
                var garrison = BattleGarrisonModel.Get(GroupId);
                if(garrison != null && garrison.BuildingActionStatus != BattleBuildingModel.ActionStatus.Producting)
                {
                    sortieBuildings.Add(garrison);
                }
                
                var frontlines = BattleFrontlineBaseModel.Frontlines;
                for(int i = 0, count = frontlines.Count; i < count; i++)
                {
                    var frontline = frontlines[i];
                    if(frontline.GroupId != GroupId || !frontline.IsCompletion() || frontline.BuildingActionStatus == BattleBuildingModel.ActionStatus.Producting)
                    {
                        continue;
                    }

                    sortieBuildings.Add(frontline);
                }                
            }
            else if(sortieObject == BattleAIDefine.SortieObject.weapon)
            {
                var workshops = BattleWorkshopModel.Workshops;
                for(int i = 0, count = workshops.Count; i < count; i++)
                {
                    var workshop = workshops[i];
                    if(workshop.GroupId != GroupId || !workshop.IsCompletion() || workshop.BuildingActionStatus == BattleBuildingModel.ActionStatus.Producting)
                    {
                        continue;
                    }

                    sortieBuildings.Add(workshop);
                }
            }

            return sortieBuildings;
        }

		//--------------------------------------- ここから, SYNC用
        public Battle.SyncBattle.SyncBattalionParam GetSyncBattalion()
        {
            // Packs this side's group ID and current BR for sending to the other end.
            return new Battle.SyncBattle.SyncBattalionParam(GroupId, BattleResources);
        }

        //EnemyServerから取ってきた情報からプレイヤー陣営に反映させる
        public void SyncBattalion(Battle.SyncBattle.SyncBattalionParam param)
        {
            // Overwrites BR directly. There is no cap, no statistic and no onResourceChanged
            // event.
            BattleResources = param.BR;
        }

        public void SyncBattleResource(int br)
        {
            // Sets BR directly, with the same lack of cap, statistic or event as SyncBattalion.
            BattleResources = br;
        }
		//--------------------------------------- ここまで, SYNC用
    }
}
