/*
 * Builds the model of one finished battle for the result screens, from the server's reward record,
 * optional mode-specific results and global state read through BattleCondition and the services
 * under DataModelImplements.G. Every property is set once, in the constructor. The constructor can
 * stop early. After a campaign-type loss, only FinishType is set. After a rob loss, or a loss with
 * no reward record, only the lootable resources are set. Otherwise it fills hero, civilization,
 * person and alliance results, resources, other rewards and limit breaks. It then picks the battle
 * type and its mode-specific result. Last, it records which boost items took effect and which
 * selected items were never used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;
using BattleFinishType = BattleModel.BattleFinishType;

namespace DataModel
{
    public class BattleResults
    {
        /// <summary>
        /// Only the optional argument that matches the current BattleCondition is read:
        /// dominanceResults when IsDominance, arenaBattleResult when IsSync, and asyncResults in
        /// the final fall-through branch; the others may stay null.
        /// </summary>
        public BattleResults(BattleResultRewards results
            , BattleFinishType finishType = BattleFinishType.Win
            , AsyncBattleResults asyncResults = null
            , DominanceFinishBattleResponse dominanceResults = null
            , int clearTime = 0
            , int pointHighScore = 0
            , ArenaBattleResult arenaBattleResult = null)
        {
            // 勝敗.
            this.FinishType = finishType;

            // リザルトが投げられてこないパターン.
            if (BattleCondition.IsCampaignBattleType && finishType == BattleFinishType.Lose)
            {
                // Returning here leaves every other property at its default, so LimitBreaks,
                // ApplyItems and OtherRewardResults are null and the derived flags such as
                // HasApplyItem report false.
                return;
            }

            // 鹵獲戦.
            if (BattleCondition.IsRob || results == null)
            {
                // 負けた場合は鹵獲可能資源を表示する.
                if (finishType == BattleFinishType.Lose)
                {
                    // On a loss in a rob battle, or without a reward record, the screen shows only
                    // the resources that can still be looted, and nothing else is filled.
                    ResourceSet remains = DataModelImplements.G.battleRobService.GetLootedResourceSet();

                    // Copies the four amounts into a new ResourceSet instead of keeping the set
                    // the service returned.
                    this.RewardResources = new ResourceSet(remains.Food, remains.Wood, remains.Stone, remains.Gold);
                    return;
                }
            }

            RepatriatedSoldiersCount = 0;

            // Adds up the amount of every repatriated soldier entry; entries of 3 and 5 give a
            // count of 8.
            foreach (BattleDecreaseSoldier soldier in results.repatriated_soldiers)
            {
                RepatriatedSoldiersCount += soldier.amount;
            }

            // 召喚士経験値の報酬.
            this.RewardHeroExp = results.reward_hero_exp;

            // 変化分データ.
            this.HeroResults = this.CreateHeroResults(results.hero_exp, results.hero_level);
            // Subtracting 1 keeps only the part of the rate above a plain 1.0 multiplier, so a
            // rate of 1.25 is stored as 0.25.
            this.HeroExpBonusAdditionalPercentRate = Permillion.ToRate(results.hero_exp_bonus_rate)-1;

            // 文明(拠点)経験値の報酬.
            this.RewardCivilizationExp = results.reward_civilization_exp;
            
            // 文明結果（変化量）.
            Changes expChanges = new Changes(results.civilization_exp.before, results.civilization_exp.after);
            Changes levelChanges = new Changes(results.civilization_level.before, results.civilization_level.after);
            this.CivilizationResults = new CivilizationResults(expChanges, levelChanges);
            this.CivilizationExpBonusAdditionalPercentRate = Permillion.ToRate(results.civilization_exp_bonus_rate) - 1.0;

            // 建造物を参照し、ワンダーがある場合はレベルによる経験値の増加補正を保持する
            DataModelImplements.Building building = DataModelImplements.G.city.GetActiveWonder();
            // Without an active wonder, CivilizationExpWonderAdditionalPercentRate keeps its
            // default of 0.
            if (building != null)
            {
                BuildingWonderLevelMaster buildingWonderLevel=DataModelImplements.G.buildingMRepos.GetBuildingWonderMaster(building.Level);
                this.CivilizationExpWonderAdditionalPercentRate = Permillion.ToRate(buildingWonderLevel.exp_bonus_rate) - 1.0;
            }

            // 文明レベルアップしたとき用の処理
            if (results.civilization_level.before == 1 && results.civilization_level.didIncrease)
            {
                IsFirstCivLvUp = true;
            }
                
            // 提督経験値の報酬
            this.RewardPersonExp = results.reward_person_exp;

            // 結果
            this.PersonResults = new PersonResults(results.person_exp, results.person_level);

            // 提督レベルアップしたとき用の処理
            if (results.person_level.before == 1 && results.person_level.didIncrease)
            {
                IsFirstPersonLvUp = true;
            }

            // 同盟の経験値
            this.RewardAllianceExp = results.reward_alliance_exp;

            // 同盟に入っているかどうか
            this.IsAllied = results.alliance_level.after >= 0;
            if (this.IsAllied)
            {
                // 同盟の結果
                this.AllianceResults = new AllianceResults(results.alliance_exp, results.alliance_level, results.alliance_rank, results.alliance_point);
            }
            else
            {
                this.AllianceResults = null;
            }


            // 資源データ
            this.Food = results.food;
            this.Wood = results.wood;
            this.Stone = results.stone;
            this.Gold = results.gold;

            // その他の報酬.
            this.OtherRewardResults = null;

            var items = new List<OtherRewardResults.RewardItem>();
            for (int cnt = 0, max = results.item_rewards.Count; cnt < max; ++cnt)
            {
				// Item rewards are copied as id and amount pairs, in the order the server sent
				// them.
				items.Add(new OtherRewardResults.RewardItem(results.item_rewards[cnt].item_m_id, results.item_rewards[cnt].amount));
            }

            // Money and social points are passed only as deltas, while the civilization point and
            // the hero, technology and title rewards are passed through as received.
            this.OtherRewardResults = new OtherRewardResults(results.money.delta,  
                results.hero_rewards, 
                results.technologies, 
                results.social_point.delta,
                results.civilization_point,
                items,
                results.title_rewards);

            // 限界突破.
            this.LimitBreaks = new List<IHeroLimitBreak>();
            foreach (var limitBreakResult in results.limit_break_results)
            {
                // Only the limit_break and gain_rewards result types are kept; limit break results
                // of any other type are dropped.
                if (limitBreakResult.result_type == LimitBreakResultType.limit_break 
                    || limitBreakResult.result_type == LimitBreakResultType.gain_rewards)
                {
                    this.LimitBreaks.Add(new DataModelImplements.HeroLimitBreak(limitBreakResult));
                }
            }

            // Tier.
            this.TierResults = null;

            // バトルタイプを保持しておく.
            if (BattleCondition.IsCampaign)
            {
                // The BattleCondition checks run in this order and the first true one decides
                // BattleType and EventParameter. Reordering them changes the outcome whenever more
                // than one condition is true.
                this.BattleType = BattleType.campaign;
                this.EventParameter = 0; // キャンペーンの場合は、イベントの設定なし(ブーストする条件がないため).
            }
            else if (BattleCondition.IsRob)
            {
                this.BattleType = BattleType.rob;
                // Rob, revenge and dominance battles take the player's tier resource bonus as
                // EventParameter; IsEvent reports true when it is above 0.
                this.EventParameter = DataModelImplements.G.playerService.TierResourcesBonus;
            }
            else if (BattleCondition.IsRevenge)
            {
                this.BattleType = BattleType.revenge;
                this.EventParameter = DataModelImplements.G.playerService.TierResourcesBonus;
            }
            else if (BattleCondition.IsChronicle)
            {
                this.BattleType = BattleType.chronicle;
                this.EventParameter = 0;    //!< キャンペーンの場合は、イベントの設定なし(ブーストする条件がないため).
            }
            else if (BattleCondition.IsDominance)
            {
                this.BattleType = BattleType.dominance;
                this.EventParameter = DataModelImplements.G.playerService.TierResourcesBonus;

                // dominanceResults must be non-null in this branch, since its
                // dominance_battle_result is read directly.
                this.DominanceResults = new DominanceResults(dominanceResults.dominance_battle_result, clearTime, pointHighScore);
                
                // Read from the dominance service at construction, so later changes to that
                // service do not affect this result.
                this.IsAllianceDominance = DataModelImplements.G.dominanceService.Dominance.IsAllianceDominance;
            }
            else if (BattleCondition.IsSync)
            {
                this.BattleType = BattleType.sync_arena;
                this.EventParameter = 0;

                // 同期バトルのリザルトを作成.
                this.SyncBattleResults = new ArenaBattleResults(arenaBattleResult);
            }
            else   //!< それ以外は非同期.
            {
                // Any battle that matches none of the conditions above is treated as asynchronous
                // and needs asyncResults.
                this.BattleType = BattleType.@async;

                this.TierResults = new TierResults(asyncResults.honor_points, asyncResults.tire_class_m_id, asyncResults.tier_promotion_counter, 0);
                // SetBeforeMasterData is called right after construction and before
                // CurrentClassResourceBonus is read for EventParameter.
                this.TierResults.SetBeforeMasterData();
                this.EventParameter = this.TierResults.CurrentClassResourceBonus;
            }

            this.unconsumedItemTypes = new List<Sisters.ItemEffectType>();
            // Collects the effect type of each selected item id missing from used_items, e.g.
            // selected [A, B] and used [A] records only B's type; a duplicated selected id is
            // recorded twice.
            for (int cnt = 0; cnt < results.selected_items.Count; ++cnt)
            {
                var selectedId = results.selected_items[cnt];
                if (!results.used_items.Exists(usedId => usedId == selectedId))
                {
                    this.unconsumedItemTypes.Add(DataModelImplements.G.itemMRepos.GetItemMaster(selectedId).effect_type);
                }
            }

            this.ApplyItems = new List<IMyItem>();
            // The used item ids are resolved to the player's boost items, and the switch below
            // decides which of them count as applied.
            var applyItems = DataModelImplements.G.itemService.GetBoostItemsById(results.used_items);
            for (int i = 0; i < applyItems.Count; ++i)
            {
                var item = applyItems[i];
                // Each handled case records the item's effect and reaches the ApplyItems.Add
                // below; every continue skips that add. Items blocked by a loss, by missing
                // dominance results or by an unhandled type are therefore left out of ApplyItems.
                // When two items share a type, the later one overwrites the rate.
                switch (item.Type)
                {
                    case ItemEffectType.battle_civilization_rate_up:
                        if (!DidWin)
                        {
                            continue;
                        }
                        // A value of 1.5 is stored as 0.5, which makes IsBoostedCivilizationExp
                        // true; a value of exactly 1 gives 0 and reports no boost.
                        this.CivilizationBoostExpPercentRate = item.EffectValue - 1;
                        break;
                    case ItemEffectType.battle_resource_rate_up:
                        if (!DidWin)
                        {
                            continue;
                        }
                        this.ResourceBoostPercentRate = item.EffectValue - 1;
                        break;
                    case ItemEffectType.battle_player_exp_rate_up:
                        if (!DidWin)
                        {
                            continue;
                        }
                        this.PlayerBoostExpPercentRate = item.EffectValue - 1;
                        break;
                    case ItemEffectType.dominance_clear_time_shorten:
                        if (this.DominanceResults == null || !DidWin)
                        {
                            continue;
                        }
                        // The clear-time item stores its raw EffectValue and needs a win, while
                        // the score item below is converted with ToAdditionalRate and applies even
                        // after a loss.
                        this.DominanceResults.BoostClearTimeValue = item.EffectValue;
                        break;
                    case ItemEffectType.dominance_score_up:
                        if (this.DominanceResults == null)
                        {
                            continue;
                        }
                        this.DominanceResults.BoostPointRate = Permillion.ToAdditionalRate(item.EffectValue);
                        break;
                    default:
                        continue;
                }
                ApplyItems.Add(item);
            }
            // Copied for every battle that reaches this point, whatever its type.
            this.IsResourceNotConsume = results.is_resource_not_consume;
        }

        //!< バトルのタイプ.
        public BattleType BattleType { get; private set; }

        public bool DidWin
        {

            // Only BattleFinishType.Win counts; every other finish type reads as not won.
            get { return FinishType == BattleFinishType.Win; }
        }

        public BattleFinishType FinishType { get; private set; }
        
        public bool IsAllied { get; private set; }

        // メインヒーロー.
        public IHero MainHero { get; private set; }

        // 提督結果.
        public PersonResults PersonResults { get; private set; }

        // 文明（拠点）結果.
        public CivilizationResults CivilizationResults { get; private set; }

        // 同盟結果
        public AllianceResults AllianceResults { get; private set; }

        // 召喚士結果.
        public HeroResults[] HeroResults { get; private set; }
        
        public int RewardHeroExp { get; private set; }
        public double HeroExpBonusAdditionalPercentRate { get; private set; }
        public double CivilizationExpBonusAdditionalPercentRate { get; private set; }
        public double PlayerExpBonusAdditionalPercentRate { get; private set; }
        public double CivilizationExpWonderAdditionalPercentRate { get; private set; }
        public int RewardPersonExp { get; private set; }
        public int RewardAllianceExp { get; private set; }
        public int RewardCivilizationExp { get; private set; }
        public ResourceSet RewardResources { get; private set; }

        public ChangesExt Food { get; private set; }
        public ChangesExt Wood { get; private set; }
        public ChangesExt Stone { get; private set; }
        public ChangesExt Gold { get; private set; }

        // その他の報酬.
        public OtherRewardResults OtherRewardResults { get; private set; }
        public IList<IHeroLimitBreak> LimitBreaks { get; private set; }

        //資源配分の報酬時に利用する情報.
        public int EventParameter { get; private set; }

        // Tier情報.
        public TierResults TierResults { get; private set; }

        // Dominance情報.
        public DominanceResults DominanceResults { get; private set; }

        // 同期バトル結果.
        public ArenaBattleResults SyncBattleResults { get; private set; }

        // 送還した兵数
        public int RepatriatedSoldiersCount { get; private set; }

        // 非同期バトル.
        public bool IsAsyncBattle
        {
            get { return this.BattleType == BattleType.@async; }
        }

        // 同期バトル(アリーナ).
        public bool IsSyncArena
        {
            get { return this.BattleType == BattleType.sync_arena; }
        }

        // 同期バトル(フレンド対戦).
        public bool IsSyncFriend
        {
            get { return this.BattleType == BattleType.sync_friend; }
        }

        // 同期バトル.
        public bool IsSyncBattle
        {
            get { return IsSyncArena || IsSyncFriend; }
        }

        // 盗賊戦.
        public bool IsBattleRob
        {
            get { return this.BattleType == BattleType.rob; }
        }

        // キャンペーン戦.
        public bool IsCampaignBattle
        {
            get { return this.BattleType == BattleType.campaign; }
        }

        // 復讐戦.
        public bool IsRevengeBattle
        {
            get { return this.BattleType == BattleType.revenge; }
        }

        // 年代記.
        public bool IsChronicle
        {
            get { return this.BattleType == BattleType.chronicle; }
        }

        // 制圧戦.
        public bool IsDominance
        {
            get { return this.BattleType == BattleType.dominance; }
        }
        
        // 同盟の制圧戦か.
        public bool IsAllianceDominance { get; private set; }

        // イベント中か.
        public bool IsEvent
        {
            // A campaign or chronicle battle always has EventParameter 0 and so never reads as an
            // event; the other types depend on the bonus they were given.
            get { return this.EventParameter > 0; }
        }

        // 初提督Lvアップか
        public bool IsFirstPersonLvUp { get; private set; }

        // 初文明Lvアップか
        public bool IsFirstCivLvUp { get; private set; }

        public bool IsGetTechnology 
        {
            // OtherRewardResults is null when the constructor returned early, so the null check
            // comes before TechnologyIds is read.
            get { return OtherRewardResults!=null && OtherRewardResults.TechnologyIds.Count > 0;}
        }

        // 資源消費がなかったか.
        public bool IsResourceNotConsume { get; private set; }

        // 使用した育成アイテム情報.
        public IList<IMyItem> ApplyItems { get; private set; }

        // 改修アイテムの使用があるか.
        public bool HasApplyItem
        {
            get { return ApplyItems != null && ApplyItems.Count > 0; }
        }

        public bool IsBoostedCivilizationExp
        {
            get { return CivilizationBoostExpPercentRate > 0; }
        }
        public double CivilizationBoostExpPercentRate { get; private set; }

        public bool IsBoostedPlayerExp
        {
            get { return PlayerBoostExpPercentRate > 0; }
        }
        public double PlayerBoostExpPercentRate { get; private set; }

        public bool IsBoostedResource
        {
            get { return ResourceBoostPercentRate > 0; }
        }
        public double ResourceBoostPercentRate { get; private set; }

        public bool IsUnconsumedItemType(Sisters.ItemEffectType effectType)
        {
            // The list is null when the constructor returned before the item step, and the answer
            // is then false for every type.
            if (this.unconsumedItemTypes == null) return false;

            return this.unconsumedItemTypes.Exists(t => t == effectType);
        }

        /// <summary>
        /// Returns one slot per deck member, indexed like the active deck, with null for empty
        /// slots. A filled slot needs both an exp entry and a level entry with the same
        /// person_hero_id, or this throws and construction fails. It also sets MainHero to the
        /// first filled slot.
        /// </summary>
        private HeroResults[] CreateHeroResults(List<HeroChanges> exp, List<HeroChanges> level)
        {
            var results = new HeroResults[Constants.DECK_MEMBER_COUNT];
            var heroes = DataModelImplements.G.deckService.ActiveDeck.GetHeroes();

            for (int index = 0; index < Constants.DECK_MEMBER_COUNT; ++index)
            {
                var hero = heroes[index];
                if (hero == null)
                {
                    results[index] = null;
                    continue;
                }

                var id = hero.person_hero_id;

                // Null entries in the server lists are skipped; if an id appears more than once,
                // the first match is used.
                var heroExpChanges = exp.FirstOrDefault(t => t != null && t.person_hero_id == id);
                if (heroExpChanges == null)
                {
                    throw new Exception("couldnt find matching hero exp chg in server response");
                }

                var heroLevelChanges = level.FirstOrDefault(t => t != null && t.person_hero_id == id);
                if (heroLevelChanges == null)
                {
                    throw new Exception("couldnt find matching hero level chg in server response");
                }

                results[index] = new HeroResults(heroExpChanges, heroLevelChanges);

                if (this.MainHero == null)
                {
                    this.MainHero = hero;
                }
            }
            return results;
        }

        private List<ItemEffectType> unconsumedItemTypes;
    }
}
