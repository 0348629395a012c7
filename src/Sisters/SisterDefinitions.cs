/*
 * Gives named integer codes to game concepts: objectives, resources, soldiers, siege weapons,
 * skills, shops, store results, tutorial steps and more. Each member has an explicit value, so the
 * number identifies a member, not its place in the list. Related enums reuse matching numbers in
 * some places and not in others, so casting between them is only sound where the values line up.
 * Casting any integer to one of these enums succeeds even when no member carries it, and
 * Enum.IsDefined is the library check for that.
 */
namespace Sisters {

/// <summary>
/// Objective codes sit in numeric blocks: 1–9, 101–104, 201–203, 1001–1009, 12xx, 13xx–16xx, 17xx,
/// then the 5xxx–9xxx runs. Members are listed out of numeric order, so Enum.GetValues returns them
/// sorted by value, not in the order written here.
/// </summary>
public enum ObjectiveGroup{
	/// <summary>
	/// The civilization order 1–9 (britons 1 through koreans 9) is reused as the last digit of
	/// increase_age_* (1000 + n) and increase_civilization_level_* (1700 + n); for example vikings
	/// is 4, 1004 and 1704.
	/// </summary>
	trigger_select_britons = 1,
	trigger_select_celts = 2,
	trigger_select_huns = 3,
	trigger_select_vikings = 4,
	trigger_select_franks = 5,
	trigger_select_saracens = 6,
	trigger_select_chinese = 7,
	trigger_select_japanese = 8,
	trigger_select_koreans = 9,
	/// <summary>
	/// Resource order here is food, wood, stone, gold, which differs from harvest_* below (food,
	/// wood, gold, stone) and from ResourceType (food 1, gold 2, wood 3, stone 4), so these codes
	/// cannot be mapped to one another by a fixed offset.
	/// </summary>
	trigger_harvest_food = 101,
	trigger_harvest_wood = 102,
	trigger_harvest_stone = 103,
	trigger_harvest_gold = 104,
	/// <summary>
	/// Unit order differs between blocks: here cavalry, spearman, archer (201–203);
	/// build_produce_soldier_* uses spearman, cavalry, archer; produce_soldier_* starts at 1600
	/// with archer. Any mapping between blocks has to go member by member.
	/// </summary>
	trigger_get_cavalry = 201,
	trigger_get_spearman = 202,
	trigger_get_archer = 203,
	/// <summary>
	/// Same civilization order as the 1–9 block, offset by 1000; koreans is 1009.
	/// </summary>
	increase_age_britons = 1001,
	increase_age_celts = 1002,
	increase_age_huns = 1003,
	increase_age_vikings = 1004,
	increase_age_franks = 1005,
	increase_age_saracens = 1006,
	increase_age_chinese = 1007,
	increase_age_japanese = 1008,
	increase_age_koreans = 1009,
	/// <summary>
	/// The bare member holds 1200, the base of the technology block.
	/// </summary>
	unlock_technology = 1200,
	/// <summary>
	/// From here through unlock_technology_43 the value is 1200 plus the suffix in the name, e.g.
	/// unlock_technology_25 is 1225; the last two members do not follow that, with suffixes 819 and
	/// 821 carrying 1244 and 1246.
	/// </summary>
	unlock_technology_20 = 1220,
	unlock_technology_22 = 1222,
	unlock_technology_23 = 1223,
	unlock_technology_25 = 1225,
	unlock_technology_26 = 1226,
	unlock_technology_28 = 1228,
	unlock_technology_29 = 1229,
	unlock_technology_31 = 1231,
	unlock_technology_32 = 1232,
	unlock_technology_34 = 1234,
	unlock_technology_35 = 1235,
	unlock_technology_37 = 1237,
	unlock_technology_38 = 1238,
	unlock_technology_40 = 1240,
	unlock_technology_41 = 1241,
	unlock_technology_43 = 1243,
	unlock_technology_819 = 1244,
	unlock_technology_821 = 1246,
	/// <summary>
	/// Soldier buildings use 1301–1303 and the single embassy member 1311, leaving 1304–1310
	/// without members.
	/// </summary>
	build_produce_soldier_spearman = 1301,
	build_produce_soldier_cavalry = 1302,
	build_produce_soldier_archer = 1303,
	build_embassy = 1311,
	/// <summary>
	/// Militia has a member in this upgrade block at 1401 but none in build_produce_soldier_*
	/// (1301–1303).
	/// </summary>
	build_upgrade_produce_soldier_militia = 1401,
	build_upgrade_produce_soldier_spearman = 1402,
	build_upgrade_produce_soldier_cavalry = 1403,
	build_upgrade_produce_soldier_archer = 1404,
	/// <summary>
	/// Resource upgrades follow the food, wood, stone, gold order of the 101–104 triggers, at
	/// 1411–1414.
	/// </summary>
	build_upgrade_produce_resource_food = 1411,
	build_upgrade_produce_resource_wood = 1412,
	build_upgrade_produce_resource_stone = 1413,
	build_upgrade_produce_resource_gold = 1414,
	build_upgrade_pool_resource = 1421,
	build_upgrade_pool_soldier = 1422,
	/// <summary>
	/// Here gold precedes stone (1503, 1504), the reverse of build_upgrade_produce_resource_*,
	/// where stone is 1413 and gold 1414.
	/// </summary>
	harvest_food = 1501,
	harvest_wood = 1502,
	harvest_gold = 1503,
	harvest_stone = 1504,
	produce_soldier_archer = 1600,
	produce_soldier_spearman = 1601,
	produce_soldier_cavalry = 1602,
	/// <summary>
	/// These three share the 16xx block with produce_soldier_*, at 1610, 1611 and 1620, so
	/// 1603–1609 and 1612–1619 carry no member.
	/// </summary>
	civ_lv5 = 1610,
	civ_age2 = 1611,
	build_produce_resource_food = 1620,
	/// <summary>
	/// Civilization levels use 1700 + n with the same n as trigger_select_*; franks is 5 and 1705.
	/// </summary>
	increase_civilization_level_britons = 1701,
	increase_civilization_level_celts = 1702,
	increase_civilization_level_huns = 1703,
	increase_civilization_level_vikings = 1704,
	increase_civilization_level_franks = 1705,
	increase_civilization_level_saracens = 1706,
	increase_civilization_level_chinese = 1707,
	increase_civilization_level_japanese = 1708,
	increase_civilization_level_koreans = 1709,
	/// <summary>
	/// 5001 and 5051 are the only members in the 5xxx range.
	/// </summary>
	trigger_unlock_async_battle = 5001,
	trigger_get_mergeitem = 5051,
	/// <summary>
	/// 6001–6002 and 6101–6106 hold the deck and alliance members; 6105 has no member, so the
	/// alliance run skips a value between assist_alliance_member and alliance_find_treasure.
	/// </summary>
	save_deck = 6001,
	merge_enchant = 6002,
	alliance_join = 6101,
	alliance_send_bbs_message = 6102,
	contribute_to_alliance = 6103,
	assist_alliance_member = 6104,
	alliance_find_treasure = 6106,
	/// <summary>
	/// These two sit at 6200 and 6210, apart from the category-clear block that starts at 6301.
	/// </summary>
	campaign_scenario_clear_easy = 6200,
	save_deck_archer = 6210,
	/// <summary>
	/// Clears 1–15 of each difficulty fill three adjacent runs: easy 6301–6315 (6300 + n), normal
	/// 6321–6335 (6320 + n) and hard 6341–6355 (6340 + n). Because the runs interleave,
	/// Enum.GetValues lists easy_15 (6315) just before normal_1 (6321).
	/// </summary>
	campaign_category_clear_easy_1 = 6301,
	campaign_category_clear_easy_2 = 6302,
	campaign_category_clear_easy_3 = 6303,
	campaign_category_clear_easy_4 = 6304,
	campaign_category_clear_easy_5 = 6305,
	campaign_category_clear_easy_6 = 6306,
	campaign_category_clear_easy_7 = 6307,
	campaign_category_clear_easy_8 = 6308,
	campaign_category_clear_easy_9 = 6309,
	campaign_category_clear_easy_10 = 6310,
	campaign_category_clear_easy_11 = 6311,
	campaign_category_clear_easy_12 = 6312,
	campaign_category_clear_easy_13 = 6313,
	campaign_category_clear_easy_14 = 6314,
	campaign_category_clear_easy_15 = 6315,
	/// <summary>
	/// From n = 16 easy resumes right after hard_15 at 6356, so easy n is 6340 + n for n from 16 to
	/// 99; easy_99 is 6439.
	/// </summary>
	campaign_category_clear_easy_16 = 6356,
	campaign_category_clear_easy_17 = 6357,
	campaign_category_clear_easy_18 = 6358,
	campaign_category_clear_easy_19 = 6359,
	campaign_category_clear_easy_20 = 6360,
	campaign_category_clear_easy_21 = 6361,
	campaign_category_clear_easy_22 = 6362,
	campaign_category_clear_easy_23 = 6363,
	campaign_category_clear_easy_24 = 6364,
	campaign_category_clear_easy_25 = 6365,
	campaign_category_clear_easy_26 = 6366,
	campaign_category_clear_easy_27 = 6367,
	campaign_category_clear_easy_28 = 6368,
	campaign_category_clear_easy_29 = 6369,
	campaign_category_clear_easy_30 = 6370,
	campaign_category_clear_easy_31 = 6371,
	campaign_category_clear_easy_32 = 6372,
	campaign_category_clear_easy_33 = 6373,
	campaign_category_clear_easy_34 = 6374,
	campaign_category_clear_easy_35 = 6375,
	campaign_category_clear_easy_36 = 6376,
	campaign_category_clear_easy_37 = 6377,
	campaign_category_clear_easy_38 = 6378,
	campaign_category_clear_easy_39 = 6379,
	campaign_category_clear_easy_40 = 6380,
	campaign_category_clear_easy_41 = 6381,
	campaign_category_clear_easy_42 = 6382,
	campaign_category_clear_easy_43 = 6383,
	campaign_category_clear_easy_44 = 6384,
	campaign_category_clear_easy_45 = 6385,
	campaign_category_clear_easy_46 = 6386,
	campaign_category_clear_easy_47 = 6387,
	campaign_category_clear_easy_48 = 6388,
	campaign_category_clear_easy_49 = 6389,
	campaign_category_clear_easy_50 = 6390,
	campaign_category_clear_easy_51 = 6391,
	campaign_category_clear_easy_52 = 6392,
	campaign_category_clear_easy_53 = 6393,
	campaign_category_clear_easy_54 = 6394,
	campaign_category_clear_easy_55 = 6395,
	campaign_category_clear_easy_56 = 6396,
	campaign_category_clear_easy_57 = 6397,
	campaign_category_clear_easy_58 = 6398,
	campaign_category_clear_easy_59 = 6399,
	campaign_category_clear_easy_60 = 6400,
	campaign_category_clear_easy_61 = 6401,
	campaign_category_clear_easy_62 = 6402,
	campaign_category_clear_easy_63 = 6403,
	campaign_category_clear_easy_64 = 6404,
	campaign_category_clear_easy_65 = 6405,
	campaign_category_clear_easy_66 = 6406,
	campaign_category_clear_easy_67 = 6407,
	campaign_category_clear_easy_68 = 6408,
	campaign_category_clear_easy_69 = 6409,
	campaign_category_clear_easy_70 = 6410,
	campaign_category_clear_easy_71 = 6411,
	campaign_category_clear_easy_72 = 6412,
	campaign_category_clear_easy_73 = 6413,
	campaign_category_clear_easy_74 = 6414,
	campaign_category_clear_easy_75 = 6415,
	campaign_category_clear_easy_76 = 6416,
	campaign_category_clear_easy_77 = 6417,
	campaign_category_clear_easy_78 = 6418,
	campaign_category_clear_easy_79 = 6419,
	campaign_category_clear_easy_80 = 6420,
	campaign_category_clear_easy_81 = 6421,
	campaign_category_clear_easy_82 = 6422,
	campaign_category_clear_easy_83 = 6423,
	campaign_category_clear_easy_84 = 6424,
	campaign_category_clear_easy_85 = 6425,
	campaign_category_clear_easy_86 = 6426,
	campaign_category_clear_easy_87 = 6427,
	campaign_category_clear_easy_88 = 6428,
	campaign_category_clear_easy_89 = 6429,
	campaign_category_clear_easy_90 = 6430,
	campaign_category_clear_easy_91 = 6431,
	campaign_category_clear_easy_92 = 6432,
	campaign_category_clear_easy_93 = 6433,
	campaign_category_clear_easy_94 = 6434,
	campaign_category_clear_easy_95 = 6435,
	campaign_category_clear_easy_96 = 6436,
	campaign_category_clear_easy_97 = 6437,
	campaign_category_clear_easy_98 = 6438,
	campaign_category_clear_easy_99 = 6439,
	/// <summary>
	/// Normal clears 1–15 use 6320 + n; for example normal_7 is 6327.
	/// </summary>
	campaign_category_clear_normal_1 = 6321,
	campaign_category_clear_normal_2 = 6322,
	campaign_category_clear_normal_3 = 6323,
	campaign_category_clear_normal_4 = 6324,
	campaign_category_clear_normal_5 = 6325,
	campaign_category_clear_normal_6 = 6326,
	campaign_category_clear_normal_7 = 6327,
	campaign_category_clear_normal_8 = 6328,
	campaign_category_clear_normal_9 = 6329,
	campaign_category_clear_normal_10 = 6330,
	campaign_category_clear_normal_11 = 6331,
	campaign_category_clear_normal_12 = 6332,
	campaign_category_clear_normal_13 = 6333,
	campaign_category_clear_normal_14 = 6334,
	campaign_category_clear_normal_15 = 6335,
	/// <summary>
	/// From n = 16 normal continues after easy_99 at 6440, giving 6424 + n; normal_99 is 6523.
	/// </summary>
	campaign_category_clear_normal_16 = 6440,
	campaign_category_clear_normal_17 = 6441,
	campaign_category_clear_normal_18 = 6442,
	campaign_category_clear_normal_19 = 6443,
	campaign_category_clear_normal_20 = 6444,
	campaign_category_clear_normal_21 = 6445,
	campaign_category_clear_normal_22 = 6446,
	campaign_category_clear_normal_23 = 6447,
	campaign_category_clear_normal_24 = 6448,
	campaign_category_clear_normal_25 = 6449,
	campaign_category_clear_normal_26 = 6450,
	campaign_category_clear_normal_27 = 6451,
	campaign_category_clear_normal_28 = 6452,
	campaign_category_clear_normal_29 = 6453,
	campaign_category_clear_normal_30 = 6454,
	campaign_category_clear_normal_31 = 6455,
	campaign_category_clear_normal_32 = 6456,
	campaign_category_clear_normal_33 = 6457,
	campaign_category_clear_normal_34 = 6458,
	campaign_category_clear_normal_35 = 6459,
	campaign_category_clear_normal_36 = 6460,
	campaign_category_clear_normal_37 = 6461,
	campaign_category_clear_normal_38 = 6462,
	campaign_category_clear_normal_39 = 6463,
	campaign_category_clear_normal_40 = 6464,
	campaign_category_clear_normal_41 = 6465,
	campaign_category_clear_normal_42 = 6466,
	campaign_category_clear_normal_43 = 6467,
	campaign_category_clear_normal_44 = 6468,
	campaign_category_clear_normal_45 = 6469,
	campaign_category_clear_normal_46 = 6470,
	campaign_category_clear_normal_47 = 6471,
	campaign_category_clear_normal_48 = 6472,
	campaign_category_clear_normal_49 = 6473,
	campaign_category_clear_normal_50 = 6474,
	campaign_category_clear_normal_51 = 6475,
	campaign_category_clear_normal_52 = 6476,
	campaign_category_clear_normal_53 = 6477,
	campaign_category_clear_normal_54 = 6478,
	campaign_category_clear_normal_55 = 6479,
	campaign_category_clear_normal_56 = 6480,
	campaign_category_clear_normal_57 = 6481,
	campaign_category_clear_normal_58 = 6482,
	campaign_category_clear_normal_59 = 6483,
	campaign_category_clear_normal_60 = 6484,
	campaign_category_clear_normal_61 = 6485,
	campaign_category_clear_normal_62 = 6486,
	campaign_category_clear_normal_63 = 6487,
	campaign_category_clear_normal_64 = 6488,
	campaign_category_clear_normal_65 = 6489,
	campaign_category_clear_normal_66 = 6490,
	campaign_category_clear_normal_67 = 6491,
	campaign_category_clear_normal_68 = 6492,
	campaign_category_clear_normal_69 = 6493,
	campaign_category_clear_normal_70 = 6494,
	campaign_category_clear_normal_71 = 6495,
	campaign_category_clear_normal_72 = 6496,
	campaign_category_clear_normal_73 = 6497,
	campaign_category_clear_normal_74 = 6498,
	campaign_category_clear_normal_75 = 6499,
	campaign_category_clear_normal_76 = 6500,
	campaign_category_clear_normal_77 = 6501,
	campaign_category_clear_normal_78 = 6502,
	campaign_category_clear_normal_79 = 6503,
	campaign_category_clear_normal_80 = 6504,
	campaign_category_clear_normal_81 = 6505,
	campaign_category_clear_normal_82 = 6506,
	campaign_category_clear_normal_83 = 6507,
	campaign_category_clear_normal_84 = 6508,
	campaign_category_clear_normal_85 = 6509,
	campaign_category_clear_normal_86 = 6510,
	campaign_category_clear_normal_87 = 6511,
	campaign_category_clear_normal_88 = 6512,
	campaign_category_clear_normal_89 = 6513,
	campaign_category_clear_normal_90 = 6514,
	campaign_category_clear_normal_91 = 6515,
	campaign_category_clear_normal_92 = 6516,
	campaign_category_clear_normal_93 = 6517,
	campaign_category_clear_normal_94 = 6518,
	campaign_category_clear_normal_95 = 6519,
	campaign_category_clear_normal_96 = 6520,
	campaign_category_clear_normal_97 = 6521,
	campaign_category_clear_normal_98 = 6522,
	campaign_category_clear_normal_99 = 6523,
	/// <summary>
	/// Hard clears 1–15 use 6340 + n, ending at 6355 just before easy_16.
	/// </summary>
	campaign_category_clear_hard_1 = 6341,
	campaign_category_clear_hard_2 = 6342,
	campaign_category_clear_hard_3 = 6343,
	campaign_category_clear_hard_4 = 6344,
	campaign_category_clear_hard_5 = 6345,
	campaign_category_clear_hard_6 = 6346,
	campaign_category_clear_hard_7 = 6347,
	campaign_category_clear_hard_8 = 6348,
	campaign_category_clear_hard_9 = 6349,
	campaign_category_clear_hard_10 = 6350,
	campaign_category_clear_hard_11 = 6351,
	campaign_category_clear_hard_12 = 6352,
	campaign_category_clear_hard_13 = 6353,
	campaign_category_clear_hard_14 = 6354,
	campaign_category_clear_hard_15 = 6355,
	/// <summary>
	/// From n = 16 hard continues after normal_99 at 6524, giving 6508 + n; hard_99 is 6607, the
	/// highest campaign value. No single formula covers all 99 levels of one difficulty, so
	/// building these values from a level number needs separate cases for 1–15 and 16–99.
	/// </summary>
	campaign_category_clear_hard_16 = 6524,
	campaign_category_clear_hard_17 = 6525,
	campaign_category_clear_hard_18 = 6526,
	campaign_category_clear_hard_19 = 6527,
	campaign_category_clear_hard_20 = 6528,
	campaign_category_clear_hard_21 = 6529,
	campaign_category_clear_hard_22 = 6530,
	campaign_category_clear_hard_23 = 6531,
	campaign_category_clear_hard_24 = 6532,
	campaign_category_clear_hard_25 = 6533,
	campaign_category_clear_hard_26 = 6534,
	campaign_category_clear_hard_27 = 6535,
	campaign_category_clear_hard_28 = 6536,
	campaign_category_clear_hard_29 = 6537,
	campaign_category_clear_hard_30 = 6538,
	campaign_category_clear_hard_31 = 6539,
	campaign_category_clear_hard_32 = 6540,
	campaign_category_clear_hard_33 = 6541,
	campaign_category_clear_hard_34 = 6542,
	campaign_category_clear_hard_35 = 6543,
	campaign_category_clear_hard_36 = 6544,
	campaign_category_clear_hard_37 = 6545,
	campaign_category_clear_hard_38 = 6546,
	campaign_category_clear_hard_39 = 6547,
	campaign_category_clear_hard_40 = 6548,
	campaign_category_clear_hard_41 = 6549,
	campaign_category_clear_hard_42 = 6550,
	campaign_category_clear_hard_43 = 6551,
	campaign_category_clear_hard_44 = 6552,
	campaign_category_clear_hard_45 = 6553,
	campaign_category_clear_hard_46 = 6554,
	campaign_category_clear_hard_47 = 6555,
	campaign_category_clear_hard_48 = 6556,
	campaign_category_clear_hard_49 = 6557,
	campaign_category_clear_hard_50 = 6558,
	campaign_category_clear_hard_51 = 6559,
	campaign_category_clear_hard_52 = 6560,
	campaign_category_clear_hard_53 = 6561,
	campaign_category_clear_hard_54 = 6562,
	campaign_category_clear_hard_55 = 6563,
	campaign_category_clear_hard_56 = 6564,
	campaign_category_clear_hard_57 = 6565,
	campaign_category_clear_hard_58 = 6566,
	campaign_category_clear_hard_59 = 6567,
	campaign_category_clear_hard_60 = 6568,
	campaign_category_clear_hard_61 = 6569,
	campaign_category_clear_hard_62 = 6570,
	campaign_category_clear_hard_63 = 6571,
	campaign_category_clear_hard_64 = 6572,
	campaign_category_clear_hard_65 = 6573,
	campaign_category_clear_hard_66 = 6574,
	campaign_category_clear_hard_67 = 6575,
	campaign_category_clear_hard_68 = 6576,
	campaign_category_clear_hard_69 = 6577,
	campaign_category_clear_hard_70 = 6578,
	campaign_category_clear_hard_71 = 6579,
	campaign_category_clear_hard_72 = 6580,
	campaign_category_clear_hard_73 = 6581,
	campaign_category_clear_hard_74 = 6582,
	campaign_category_clear_hard_75 = 6583,
	campaign_category_clear_hard_76 = 6584,
	campaign_category_clear_hard_77 = 6585,
	campaign_category_clear_hard_78 = 6586,
	campaign_category_clear_hard_79 = 6587,
	campaign_category_clear_hard_80 = 6588,
	campaign_category_clear_hard_81 = 6589,
	campaign_category_clear_hard_82 = 6590,
	campaign_category_clear_hard_83 = 6591,
	campaign_category_clear_hard_84 = 6592,
	campaign_category_clear_hard_85 = 6593,
	campaign_category_clear_hard_86 = 6594,
	campaign_category_clear_hard_87 = 6595,
	campaign_category_clear_hard_88 = 6596,
	campaign_category_clear_hard_89 = 6597,
	campaign_category_clear_hard_90 = 6598,
	campaign_category_clear_hard_91 = 6599,
	campaign_category_clear_hard_92 = 6600,
	campaign_category_clear_hard_93 = 6601,
	campaign_category_clear_hard_94 = 6602,
	campaign_category_clear_hard_95 = 6603,
	campaign_category_clear_hard_96 = 6604,
	campaign_category_clear_hard_97 = 6605,
	campaign_category_clear_hard_98 = 6606,
	campaign_category_clear_hard_99 = 6607,
	/// <summary>
	/// Person goals use 7001–7002, battle-result goals 8001–8003 and in-battle goals 8101–8105.
	/// </summary>
	person_level_up = 7001,
	person_tier_class_up = 7002,
	async_battle_win = 8001,
	async_battle_play = 8002,
	arena_battle_play = 8003,
	battle_play = 8101,
	battle_structure_build = 8102,
	battle_enemy_structure_destroy = 8103,
	battle_siege_weapon_create = 8104,
	battle_kill_hero = 8105,
	/// <summary>
	/// 9990–9997 form the last run; troops_train_* inside it is in alphabetical order (archers,
	/// cavalry, militia, spearmen), not the unit order used at 1301 or 1401.
	/// </summary>
	building = 9990,
	social_have_friend = 9991,
	battle_siege_weapon_destroy = 9992,
	battle_async_win = 9993,
	troops_train_archers = 9994,
	troops_train_cavalry = 9995,
	troops_train_militia = 9996,
	troops_train_spearmen = 9997
}

/// <summary>
/// Values run 1–3. default(OperationMaintenanceNewsType) is 0, which names no member; the same
/// holds for every enum here whose smallest member is above 0.
/// </summary>
public enum OperationMaintenanceNewsType{
	day_ago = 1,
	little_ago = 2,
	just_before = 3
}

/// <summary>
/// Each member's value equals the number in its name, 1 to 5.
/// </summary>
public enum PersonTitleGrade{
	grd001 = 1,
	grd002 = 2,
	grd003 = 3,
	grd004 = 4,
	grd005 = 5
}

/// <summary>
/// all is declared first but holds 99, the largest value, while the platforms run 1–3, so a check
/// for the range 1–3 excludes all.
/// </summary>
public enum PlatformType{
	all = 99,
	ios = 1,
	android = 2,
	windows = 3
}

/// <summary>
/// Values 1–4 name the same resources as ResourceType with the same numbers, so casting between the
/// two keeps food, gold, wood and stone; 5, 6 and 8 have no ResourceType counterpart, and no member
/// here has 7.
/// </summary>
public enum PossessionType{
	food = 1,
	gold = 2,
	wood = 3,
	stone = 4,
	social_point = 5,
	money = 6,
	proof_point = 8
}

/// <summary>
/// Three outcomes numbered 1–3 in declaration order.
/// </summary>
public enum PromotionType{
	promotion = 1,
	demotion = 2,
	keep = 3
}

/// <summary>
/// ResourceType is exactly the 1–4 subset of PossessionType.
/// </summary>
public enum ResourceType{
	food = 1,
	gold = 2,
	wood = 3,
	stone = 4
}

/// <summary>
/// Statuses run 1–3 in declaration order.
/// </summary>
public enum RevengeStatus{
	available = 1,
	in_battle = 2,
	win = 3
}

public enum SecretBoxTicketDropFilterType{
	soldier_category = 1,
	civilization = 2
}

/// <summary>
/// Box kinds run 1–4 in declaration order.
/// </summary>
public enum SecretBoxType{
	premium = 1,
	social_point = 2,
	event_ = 3,
	tutorial = 4
}

/// <summary>
/// Cost values do not line up with PossessionType: money is 1 here but 6 there, social_point 2 here
/// but 5 there, so a cost type cannot be cast into a possession type.
/// </summary>
public enum ShopCostType{
	money = 1,
	social_point = 2,
	alliance_point = 3,
	proof_point = 4
}

/// <summary>
/// Values start at 2; neither 0 nor 1 names a shop type.
/// </summary>
public enum ShopType{
	item = 2,
	sale = 3,
	point = 4,
	proof_point = 5
}

/// <summary>
/// none is 0 and therefore also the default value of a SkillEffectType field.
/// </summary>
public enum SkillEffectType{
	none = 0,
	/// <summary>
	/// Each skill code is 3000 plus the three-digit suffix in its name; sk017 is 3017 and sk038 the
	/// highest at 3038.
	/// </summary>
	sk000 = 3000,
	sk001 = 3001,
	sk002 = 3002,
	sk003 = 3003,
	sk004 = 3004,
	sk005 = 3005,
	sk006 = 3006,
	sk007 = 3007,
	sk008 = 3008,
	sk009 = 3009,
	sk010 = 3010,
	sk011 = 3011,
	sk012 = 3012,
	sk013 = 3013,
	sk014 = 3014,
	sk015 = 3015,
	sk016 = 3016,
	sk017 = 3017,
	sk018 = 3018,
	sk019 = 3019,
	sk020 = 3020,
	sk021 = 3021,
	sk022 = 3022,
	sk023 = 3023,
	sk024 = 3024,
	sk025 = 3025,
	sk026 = 3026,
	sk027 = 3027,
	sk028 = 3028,
	sk029 = 3029,
	sk030 = 3030,
	sk031 = 3031,
	sk032 = 3032,
	sk033 = 3033,
	sk034 = 3034,
	sk035 = 3035,
	sk036 = 3036,
	sk037 = 3037,
	sk038 = 3038
}

/// <summary>
/// Targets advance in steps of 100 from 100 to 2800, except where several share one hundred:
/// neglect_*_field fills 1200–1208 and scout_* uses 1900 and 1901.
/// </summary>
public enum SkillStateChangeTarget{
	attack_power = 100,
	attack_speed = 200,
	defence = 300,
	move_speed = 400,
	repair_hp = 500,
	invincible = 600,
	escape = 700,
	stun = 800,
	stop_moving = 900,
	slow = 1000,
	poison = 1100,
	neglect_grassland_field = 1200,
	neglect_ford_field = 1201,
	neglect_river_field = 1202,
	neglect_sea_field = 1203,
	neglect_wasteland_field = 1204,
	neglect_desert_field = 1205,
	neglect_hill_field = 1206,
	neglect_mount_field = 1207,
	neglect_forest_field = 1208,
	confuse = 1300,
	final_strike = 1400,
	immunity = 1500,
	br = 1600,
	sortie_br = 1700,
	eyesight_extent = 1800,
	scout_battalion = 1900,
	scout_resource_land = 1901,
	repair_garrison = 2000,
	range_provoke = 2100,
	respawn_power_up = 2200,
	kill_br = 2300,
	br_status_up = 2400,
	regenerating = 2500,
	surrender_soldier = 2600,
	down_monitoring = 2700,
	advantage_offensive = 2800
}

/// <summary>
/// The value encodes two parts: the hundreds digit is 1 player, 2 enemy, 3 all player, 4 all enemy,
/// and the last digit is 1 battalion, 2 building, 3 weapon. For example all_enemy_building is 400 +
/// 2 = 402, and value % 100 gives the object kind for every member.
/// </summary>
public enum SkillTargetType{
	player_battalion = 101,
	player_building = 102,
	player_weapon = 103,
	enemy_battalion = 201,
	enemy_building = 202,
	enemy_weapon = 203,
	all_player_battalion = 301,
	all_player_building = 302,
	all_player_weapon = 303,
	all_enemy_battalion = 401,
	all_enemy_building = 402,
	all_enemy_weapon = 403
}

/// <summary>
/// SnsPostEventType and SnsShareType declare the same five names with the same values 1–5, so a
/// value cast from one to the other keeps its member name.
/// </summary>
public enum SnsPostEventType{
	first_login = 1,
	campaign = 2,
	battle_division_up = 3,
	age_max = 4,
	secret_box_high_rarity = 5
}

public enum SnsShareType{
	first_login = 1,
	campaign = 2,
	battle_division_up = 3,
	age_max = 4,
	secret_box_high_rarity = 5
}

/// <summary>
/// no_sns is 0 and so is the default of an SnsType field.
/// </summary>
public enum SnsType{
	no_sns = 0,
	facebook = 1
}

/// <summary>
/// Values 1–12 match WeaponSiegeAbilityType name for name; 30–33 exist only here, while that enum
/// has 20 and 21 instead.
/// </summary>
public enum SoldierAbilityType{
	hp = 1,
	attack_power = 2,
	defense_power = 3,
	range_defense_power = 4,
	attack_speed = 5,
	min_attack_range = 6,
	max_attack_range = 7,
	field_view = 8,
	scouting_range = 9,
	move_speed = 10,
	resource_gather_power = 11,
	all_defense_power = 12,
	sortie_time = 30,
	recovery = 31,
	attack_anti_soldier_damage_rate = 32,
	attack_anti_weapon_siege_damage_rate = 33
}

/// <summary>
/// Category values reuse SoldierType's numbers for militia 10, spear_man 20, cavalry 40 and archer
/// 50, so those four cast across unchanged; scout (30) and the types from 100 up land on unnamed
/// category values. all is 1000, above every type value.
/// </summary>
public enum SoldierCategory{
	none = 0,
	all = 1000,
	militia = 10,
	spear_man = 20,
	cavalry = 40,
	archer = 50
}

/// <summary>
/// Base units use 10–50 in steps of 10; the types from longbow_man on continue from 100 to 180,
/// also in steps of 10.
/// </summary>
public enum SoldierType{
	none = 0,
	militia = 10,
	spear_man = 20,
	scout = 30,
	cavalry = 40,
	archer = 50,
	longbow_man = 100,
	woad_raider = 110,
	crossbow_man = 120,
	throwing_axeman = 130,
	tarkan = 140,
	samurai = 150,
	mameluke = 160,
	berserk = 170,
	hwarang = 180
}

/// <summary>
/// Nine link kinds, numbered 1–9 in declaration order.
/// </summary>
public enum SpecialNewsLinkType{
	gacha = 1,
	battle = 2,
	merge = 3,
	shop_gem = 4,
	shop_resource = 5,
	shop_points = 6,
	shop_sale = 7,
	city = 8,
	url = 9
}

/// <summary>
/// processed_successfully is 0, which is also default(StoreResultCode), so a field of this type
/// that was never assigned reads as that member. The other codes fall in groups 1, 10–19 and 30.
/// </summary>
public enum StoreResultCode{
	processed_successfully = 0,
	already_processed = 1,
	invalid_param = 10,
	invalid_receipt = 11,
	failed_to_connect_to_app_store = 12,
	invalid_product_id = 13,
	receipt_out_of_date = 14,
	unexpected_validation_error = 19,
	content_deliver_failed = 30
}

public enum SyncBattleCommentSituation{
	battle_preparation = 1,
	battle_win = 2,
	battle_lose = 3
}

public enum SyncDailyRewardType{
	battle_play = 1,
	arena_battle_play = 2
}

/// <summary>
/// Categories run contiguously from 1 to 12.
/// </summary>
public enum TechnologyCategory{
	soldier_unlock = 1,
	battle_building_unlock = 2,
	weapon_unlock = 3,
	interior_production = 4,
	interior_soldier_cost = 5,
	interior_soldier_time = 6,
	soldier_strengthen = 7,
	battle_building_strengthen = 8,
	weapon_strengthen = 9,
	building_level_unlock = 10,
	soldier_strengthen_all = 11,
	soldier_type_strengthen = 12
}

/// <summary>
/// EMPTY is 0 and so is the default tile; values 1–15 are the shapes without ROOT in their names.
/// </summary>
public enum TechnologyTileMesh{
	EMPTY = 0,
	STRAIGHT_HORIZONTAL = 1,
	STRAIGHT_VERTICAL = 2,
	STRAIGHT_VERTICAL_DOT = 3,
	STRAIGHT_VERTICAL_DOT_DOWN = 4,
	STRAIGHT_VERTICAL_DOT_UP = 5,
	CROSS = 6,
	T_HORIZONTAL_DOWN = 7,
	T_HORIZONTAL_UP = 8,
	T_VERTICAL_LEFT = 9,
	T_VERTICAL_RIGHT = 10,
	L_TOP_LEFT = 11,
	L_TOP_RIGHT = 12,
	L_BOTTOM_LEFT = 13,
	L_BOTTOM_RIGHT = 14,
	DOT = 15,
	/// <summary>
	/// The ROOT shapes occupy 16–20, after DOT.
	/// </summary>
	I_ROOT_VERTICAL = 16,
	I_ROOT_HORIZONTAL = 17,
	T_ROOT_HORIZONTAL_DOWN = 18,
	L_ROOT_BOTTOM_RIGHT = 19,
	L_ROOT_BOTTOM_LEFT = 20
}

/// <summary>
/// Seven categories, 1–7; no member has 0.
/// </summary>
public enum TechnologyTileMeshCategory{
	Units = 1,
	Blacksmith = 2,
	Fortification = 3,
	Siege = 4,
	Research = 5,
	Empire = 6,
	magic = 7
}

/// <summary>
/// Rival tiers run 1–3 in declaration order.
/// </summary>
public enum TierRivalType{
	higher = 1,
	equal = 2,
	lower = 3
}

/// <summary>
/// Tiers are numbered 1–3 in declaration order, gold lowest numerically.
/// </summary>
public enum TierType{
	gold = 1,
	silver = 2,
	bronze = 3
}

/// <summary>
/// Members 1–6 form one run and tips (51) and custom_tips (52) a second; 7–50 carry no member.
/// </summary>
public enum TopMessageCategory{
	max_resource = 1,
	exist_resource_bonus = 2,
	max_warehouse = 3,
	end_creating_soldier = 4,
	end_treasure = 5,
	not_enough_soldier = 6,
	tips = 51,
	custom_tips = 52
}

/// <summary>
/// none is 999 rather than 0, so default(TopMessageCustomTips) is the unnamed value 0, not none.
/// </summary>
public enum TopMessageCustomTips{
	build_amount = 1,
	battle_amount = 2,
	create_soldier_amount = 3,
	clear_objective_amount = 4,
	friend_amount = 5,
	join_alliance = 6,
	none = 999
}

/// <summary>
/// Values form three runs: 1–28 for members without a prefix, 101–135 for the battle_ members and
/// 201–202 for the technology_ members; none is 0 and therefore the default.
/// </summary>
public enum TutorialCommand{
	none = 0,
	go_building_list = 1,
	select_building = 2,
	wait_build = 3,
	wait_build_progress = 4,
	select_last_build_object = 5,
	buy_building_time = 6,
	select_menu = 7,
	go_technology = 8,
	select_technology_cell = 9,
	wait_unlock_technology = 10,
	close_screen = 11,
	select_build_object = 12,
	select_update = 13,
	select_detail_update = 14,
	buy_update_time = 15,
	select_training = 16,
	select_soldier = 17,
	start_training = 18,
	buy_training_time = 19,
	go_objective = 20,
	go_secretbox = 21,
	buy_premium_gacha = 22,
	go_deck = 23,
	select_deck_member = 24,
	select_hero = 25,
	close_screen_for_secretbox = 26,
	select_build_object_absolute = 27,
	go_guide_objective = 28,
	/// <summary>
	/// The battle_ members run contiguously from 101 to 135.
	/// </summary>
	battle_tap_building = 101,
	battle_show_win_condition = 102,
	battle_wait_br = 103,
	battle_spawn_hero = 104,
	battle_wait_spawn_hero = 105,
	battle_tap_hero = 106,
	battle_swipe_hero = 107,
	battle_wait_move_hero = 108,
	battle_change_ai_hero = 109,
	battle_swipe_select_hero = 110,
	battle_wait_move_target_hero = 111,
	battle_wait_war_hero = 112,
	battle_use_hero_skill = 113,
	battle_wait_skill = 114,
	battle_restart = 115,
	battle_wait_tutorial_end = 116,
	battle_set_war_heroes = 117,
	battle_tutorial_end = 118,
	battle_wait_watch_br = 119,
	battle_wait_watch_log = 120,
	battle_wait_watch_resourceland = 121,
	battle_tap_build_button = 122,
	battle_build_building = 123,
	battle_wait_build_building = 124,
	battle_wait_harvester_back = 125,
	battle_spawn_weapon = 126,
	battle_wait_spawn_weapon = 127,
	battle_set_war_weapon = 128,
	battle_wait_war_weapon = 129,
	battle_camera_move_building_area = 130,
	battle_enemy_ai_on_off = 131,
	battle_set_war_tower = 132,
	battle_wait_war_tower = 133,
	battle_swipe_eyesight_hero = 134,
	battle_wait_ai = 135,
	/// <summary>
	/// The technology_ members start a new hundred at 201.
	/// </summary>
	technology_camera_move = 201,
	technology_recommend = 202
}

/// <summary>
/// none is 0; top and bottom are 1 and 2.
/// </summary>
public enum TutorialMessagePosition{
	none = 0,
	top = 1,
	bottom = 2
}

/// <summary>
/// no_progress is 1, so an unset TutorialProgress is 0, which names no member.
/// </summary>
public enum TutorialProgress{
	no_progress = 1,
	battle_tutorial_clear = 2,
	city_tutorial_clear = 3
}

public enum VirtualMoneyCategory{
	money = 1,
	item = 2
}

/// <summary>
/// Each value is 2000 plus the suffix in the name, so we004 is 2004.
/// </summary>
public enum WeaponEffectType{
	we001 = 2001,
	we002 = 2002,
	we003 = 2003,
	we004 = 2004,
	we005 = 2005,
	we006 = 2006
}

/// <summary>
/// Shares members 1–12 with SoldierAbilityType; cost (20) and period_produce_sec (21) exist only
/// here.
/// </summary>
public enum WeaponSiegeAbilityType{
	hp = 1,
	attack_power = 2,
	defense_power = 3,
	range_defense_power = 4,
	attack_speed = 5,
	min_attack_range = 6,
	max_attack_range = 7,
	field_view = 8,
	scouting_range = 9,
	move_speed = 10,
	resource_gather_power = 11,
	all_defense_power = 12,
	cost = 20,
	period_produce_sec = 21
}

/// <summary>
/// Categories run 3010–3050 and WeaponSiegeType runs 2010–2070, both in steps of 10; because the
/// types add scorpion_ex and ram_ex, ram is 3040 as a category but 2050 as a type, so no fixed
/// offset maps one to the other.
/// </summary>
public enum WeaponSiegeCategory{
	cannon = 3010,
	mangonel = 3020,
	scorpion = 3030,
	ram = 3040,
	war_wagon = 3050
}

/// <summary>
/// all is 1; the two attack groups are 10 and 11.
/// </summary>
public enum WeaponSiegeGroup{
	all = 1,
	attack_close_range = 10,
	attack_long_range = 11
}

public enum WeaponSiegeType{
	cannon = 2010,
	mangonel = 2020,
	scorpion = 2030,
	scorpion_ex = 2040,
	ram = 2050,
	ram_ex = 2060,
	war_wagon = 2070
}

public enum WorldMapGraphicType{
	ground = 1,
	terrain = 2
}

public enum WorldMapPositionType{
	rival = 1,
	treasure = 2
}

}
