using Sisters;

namespace Sisters
{
	/// <summary>
	/// These enums are stored and exchanged by number, so do not renumber existing members.
	/// </summary>
	public enum AchievementType
	{
		build_empire = 1
	}
}

namespace Sisters
{
	public enum AllianceActivity
	{
		/// <summary>
		/// Members without a value number on from the previous one: assist_request is 2, invite is
		/// 18.
		/// </summary>
		message = 1,
		assist_request,
		assist_reply,
		join,
		level_up,
		contribute,
		leader_transfer,
		alliance_name_change,
		alliance_emblem_change,
		alliance_point_exchange_emblem,
		alliance_point_exchange_item,
		revenge_occurrence,
		revenge_success,
		alliance_country_change,
		revenge_occurrence_detail,
		establish,
		leader_auto_transfer,
		invite
	}
}

namespace Sisters
{
	public enum AllianceEmblemObtainType
	{
		level = 1,
		point,
		reward
	}
}

namespace Sisters
{
	public enum AlliancePlayMotivation
	{
		high_ranking = 1,
		rewards,
		friendship,
		casual_play
	}
}

namespace Sisters
{
	public enum AlliancePlayStyle
	{
		active = 1,
		semi_active,
		casual
	}
}

namespace Sisters
{
	/// <summary>
	/// Starts at 0, unlike most enums here.
	/// </summary>
	public enum ArenaBattleType
	{
		normal,
		rank_up,
		rank_down
	}
}

namespace Sisters
{
	public enum ArenaClassType
	{
		beginner = 1,
		amateur,
		pro,
		masters
	}
}

namespace Sisters
{
	public enum AssetBundlePlatformType
	{
		iOS = 1,
		Android,
		WP8,
		OSX
	}
}

namespace Sisters
{
	public enum AtlasType
	{
		item = 1,
		emblem
	}
}

namespace Sisters
{
	/// <summary>
	/// The values have gaps (7, 12, 40, 50...), so do not assume they are consecutive.
	/// </summary>
	public enum BattleBuildingAbilityType
	{
		hp = 1,
		attack_power,
		defense_power,
		range_defense_power,
		attack_speed,
		max_attack_range = 7,
		field_view,
		all_defense_power = 12,
		build_time = 40,
		battle_build_cost,
		worker_move_speed = 50,
		start_br = 60,
		get_br_amount = 70,
		reduce_soldier_cost_only_once = 80
	}
}

namespace Sisters
{
	/// <summary>
	/// These values match the building members of BattleObjectType, so a building type can be cast
	/// to it.
	/// </summary>
	public enum BattleBuildingType
	{
		garrison = 1010,
		watchtower = 1020,
		frontline = 1030,
		siege_workshop = 1040,
		resource_building = 1050,
		all = 1090
	}
}

namespace Sisters
{
	public enum BattleEffectType
	{
		/// <summary>
		/// Numbered from 1001: ba011 is 1011.
		/// </summary>
		ba001 = 1001,
		ba002,
		ba003,
		ba004,
		ba005,
		ba006,
		ba007,
		ba008,
		ba009,
		ba010,
		ba011
	}
}

namespace Sisters
{
	public enum BattleFinishReason
	{
		/// <summary>
		/// Win reasons are 1 to 4 and lose reasons are 5 to 8 in the same order, so lose = win + 4;
		/// WIN_TIME 3 pairs with LOSE_TIME 7.
		/// </summary>
		NOT_FINISHED = 0,
		WIN_BUILD = 1,
		WIN_SOLDIER,
		WIN_TIME,
		WIN_GIVE_UP,
		LOSE_BUILD = 5,
		LOSE_SOLDIER,
		LOSE_TIME,
		LOSE_GIVE_UP,
		EXPIRED,
		RETIRED,
		/// <summary>
		/// 51 and up are cancellations; 101 and up involve a disconnect; DRAW is 151.
		/// </summary>
		DISABLED = 51,
		RESTART_CANCEL,
		WIN_CONNECTION_ERROR = 101,
		LOSE_CONNECTION_ERROR,
		DISABLED_BY_DISCONNECT,
		BATCH_CANCEL,
		DRAW = 151
	}
}

namespace Sisters
{
	public enum BattleLogSituation
	{
		warning = 1,
		message,
		attention
	}
}

namespace Sisters
{
	/// <summary>
	/// The group of a BattleObjectType (see BattleObjectTypeExtention.GetGroupType); building is the
	/// name the battle calculator gives the battle_building group.
	/// </summary>
	public enum BattleObjectGroupType
	{
		soldier = 1,
		weapon,
		battle_building,
		building = battle_building
	}
}

namespace Sisters
{
	/// <summary>
	/// Soldiers are below 1000, buildings are 1010 to 1050 in steps of 10, and weapons are 2010 and
	/// up.
	/// </summary>
	public enum BattleObjectType
	{
		undefined = 0,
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
		hwarang = 180,
		garrison = 1010,
		watchtower = 1020,
		frontline = 1030,
		siege_workshop = 1040,
		resource_building = 1050,
		ram = 2010,
		mangonel = 2020,
		scorpion = 2030,
		cannon = 2040,
		war_wagon = 2050
	}
}

namespace Sisters
{
	/// <summary>
	/// The tens digit groups types: 1x solo, 2x async, 3x sync.
	/// </summary>
	public enum BattleType
	{
		none = 0,
		campaign = 11,
		chronicle = 12,
		/// <summary>
		/// Spelled with @ because async is a keyword.
		/// </summary>
		@async = 21,
		rob = 22,
		revenge = 23,
		dominance = 24,
		sync = 31,
		sync_arena = 32,
		sync_friend = 33
	}
}

namespace Sisters
{
	/// <summary>
	/// Starts at 0; the production groups start at 10 and 20, so members count up from there.
	/// </summary>
	public enum BuildingCategory
	{
		town_center,
		pool_soldier,
		pool_resource,
		embassy,
		marketplace,
		produce_resource_food = 10,
		produce_resource_wood,
		produce_resource_stone,
		produce_resource_gold,
		produce_soldier_militia = 20,
		produce_soldier_spearman,
		produce_soldier_cavalry,
		produce_soldier_archer,
		decoration = 40,
		wonder = 50,
		expand_object = 60
	}
}

namespace Sisters
{
	/// <summary>
	/// The two digits give the footprint: 22 is 2 by 2 cells.
	/// </summary>
	public enum BuildingSize
	{
		one_x_one = 11,
		two_x_two = 22,
		four_x_four = 44
	}
}

namespace Sisters
{
	public enum BuildingStatus
	{
		UNDER_CONSTRUCTION = 0,
		AVAILABLE = 1,
		RAISING_LEVEL = 2,
		REMOVING = 3,
		REMOVED = 4
	}
}

namespace Sisters
{
	public enum CampaignActionType
	{
		create = 1,
		destroy,
		all_destroy,
		timeout,
		move,
		/// <summary>
		/// Spelled with @ because get is a keyword; it is 6, and open is 7.
		/// </summary>
		@get,
		open = 7
	}
}

namespace Sisters
{
	public enum CampaignDifficulty
	{
		easy = 1,
		normal,
		hard
	}
}

namespace Sisters
{
	/// <summary>
	/// none is 0 but is listed mid-enum; player targets start at 1, enemy targets at 101, other
	/// targets at 201.
	/// </summary>
	public enum CampaignTargetType
	{
		player_garrison = 1,
		player_squad,
		player_all_building,
		player_battle_building,
		player_front_line,
		player_watch_tower,
		player_siege_workshop,
		player_resource,
		player_resource_building,
		enemy_garrison = 101,
		enemy_squad,
		enemy_all_building,
		enemy_battle_building,
		enemy_front_line,
		enemy_watch_tower,
		enemy_siege_workshop,
		enemy_resource_building,
		none = 0,
		player_fog = 201,
		player_weapon,
		player_cannon,
		player_mangonel,
		player_scorpion,
		player_ram
	}
}

namespace Sisters
{
	public enum ChatType
	{
		world = 1,
		alliance
	}
}

namespace Sisters
{
	public enum ChronicleDifficulty
	{
		easy = 1,
		normal,
		hard
	}
}

namespace Sisters
{
	public enum CivilizationEffectTarget
	{
		hero_skill = 1001,
		battle_soldier,
		battle_building,
		battle_weapon
	}
}

namespace Sisters
{
	public enum CivilizationType
	{
		BRITONS = 1,
		CELTS,
		CHINESE,
		FRANKS,
		HUNS,
		JAPANESE,
		SARACENS,
		VIKINGS,
		KOREANS
	}
}

namespace Sisters
{
	/// <summary>
	/// Members without a value follow the previous one: city_build_item is 21. Debug commands start
	/// at 10000.
	/// </summary>
	public enum CommandCode
	{
		building_shorten_time_build = 10,
		building_shorten_time_raise_level,
		building_shorten_time_remove,
		city_build = 20,
		city_build_item,
		city_build_money,
		buy_resource = 30,
		produce_soldier_shorten_time = 50,
		civilization_shorten_time = 60,
		change_civilization = 70,
		change_civilization_charged,
		building_harvest = 80,
		building_raise_level = 90,
		building_raise_level_money = 91,
		building_cancel_raise_level = 100,
		building_cancel_build = 110,
		destroy_expand_object = 115,
		produce_soldier_start_training = 120,
		produce_soldier_stop_training = 130,
		civilization_increase_age = 140,
		building_cancel_remove = 160,
		unlock_technology = 170,
		reset_technology = 171,
		building_move = 180,
		building_remove = 190,
		reduce_soldiers = 210,
		charge_soldiers = 220,
		change_building_exterior = 230,
		person_data = 240,
		update_tutorial_progress = 250,
		building_receive_civilization_exp = 260,
		produce_soldier_training_counter = 270,
		trade_resource = 280,
		user_review_notice = 290,
		debug_add_money = 10000,
		debug_add_social_point = 10010,
		debug_add_civilization_point = 10020,
		debug_set_civilization_level = 10030,
		debug_set_civilization_exp = 10040,
		debug_add_resource_bonus = 10050,
		debug_add_proof_point = 10060
	}
}

namespace Sisters
{
	public enum DataLinkServiceType
	{
		game_center = 1,
		google_play
	}
}

namespace Sisters
{
	public enum DebuffEffectType
	{
		/// <summary>
		/// db009 is 4009 and db010 is 4010; after the gap db020 is 4020.
		/// </summary>
		db007 = 4007,
		db008,
		db009,
		db010,
		db019 = 4019,
		db020
	}
}

namespace Sisters
{
	public enum DirectHelpType
	{
		dominance = 1,
		alliance_dominance,
		arena,
		technology_reset
	}
}

namespace Sisters
{
	public enum DominanceDailyRewardType
	{
		battle_play = 1,
		battle_win_count
	}
}

namespace Sisters
{
	public enum DominanceEvaluationAxis
	{
		clear_time = 1,
		open_view,
		attack_weak_point = 100,
		damage_player_garrison = 200,
		rate_attack_weak_point = 300,
		rate_battle_resource = 400,
		re_sortie_count = 500,
		total_damage_player = 600,
		total_damage_enemy,
		compatible_soldier = 700,
		civilization = 800,
		civilization_hero = 900,
		hero = 1000
	}
}

namespace Sisters
{
	public enum DominanceRankingAwardType
	{
		total = 1,
		high_score,
		time = 100
	}
}

namespace Sisters
{
	public enum DominanceType
	{
		pvp = 1,
		alliance
	}
}

namespace Sisters
{
	public enum EasyTutorialCategory
	{
		secret_box = 1,
		enchant,
		technology,
		objective,
		deck,
		world_map,
		battle,
		ranking,
		arena
	}
}

namespace Sisters
{
	public enum EffectValueType
	{
		rate = 1,
		direct
	}
}

namespace Sisters
{
	/// <summary>
	/// The members are not in numeric order; values without a number follow the member above them,
	/// e.g. MAINTENANCE is 1002.
	/// </summary>
	public enum ErrorCode
	{
		OK = 0,
		FORCE_UPDATE = 1001,
		MAINTENANCE,
		USER_BANNED = 1016,
		INVALID_MASTERDATA = 9002,
		INVALID_AUTH_COUNT = 1006,
		INVALID_TOKEN = 1005,
		NO_CONTENT = 1204,
		BAD_REQUEST = 1008,
		INVALID_ARGS = 1004,
		PERSON_ID_NOT_FOUND = 1009,
		OUT_OF_PERIOD = 1010,
		IN_PURCHASE_LIMIT = 1020,
		/// <summary>
		/// PURCHASE_FAILURE is 1021 and PROOF_POINT_NOT_ENOUGH is 1022.
		/// </summary>
		PURCHASE_FAILURE,
		PROOF_POINT_NOT_ENOUGH,
		CONFLICT_CHANGES = 1104,
		RESTRICTED_BATTLE = 2001,
		SOLDIER_NOT_ENOUGH = 4103,
		ASYNC_MATCH_LOG_NOT_FOUND = 5002,
		ASYNC_STARTED = 5003,
		BATTLE_EVENT_FINISHED = 5010,
		MERGE_EVENT_FINISHED = 5501,
		BATTLE_ROB_EXPIRED = 5601,
		SECRET_BOX_NO_LONGER_AVAILABLE = 6001,
		NOT_IN_ALLIANCE = 6101,
		/// <summary>
		/// 6102 to 6105 follow NOT_IN_ALLIANCE; 6106 is unused.
		/// </summary>
		NOT_MASTER_OF_ALLIANCE,
		DUPLICATED_EMBLEMS,
		EMBLEM_NOT_EXCHANGEABLE,
		ALLIANCE_POINT_NOT_ENOUGH,
		ALLIANCE_TRANSFER_COOLING_DOWN = 6107,
		/// <summary>
		/// Counts up from 6107: ALLIANCE_HAVE_JOINED is 6124.
		/// </summary>
		ALLIANCE_NAME_COOLING_DOWN,
		ALLIANCE_MEMBER_BANNED,
		ALLIANCE_MAX_MEMBER,
		ALLIANCE_NOT_FOUND,
		ALLIANCE_MASTER_TRANSFER,
		ALLIANCE_MAX_APPLICATION,
		ALLIANCE_MASTER_LEAVE,
		ALLIANCE_MEMBER_EXPEL,
		NOT_MASTER_TRANSFER_CANDIDATE,
		ALLIANCE_ASSIST_REQUEST_COOLING_DOWN,
		ALLIANCE_ASSIST_REQUEST_EXPIRED,
		ALLIANCE_MEMBER_ASSISTED,
		NOT_ALLIANCE_MEMBER,
		ALLIANCE_SCOUT_COOLING_DOWN,
		ALLIANCE_APPLICATION_NOT_FOUND,
		ALLIANCE_BBS_NOT_FOUND,
		ALLIANCE_HAVE_JOINED,
		/// <summary>
		/// 6130 to 6134.
		/// </summary>
		ALLIANCE_REVENGE_NOT_AVAILABLE = 6130,
		ALLIANCE_REVENGE_TIME_OUT,
		ALLIANCE_FUNCTION_LOCK,
		FRIEND_BATTLE_INVITE_FAILED,
		FRIEND_BATTLE_INVALID_INVITE_MESSAGE,
		TARGET_FRIEND_REQUEST_LIST_FULL = 8003,
		ALREADY_FRIENDS,
		/// <summary>
		/// Chat codes run from 10001 to 10005.
		/// </summary>
		CHAT_MAINTENANCE = 10001,
		CHAT_ERROR,
		CHAT_OVER_CHANNEL_CAPACITY,
		CHAT_CHANNEL_NOT_FOUND,
		CHAT_USER_NOT_FOUND
	}
}

namespace Sisters
{
	/// <summary>
	/// Resource values 1 to 8 are consecutive; the other element types start at multiples of 10.
	/// </summary>
	public enum GameElementType
	{
		food = 1,
		gold,
		wood,
		stone,
		social_point,
		money,
		civilization_point,
		proof_point,
		item = 10,
		building = 20,
		hero = 30,
		shop_pack = 40,
		alliance_emblem = 50,
		alliance_point,
		person_title = 60,
		technology = 70
	}
}

namespace Sisters
{
	public enum GuideCommand
	{
		none = 0,
		select_building = 1,
		select_level_up = 2,
		select_training = 3,
		select_evo_age = 4,
		select_building_cell = 5,
		select_campaign_battle = 6,
		screen_transition = 7,
		select_deck_member = 8,
		select_soldier = 9,
		select_enchant = 10
	}
}

namespace Sisters
{
	public enum HeroBonusParameterType
	{
		none = 0,
		hp = 1,
		attack_power = 2,
		defense_power = 3,
		range_defense_power = 4,
		attack_speed = 5,
		move_speed = 10
	}
}

namespace Sisters
{
	public enum HeroSkillAbilityType
	{
		charge_time = 1
	}
}

namespace Sisters
{
	public enum HeroSkillCategory
	{
		buff = 1,
		debuff,
		heal
	}
}

namespace Sisters
{
	public enum HeroSkillType
	{
		active = 1,
		passive
	}
}

namespace Sisters
{
	public enum HorseModelType
	{
		/// <summary>
		/// none is 1, not 0, so a default value of 0 matches no member; the same applies to
		/// HorseTextureType.
		/// </summary>
		none = 1,
		hero,
		cavalry,
		normal,
		camelus,
		mob,
		special
	}
}

namespace Sisters
{
	public enum HorseTextureType
	{
		none = 1,
		hero,
		cavalry_brown,
		cavalry_white,
		normal_beige,
		normal_brown,
		normal_mask,
		normal_tarkan_lv1,
		normal_tarkan_lv2,
		normal_tarkan_lv3,
		camelus_lv1,
		camelus_lv2,
		camelus_lv3,
		mob,
		cavalry_lv3,
		cavalry_lv4,
		normal_heavy_cavalry,
		normal_silver,
		crusade
	}
}

namespace Sisters
{
	public enum InformationCategory
	{
		operation_news = 1,
		alliance
	}
}

namespace Sisters
{
	public enum InformationType
	{
		operation_news = 1,
		operation_news_for_specify_person = 2,
		alliance_establish = 19,
		alliance_request,
		alliance_quit,
		alliance_leader_change,
		alliance_rename,
		alliance_level_up,
		alliance_point_exchange_items,
		alliance_point_exchange_emblem,
		alliance_disperse,
		alliance_joined,
		alliance_assist,
		alliance_member_expel,
		alliance_scout_comment_change,
		alliance_country_change,
		alliance_leader_auto_change,
		alliance_invite
	}
}

namespace Sisters
{
	public enum ItemEffectType
	{
		secret_box_ticket = 1,
		hero_merge_rate_up,
		continue_ticket,
		technology_reset,
		dominance_score_up,
		dominance_clear_time_shorten,
		battle_civilization_rate_up,
		battle_player_exp_rate_up,
		battle_resource_rate_up,
		battle_start_br_up,
		battle_hero_ability_up,
		battle_weapon_ability_up,
		battle_building_ability_up
	}
}

namespace Sisters
{
	/// <summary>
	/// Why an item could not be used (IUseItemResult.FailedReason); the code names no value yet.
	/// </summary>
	public enum ItemUseFailedReason
	{
	}
}

namespace Sisters
{
	public enum LanguageCode
	{
		Undefined = 0,
		/// <summary>
		/// zht is 3 and ko is 4.
		/// </summary>
		en = 1,
		ja,
		zht,
		ko
	}
}

namespace Sisters
{
	public enum LimitBreakResultType
	{
		none = 1,
		add_hero,
		limit_break,
		social_point,
		gain_rewards
	}
}

namespace Sisters
{
	public enum LimitedObjectiveGroup
	{
		/// <summary>
		/// Members without a value follow the previous one: dominance_consecutive_win is 8118.
		/// </summary>
		harvest_resource = 1010,
		produce_soldier = 1100,
		alliance_find_treasure = 6001,
		arena_battle_play = 8011,
		arena_battle_win,
		chronicle_play = 8021,
		dominance_play = 8101,
		dominance_win,
		dominance_play_soldier_militia,
		dominance_play_soldier_spear_man,
		dominance_play_soldier_cavalry,
		dominance_play_soldier_archer,
		dominance_win_soldier_militia,
		dominance_win_soldier_spear_man,
		dominance_win_soldier_cavalry,
		dominance_win_soldier_archer,
		dominance_play_civilization,
		dominance_play_hero,
		dominance_point,
		dominance_clear_time,
		dominance_weak_attack,
		dominance_min_hero_death,
		dominance_max_point,
		dominance_consecutive_win
	}
}

namespace Sisters
{
	public enum MapEffectType
	{
		/// <summary>
		/// none is the last member (3), not 0.
		/// </summary>
		windy = 1,
		cherries,
		none
	}
}

namespace Sisters
{
	public enum MapUseTargetType
	{
		all = 1,
		campaign_only,
		async_battle_only,
		sync_battle_only
	}
}

namespace Sisters
{
	public enum MapWeatherType
	{
		sunny = 1,
		cloudy,
		rainy
	}
}

namespace Sisters
{
	public enum MergeResultType
	{
		success = 1,
		great_success,
		ultimate_success
	}
}
