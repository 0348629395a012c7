/*
 * Loads every constant row from a SQLite connection once, keeps the rows in memory, and exposes
 * each constant the game reads as an int property that the constructor fills in. The constructor
 * first turns the loaded rows into an array, then resolves each property by key through one of two
 * Get overloads. The one-argument form throws when a key is missing, so those constants are
 * mandatory. The two-argument form falls back to a literal default instead. After construction the
 * properties keep their values, while BATTLE_AI_DIFFICULTY_COUNT and direct Get calls search the
 * array again on each call, with the first row whose key matches deciding the result.
 */
using System;
using System.Linq;
using Sisters;
using UnityEngine;

/// <summary>
/// Implements the repository interface over the rows loaded here. The connection passed to the
/// constructor is used only during construction and is not stored in a field, so every later lookup
/// works from the in-memory array alone.
/// </summary>
public class ConstantMasterRepositorySqlite : DataStorage.IConstantMasterRepository
{
    /// <summary>
    /// In-memory copy of all constant rows, assigned at the start of the constructor. Both Get
    /// overloads search it from front to back, so when two rows share a key the earlier one decides
    /// the value and the later one is never seen. The field is null until that first assignment
    /// runs, so no Get call may come before it.
    /// </summary>
    AoeConstant[] constantMasters;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="conn">Connection.</param>
    public ConstantMasterRepositorySqlite(SqliteConnection conn)
    {
        // ToArray runs the load to completion here, so the rows are read once and not on every
        // lookup, and all later Get calls scan this array. This assignment must stay first,
        // because every line below calls Get, which reads constantMasters and would fail on a null
        // field.
        constantMasters = AoeConstant.LoadAll(conn, string.Empty).ToArray();
        // Keys read with the one-argument Get are mandatory. If any is absent, the constructor
        // throws at the first missing key in this order, no instance is created, and keys further
        // down are never checked. For example, a table lacking COST_DECK_ENABLE_PAGE fails on the
        // next line with a message naming that key, even though BUILDING_WONDER_COEFFICIENT_RATE
        // loaded fine.
        this.BUILDING_WONDER_COEFFICIENT_RATE = this.Get("BUILDING_WONDER_COEFFICIENT_RATE");
        this.COST_DECK_ENABLE_PAGE = this.Get("COST_DECK_ENABLE_PAGE");
        this.COST_PENALTY_COEFFICIENT_UNIQUE_SOLDIER = this.Get("COST_PENALTY_COEFFICIENT_UNIQUE_SOLDIER");
        this.MAX_DECK_ENABLE_PAGE = this.Get("MAX_DECK_ENABLE_PAGE");
        // Each EXPLORE key is a separate row lookup. MAX_EXPLORE_AMOUNT is not used to clamp the
        // other explore values, because the constructor only copies numbers from the rows.
        this.EXPLORE_BASE_RATE = this.Get("EXPLORE_BASE_RATE");
        this.EXPLORE_BE_FRIEND_AT_RATE = this.Get("EXPLORE_BE_FRIEND_AT_RATE");
        this.EXPLORE_AMOUNT_RATE = this.Get("EXPLORE_AMOUNT_RATE");
        this.EXPLORED_AMOUNT_RATE = this.Get("EXPLORED_AMOUNT_RATE");
        this.MAX_EXPLORE_AMOUNT = this.Get("MAX_EXPLORE_AMOUNT");
        // The four PROPORTION keys are read independently. Nothing here checks that they sum to
        // any total or that they are non-negative, so whatever the rows hold is exposed as is.
        this.RESOURCE_CONTRIBUTION_WOOD_PROPORTION = this.Get("RESOURCE_CONTRIBUTION_WOOD_PROPORTION");
        this.RESOURCE_CONTRIBUTION_FOOD_PROPORTION = this.Get("RESOURCE_CONTRIBUTION_FOOD_PROPORTION");
        this.RESOURCE_CONTRIBUTION_GOLD_PROPORTION = this.Get("RESOURCE_CONTRIBUTION_GOLD_PROPORTION");
        this.RESOURCE_CONTRIBUTION_STONE_PROPORTION = this.Get("RESOURCE_CONTRIBUTION_STONE_PROPORTION");
        // RESOURCE_CONTRIBUTION_AMOUNT, NEXT_AMOUNT and PUSH_SECOND carry the same summary text on
        // their properties, but each is read from its own key, so they can hold unrelated values.
        this.RESOURCE_CONTRIBUTION_AMOUNT = this.Get("RESOURCE_CONTRIBUTION_AMOUNT");
        this.RESOURCE_CONTRIBUTION_NEXT_AMOUNT = this.Get("RESOURCE_CONTRIBUTION_NEXT_AMOUNT");
        this.RESOURCE_CONTRIBUTION_PUSH_SECOND = this.Get("RESOURCE_CONTRIBUTION_PUSH_SECOND");
        this.MARKETPLACE_GIVING_MIN_LOT = this.Get("MARKETPLACE_GIVING_MIN_LOT");
        // MAX_MESSAGE_NUMBER and MESSAGE_PER_PAGE are copied without being checked against each
        // other, and a stored 0 for the per-page value is accepted here unchanged.
        this.MAX_MESSAGE_NUMBER = this.Get("MAX_MESSAGE_NUMBER");
        this.MESSAGE_PER_PAGE = this.Get("MESSAGE_PER_PAGE");
        this.ALLIANCE_SCOUT_PER_PAGE = this.Get("ALLIANCE_SCOUT_PER_PAGE");
        // The ALLIANCE keys from here down to ALLIANCE_MEMBER_LIST_ONLINE are all mandatory. A
        // table that lacks any one of them stops construction at that key.
        this.ALLIANCE_SCOUT_OPEN_INTERVAL = this.Get("ALLIANCE_SCOUT_OPEN_INTERVAL");
        this.ALLIANCE_MEMBER_ASSIST_INTERVAL = this.Get("ALLIANCE_MEMBER_ASSIST_INTERVAL");
        this.ALLIANCE_MEMBER_ASSIST_RESOURCE = this.Get("ALLIANCE_MEMBER_ASSIST_RESOURCE");
        this.ALLIANCE_TRANSFER_LOCK_INTERVAL = this.Get("ALLIANCE_TRANSFER_LOCK_INTERVAL");
        this.ALLIANCE_NAME_CHANGE_INTERVAL = this.Get("ALLIANCE_NAME_CHANGE_INTERVAL");
        this.ALLIANCE_REVENGE_TIME_LIMIT = this.Get("ALLIANCE_REVENGE_TIME_LIMIT");
        this.ALLIANCE_REVENGE_LIST_LIMIT = this.Get("ALLIANCE_REVENGE_LIST_LIMIT");
        this.ALLIANCE_PERSON_REVENGE_LIMIT = this.Get("ALLIANCE_PERSON_REVENGE_LIMIT");
        this.ALLIANCE_SCOUT_MAX_NUMBER = this.Get("ALLIANCE_SCOUT_MAX_NUMBER");
        this.ALLIANCE_MEMBER_LIST_ONLINE = this.Get("ALLIANCE_MEMBER_LIST_ONLINE");
        // DEFAULT in this key's name does not make it optional. It is read with the throwing
        // overload like its neighbours, so its row must exist.
        this.COUNTRY_M_ID_DEFAULT = this.Get("COUNTRY_M_ID_DEFAULT");
        // UNLOCK_BATTLE_SYNC_SCENARIO_NUMBER and ASYNC_UNLOCK_SCENARIO_NUMBER below are mandatory,
        // whereas BATTLE_UNLOCK_AUTO_MODE_SCENARIO further down has a fallback. Whether a key is
        // optional is decided on each line only by the presence of a second argument.
        this.UNLOCK_BATTLE_SYNC_SCENARIO_NUMBER = this.Get("UNLOCK_BATTLE_SYNC_SCENARIO_NUMBER");
        this.ARENA_RANKING_SCROLL_NUMBER = this.Get("ARENA_RANKING_SCROLL_NUMBER");
        this.BATTLE_ARENA_OUT_OF_PERIOD_EXTRA_TIME = this.Get("BATTLE_ARENA_OUT_OF_PERIOD_EXTRA_TIME");
        this.BATTLE_ARENA_END_SUMMARY_TIME = this.Get("BATTLE_ARENA_END_SUMMARY_TIME");
        this.ASYNC_UNLOCK_SCENARIO_NUMBER = this.Get("ASYNC_UNLOCK_SCENARIO_NUMBER");
        this.TIRE_GOLD_WIN_CONSECUTIVE_AMOUNT = this.Get("TIRE_GOLD_WIN_CONSECUTIVE_AMOUNT");
        // Last key of the opening mandatory block. The order of these lines only decides which
        // missing key is reported first, not the resulting values, so lines can be reordered
        // without changing a successful load.
        this.ASYNC_CHANGE_BASE_COST = this.Get("ASYNC_CHANGE_BASE_COST");
        // From here the two-argument Get is used. When the row is missing, the property takes the
        // literal given here instead of throwing. The default applies only to an absent key: a row
        // that exists with value 0 yields 0, not 100000.
        this.SNS_SHARE_SECRET_BOX_RATE = this.Get("SNS_SHARE_SECRET_BOX_RATE", 100000);
        this.SNS_SHARE_FIRST_LOGIN_RATE = this.Get("SNS_SHARE_FIRST_LOGIN_RATE", 100000);
        this.SNS_SHARE_CAMPAIGN_RATE = this.Get("SNS_SHARE_CAMPAIGN_RATE", 100000);
        this.SNS_SHARE_BATTLE_DIVISON_UP = this.Get("SNS_SHARE_BATTLE_DIVISON_UP", 100000);
        // SNS_SHARE_AGE_MAX_RATE falls back to 500000, while the four SNS keys above fall back to
        // 100000, so their values differ if all five rows are missing.
        this.SNS_SHARE_AGE_MAX_RATE = this.Get("SNS_SHARE_AGE_MAX_RATE", 500000);
        // All eleven RECOMMEND_DECK_COEFFICIENT keys, five HERO and six SOLDIER, share the
        // fallback 1000000. If only these rows are missing, each of the eleven properties reads
        // 1000000.
        this.RECOMMEND_DECK_COEFFICIENT_HERO_HP = this.Get("RECOMMEND_DECK_COEFFICIENT_HERO_HP", 1000000);
        this.RECOMMEND_DECK_COEFFICIENT_HERO_ATK = this.Get("RECOMMEND_DECK_COEFFICIENT_HERO_ATK", 1000000);
        this.RECOMMEND_DECK_COEFFICIENT_HERO_DEF_MELEE = this.Get("RECOMMEND_DECK_COEFFICIENT_HERO_DEF_MELEE", 1000000);
        this.RECOMMEND_DECK_COEFFICIENT_HERO_DEF_RANGED = this.Get("RECOMMEND_DECK_COEFFICIENT_HERO_DEF_RANGED", 1000000);
        this.RECOMMEND_DECK_COEFFICIENT_HERO_SKILL = this.Get("RECOMMEND_DECK_COEFFICIENT_HERO_SKILL", 1000000);
        this.RECOMMEND_DECK_COEFFICIENT_SOLDIER_HP = this.Get("RECOMMEND_DECK_COEFFICIENT_SOLDIER_HP", 1000000);
        this.RECOMMEND_DECK_COEFFICIENT_SOLDIER_ATK = this.Get("RECOMMEND_DECK_COEFFICIENT_SOLDIER_ATK", 1000000);
        this.RECOMMEND_DECK_COEFFICIENT_SOLDIER_DEF_MELEE = this.Get("RECOMMEND_DECK_COEFFICIENT_SOLDIER_DEF_MELEE", 1000000);
        this.RECOMMEND_DECK_COEFFICIENT_SOLDIER_DEF_RANGED = this.Get("RECOMMEND_DECK_COEFFICIENT_SOLDIER_DEF_RANGED", 1000000);
        this.RECOMMEND_DECK_COEFFICIENT_SOLDIER_ATK_RANGE = this.Get("RECOMMEND_DECK_COEFFICIENT_SOLDIER_ATK_RANGE", 1000000);
        this.RECOMMEND_DECK_COEFFICIENT_SOLDIER_SPEED = this.Get("RECOMMEND_DECK_COEFFICIENT_SOLDIER_SPEED", 1000000);
        // The two merge coefficients have different fallbacks, 1500000 and 2000000, so with both
        // rows missing ULTIMATE is the larger. If only one row is present, nothing here compares
        // the two values.
        this.MERGE_BONUS_COEFFICIENT_GREAT = this.Get("MERGE_BONUS_COEFFICIENT_GREAT", 1500000);
        this.MERGE_BONUS_COEFFICIENT_ULTIMATE = this.Get("MERGE_BONUS_COEFFICIENT_ULTIMATE", 2000000);
        // Mandatory lookups resume here. They are interleaved below with optional ones, which are
        // marked only by the second argument to Get.
        this.BUILDING_APPEARANCE_CHANGE_RATE = this.Get("BUILDING_APPEARANCE_CHANGE_RATE");
        this.BATTLE_BUILDING_AMOUNT = this.Get("BATTLE_BUILDING_AMOUNT");
        this.BATTLE_WEAPON_AMOUNT = this.Get("BATTLE_WEAPON_AMOUNT");
        this.BATTLE_RESOURCE_AMOUNT = this.Get("BATTLE_RESOURCE_AMOUNT");
        // The BATTLE_RESOURCE keys down to BATTLE_RESOURCE_GET_WAIT_TIME are mandatory and
        // unrelated to each other in code. For example, a START_VALUE above GET_LIMIT is accepted
        // as stored.
        this.BATTLE_RESOURCE_FIRST_AMOUNT = this.Get("BATTLE_RESOURCE_FIRST_AMOUNT");
        this.BATTLE_RESOURCE_SET_INTERVAL = this.Get("BATTLE_RESOURCE_SET_INTERVAL");
        this.BATTLE_RESOURCE_START_VALUE = this.Get("BATTLE_RESOURCE_START_VALUE");
        this.BATTLE_RESOURCE_GET_LIMIT = this.Get("BATTLE_RESOURCE_GET_LIMIT");
        this.BATTLE_RESOURCE_GET_BASE = this.Get("BATTLE_RESOURCE_GET_BASE");
        this.BATTLE_RESOURCE_GET_BASE_ADD_INTERVAL = this.Get("BATTLE_RESOURCE_GET_BASE_ADD_INTERVAL");
        this.BATTLE_RESOURCE_GET_WAIT_TIME = this.Get("BATTLE_RESOURCE_GET_WAIT_TIME");
        this.BATTLE_RECOVERY_BR_RATE = this.Get("BATTLE_RECOVERY_BR_RATE");
        this.BATTLE_RECOVERY_WEAPON_BR_RATE = this.Get("BATTLE_RECOVERY_WEAPON_BR_RATE");
        this.BATTLE_RECOVERY_TIME_RATE = this.Get("BATTLE_RECOVERY_TIME_RATE");
        this.BATTLE_WORKER_MOVE_SPEED = this.Get("BATTLE_WORKER_MOVE_SPEED");
        this.BATTLE_WORKER_OUTSIDE_SIGHT_MOVE_DOWN = this.Get("BATTLE_WORKER_OUTSIDE_SIGHT_MOVE_DOWN");
        this.BATTLE_WORKER_MOVE_SPEED_BUILD = this.Get("BATTLE_WORKER_MOVE_SPEED_BUILD");
        this.BATTLE_WORKER_BATTLERESOURCE_AMOUNT = this.Get("BATTLE_WORKER_BATTLERESOURCE_AMOUNT");
        this.BATTLE_WORKER_INTERVAL = this.Get("BATTLE_WORKER_INTERVAL");
        // Fallback 0 means that anyone reading BATTLE_EYESIGHT_EXTENT cannot tell a missing row
        // from a row that stores 0.
        this.BATTLE_EYESIGHT_EXTENT = this.Get("BATTLE_EYESIGHT_EXTENT", 0);
        this.BATTLE_WORKER_FIRST_INTERVAL = this.Get("BATTLE_WORKER_FIRST_INTERVAL");
        this.BATTLE_BUILDING_HP_RATE = this.Get("BATTLE_BUILDING_HP_RATE");
        // Optional, falling back to 3, while BATTLE_WORKER_FIRST_INTERVAL just above and
        // BATTLE_WORKER_AMOUNT just below still throw when missing.
        // BATTLE_HERO_EYESIGHT_OPEN_RADIUS on the next line is optional too, with fallback 50.
        this.BATTLE_UNLOCK_AUTO_MODE_SCENARIO = this.Get("BATTLE_UNLOCK_AUTO_MODE_SCENARIO", 3);
        this.BATTLE_HERO_EYESIGHT_OPEN_RADIUS = this.Get("BATTLE_HERO_EYESIGHT_OPEN_RADIUS", 50);
        this.BATTLE_WORKER_AMOUNT = this.Get("BATTLE_WORKER_AMOUNT");        
        // These three timing keys are optional, with fallbacks 5000000, 5000000 and 10000000, and
        // a stored row overrides each one independently.
        this.BATTLE_COLLECT_BOOTY_WITHIN_TIME = this.Get("BATTLE_COLLECT_BOOTY_WITHIN_TIME", 5000000);
        this.BATTLE_SURRENDER_SOLDIER_WITHIN_TIME = this.Get("BATTLE_SURRENDER_SOLDIER_WITHIN_TIME", 5000000);
        this.BATTLE_FIELD_OF_VIEW_CLOSE_UP_TIME = this.Get("BATTLE_FIELD_OF_VIEW_CLOSE_UP_TIME", 10000000);
        this.BATTLE_ROB_START_TIER = this.Get("BATTLE_ROB_START_TIER");
        this.BATTLE_ROB_LIMIT_DAY = this.Get("BATTLE_ROB_LIMIT_DAY");
        // BATTLE_ROB_INTERVAL_MIN and BATTLE_ROB_INTERVAL_MAX are read separately and never
        // compared, so a table with MIN greater than MAX is accepted as is.
        this.BATTLE_ROB_INTERVAL_MIN = this.Get("BATTLE_ROB_INTERVAL_MIN");
        this.BATTLE_ROB_INTERVAL_MAX = this.Get("BATTLE_ROB_INTERVAL_MAX");
        this.BATTLE_ROB_REQUEST_POLLING_INTERVAL = this.Get("BATTLE_ROB_REQUEST_POLLING_INTERVAL");
        // BATTLE_REWARD_RESOURCE_RATE and the four per-resource rates after it are all mandatory
        // and read independently. No total or share is derived from them here.
        this.BATTLE_REWARD_RESOURCE_RATE = this.Get("BATTLE_REWARD_RESOURCE_RATE");
        this.BATTLE_REWARD_FOOD_RATE = this.Get("BATTLE_REWARD_FOOD_RATE");
        this.BATTLE_REWARD_WOOD_RATE = this.Get("BATTLE_REWARD_WOOD_RATE");
        this.BATTLE_REWARD_STONE_RATE = this.Get("BATTLE_REWARD_STONE_RATE");
        this.BATTLE_REWARD_GOLD_RATE = this.Get("BATTLE_REWARD_GOLD_RATE");
        // Only the letters B, C, F and H are read for HERO_SELL_CALC. Adding another coefficient
        // means adding both a property and a matching Get line in this constructor, or the
        // property stays at its int default of 0.
        this.HERO_SELL_CALC_B = this.Get("HERO_SELL_CALC_B");
        this.HERO_SELL_CALC_C = this.Get("HERO_SELL_CALC_C");
        this.HERO_SELL_CALC_F = this.Get("HERO_SELL_CALC_F");
        this.HERO_SELL_CALC_H = this.Get("HERO_SELL_CALC_H");
        this.SHOP_RESOURCE_RATE = this.Get("SHOP_RESOURCE_RATE");
        // Eight GEM_VALUE keys are read, SEGM A to D and BASE P to S, all with the throwing
        // overload, so the table needs every one of them.
        this.GEM_VALUE_SEGM_A = this.Get("GEM_VALUE_SEGM_A");
        this.GEM_VALUE_SEGM_B = this.Get("GEM_VALUE_SEGM_B");
        this.GEM_VALUE_SEGM_C = this.Get("GEM_VALUE_SEGM_C");
        this.GEM_VALUE_SEGM_D = this.Get("GEM_VALUE_SEGM_D");
        this.GEM_VALUE_BASE_P = this.Get("GEM_VALUE_BASE_P");
        this.GEM_VALUE_BASE_Q = this.Get("GEM_VALUE_BASE_Q");
        this.GEM_VALUE_BASE_R = this.Get("GEM_VALUE_BASE_R");
        this.GEM_VALUE_BASE_S = this.Get("GEM_VALUE_BASE_S");
        // RESOURCE_VALUE has six SEGM and six BASE keys, A to F each, all mandatory. The table
        // must hold all twelve, or construction stops at the first gap in this order.
        this.RESOURCE_VALUE_SEGM_A = this.Get("RESOURCE_VALUE_SEGM_A");
        this.RESOURCE_VALUE_SEGM_B = this.Get("RESOURCE_VALUE_SEGM_B");
        this.RESOURCE_VALUE_SEGM_C = this.Get("RESOURCE_VALUE_SEGM_C");
        this.RESOURCE_VALUE_SEGM_D = this.Get("RESOURCE_VALUE_SEGM_D");
        this.RESOURCE_VALUE_SEGM_E = this.Get("RESOURCE_VALUE_SEGM_E");
        this.RESOURCE_VALUE_SEGM_F = this.Get("RESOURCE_VALUE_SEGM_F");
        this.RESOURCE_VALUE_BASE_A = this.Get("RESOURCE_VALUE_BASE_A");
        this.RESOURCE_VALUE_BASE_B = this.Get("RESOURCE_VALUE_BASE_B");
        this.RESOURCE_VALUE_BASE_C = this.Get("RESOURCE_VALUE_BASE_C");
        this.RESOURCE_VALUE_BASE_D = this.Get("RESOURCE_VALUE_BASE_D");
        this.RESOURCE_VALUE_BASE_E = this.Get("RESOURCE_VALUE_BASE_E");
        this.RESOURCE_VALUE_BASE_F = this.Get("RESOURCE_VALUE_BASE_F");
        // TIPS_DISPLAY_TIME and CIVILIZATION_DISPLAY_TIME are mandatory, unlike the HERO_TRIMMING
        // and BATTLE_RESULT_AUTOMATIC_TRANSITION values below, which have fallbacks.
        this.TIPS_DISPLAY_TIME = this.Get("TIPS_DISPLAY_TIME");
        this.CIVILIZATION_DISPLAY_TIME = this.Get("CIVILIZATION_DISPLAY_TIME");
        this.HIGH_RARITY_HERO_LEVEL = this.Get("HIGH_RARITY_HERO_LEVEL");
        // The X and Y tutorial keys are read as two separate mandatory rows. Each is a plain int
        // with no pairing check.
        this.TUTORIAL_FIRST_BUILD_POSITION_X = this.Get("TUTORIAL_FIRST_BUILD_POSITION_X");
        this.TUTORIAL_FIRST_BUILD_POSITION_Y = this.Get("TUTORIAL_FIRST_BUILD_POSITION_Y");
        this.TUTORIAL_BATTLE_BUILDING_TIME_RATE = this.Get("TUTORIAL_BATTLE_BUILDING_TIME_RATE");
        this.TUTORIAL_CITY_BUILDING_TIME_RATE = this.Get("TUTORIAL_CITY_BUILDING_TIME_RATE");
        // The tutorial ID keys are mandatory, as is BATTLE_RESOURCE_NOT_CONSUME_EVENT_TUTORIAL_ID
        // at the end of this constructor, so every one of them needs a row.
        this.CITY_TUTORIAL_ID = this.Get("CITY_TUTORIAL_ID");
        this.GUIDE_OBJECTIVE_TUTORIAL_ID = this.Get("GUIDE_OBJECTIVE_TUTORIAL_ID");
        this.TECHNOLOGY_TUTORIAL_ID = this.Get("TECHNOLOGY_TUTORIAL_ID");
        this.FIRST_BATTLE_TUTORIAL_ID = this.Get("FIRST_BATTLE_TUTORIAL_ID");
        this.INITIAL_SOLDIER_ID = this.Get("INITIAL_SOLDIER_ID");
        this.INFORMATION_SUMMARY_LOAD_NUMBER = this.Get("INFORMATION_SUMMARY_LOAD_NUMBER");
        // The two ATTACKED_EYESIGHT_EXTENT keys fall back to different values, 0 for the UNIT key
        // and 1 for the BUILDING key, so without rows they differ.
        this.BATTLE_UNIT_ATTACKED_EYESIGHT_EXTENT = this.Get("BATTLE_UNIT_ATTACKED_EYESIGHT_EXTENT", 0);
        this.BATTLE_BUILDING_ATTACKED_EYESIGHT_EXTENT = this.Get("BATTLE_BUILDING_ATTACKED_EYESIGHT_EXTENT", 1);
        // The three SECRET_BOX rarity keys and the animation count are mandatory and are not
        // checked against each other for order.
        this.SECRET_BOX_RARITY_SUPER_RARE = this.Get("SECRET_BOX_RARITY_SUPER_RARE");
        this.SECRET_BOX_RARITY_RARE_PLUS = this.Get("SECRET_BOX_RARITY_RARE_PLUS");
        this.SECRET_BOX_RARITY_RARE = this.Get("SECRET_BOX_RARITY_RARE");
        this.SECRET_BOX_ANIMATION_HEROS_DEFAULT_NUM = this.Get("SECRET_BOX_ANIMATION_HEROS_DEFAULT_NUM");
        // The suffixes 01 to 03 are part of each literal key and are not built from a number.
        // BATTLE_AI_DIFFICULTY_COUNT differs, because it formats its key at call time.
        this.CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_01 = this.Get("CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_01");
        this.CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_02 = this.Get("CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_02");
        this.CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_03 = this.Get("CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_03");
        this.UNLOCK_CHRONICLE_SCENARIO_NUMBER = this.Get("UNLOCK_CHRONICLE_SCENARIO_NUMBER");
        // The CHRONICLE keys mirror the CAMPAIGN ones above with their own rows. Both sets of
        // three are mandatory and share no values.
        this.CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_01 = this.Get("CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_01");
        this.CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_02 = this.Get("CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_02");
        this.CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_03 = this.Get("CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_03");
        // CHRONICLE_BEFORE_END_MINUTES and the DOMINANCE keys after it are mandatory, like
        // ARENA_END_WARNING_MINUTES and ARENA_DAILY_REWARD_RESET_WARNING_MINUTES further down.
        this.CHRONICLE_BEFORE_END_MINUTES = this.Get("CHRONICLE_BEFORE_END_MINUTES");
        this.UNLOCK_DOMINANCE_SCENARIO_NUMBER = this.Get("UNLOCK_DOMINANCE_SCENARIO_NUMBER");
        this.DOMINANCE_END_WARNING_MINUTES = this.Get("DOMINANCE_END_WARNING_MINUTES");
        this.DOMINANCE_DAILY_REWARD_RESET_WARNING_MINUTES = this.Get("DOMINANCE_DAILY_REWARD_RESET_WARNING_MINUTES");
        this.DOMINANCE_RANKING_SCROLL_NUMBER = this.Get("DOMINANCE_RANKING_SCROLL_NUMBER");
        this.DOMINANCE_EVALUATION_BASE_POINT = this.Get("DOMINANCE_EVALUATION_BASE_POINT");
        this.DOMINANCE_LOSE_EVALUATION_RATE = this.Get("DOMINANCE_LOSE_EVALUATION_RATE");
        // The twelve HERO_TRIMMING keys form three groups of X, Y, W and H, for LEVEL_UP,
        // HERO_DETAIL and CUT_IN, and each key has its own literal fallback. For example, if all
        // four LEVEL_UP rows are missing, the properties read 185, 77, 653 and 870.
        this.HERO_TRIMMING_LEVEL_UP_X = this.Get("HERO_TRIMMING_LEVEL_UP_X", 185);
        this.HERO_TRIMMING_LEVEL_UP_Y = this.Get("HERO_TRIMMING_LEVEL_UP_Y", 77);
        this.HERO_TRIMMING_LEVEL_UP_W = this.Get("HERO_TRIMMING_LEVEL_UP_W", 653);
        this.HERO_TRIMMING_LEVEL_UP_H = this.Get("HERO_TRIMMING_LEVEL_UP_H", 870);
        this.HERO_TRIMMING_HERO_DETAIL_X = this.Get("HERO_TRIMMING_HERO_DETAIL_X", 147);
        // HERO_TRIMMING_HERO_DETAIL_Y falls back to 0, so an absent row and a stored 0 give the
        // same value.
        this.HERO_TRIMMING_HERO_DETAIL_Y = this.Get("HERO_TRIMMING_HERO_DETAIL_Y", 0);
        this.HERO_TRIMMING_HERO_DETAIL_W = this.Get("HERO_TRIMMING_HERO_DETAIL_W", 732);
        this.HERO_TRIMMING_HERO_DETAIL_H = this.Get("HERO_TRIMMING_HERO_DETAIL_H", 1024);
        this.HERO_TRIMMING_CUT_IN_X = this.Get("HERO_TRIMMING_CUT_IN_X", 186);
        this.HERO_TRIMMING_CUT_IN_Y = this.Get("HERO_TRIMMING_CUT_IN_Y", 74);
        this.HERO_TRIMMING_CUT_IN_W = this.Get("HERO_TRIMMING_CUT_IN_W", 652);
        this.HERO_TRIMMING_CUT_IN_H = this.Get("HERO_TRIMMING_CUT_IN_H", 448);
        this.TECHNOLOGY_RESET_GEM_VALUE = this.Get("TECHNOLOGY_RESET_GEM_VALUE");
        // Optional, falling back to 1000000, the same literal used by the RECOMMEND_DECK keys,
        // though the two are unrelated in this code.
        this.UNIT_ANTI_RATE_THRESHOLD = this.Get("UNIT_ANTI_RATE_THRESHOLD", 1000000);
        this.BATTLE_EXP_BONUS_BEFORE_END_MINUTES = this.Get("BATTLE_EXP_BONUS_BEFORE_END_MINUTES");
        this.EVENT_WIN_NO_CONSUME_BEFORE_END_MINUTES = this.Get("EVENT_WIN_NO_CONSUME_BEFORE_END_MINUTES");
        // The four USER_REVIEW keys are mandatory, so each needs a row for the repository to be
        // built.
        this.USER_REVIEW_RECOMMEND_DAY = this.Get("USER_REVIEW_RECOMMEND_DAY");
        this.USER_REVIEW_RECOMMEND_DAILY_LOGIN = this.Get("USER_REVIEW_RECOMMEND_DAILY_LOGIN");
        this.USER_REVIEW_RECOMMEND_RAID = this.Get("USER_REVIEW_RECOMMEND_RAID");
        this.USER_REVIEW_RECOMMEND_RE_REVIEW = this.Get("USER_REVIEW_RECOMMEND_RE_REVIEW");
        // The three SYNC_RTT keys are mandatory. FASTER and SLOWER are read independently, and no
        // relation between the two thresholds is enforced here.
        this.SYNC_RTT_FASTER_THRESHOLD = this.Get("SYNC_RTT_FASTER_THRESHOLD");
        this.SYNC_RTT_SLOWER_THRESHOLD = this.Get("SYNC_RTT_SLOWER_THRESHOLD");
        this.SYNC_RTT_UPDATE_INTERVAL_SECONDS = this.Get("SYNC_RTT_UPDATE_INTERVAL_SECONDS");
        // The two AI record defaults are optional, with fallbacks 10 and 10000000. The
        // per-difficulty counts are not loaded here at all; they are looked up on demand by
        // BATTLE_AI_DIFFICULTY_COUNT.
        this.BATTLE_AI_DEFAULT_FOUND_OBJECT_RECORD_NUM = this.Get("BATTLE_AI_DEFAULT_FOUND_OBJECT_RECORD_NUM", 10);
        this.BATTLE_AI_DEFAULT_FOUND_OBJECT_RECORD_TIME = this.Get("BATTLE_AI_DEFAULT_FOUND_OBJECT_RECORD_TIME", 10000000);
        this.ARENA_END_WARNING_MINUTES = this.Get("ARENA_END_WARNING_MINUTES");
        this.ARENA_DAILY_REWARD_RESET_WARNING_MINUTES = this.Get("ARENA_DAILY_REWARD_RESET_WARNING_MINUTES");
        // Both world chat limits are mandatory and independent, and a stored 0 passes through
        // unchanged.
        this.WORLD_CHAT_ROOM_NUMBER_LIMIT = this.Get("WORLD_CHAT_ROOM_NUMBER_LIMIT");
        this.WORLD_CHAT_ROOM_PLAYER_LIMIT = this.Get("WORLD_CHAT_ROOM_PLAYER_LIMIT");
        this.CHAT_REDRAFT_TIME = this.Get("CHAT_REDRAFT_TIME");
        // Optional, falling back to 15 when no row exists.
        this.BATTLE_RESULT_AUTOMATIC_TRANSITION = this.Get("BATTLE_RESULT_AUTOMATIC_TRANSITION", 15);
        this.ALLIANCE_DOMINANCE_SCORE_HIGHER_RANK_COEFFICIENT = this.Get("ALLIANCE_DOMINANCE_SCORE_HIGHER_RANK_COEFFICIENT");
        // The swipe keys fall back to 200 and 1300000. Each is replaced by its row value
        // independently when present.
        this.BATTLE_SWIPE_CTRL_FOCUS_DISTANCE = this.Get("BATTLE_SWIPE_CTRL_FOCUS_DISTANCE", 200);
        this.BATTLE_SWIPE_CTRL_CUSTOM_FOCUS_RATE = this.Get("BATTLE_SWIPE_CTRL_CUSTOM_FOCUS_RATE", 1300000);
        // Last lookup. Once it returns, every property holds either its row value or its fallback,
        // and no shown member assigns the properties again.
        this.BATTLE_RESOURCE_NOT_CONSUME_EVENT_TUTORIAL_ID = this.Get("BATTLE_RESOURCE_NOT_CONSUME_EVENT_TUTORIAL_ID");
    }

    /// <summary>
    /// Mandatory and read first in the constructor, so a missing row for this key is the first
    /// failure reported when construction stops.
    /// </summary>
    public int BUILDING_WONDER_COEFFICIENT_RATE { get; private set; }
    /// <summary>
    /// 編成デッキ有効先頭
    /// </summary>
    public int COST_DECK_ENABLE_PAGE { get; private set; }
    /// <summary>
    /// 固有ユニット枠使用コスト増加値
    /// </summary>
    public int COST_PENALTY_COEFFICIENT_UNIQUE_SOLDIER { get; private set; }
    /// <summary>
    /// 編成デッキ有効先頭
    /// </summary>
    public int MAX_DECK_ENABLE_PAGE { get; private set; }
    /// <summary>
    /// 探索が発生する基本確率
    /// </summary>
    public int EXPLORE_BASE_RATE { get; private set; }
    /// <summary>
    /// フレンドになる場合の確率
    /// </summary>
    public int EXPLORE_BE_FRIEND_AT_RATE { get; private set; }
    /// <summary>
    /// 探索できる数の進化段階による増え方
    /// </summary>
    public int EXPLORE_AMOUNT_RATE { get; private set; }
    /// <summary>
    /// 探索できている数の増え方
    /// </summary>
    public int EXPLORED_AMOUNT_RATE { get; private set; }
    /// <summary>
    /// 探索をできる数の最大値
    /// </summary>
    public int MAX_EXPLORE_AMOUNT { get; private set; }
    /// <summary>
    /// 材木報酬の比率
    /// </summary>
    public int RESOURCE_CONTRIBUTION_WOOD_PROPORTION { get; private set; }
    /// <summary>
    /// 食料報酬の比率
    /// </summary>
    public int RESOURCE_CONTRIBUTION_FOOD_PROPORTION { get; private set; }
    /// <summary>
    /// 金報酬の比率
    /// </summary>
    public int RESOURCE_CONTRIBUTION_GOLD_PROPORTION { get; private set; }
    /// <summary>
    /// 石報酬の比率
    /// </summary>
    public int RESOURCE_CONTRIBUTION_STONE_PROPORTION { get; private set; }
    /// <summary>
        /// 材木貢献リワード
        /// </summary>
    public int RESOURCE_CONTRIBUTION_AMOUNT { get; private set; }
    /// <summary>
    /// 材木貢献リワード
    /// </summary>
    public int RESOURCE_CONTRIBUTION_NEXT_AMOUNT { get; private set; }
    /// <summary>
    /// 材木貢献リワード
    /// </summary>
    public int RESOURCE_CONTRIBUTION_PUSH_SECOND { get; private set; }
    /// <summary>
    /// マーケットプレイスで1回に提供できる最小量
    /// </summary>
    public int MARKETPLACE_GIVING_MIN_LOT { get; private set; }
    /// <summary>
    /// メッセージの最大件数
    /// </summary>
    public int MAX_MESSAGE_NUMBER { get; private set; }
    /// <summary>
    /// メッセージのページあたり件数
    /// </summary>
    public int MESSAGE_PER_PAGE { get; private set; }
    /// <summary>
    /// 同盟偵察情報のページあたり件数
    /// </summary>
    public int ALLIANCE_SCOUT_PER_PAGE { get; private set; }
    /// <summary>
    /// 同盟偵察の開放タイミング
    /// </summary>
    public int ALLIANCE_SCOUT_OPEN_INTERVAL { get; private set; }
    /// <summary>
    /// 同盟メンバーアシスト・リクエストのクールタイム
    /// </summary>
    public int ALLIANCE_MEMBER_ASSIST_INTERVAL { get; private set; }
    /// <summary>
    /// 同盟メンバーアシストで取得するリソース
    /// </summary>
    public int ALLIANCE_MEMBER_ASSIST_RESOURCE { get; private set; }
    /// <summary>
    /// 盟主譲渡のロック時間
    /// </summary>
    public int ALLIANCE_TRANSFER_LOCK_INTERVAL { get; private set; }
    /// <summary>
    /// 同盟名更新可能時間
    /// </summary>
    public int ALLIANCE_NAME_CHANGE_INTERVAL { get; private set; }
    /// <summary>
    /// 仕返し機能の対象となる攻撃時刻の猶予時間
    /// </summary>
    public int ALLIANCE_REVENGE_TIME_LIMIT { get; private set; }
    /// <summary>
    /// 仕返し対象の攻撃履歴リスト保持上限
    /// </summary>
    public int ALLIANCE_REVENGE_LIST_LIMIT { get; private set; }
    /// <summary>
    /// ある攻撃に対して仕返しできるユーザー数の上限
    /// </summary>
    public int ALLIANCE_PERSON_REVENGE_LIMIT { get; private set; }
    /// <summary>
    /// 偵察人数の制限
    /// </summary>
    public int ALLIANCE_SCOUT_MAX_NUMBER { get; private set; }
    /// <summary>
    /// オンライン表示条件
    /// </summary>
    public int ALLIANCE_MEMBER_LIST_ONLINE { get; private set; }
    /// <summary>
    /// 国マスターID初期値
    /// </summary>
    public int COUNTRY_M_ID_DEFAULT { get; private set; }
    /// <summary>
    /// 攻速・射速同期機能の解放条件（シナリオ）
    /// </summary>
    public int UNLOCK_BATTLE_SYNC_SCENARIO_NUMBER { get; private set; }
    /// <summary>
    /// 闘技場ランキング1スクロールあたりの要求件数
    /// </summary>
    public int ARENA_RANKING_SCROLL_NUMBER { get; private set; }
    /// <summary>
    /// 闘技場戦闘結果シーンへの遷移帯待機時間
    /// </summary>
    public int BATTLE_ARENA_OUT_OF_PERIOD_EXTRA_TIME { get; private set; }
    /// <summary>
    /// 闘技場戦闘結果サマリー表示時間
    /// </summary>
    public int BATTLE_ARENA_END_SUMMARY_TIME { get; private set; }
    /// <summary>
    /// 開放済みのシナリオ番号
    /// </summary>
    public int ASYNC_UNLOCK_SCENARIO_NUMBER { get; private set; }
    /// <summary>
    /// アウフヘーベン開始時のベースコスト
    /// </summary>
    public int ASYNC_CHANGE_BASE_COST { get; private set; }
    /// <summary>
    /// チュートリアル金鉱への連続挑戦で獲得できる最大ゴールド量
    /// </summary>
    public int TIRE_GOLD_WIN_CONSECUTIVE_AMOUNT { get; private set; }
    /// <summary>
    /// SNSシェアの秘宝ガチャ召喚のシェア率
    /// </summary>
    public int SNS_SHARE_SECRET_BOX_RATE { get; private set; }
    /// <summary>
    /// SNSシェアの初回ログイン時のシェア率
    /// </summary>
    public int SNS_SHARE_FIRST_LOGIN_RATE { get; private set; }
    /// <summary>
    /// SNSシェアのマップ踏破のシェア率
    /// </summary>
    public int SNS_SHARE_CAMPAIGN_RATE { get; private set; }
    /// <summary>
    /// SNSシェアの戦場リーグ昇格シェア率
    /// </summary>
    public int SNS_SHARE_BATTLE_DIVISON_UP { get; private set; }
    /// <summary>
    /// SNSシェアの時代最大達成のシェア率
    /// </summary>
    public int SNS_SHARE_AGE_MAX_RATE { get; private set; }
    /// <summary>
    /// 迎撃ユニット配置基準係数:体力
    /// </summary>
    public int RECOMMEND_DECK_COEFFICIENT_HERO_HP { get; private set; }
    /// <summary>
    /// 迎撃ユニット配置基準係数:物攻
    /// </summary>
    public int RECOMMEND_DECK_COEFFICIENT_HERO_ATK { get; private set; }
    /// <summary>
    /// 迎撃ユニット配置基準係数:近防
    /// </summary>
    public int RECOMMEND_DECK_COEFFICIENT_HERO_DEF_MELEE { get; private set; }
    /// <summary>
    /// 迎撃ユニット配置基準係数:遠防
    /// </summary>
    public int RECOMMEND_DECK_COEFFICIENT_HERO_DEF_RANGED { get; private set; }
    /// <summary>
    /// 迎撃ユニット配置基準係数:異能
    /// </summary>
    public int RECOMMEND_DECK_COEFFICIENT_HERO_SKILL { get; private set; }
    /// <summary>
    /// 迎撃クリーチャー配置基準係数:体力
    /// </summary>
    public int RECOMMEND_DECK_COEFFICIENT_SOLDIER_HP { get; private set; }
    /// <summary>
    /// 迎撃クリーチャー配置基準係数:物攻
    /// </summary>
    public int RECOMMEND_DECK_COEFFICIENT_SOLDIER_ATK { get; private set; }
    /// <summary>
    /// 迎撃クリーチャー配置基準係数:近防
    /// </summary>
    public int RECOMMEND_DECK_COEFFICIENT_SOLDIER_DEF_MELEE { get; private set; }
    /// <summary>
    /// 迎撃クリーチャー配置基準係数:遠防
    /// </summary>
    public int RECOMMEND_DECK_COEFFICIENT_SOLDIER_DEF_RANGED { get; private set; }
    /// <summary>
    /// 迎撃クリーチャー配置基準係数:攻撃範囲
    /// </summary>
    public int RECOMMEND_DECK_COEFFICIENT_SOLDIER_ATK_RANGE { get; private set; }
    /// <summary>
    /// 迎撃クリーチャー配置基準係数:移動速度
    /// </summary>
    public int RECOMMEND_DECK_COEFFICIENT_SOLDIER_SPEED { get; private set; }
    /// <summary>
    /// 統合補正:偉人
    /// </summary>
    public int MERGE_BONUS_COEFFICIENT_GREAT { get; private set; }
    /// <summary>
    /// 統合補正:究極
    /// </summary>
    public int MERGE_BONUS_COEFFICIENT_ULTIMATE { get; private set; }
    /// <summary>
    /// 建物外観見た目確率
    /// </summary>
    public int BUILDING_APPEARANCE_CHANGE_RATE { get; private set; }
    /// <summary>
    /// バトル時拠点数
    /// </summary>
    public int BATTLE_BUILDING_AMOUNT { get; private set; }
    /// <summary>
    /// バトル時武器数
    /// </summary>
    public int BATTLE_WEAPON_AMOUNT { get; private set; }
    /// <summary>
    /// バトル時リソース数
    /// </summary>
    public int BATTLE_RESOURCE_AMOUNT { get; private set; }
    /// <summary>
    /// バトル開始時初期リソース数
    /// </summary>
    public int BATTLE_RESOURCE_FIRST_AMOUNT { get; private set; }
    /// <summary>
    /// バトル時リソースであるバトルリソースの設置間隔
    /// </summary>
    public int BATTLE_RESOURCE_SET_INTERVAL { get; private set; }
    /// <summary>
    /// バトル時取得可能リソース初期値
    /// </summary>
    public int BATTLE_RESOURCE_START_VALUE { get; private set; }
    /// <summary>
    /// バトル時取得可能リソース取得限界値
    /// </summary>
    public int BATTLE_RESOURCE_GET_LIMIT { get; private set; }
    /// <summary>
    /// バトル時取得可能リソース増加基礎値
    /// </summary>
    public int BATTLE_RESOURCE_GET_BASE { get; private set; }
    /// <summary>
    /// バトル時取得可能リソース増加基礎値の増加間隔
    /// </summary>
    public int BATTLE_RESOURCE_GET_BASE_ADD_INTERVAL { get; private set; }
    /// <summary>
    /// バトル時収集リソース取得後の取得可能になるまでの待機時間
    /// </summary>
    public int BATTLE_RESOURCE_GET_WAIT_TIME { get; private set; }
    /// <summary>
    /// バトル時リソース回復量倍率
    /// </summary>
    public int BATTLE_RECOVERY_BR_RATE { get; private set; }
    /// <summary>
    /// クリーチャー回復速度倍率
    /// </summary>
    public int BATTLE_RECOVERY_WEAPON_BR_RATE { get; private set; }
    /// <summary>
    /// クリーチャー、城壁生成待機短縮倍率
    /// </summary>
    public int BATTLE_RECOVERY_TIME_RATE { get; private set; }
    /// <summary>
    /// バトル時工兵移動スピード
    /// </summary>
    public int BATTLE_WORKER_MOVE_SPEED { get; private set; }
    /// <summary>
    /// 工兵発動範囲外時の移動スピード低下値
    /// </summary>
    public int BATTLE_WORKER_OUTSIDE_SIGHT_MOVE_DOWN { get; private set; }
    /// <summary>
    /// バトル時工兵建設時移動スピード
    /// </summary>
    public int BATTLE_WORKER_MOVE_SPEED_BUILD { get; private set; }
    /// <summary>
    /// バトル時工兵1体当たりバトルリソース所持数
    /// </summary>
    public int BATTLE_WORKER_BATTLERESOURCE_AMOUNT { get; private set; }
    /// <summary>
    /// バトル時工兵出撃間隔
    /// </summary>
    public int BATTLE_WORKER_INTERVAL { get; private set; }
    /// <summary>
    /// バトル時視界拡張基礎値
    /// </summary>
    public int BATTLE_EYESIGHT_EXTENT { get; private set; }
    /// <summary>
    /// バトル時工兵初回出撃ウェイト時間
    /// </summary>
    public int BATTLE_WORKER_FIRST_INTERVAL { get; private set; }
    /// <summary>
    /// 建物HP　倍率
    /// </summary>
    public int BATTLE_BUILDING_HP_RATE { get; private set; }
    /// <summary>
    /// 自動操作モードを解放するシナリオ番号
    /// </summary>
    public int BATTLE_UNLOCK_AUTO_MODE_SCENARIO { get; private set; }
    /// <summary>
    /// 英雄が近づいた際に開く視界の半径
    /// </summary>
    public int BATTLE_HERO_EYESIGHT_OPEN_RADIUS { get; private set; }
    /// <summary>
    /// バトル時工兵最大携帯数
    /// </summary>
    public int BATTLE_WORKER_AMOUNT { get; private set; }
    /// <summary>
    /// 先取り回収～戦利品回収：工作隊が帰投しアイテムが貯まってくるまでの待機時間
    /// </summary>
    public int BATTLE_COLLECT_BOOTY_WITHIN_TIME { get; private set; }
    /// <summary>
    /// 降伏～クリーチャー召喚：工作兵が降伏情報を受け取るまでの待機時間
    /// </summary>
    public int BATTLE_SURRENDER_SOLDIER_WITHIN_TIME { get; private set; }
    /// <summary>
    /// 視界ドラッグ拡大率
    /// </summary>
    public int BATTLE_FIELD_OF_VIEW_CLOSE_UP_TIME { get; private set; }
    /// <summary>
    /// 開始Rank
    /// </summary>
    public int BATTLE_ROB_START_TIER { get; private set; }
    /// <summary>
    /// 攻略済みと記録されるまでの時間
    /// </summary>
    public int BATTLE_ROB_LIMIT_DAY { get; private set; }
    /// <summary>
    /// 遭遇距離限界の下限
    /// </summary>
    public int BATTLE_ROB_INTERVAL_MIN { get; private set; }
    /// <summary>
    /// 遭遇距離限界の上限
    /// </summary>
    public int BATTLE_ROB_INTERVAL_MAX { get; private set; }
    /// <summary>
    /// 反乱軍用ポーリング要求インターバル
    /// </summary>
    public int BATTLE_ROB_REQUEST_POLLING_INTERVAL { get; private set; }
    /// <summary>
    /// リソース報酬率
    /// </summary>
    public int BATTLE_REWARD_RESOURCE_RATE { get; private set; }
    /// <summary>
    /// 食料報酬率(対象建物依存)
    /// </summary>
    public int BATTLE_REWARD_FOOD_RATE { get; private set; }
    /// <summary>
    /// 木材報酬率(対象建物依存)
    /// </summary>
    public int BATTLE_REWARD_WOOD_RATE { get; private set; }
    /// <summary>
    /// 石報酬率(対象建物依存)
    /// </summary>
    public int BATTLE_REWARD_STONE_RATE { get; private set; }
    /// <summary>
    /// 金報酬率(対象建物依存)
    /// </summary>
    public int BATTLE_REWARD_GOLD_RATE { get; private set; }
    /// <summary>
    /// 英雄売却俵数計算用の係数B
    /// </summary>
    public int HERO_SELL_CALC_B { get; private set; }
    /// <summary>
    /// 英雄売却俵数計算用の係数C
    /// </summary>
    public int HERO_SELL_CALC_C { get; private set; }
    /// <summary>
    /// 英雄売却俵数計算用の係数F
    /// </summary>
    public int HERO_SELL_CALC_F { get; private set; }
    /// <summary>
    /// 英雄売却俵数計算用の係数H
    /// </summary>
    public int HERO_SELL_CALC_H { get; private set; }
    /// <summary>
    /// 売店で目標リソース量になるまでの時間に応じて購入できる個数の割合
    /// </summary>
    public int SHOP_RESOURCE_RATE { get; private set; }
    /// <summary>
    /// 宝石1個あたりの価値を求める関数の定数
    /// </summary>
    public int GEM_VALUE_SEGM_A { get; private set; }
    /// <summary>
    /// 宝石1個あたりの価値を求める関数の定数
    /// </summary>
    public int GEM_VALUE_SEGM_B { get; private set; }
    /// <summary>
    /// 宝石1個あたりの価値を求める関数の定数
    /// </summary>
    public int GEM_VALUE_SEGM_C { get; private set; }
    /// <summary>
    /// 宝石1個あたりの価値を求める関数の定数
    /// </summary>
    public int GEM_VALUE_SEGM_D { get; private set; }
    /// <summary>
    /// 宝石1個あたりの価値を求める関数のBASE値
    /// </summary>
    public int GEM_VALUE_BASE_P { get; private set; }
    /// <summary>
    /// 宝石1個あたりの価値を求める関数のBASE値
    /// </summary>
    public int GEM_VALUE_BASE_Q { get; private set; }
    /// <summary>
    /// 宝石1個あたりの価値を求める関数のBASE値
    /// </summary>
    public int GEM_VALUE_BASE_R { get; private set; }
    /// <summary>
    /// 宝石1個あたりの価値を求める関数のBASE値
    /// </summary>
    public int GEM_VALUE_BASE_S { get; private set; }
    /// <summary>
    /// 食料1量あたりの価値を求める関数の定数
    /// </summary>
    public int RESOURCE_VALUE_SEGM_A { get; private set; }
    /// <summary>
    /// 食料1量あたりの価値を求める関数の定数
    /// </summary>
    public int RESOURCE_VALUE_SEGM_B { get; private set; }
    /// <summary>
    /// 食料1量あたりの価値を求める関数の定数
    /// </summary>
    public int RESOURCE_VALUE_SEGM_C { get; private set; }
    /// <summary>
    /// 食料1量あたりの価値を求める関数の定数
    /// </summary>
    public int RESOURCE_VALUE_SEGM_D { get; private set; }
    /// <summary>
    /// 食料1量あたりの価値を求める関数の定数
    /// </summary>
    public int RESOURCE_VALUE_SEGM_E { get; private set; }
    /// <summary>
    /// 食料1量あたりの価値を求める関数の定数
    /// </summary>
    public int RESOURCE_VALUE_SEGM_F { get; private set; }
    /// <summary>
    /// 食料1量あたりの価値を求める関数のBASE値
    /// </summary>
    public int RESOURCE_VALUE_BASE_A { get; private set; }
    /// <summary>
    /// 食料1量あたりの価値を求める関数のBASE値
    /// </summary>
    public int RESOURCE_VALUE_BASE_B { get; private set; }
    /// <summary>
    /// 食料1量あたりの価値を求める関数のBASE値
    /// </summary>
    public int RESOURCE_VALUE_BASE_C { get; private set; }
    /// <summary>
    /// 食料1量あたりの価値を求める関数のBASE値
    /// </summary>
    public int RESOURCE_VALUE_BASE_D { get; private set; }
    /// <summary>
    /// 食料1量あたりの価値を求める関数のBASE値
    /// </summary>
    public int RESOURCE_VALUE_BASE_E { get; private set; }
    /// <summary>
    /// 食料1量あたりの価値を求める関数のBASE値
    /// </summary>     
    public int RESOURCE_VALUE_BASE_F { get; private set; }
    /// <summary>
    /// 豆知識ダイアログの表示時間
    /// </summary>
    public int TIPS_DISPLAY_TIME { get; private set; }
    /// <summary>
    /// ダッシュボードのめぐりのトリビア表示時間
    /// </summary>
    public int CIVILIZATION_DISPLAY_TIME { get; private set; }
    /// <summary>
    /// 絆進化素材が貯まる星4以上1体撃破時の絆レベル
    /// </summary>
    public int HIGH_RARITY_HERO_LEVEL { get; private set; }
    /// <summary>
    /// チュートリアル時の最初の建物を設置する座標
    /// </summary>
    public int TUTORIAL_FIRST_BUILD_POSITION_X { get; private set; }
    /// <summary>
    /// チュートリアル時の最初の建物を設置する座標
    /// </summary>
    public int TUTORIAL_FIRST_BUILD_POSITION_Y { get; private set; }
    /// <summary>
    /// チュートリアル時の戦場拠点の建築確認遅延時間の割合
    /// </summary>
    public int TUTORIAL_BATTLE_BUILDING_TIME_RATE { get; private set; }
    /// <summary>
    /// チュートリアル時の拠点の建築掛かる時間の割合
    /// </summary>
    public int TUTORIAL_CITY_BUILDING_TIME_RATE { get; private set; }
    /// <summary>
    /// 拠点チュートリアルID
    /// </summary>
    public int CITY_TUTORIAL_ID { get; private set; }
    /// <summary>
    /// 目標チュートリアルID
    /// </summary>
    public int GUIDE_OBJECTIVE_TUTORIAL_ID { get; private set; }
    /// <summary>
    /// 科学院チュートリアルID
    /// </summary>
    public int TECHNOLOGY_TUTORIAL_ID { get; private set; }
    /// <summary>
    /// 戦場チュートリアルID
    /// </summary>
    public int FIRST_BATTLE_TUTORIAL_ID { get; private set; }
    /// <summary>
    /// チュートリアルでもらった攻略工兵のIDの初期値
    /// </summary>
    public int INITIAL_SOLDIER_ID { get; private set; }
    /// <summary>
    /// 戦利品画面の情報取得件数
    /// </summary>
    public int INFORMATION_SUMMARY_LOAD_NUMBER { get; private set; }
    /// <summary>
    /// 攻撃された場合の視界拡張タイプ
    /// </summary>
    public int BATTLE_UNIT_ATTACKED_EYESIGHT_EXTENT { get; private set; }
    /// <summary>
    /// 攻撃された場合の視界拡張タイプ
    /// </summary>
    public int BATTLE_BUILDING_ATTACKED_EYESIGHT_EXTENT { get; private set; }
    /// <summary>
    /// 福袋召喚の出やすくなる演出の出現率が高くなる星4のRARITY値
    /// </summary>
    public int SECRET_BOX_RARITY_SUPER_RARE { get; private set; }
    /// <summary>
    /// 福袋召喚の出やすくなる演出の出現率が高くなる星3のRARITY値
    /// </summary>
    public int SECRET_BOX_RARITY_RARE_PLUS { get; private set; }
    /// <summary>
    /// 福袋召喚の出やすくなる演出の出現率が高くなる星2のRARITY値
    /// </summary>
    public int SECRET_BOX_RARITY_RARE { get; private set; }
    /// <summary>
    /// 福袋召喚の演出に使うキャラクターの個数
    /// </summary>
    public int SECRET_BOX_ANIMATION_HEROS_DEFAULT_NUM { get; private set; }
    /// <summary>
    /// キャンペーン攻略報酬リソース時代差補正1
    /// </summary>
    public int CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_01 { get; private set; }
    /// <summary>
    /// キャンペーン攻略報酬リソース時代差補正2
    /// </summary>
    public int CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_02 { get; private set; }
    /// <summary>
    /// キャンペーン攻略報酬リソース時代差補正3
    /// </summary>
    public int CAMPAIGN_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_03 { get; private set; }
    /// <summary>
    /// 年代記を遊べるようになるシナリオ進行度
    /// </summary>
    public int UNLOCK_CHRONICLE_SCENARIO_NUMBER { get; private set; }
    /// <summary>
    /// 年代記報酬リソース時代差補正1
    /// </summary>
    public int CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_01 { get; private set; }
    /// <summary>
    /// 年代記報酬リソース時代差補正2
    /// </summary>
    public int CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_02 { get; private set; }
    /// <summary>
    /// 年代記報酬リソース時代差補正3
    /// </summary>
    public int CHRONICLE_REWARD_RESOURCE_PENALTY_AGE_DIFFERENCE_03 { get; private set; }
    /// <summary>
    /// 開催から年代記終了までの猶予時間
    /// </summary>
    public int CHRONICLE_BEFORE_END_MINUTES { get; private set; }
    /// <summary>
    /// 覇権ゲームを有効にするためのシナリオ段階
    /// </summary>
    public int UNLOCK_DOMINANCE_SCENARIO_NUMBER { get; private set; }
    /// <summary>
    /// 開催から復権終了までの猶予時間
    /// </summary>
    public int DOMINANCE_END_WARNING_MINUTES { get; private set; }
    /// <summary>
    /// 復権のデイリーリワードを変更するまでの猶予時間
    /// </summary>
    public int DOMINANCE_DAILY_REWARD_RESET_WARNING_MINUTES { get; private set; }
    /// <summary>
    /// 復権ランキング1スクロールで要求する件数
    /// </summary>
    public int DOMINANCE_RANKING_SCROLL_NUMBER { get; private set; }
    /// <summary>
    /// 毎回の戦闘で必ずもらえる評価値
    /// </summary>
    public int DOMINANCE_EVALUATION_BASE_POINT { get; private set; }
    /// <summary>
    /// バトルで負けた場合に評価値から差し引かれる割合
    /// </summary>
    public int DOMINANCE_LOSE_EVALUATION_RATE { get; private set; }
    /// <summary>
    ///  英雄画面のトリミングX値
    /// </summary>
    public int HERO_TRIMMING_LEVEL_UP_X { get; private set; }
    /// <summary>
    ///  英雄画面のトリミングY値
    /// </summary>
    public int HERO_TRIMMING_LEVEL_UP_Y { get; private set; }
    /// <summary>
    ///  英雄画面のトリミング幅。
    /// </summary>
    public int HERO_TRIMMING_LEVEL_UP_W { get; private set; }
    /// <summary>
    ///  英雄画面のトリミング高さ。
    /// </summary>
    public int HERO_TRIMMING_LEVEL_UP_H { get; private set; }
    /// <summary>
    ///  英雄詳細画面のトリミングx
    /// </summary>
    public int HERO_TRIMMING_HERO_DETAIL_X { get; private set; }
    /// <summary>
    ///  英雄詳細画面のトリミングy
    /// </summary>
    public int HERO_TRIMMING_HERO_DETAIL_Y { get; private set; }
    /// <summary>
    ///  英雄詳細画面のトリミング幅
    /// </summary>
    public int HERO_TRIMMING_HERO_DETAIL_W { get; private set; }
    /// <summary>
    ///  英雄詳細画面のトリミング高さ
    /// </summary>
    public int HERO_TRIMMING_HERO_DETAIL_H { get; private set; }
    /// <summary>
    ///  英雄カットイン画面のトリミングx
    /// </summary>
    public int HERO_TRIMMING_CUT_IN_X { get; private set; }
    /// <summary>
    ///  英雄カットイン画面のトリミングy
    /// </summary>
    public int HERO_TRIMMING_CUT_IN_Y { get; private set; }
    /// <summary>
    ///  英雄カットイン画面のトリミング幅
    /// </summary>
    public int HERO_TRIMMING_CUT_IN_W { get; private set; }
    /// <summary>
    ///  英雄カットイン画面のトリミング高さ
    /// </summary>
    public int HERO_TRIMMING_CUT_IN_H { get; private set; }
    /// <summary>
    /// 科学院リセットに必要な宝石数
    /// </summary>
    public int TECHNOLOGY_RESET_GEM_VALUE { get; private set; }
    /// <summary>
    /// 反乱軍の攻撃力・防御力のロックオンと非ロックオンの影響度の敷居値
    /// </summary>
    public int UNIT_ANTI_RATE_THRESHOLD { get; private set; }
    /// <summary>
    /// 戦闘が終了になる分数
    /// </summary>
    public int BATTLE_EXP_BONUS_BEFORE_END_MINUTES { get; private set; }
    /// <summary>
    /// 勝利で戦利品確認のカウント無し条件への到達分数
    /// </summary>
    public int EVENT_WIN_NO_CONSUME_BEFORE_END_MINUTES { get; private set; }
    /// <summary>
    /// インアプレビュー 発生までの日数
    /// </summary>
    public int USER_REVIEW_RECOMMEND_DAY { get; private set; }
    /// <summary>
    /// インアプレビュー 発生までのデイリーログイン回数
    /// </summary>
    public int USER_REVIEW_RECOMMEND_DAILY_LOGIN { get; private set; }
    /// <summary>
    /// インアプレビュー 発生までのレイド回数
    /// </summary>
    public int USER_REVIEW_RECOMMEND_RAID { get; private set; }
    /// <summary>
    /// インアプレビュー 再誘導までの日数
    /// </summary>
    public int USER_REVIEW_RECOMMEND_RE_REVIEW { get; private set; }
    /// <summary>
    /// The three SYNC_RTT properties are filled by mandatory lookups, so their rows must exist for
    /// construction to succeed.
    /// </summary>
    public int SYNC_RTT_FASTER_THRESHOLD { get; private set; }
    /// <summary>
    /// Read independently of SYNC_RTT_FASTER_THRESHOLD. Any ordering between the two thresholds is
    /// up to the stored data.
    /// </summary>
    public int SYNC_RTT_SLOWER_THRESHOLD { get; private set; }
    public int SYNC_RTT_UPDATE_INTERVAL_SECONDS { get; private set; }
    /// <summary>
    /// 闘技場終了警告発生分数
    /// </summary>
    public int ARENA_END_WARNING_MINUTES { get; private set; }
    /// <summary>
    /// 闘技場のデイリーリワード最終対象発生分数
    /// </summary>
    public int ARENA_DAILY_REWARD_RESET_WARNING_MINUTES { get; private set; }
    /// <summary>
    /// ワールドチャットの最少ルーム数
    /// </summary>
    public int WORLD_CHAT_ROOM_NUMBER_LIMIT { get; private set; }
    /// <summary>
    /// ワールドチャットのルーム毎の人数
    /// </summary>
    public int WORLD_CHAT_ROOM_PLAYER_LIMIT { get; private set; }
    /// <summary>
    /// チャットの送信制限秒数
    /// </summary>
    public int CHAT_REDRAFT_TIME { get; private set; }
    /// <summary>
    /// Unlike the properties, this value is not cached. Each call formats a key from difficulty,
    /// scans the whole array again, and returns 0 when no row matches. For difficulty 2 the key is
    /// BATTLE_AI_DIFFICULTY_2_COUNT, and any difficulty without a row, including negative ones,
    /// yields 0 instead of throwing.
    /// </summary>
    public int BATTLE_AI_DIFFICULTY_COUNT(int difficulty)
    {
        // The integer is inserted with no padding, so difficulty 10 gives
        // BATTLE_AI_DIFFICULTY_10_COUNT, and a row stored as BATTLE_AI_DIFFICULTY_02_COUNT would
        // not match difficulty 2.
        string key = string.Format("BATTLE_AI_DIFFICULTY_{0}_COUNT", difficulty);
        // Uses the optional overload, so a missing difficulty row never aborts the caller, in
        // contrast to the mandatory keys read by the constructor.
        return this.Get(key, 0);
    }
    /// <summary>
    /// Set once by the constructor from the array loaded at that time. Changing the row in the
    /// database afterwards has no effect on this instance.
    /// </summary>
    public int BATTLE_AI_DEFAULT_FOUND_OBJECT_RECORD_NUM { get; private set; }
    public int BATTLE_AI_DEFAULT_FOUND_OBJECT_RECORD_TIME { get; private set; }
    /// <summary>
    /// バトル戦利品の遷移待機時間
    /// </summary>
    public int BATTLE_RESULT_AUTOMATIC_TRANSITION { get; private set; }
    /// <summary>
    /// 同盟復権:上位のランキング点係数
    /// </summary>
    public int ALLIANCE_DOMINANCE_SCORE_HIGHER_RANK_COEFFICIENT { get; private set; }
    /// <summary>
    /// 視界ドラッグ操作で指を動かせる基礎値
    /// </summary>
    public int BATTLE_SWIPE_CTRL_FOCUS_DISTANCE { get; private set; }
    /// <summary>
    /// 視界ドラッグ操作動かせる距離の補正値
    /// </summary>
    public int BATTLE_SWIPE_CTRL_CUSTOM_FOCUS_RATE { get; private set; }
    /// <summary>
    /// 戦闘イベントの勝利でリソースを消費しないチュートリアルID
    /// </summary>
    public int BATTLE_RESOURCE_NOT_CONSUME_EVENT_TUTORIAL_ID { get; private set; }

    /// <summary>
    /// Mandatory lookup, used by the constructor for most keys and also callable from outside. It
    /// scans constantMasters in order and returns the value of the first row whose constant_key
    /// equals key. A missing key throws a plain System.Exception carrying the key name rather than
    /// returning a sentinel, so callers that want a fallback must use the two-argument overload.
    /// </summary>
    public int Get(string key)
    {
        // FirstOrDefault stops at the first match, so the cost grows with the array length and a
        // duplicate key later in the array is never reached. When nothing matches it returns the
        // default value, which the check below treats as absent.
        var constantMaster = constantMasters.FirstOrDefault(t => t.constant_key == key);
        if (constantMaster == null) {
            // The message embeds the requested key, for example "could not find constant master
            // for key: MAX_MESSAGE_NUMBER". When construction fails, this is what identifies the
            // missing row.
            throw new Exception(string.Format("could not find constant master for key: {0}", key));
        }
        // The stored value is returned directly, with no range check or scaling applied.
        return constantMaster.constant_value;
    }

    /// <summary>
    /// Optional lookup. It uses the same first-match scan as Get(key), but returns defaultValue
    /// instead of throwing when no row matches. The default is used only when the key is absent,
    /// never when a row exists with a zero or negative value.
    /// </summary>
    public int Get(string key, int defaultValue)
    {
        // The matching rule here must stay identical to the mandatory overload's, otherwise the
        // same key could be found by one overload and missed by the other.
        var constantMaster = constantMasters.FirstOrDefault(t => t.constant_key == key);
        if (constantMaster == null) {
            // For example, Get("BATTLE_RESULT_AUTOMATIC_TRANSITION", 15) returns 15 for a table
            // without that row.
            return defaultValue;
        }
        return constantMaster.constant_value;
    }
}
