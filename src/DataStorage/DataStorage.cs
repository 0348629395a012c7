/*
 * Declares read-only lookup contracts for the game's master data, one interface per area: campaign
 * world map, chronicle, dominance, objectives, shop, purchases, secret boxes, items, motion,
 * sound, help and text, plus an interface of integer constants. Every member is a getter or a
 * query, and none declares a way to change data, so a consumer depends only on these contracts
 * while the concrete source is supplied elsewhere. Most records are types from the Sisters
 * namespace; motion queries return DataModel interfaces instead. Several queries take a long time
 * argument, so the caller decides which moment the lookup is made for.
 */
using System.Collections.Generic;

namespace DataStorage
{
    /// <summary>
    /// Campaign lookups are keyed in layers. campaign_category_id groups world-map positions and
    /// scenarios. campaign_scenario_id, combined with a CampaignDifficulty, selects a level record
    /// and reward lists. Condition packs and reinforcement lists are reached through their own ids.
    /// </summary>
    public interface ICampaignMasterRepository
    {
        IEnumerable<Sisters.WorldMapCampaignCategoryMaster> GetWorldMapCampaignCategoryMasterList();
        Sisters.WorldMapCampaignCategoryMaster GetWorldMapCampaignCategoryMaster(int campaign_category_id);
        Sisters.WorldMapCampaignCategoryPositionMaster GetWorldMapCampaignCategoryPositionMaster(int id);
        /// <summary>
        /// Both arguments narrow the list: the same category can hold positions of several
        /// WorldMapPositionType values, and only the requested type is asked for.
        /// </summary>
        IEnumerable<Sisters.WorldMapCampaignCategoryPositionMaster> GetWorldMapCampaignCategoryPositionMasterList(int campaign_category_id, Sisters.WorldMapPositionType positionType);
        IEnumerable<Sisters.WorldMapCampaignScenarioMaster> GetWorldMapCampaignScenarioMasterList(int campaign_category_id);
        /// <summary>
        /// Takes no key, so the caller has no input to steer which scenario record comes back.
        /// </summary>
        Sisters.WorldMapCampaignScenarioMaster GetWorldMapCampaignLastScenarioMaster();
        Sisters.WorldMapCampaignScenarioMaster GetWorldMapCampaignScenarioMaster(int campaign_scenario_id);
        /// <summary>
        /// Separate member from GetWorldMapCampaignScenarioMaster even though both take one int and
        /// return the same type. Changing how one resolves its id does not change the other.
        /// </summary>
        Sisters.WorldMapCampaignScenarioMaster GetWorldMapScenarioMaster(int m_id);
        Sisters.WorldMapCampaignScenarioMaster GetFirstScenarioMaster();
        int GetScenarioCount();
        /// <summary>
        /// Player progress arrives as an argument, a list of CampaignStatus, rather than being held
        /// by the repository. The same repository instance can therefore answer for any list the
        /// caller builds.
        /// </summary>
        Sisters.WorldMapCampaignScenarioMaster GetUnclearedIDLeast(IList<Sisters.CampaignStatus> cleared);
        Sisters.WorldMapGraphicMaster GetWorldMapGraphicMaster(int id);
        Sisters.WorldMapTreasureMaster GetWorldMapTreasureMaster(Sisters.GameElementType game_element_type);
        IEnumerable<Sisters.WorldMapGraphicMaster> GetWorldMapGraphicMasterList(Sisters.WorldMapGraphicType graphic_type);
        Sisters.CampaignLevelMaster GetCampaignLevelMaster(int campaign_scenario_id, Sisters.CampaignDifficulty difficulty);
        /// <summary>
        /// The is_first flag splits the rewards for one scenario and difficulty pair into two
        /// separately requested lists. Passing true and false gives two different queries over the
        /// same pair.
        /// </summary>
        IEnumerable<Sisters.CampaignRewardMaster> GetCampaignRewardMasterList(int campaign_scenario_id, Sisters.CampaignDifficulty difficulty, bool is_first);
        /// <summary>
        /// Has the same name and parameter list as IChronicleMasterRepository.GetRewardMaster but a
        /// different return type. A single class implementing both interfaces must implement at
        /// least one of them explicitly.
        /// </summary>
        Sisters.CampaignRewardMaster GetRewardMaster(int m_id);
        IEnumerable<Sisters.CampaignReinforcementMaster> GetEnemyReinforcementMaster(int id);
        /// <summary>
        /// Returns every entry in a win-condition pack. Each entry's individual condition is looked
        /// up through GetCampaignConditionMaster. The lose-condition pack below follows the same
        /// shape.
        /// </summary>
        IEnumerable<Sisters.CampaignWinConditionPackMaster> GetCampaignWinConditionPackMaster(int winConditionPackId);
        IEnumerable<Sisters.CampaignLoseConditionPackMaster> GetCampaignLoseConditionPackMaster(int loseConditionPackId);
        Sisters.CampaignConditionMaster GetCampaignConditionMaster(int id);
        /// <summary>
        /// Takes no arguments, unlike the other reward queries here, which need a scenario and
        /// difficulty.
        /// </summary>
        IEnumerable<Sisters.CampaignRewardMaster> GetTechnologyRewardMasterList();
    }
    /// <summary>
    /// Chronicle lookups hang off chronicleId. A scenario is only addressed together with its
    /// chronicleId, never by its scenario id alone.
    /// </summary>
    public interface IChronicleMasterRepository
    {
        Sisters.ChronicleMaster GetChronicleMaster(int chronicleId);
        /// <summary>
        /// The caller passes the instant as a long, so the current term and the next term (below)
        /// are chosen for whatever moment is supplied.
        /// </summary>
        Sisters.ChronicleMaster GetMostRecentTermChronicleMaster(long now);
        Sisters.ChronicleMaster GetNextTermChronicleMaster(long now);
        IEnumerable<Sisters.ChronicleScenarioMaster> GetChronicleScenarioMasterList(int chronicleId);
        Sisters.ChronicleScenarioMaster GetChronicleScenarioMaster(int chronicleId, int chronicleScenarioId);
        /// <summary>
        /// Like the campaign reward query, isFirst selects one of two reward lists for the same
        /// chronicle scenario.
        /// </summary>
        IEnumerable<Sisters.ChronicleRewardMaster> GetRewardMasterList(int chronicleId, int chronicleScenarioId, bool isFirst);
        Sisters.ChronicleRewardMaster GetRewardMaster(int id);
    }
    /// <summary>
    /// Every member is a read-only int property, except BATTLE_AI_DIFFICULTY_COUNT, which is a
    /// method taking a difficulty. Rates, proportions, intervals and screen coordinates are all
    /// exposed as plain integers.
    /// </summary>
    public interface IConstantMasterRepository
    {
        int BUILDING_WONDER_COEFFICIENT_RATE { get; }
        int COST_DECK_ENABLE_PAGE { get; }
        int COST_PENALTY_COEFFICIENT_UNIQUE_SOLDIER { get; }
        int MAX_DECK_ENABLE_PAGE { get; }
        int EXPLORE_BASE_RATE { get; }
        int EXPLORE_BE_FRIEND_AT_RATE { get; }
        int EXPLORE_AMOUNT_RATE { get; }
        int EXPLORED_AMOUNT_RATE { get; }
        int MAX_EXPLORE_AMOUNT { get; }
        /// <summary>
        /// Four per-resource proportions, for wood, food, gold and stone, sit beside a shared
        /// amount and next-amount value for the same contribution feature.
        /// </summary>
        int RESOURCE_CONTRIBUTION_WOOD_PROPORTION { get; }
        int RESOURCE_CONTRIBUTION_FOOD_PROPORTION { get; }
        int RESOURCE_CONTRIBUTION_GOLD_PROPORTION { get; }
        int RESOURCE_CONTRIBUTION_STONE_PROPORTION { get; }
        int RESOURCE_CONTRIBUTION_AMOUNT { get; }
        int RESOURCE_CONTRIBUTION_NEXT_AMOUNT { get; }
        int RESOURCE_CONTRIBUTION_PUSH_SECOND { get; }
        int MARKETPLACE_GIVING_MIN_LOT { get; }
        int MAX_MESSAGE_NUMBER { get; }
        int MESSAGE_PER_PAGE { get; }
        int ALLIANCE_SCOUT_PER_PAGE { get; }
        int ALLIANCE_SCOUT_OPEN_INTERVAL { get; }
        int ALLIANCE_MEMBER_ASSIST_INTERVAL { get; }
        int ALLIANCE_MEMBER_ASSIST_RESOURCE { get; }
        int ALLIANCE_TRANSFER_LOCK_INTERVAL { get; }
        int ALLIANCE_NAME_CHANGE_INTERVAL { get; }
        int ALLIANCE_REVENGE_TIME_LIMIT { get; }
        int ALLIANCE_REVENGE_LIST_LIMIT { get; }
        int ALLIANCE_PERSON_REVENGE_LIMIT { get; }
        int ALLIANCE_SCOUT_MAX_NUMBER { get; }
        int ALLIANCE_MEMBER_LIST_ONLINE { get; }
        int COUNTRY_M_ID_DEFAULT { get; }
        int UNLOCK_BATTLE_SYNC_SCENARIO_NUMBER { get; }
        int ARENA_RANKING_SCROLL_NUMBER { get; }
        int BATTLE_ARENA_OUT_OF_PERIOD_EXTRA_TIME { get; }
        int BATTLE_ARENA_END_SUMMARY_TIME { get; }
        int TIRE_GOLD_WIN_CONSECUTIVE_AMOUNT { get; }
        int ASYNC_UNLOCK_SCENARIO_NUMBER { get; }
        int ASYNC_CHANGE_BASE_COST { get; }
        int SNS_SHARE_SECRET_BOX_RATE { get; }
        int SNS_SHARE_FIRST_LOGIN_RATE { get; }
        int SNS_SHARE_CAMPAIGN_RATE { get; }
        int SNS_SHARE_BATTLE_DIVISON_UP { get; }
        int SNS_SHARE_AGE_MAX_RATE { get; }
        int RECOMMEND_DECK_COEFFICIENT_HERO_HP { get; }
        int RECOMMEND_DECK_COEFFICIENT_HERO_ATK { get; }
        /// <summary>
        /// RECOMMEND_DECK_COEFFICIENT_SOLDIER_HP, ATK, DEF_MELEE, DEF_RANGED and SPEED also appear
        /// with the same names and int type on IParameterMasterRepository. A class implementing
        /// both interfaces satisfies each pair with one implicit property unless it implements them
        /// explicitly.
        /// </summary>
        int RECOMMEND_DECK_COEFFICIENT_HERO_DEF_MELEE { get; }
        int RECOMMEND_DECK_COEFFICIENT_HERO_DEF_RANGED { get; }
        int RECOMMEND_DECK_COEFFICIENT_HERO_SKILL { get; }
        int RECOMMEND_DECK_COEFFICIENT_SOLDIER_HP { get; }
        int RECOMMEND_DECK_COEFFICIENT_SOLDIER_ATK { get; }
        int RECOMMEND_DECK_COEFFICIENT_SOLDIER_DEF_MELEE { get; }
        int RECOMMEND_DECK_COEFFICIENT_SOLDIER_DEF_RANGED { get; }
        int RECOMMEND_DECK_COEFFICIENT_SOLDIER_ATK_RANGE { get; }
        int RECOMMEND_DECK_COEFFICIENT_SOLDIER_SPEED { get; }
        int MERGE_BONUS_COEFFICIENT_GREAT { get; }
        int MERGE_BONUS_COEFFICIENT_ULTIMATE { get; }
        int BUILDING_APPEARANCE_CHANGE_RATE { get; }
        int BATTLE_BUILDING_AMOUNT { get; }
        int BATTLE_WEAPON_AMOUNT { get; }
        int BATTLE_RESOURCE_AMOUNT { get; }
        int BATTLE_RESOURCE_FIRST_AMOUNT { get; }
        int BATTLE_RESOURCE_SET_INTERVAL { get; }
        int BATTLE_RESOURCE_START_VALUE { get; }
        int BATTLE_RESOURCE_GET_LIMIT { get; }
        int BATTLE_RESOURCE_GET_BASE { get; }
        int BATTLE_RESOURCE_GET_BASE_ADD_INTERVAL { get; }
        int BATTLE_RESOURCE_GET_WAIT_TIME { get; }
        int BATTLE_RECOVERY_BR_RATE { get; }
        int BATTLE_RECOVERY_WEAPON_BR_RATE { get; }
        int BATTLE_RECOVERY_TIME_RATE { get; }
        int BATTLE_WORKER_MOVE_SPEED { get; }
        int BATTLE_WORKER_OUTSIDE_SIGHT_MOVE_DOWN { get; }
        int BATTLE_WORKER_MOVE_SPEED_BUILD { get; }
        int BATTLE_WORKER_BATTLERESOURCE_AMOUNT { get; }
        int BATTLE_WORKER_INTERVAL { get; }
        int BATTLE_EYESIGHT_EXTENT { get; }
        int BATTLE_WORKER_FIRST_INTERVAL { get; }
        int BATTLE_BUILDING_HP_RATE { get; }
        int BATTLE_UNLOCK_AUTO_MODE_SCENARIO { get; }
        int BATTLE_HERO_EYESIGHT_OPEN_RADIUS { get; }
        int BATTLE_WORKER_AMOUNT { get; }
        int BATTLE_COLLECT_BOOTY_WITHIN_TIME { get; }
        int BATTLE_SURRENDER_SOLDIER_WITHIN_TIME { get; }
        int BATTLE_FIELD_OF_VIEW_CLOSE_UP_TIME { get; }
        int BATTLE_ROB_START_TIER { get; }
        int BATTLE_ROB_LIMIT_DAY { get; }
        int BATTLE_ROB_INTERVAL_MIN { get; }
        int BATTLE_ROB_INTERVAL_MAX { get; }
        int BATTLE_ROB_REQUEST_POLLING_INTERVAL { get; }
        int BATTLE_REWARD_RESOURCE_RATE { get; }
        int BATTLE_REWARD_FOOD_RATE { get; }
        int BATTLE_REWARD_WOOD_RATE { get; }
        int BATTLE_REWARD_STONE_RATE { get; }
        int BATTLE_REWARD_GOLD_RATE { get; }
        int HERO_SELL_CALC_B { get; }
        int HERO_SELL_CALC_C { get; }
        int HERO_SELL_CALC_F { get; }
        int HERO_SELL_CALC_H { get; }
        int SHOP_RESOURCE_RATE { get; }
        /// <summary>
        /// The gem-value group has four segment constants (A to D) and four base constants (P to
        /// S). The resource-value group below has six of each (A to F).
        /// </summary>
        int GEM_VALUE_SEGM_A { get; }
        int GEM_VALUE_SEGM_B { get; }
        int GEM_VALUE_SEGM_C { get; }
        int GEM_VALUE_SEGM_D { get; }
        int GEM_VALUE_BASE_P { get; }
        int GEM_VALUE_BASE_Q { get; }
        int GEM_VALUE_BASE_R { get; }
        int GEM_VALUE_BASE_S { get; }
        int RESOURCE_VALUE_SEGM_A { get; }
        int RESOURCE_VALUE_SEGM_B { get; }
        int RESOURCE_VALUE_SEGM_C { get; }
        int RESOURCE_VALUE_SEGM_D { get; }
        int RESOURCE_VALUE_SEGM_E { get; }
        int RESOURCE_VALUE_SEGM_F { get; }
        int RESOURCE_VALUE_BASE_A { get; }
        int RESOURCE_VALUE_BASE_B { get; }
        int RESOURCE_VALUE_BASE_C { get; }
        int RESOURCE_VALUE_BASE_D { get; }
        int RESOURCE_VALUE_BASE_E { get; }
        int RESOURCE_VALUE_BASE_F { get; }
        int TIPS_DISPLAY_TIME { get; }
        int CIVILIZATION_DISPLAY_TIME { get; }
        int HIGH_RARITY_HERO_LEVEL { get; }
        /// <summary>
        /// The X and Y values form one position pair and are read together.
        /// </summary>
        int TUTORIAL_FIRST_BUILD_POSITION_X { get; }
        int TUTORIAL_FIRST_BUILD_POSITION_Y { get; }
        int TUTORIAL_BATTLE_BUILDING_TIME_RATE { get; }
        int TUTORIAL_CITY_BUILDING_TIME_RATE { get; }
        int CITY_TUTORIAL_ID { get; }
        int GUIDE_OBJECTIVE_TUTORIAL_ID { get; }
        int TECHNOLOGY_TUTORIAL_ID { get; }
        int FIRST_BATTLE_TUTORIAL_ID { get; }
        int INITIAL_SOLDIER_ID { get; }
        int INFORMATION_SUMMARY_LOAD_NUMBER { get; }
        int BATTLE_UNIT_ATTACKED_EYESIGHT_EXTENT { get; }
        int BATTLE_BUILDING_ATTACKED_EYESIGHT_EXTENT { get; }
        int SECRET_BOX_RARITY_SUPER_RARE { get; }
        int SECRET_BOX_RARITY_RARE_PLUS { get; }
        int SECRET_BOX_RARITY_RARE { get; }
        int SECRET_BOX_ANIMATION_HEROS_DEFAULT_NUM { get; }
        /// <summary>
        /// Campaign and chronicle each have three age-difference penalty constants, numbered 01 to
        /// 03, in parallel.
        /// </summary>
        int CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_01 { get; }
        int CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_02 { get; }
        int CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_03 { get; }
        int UNLOCK_CHRONICLE_SCENARIO_NUMBER { get; }
        int CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_01 { get; }
        int CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_02 { get; }
        int CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_03 { get; }
        int CHRONICLE_BEFORE_END_MINUTES { get; }
        int UNLOCK_DOMINANCE_SCENARIO_NUMBER { get; }
        int DOMINANCE_END_WARNING_MINUTES { get; }
        int DOMINANCE_DAILY_REWARD_RESET_WARNING_MINUTES { get; }
        int DOMINANCE_RANKING_SCROLL_NUMBER { get; }
        int DOMINANCE_EVALUATION_BASE_POINT { get; }
        int DOMINANCE_LOSE_EVALUATION_RATE { get; }
        /// <summary>
        /// Three sets of X, Y, W and H values, for level-up, hero-detail and cut-in, give one
        /// rectangle per context. A string-keyed trimming record is also available from
        /// IHeroTrimmingMasterRepository.
        /// </summary>
        int HERO_TRIMMING_LEVEL_UP_X { get; }
        int HERO_TRIMMING_LEVEL_UP_Y { get; }
        int HERO_TRIMMING_LEVEL_UP_W { get; }
        int HERO_TRIMMING_LEVEL_UP_H { get; }
        int HERO_TRIMMING_HERO_DETAIL_X { get; }
        int HERO_TRIMMING_HERO_DETAIL_Y { get; }
        int HERO_TRIMMING_HERO_DETAIL_W { get; }
        int HERO_TRIMMING_HERO_DETAIL_H { get; }
        int HERO_TRIMMING_CUT_IN_X { get; }
        int HERO_TRIMMING_CUT_IN_Y { get; }
        int HERO_TRIMMING_CUT_IN_W { get; }
        int HERO_TRIMMING_CUT_IN_H { get; }
        int TECHNOLOGY_RESET_GEM_VALUE { get; }
        int UNIT_ANTI_RATE_THRESHOLD { get; }
        int BATTLE_EXP_BONUS_BEFORE_END_MINUTES { get; }
        int EVENT_WIN_NO_CONSUME_BEFORE_END_MINUTES { get; }
        int USER_REVIEW_RECOMMEND_DAY { get; }
        int USER_REVIEW_RECOMMEND_DAILY_LOGIN { get; }
        int USER_REVIEW_RECOMMEND_RAID { get; }
        int USER_REVIEW_RECOMMEND_RE_REVIEW { get; }
        int SYNC_RTT_FASTER_THRESHOLD { get; }
        int SYNC_RTT_SLOWER_THRESHOLD { get; }
        int SYNC_RTT_UPDATE_INTERVAL_SECONDS { get; }
        /// <summary>
        /// The only parameterised member of this interface, so its value can differ per difficulty
        /// argument, while every other constant here is a single value.
        /// </summary>
        int BATTLE_AI_DIFFICULTY_COUNT(int difficulty);
        int BATTLE_AI_DEFAULT_FOUND_OBJECT_RECORD_NUM { get; }
        int BATTLE_AI_DEFAULT_FOUND_OBJECT_RECORD_TIME { get; }
        int ARENA_END_WARNING_MINUTES { get; }
        int ARENA_DAILY_REWARD_RESET_WARNING_MINUTES { get; }
        int WORLD_CHAT_ROOM_NUMBER_LIMIT { get; }
        int WORLD_CHAT_ROOM_PLAYER_LIMIT { get; }
        int CHAT_REDRAFT_TIME { get; }
        int BATTLE_RESULT_AUTOMATIC_TRANSITION { get; }
        int ALLIANCE_DOMINANCE_SCORE_HIGHER_RANK_COEFFICIENT { get; }
        int BATTLE_SWIPE_CTRL_FOCUS_DISTANCE { get; }
        int BATTLE_SWIPE_CTRL_CUSTOM_FOCUS_RATE { get; }
        int BATTLE_RESOURCE_NOT_CONSUME_EVENT_TUTORIAL_ID { get; }
    }
    /// <summary>
    /// Offers both the full country list and a lookup by one country id.
    /// </summary>
    public interface ICountryMasterRepository
    {
        IEnumerable<Sisters.CountryMaster> GetCountryMasterList();
        Sisters.CountryMaster GetCountryMaster(int country_m_id);
    }
    public interface IDeckServiceMasterRepository
    {
        /// <summary>
        /// Merge cost records are keyed differently: the base cost by hero rarity, and the enchant
        /// cost by hero level.
        /// </summary>
        Sisters.MergeCostMaster GetMergeCostMaster(int heroRarity);
        Sisters.MergeCostEnchantMaster GetMergeCostEnchantMaster(int heroLevel);
    }
    public interface IDirectHelpMasterRepository
    {
        Sisters.DirectHelpMaster GetMaster(Sisters.DirectHelpType type);
    }
    /// <summary>
    /// Dominance terms are found by a caller-supplied instant. Every other query is keyed by
    /// dominanceId, except the two pack queries, which take a separate rewardPackId.
    /// </summary>
    public interface IDominanceMasterRepository
    {
        Sisters.DominanceMaster GetMostRecentTermDominanceMaster(long now);
        Sisters.DominanceMaster GetNextTermDominanceMaster(long now);
        IEnumerable<Sisters.DominanceEvaluationAxisMaster> GetDominanceEvaluationAxisMaster(int dominanceId);
        IEnumerable<Sisters.DominanceTierDivisionDetailMaster> GetDominanceTierDivisionDetailMasterList(int dominanceId);
        /// <summary>
        /// Ranking rewards need three keys: the dominance term, a division, and a
        /// DominanceRankingAwardType.
        /// </summary>
        IEnumerable<Sisters.DominanceRankingRewardMaster> GetDominanceRankingRewardMasterList(int dominanceId, int divisionId, Sisters.DominanceRankingAwardType awardType);
        IEnumerable<Sisters.DominanceRankingRewardPackMaster> GetDominanceRankingRewardPackMasterList(int rewardPackId);
        /// <summary>
        /// Daily rewards are keyed by dominanceId and an integer day.
        /// </summary>
        IEnumerable<Sisters.DominanceDailyRewardMaster> GetDominanceDailyRewardMasterList(int dominanceId, int day);
        IEnumerable<Sisters.DominanceDailyRewardPackMaster> GetDominanceDailyRewardPackMasterList(int rewardPackId);
        IEnumerable<Sisters.DominanceWorldMapPositionMaster> GetDominanceWorldMapPositionMasterList(int dominanceId);
        IEnumerable<Sisters.DominanceBattleMapMaster> GetDominanceBattleMapMasterList(int dominanceId);
        IEnumerable<Sisters.DominanceEvaluateCivilizationMaster> GetDominanceEvaluateCivilizationMaster(int dominanceId);
        IEnumerable<Sisters.DominanceEvaluateCivilizationHeroMaster> GetDominanceEvaluateCivilizationHeroMaster(int dominanceId);
        IEnumerable<Sisters.DominanceEvaluateHeroMaster> GetDominanceEvaluateHeroMaster(int dominanceId);
        /// <summary>
        /// Score coefficients are filtered by a DominanceEvaluationAxis as well as by the term.
        /// </summary>
        IEnumerable<Sisters.DominanceScoreCoefficientMaster> GetDominanceScoreCoefficientByTargetAxis(int dominanceId, Sisters.DominanceEvaluationAxis axis);
    }
    /// <summary>
    /// GetName and GetGraphic each have two overloads: one for the element type as a whole and one
    /// for a specific element id within that type. GetDescription exists only at the type level.
    /// </summary>
    public interface IGameElementDictionary
    {
        string GetName(Sisters.GameElementType type);
        string GetName(Sisters.GameElementType type, int element_m_id);
        string GetDescription(Sisters.GameElementType type);
        string GetGraphic(Sisters.GameElementType type);
        string GetGraphic(Sisters.GameElementType type, int element_m_id);
    }
    /// <summary>
    /// Help is addressed by a two-level string hierarchy. Big categories come first, small
    /// categories depend on a big one, and a HelpMaster needs both strings.
    /// </summary>
    public interface IHelpMasterRepository
    {
        IList<string> GetBigCategories();
        IList<string> GetSmallCategories(string bigCategory);
        Sisters.HelpMaster GetHelpMaster(string bigCategory, string smallCategory);
    }
    public interface IHeroTrimmingMasterRepository
    {
        Sisters.HeroTrimmingMaster GetHeroTrimmingMaster(string key);
    }
    public interface IItemMasterRepository
    {
        Sisters.ItemMaster GetItemMaster(int m_id);
        IEnumerable<Sisters.ItemMaster> GetItemMasters(Sisters.ItemEffectType effectType);
        IEnumerable<Sisters.ItemMaster> GetAllMergeEnchantItemMasters();
        Sisters.RewardReasonMaster GetRewardReasonMaster(int id);
        IEnumerable<Sisters.ItemMaster> GetAllBoostItemMasters();
    }
    /// <summary>
    /// Exposes a single int-keyed getter plus a total count. The message-loading-screen interface
    /// below has exactly the same shape.
    /// </summary>
    public interface ILoseTextMasterRepository
    {
        Sisters.LoseTextMaster Get(int key);
        int getAllCount();
    }
    public interface IMessageLoadingScreenMasterRepository
    {
        Sisters.MessageLoadingScreenMaster Get(int key);
        int getAllCount();
    }
    /// <summary>
    /// Motion data is fetched per actor kind. Heroes and soldiers need one id, weapons also need a
    /// civilization id, and workers are selected by civilization and two flags. The last two
    /// members step from a MotionMaster to its states, and from a MotionStateMaster to its events.
    /// </summary>
    public interface IMotionMasterRepository
    {
        DataModel.IMotionData GetHeroMotionEventData(int hero_m_id);
        DataModel.IMotionData GetSoldierMotionEventData(int battle_soldier_m_id);
        DataModel.IMotionData GetWeaponMotionEventData(int battle_weapon_siege_m_id, int civilization_m_id);
        DataModel.IMotionData GetWorkerMotionEventData(int civilization_m_id, bool isMan, bool hasHammer);
        IList<DataModel.IMotionStateData> GetDataFromRelation(Sisters.MotionMaster master);
        IList<DataModel.IMotionStateEventData> GetDataFromEventRelation(Sisters.MotionStateMaster master);
    }
    /// <summary>
    /// Exposes the whole NgWordMaster array as a property alongside a Contains(string) check.
    /// </summary>
    public interface INgWordMasterRepository
    {
        Sisters.NgWordMaster[] NgWordMasters { get; }
        bool Contains(string word);
    }
    /// <summary>
    /// Covers regular objectives, their reward packs, group unlocks and guides, plus limited
    /// objectives grouped into terms. Limited terms are selected by a caller-supplied instant.
    /// </summary>
    public interface IObjectiveMasterRepository
    {
        Sisters.ObjectiveMaster GetObjectiveMaster(int objective_id);
        Sisters.ObjectiveMaster GetObjectiveMasterByTitle(int title_id);
        IEnumerable<Sisters.ObjectiveMaster> GetObjectiveMasterList();
        IEnumerable<Sisters.ObjectiveRewardPackMaster> GetObjectiveRewardPackMaster(int reward_pack_id);
        Sisters.ObjectiveGroupUnlockMaster GetObjectiveGroupUnlockMaster(Sisters.ObjectiveGroup group);
        IEnumerable<Sisters.ObjectiveGroupUnlockMaster> GetObjectiveGroupUnlockMasterByRequiredId(int requiredId);
        Sisters.ObjectiveGuideMaster GetObjectiveGuideMaster(int objective_m_id);
        IEnumerable<Sisters.ObjectiveGuideSequenceMaster> GetObjectiveGuideSequenceMaster(int objective_m_id);
        Sisters.ObjectiveGuideMaster GetObjectiveGuideMasterByRequiredId(int requiredId);
        IEnumerable<Sisters.ObjectiveGuideMaster> GetObjectiveGuideMasterList();
        Sisters.LimitedObjectiveMaster GetLimitedObjectiveMaster(int objective_id);
        Sisters.LimitedObjectiveTermMaster GetLimitedObjectiveTermMaster(int term_id);
        /// <summary>
        /// This overload and the LimitedObjectiveGroup overload below share a name. An int
        /// argument, even the literal 0, binds to this term_id version, because an exact int match
        /// is preferred over conversion to an enum.
        /// </summary>
        IEnumerable<Sisters.LimitedObjectiveMaster> GetLimitedObjectiveMasterList(int term_id);
        IEnumerable<Sisters.LimitedObjectiveTermMaster> GetLimitedObjectiveTermMasterList(long now);
        IEnumerable<Sisters.LimitedObjectiveMaster> GetLimitedObjectiveMasterList(Sisters.LimitedObjectiveGroup objective_group);
    }
    /// <summary>
    /// A second set of int tuning values, including merge probabilities and rates and a sync-battle
    /// daily reward id.
    /// </summary>
    public interface IParameterMasterRepository
    {
        int CAMP_REWARD_AMOUNT_RATE { get; }
        int RECOMMEND_DECK_COEFFICIENT_SOLDIER_HP { get; }
        int RECOMMEND_DECK_COEFFICIENT_SOLDIER_ATK { get; }
        int RECOMMEND_DECK_COEFFICIENT_SOLDIER_DEF_MELEE { get; }
        int RECOMMEND_DECK_COEFFICIENT_SOLDIER_DEF_RANGED { get; }
        int RECOMMEND_DECK_COEFFICIENT_SOLDIER_SPEED { get; }
        int MERGE_BONUS_PROBABILITY_GREAT { get; }
        int MERGE_BONUS_PROBABILITY_ULTIMATE { get; }
        int MERGE_BONUS_PROBABILITY_RATE { get; }
        int MERGE_COST_RATE { get; }
        int MERGE_EXP_RATE { get; }
        int SYNC_BATTLE_DAILY_REWARD_ID { get; }
    }
    public interface IParameterOverrideMasterRepository
    {
        /// <summary>
        /// Overrides are looked up by string key and a caller-supplied time, so the same key can
        /// resolve differently for different moments.
        /// </summary>
        Sisters.AoeParameterOverride GetAoeParameterOverride(string key, long time);
    }
    public interface IPlayerMasterRepository
    {
        Sisters.PersonTitleMaster GetPersonTitleMaster(int title_m_id);
        Sisters.PersonLevelMaster GetPersonLevelMaster(int level);
        /// <summary>
        /// The only string-keyed lookup in this interface, taking a device name.
        /// </summary>
        Sisters.HighQualityModeDeviceMaster GetHighQualityModeDeviceMaster(string device_name);
    }
    /// <summary>
    /// Apple and Google each have a parallel set of members: the full product list, a lookup by
    /// product id string, a sale lookup by sale id, and a sale list for a timestamp. Managed
    /// virtual money records are queried by id or by category.
    /// </summary>
    public interface IPurchaseMasterRepository
    {
        IList<Sisters.AppleProductMaster> GetAppleProductMasters();
        IList<Sisters.GoogleProductMaster> GetGoogleProductMasters();
        Sisters.AppleProductMaster GetAppleProductMaster(string productId);
        Sisters.GoogleProductMaster GetGoogleProductMaster(string productId);
        Sisters.AppleSaleProductMaster GetAppleSaleProductMasterBySaleProductId(int saleProductId);
        Sisters.GoogleSaleProductMaster GetGoogleSaleProductMasterBySaleProductId(int saleProductId);
        IList<Sisters.AppleSaleProductMaster> GetAppleSaleProductMasters(long timestamp);
        IList<Sisters.GoogleSaleProductMaster> GetGoogleSaleProductMasters(long timestamp);
        Sisters.ManagedVirtualMoneyMaster GetManagedVirtualMoneyMaster(int managedVirtualMoneyMId);
        /// <summary>
        /// relationalId is a nullable int, so null is an accepted argument. This overload is
        /// distinct from the one taking a single managedVirtualMoneyMId.
        /// </summary>
        Sisters.ManagedVirtualMoneyMaster GetManagedVirtualMoneyMaster(Sisters.VirtualMoneyCategory category, int? relationalId);
        IList<Sisters.ManagedVirtualMoneyMaster> GetManagedVirtualMoneyMasters(Sisters.VirtualMoneyCategory category);
    }
    /// <summary>
    /// Boxes are listed or fetched for a caller-supplied time. Tickets, drops and rarity filters
    /// are then keyed by the box id, while drop groups and ticket filters use their own group ids.
    /// </summary>
    public interface ISecretBoxMasterRepository
    {
        IEnumerable<Sisters.SecretBoxMaster> GetSecretBoxMasters(long time);
        Sisters.SecretBoxMaster GetSecretBoxMaster(long time, int secretBoxMId);
        IEnumerable<Sisters.SecretBoxTicketMaster> GetSecretBoxTicketMasters(int secretBoxMId);
        Sisters.SecretBoxTicketMaster GetSecretBoxTicketMaster(int secretBoxMId, int itemMId);
        IEnumerable<Sisters.SecretBoxDropGroupMaster> GetSecretBoxDropGroupMasters(int dropRateGroupId);
        IEnumerable<Sisters.SecretBoxDropMaster> GetSecretBoxDropMasters(int secretBoxMId);
        /// <summary>
        /// A separate member from GetSecretBoxDropMasters with the same input. Callers choose
        /// between the two lists explicitly.
        /// </summary>
        IEnumerable<Sisters.SecretBoxDropMaster> GetSecretBoxDropMastersSort(int secretBoxMId);
        /// <summary>
        /// For the same box and rarity, this returns HeroMaster records, while the next member
        /// returns the SecretBoxDropMaster entries themselves.
        /// </summary>
        IEnumerable<Sisters.HeroMaster> GetSecretBoxDropMasterHerosByRarity(int secretBoxMId, int rarity);
        IEnumerable<Sisters.SecretBoxDropMaster> GetSecretBoxDropMasterByRarity(int secretBoxMId, int rarity);
        IEnumerable<Sisters.SecretBoxTicketDropFilterMaster> GetSecretBoxTicketDropFilterMasters(int filterGroupId);
    }
    /// <summary>
    /// Shop commodities can be listed in full, by ShopType, or by element type and id, or fetched
    /// singly by commodity id. Pack sets and time-dependent discounts are reached through their own
    /// keys.
    /// </summary>
    public interface IShopMasterRepository
    {
        IList<Sisters.ShopCommodityMaster> GetShopCommodityMasters();
        IList<Sisters.ShopCommodityMaster> GetShopCommodityMasters(Sisters.ShopType shopType);
        IList<Sisters.ShopCommodityMaster> GetShopCommodityMasters(Sisters.GameElementType type, int element_m_id);
        Sisters.ShopCommodityMaster GetShopCommodityMaster(int shopCommodityId);
        Sisters.ShopCommodityMaster GetShopPackCommodityMaster(int element_m_id);
        IList<Sisters.ShopPackSetMaster> GetShopPackSetMasters(int shopPackSetId);
        /// <summary>
        /// The discount depends on both the commodity and the instant the caller passes.
        /// </summary>
        Sisters.ShopDiscountMaster GetShopDiscountMaster(int shopCommodityId, long now);
    }
    public interface ISnsShareWordMasterRepository
    {
        Sisters.SnsShareWordMaster GetSnsShareWordMaster(int id);
    }
    public interface ISoundMasterRepository
    {
        /// <summary>
        /// Sound bank records are looked up by an event name string, and more than one can come
        /// back for the same event.
        /// </summary>
        IEnumerable<Sisters.SoundBankEventMaster> GetSoundBanksByEvent(string e);
    }
}
