/*
 * Holds serializable data classes that each pair a set of public fields with a two-way mapping to
 * a Dictionary<string, object> keyed by the field names. Every class derives from IDLiteBase and
 * offers a field-by-field constructor, a dictionary constructor that reads each key through the
 * inherited GetItem and Parse helpers, a Serialize method that writes the same keys back, and a
 * ToString for logging. Nested classes are built recursively: a parent casts its sub-dictionary
 * and hands it to the child's dictionary constructor, and Serialize calls the child's Serialize in
 * turn, so the battle result, reward and rival types form trees. Lists go in through GetList with
 * a per-element factory and out through SerializeList. Enum fields cross the dictionary as plain
 * ints in both directions, and only some reference fields accept null.
 */
namespace Sisters
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	#region ResponseClass

	/// <summary>
	/// Player summary used inside battle results; each of the nine fields maps one-to-one to a
	/// dictionary key of the same name. A field added here must be added to the dictionary
	/// constructor, ToString and Serialize together, or its value will not survive a Serialize and
	/// parse round trip.
	/// </summary>
	[Serializable]
	public class SyncBattlePerson : IDLiteBase
	{
	
		public int person_id;
		public string name;
		public int level;
		public int civilization_m_id;
		public int civilization_age;
		public int civilization_level;
		public int title_m_id;
		public int icon_hero_m_id;
		public bool is_grand_master;
		
		/// <summary>
		/// Field-by-field constructor that stores each argument as given, without validation or
		/// range checks.
		/// </summary>
		public SyncBattlePerson(int person_id, string name, int level, int civilization_m_id, int civilization_age, int civilization_level, int title_m_id, int icon_hero_m_id, bool is_grand_master) {
			this.person_id = person_id;
			this.name = name;
			this.level = level;
			this.civilization_m_id = civilization_m_id;
			this.civilization_age = civilization_age;
			this.civilization_level = civilization_level;
			this.title_m_id = title_m_id;
			this.icon_hero_m_id = icon_hero_m_id;
			this.is_grand_master = is_grand_master;
		}

		/// <summary>
		/// Reads each field by its key through the inherited GetItem, converting with ParseInt,
		/// ParseString or ParseBool; the value stored for an absent or mistyped key is whatever
		/// those helpers return for it.
		/// </summary>
		public SyncBattlePerson(Dictionary<string, object> dict) {
			this.person_id = ParseInt(GetItem(dict, "person_id"));
			this.name = ParseString(GetItem(dict, "name"));
			this.level = ParseInt(GetItem(dict, "level"));
			this.civilization_m_id = ParseInt(GetItem(dict, "civilization_m_id"));
			this.civilization_age = ParseInt(GetItem(dict, "civilization_age"));
			this.civilization_level = ParseInt(GetItem(dict, "civilization_level"));
			this.title_m_id = ParseInt(GetItem(dict, "title_m_id"));
			this.icon_hero_m_id = ParseInt(GetItem(dict, "icon_hero_m_id"));
			this.is_grand_master = ParseBool(GetItem(dict, "is_grand_master"));
		}

		/// <summary>
		/// Builds a one-line debug string listing every field in declaration order; a null name
		/// shows as empty text because C# string concatenation treats null as empty.
		/// </summary>
		public override string ToString() {
			return "SyncBattlePerson(" + "person_id=" + person_id + ", " + "name=" + name + ", " + "level=" + level + ", " + "civilization_m_id=" + civilization_m_id + ", " + "civilization_age=" + civilization_age + ", " + "civilization_level=" + civilization_level + ", " + "title_m_id=" + title_m_id + ", " + "icon_hero_m_id=" + icon_hero_m_id + ", " + "is_grand_master=" + is_grand_master + ")";
		}

		/// <summary>
		/// Emits the same nine keys the dictionary constructor reads, with the ints, the string and
		/// the bool boxed as object, so the two stay in step key by key.
		/// </summary>
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{{ "person_id", person_id }, { "name", name }, { "level", level }, { "civilization_m_id", civilization_m_id }, { "civilization_age", civilization_age }, { "civilization_level", civilization_level }, { "title_m_id", title_m_id }, { "icon_hero_m_id", icon_hero_m_id }, { "is_grand_master", is_grand_master }};
		}

	}

	/// <summary>
	/// One finished battle holding both sides' results; finished_at is kept as a 32-bit int exactly
	/// as received.
	/// </summary>
	[Serializable]
	public class SyncBattleResultInfo : IDLiteBase
	{
	
		public int finished_at;
		public SyncBattleResultPersonInfo host;
		public SyncBattleResultPersonInfo guest;
		
		public SyncBattleResultInfo(int finished_at, SyncBattleResultPersonInfo host, SyncBattleResultPersonInfo guest) {
			this.finished_at = finished_at;
			this.host = host;
			this.guest = guest;
		}

		public SyncBattleResultInfo(Dictionary<string, object> dict) {
			this.finished_at = ParseInt(GetItem(dict, "finished_at"));
			// host and guest are required: each value is cast straight to Dictionary<string,
			// object>, so a value of another type throws InvalidCastException, and a null value is
			// passed on to the nested constructor as null.
			this.host = new SyncBattleResultPersonInfo((Dictionary<string, object>) GetItem(dict, "host"));
			this.guest = new SyncBattleResultPersonInfo((Dictionary<string, object>) GetItem(dict, "guest"));
		}

		public override string ToString() {
			return "SyncBattleResultInfo(" + "finished_at=" + finished_at + ", " + "host=" + host + ", " + "guest=" + guest + ")";
		}

		public override Dictionary<string, object> Serialize() {
			// Unlike the optional fields elsewhere in this file, host and guest have no null
			// branch here, so Serialize expects both to be set.
			return new Dictionary<string, object>{{ "finished_at", finished_at }, { "host", host.Serialize() }, { "guest", guest.Serialize() }};
		}

	}

	/// <summary>
	/// One side of a battle result: whether it won, the player summary and the list of deck details
	/// used.
	/// </summary>
	[Serializable]
	public class SyncBattleResultPersonInfo : IDLiteBase
	{
	
		public bool did_win;
		public SyncBattlePerson person;
		public List<SyncBattleDeckDetail> deck_details;
		
		public SyncBattleResultPersonInfo(bool did_win, SyncBattlePerson person, List<SyncBattleDeckDetail> deck_details) {
			this.did_win = did_win;
			this.person = person;
			this.deck_details = deck_details;
		}

		/// <summary>
		/// did_win and person are read first, then the deck list; person is cast and constructed
		/// unconditionally, so it is treated as required.
		/// </summary>
		public SyncBattleResultPersonInfo(Dictionary<string, object> dict) {
			this.did_win = ParseBool(GetItem(dict, "did_win"));
			this.person = new SyncBattlePerson((Dictionary<string, object>) GetItem(dict, "person"));
			// The lambda casts each element it receives to Dictionary<string, object>, so an
			// element of any other type throws InvalidCastException.
			this.deck_details = GetList(dict, "deck_details", o => new SyncBattleDeckDetail((Dictionary<string, object>) o));
		}

		public override string ToString() {
			// deck_details is concatenated as a List object, which prints the list's type name
			// rather than its elements, since List<T> does not override ToString.
			return "SyncBattleResultPersonInfo(" + "did_win=" + did_win + ", " + "person=" + person + ", " + "deck_details=" + deck_details + ")";
		}

		public override Dictionary<string, object> Serialize() {
			// The list goes out through SerializeList, the counterpart of the GetList call in the
			// dictionary constructor, while person is serialized as a nested dictionary.
			return new Dictionary<string, object>{{ "did_win", did_win }, { "person", person.Serialize() }, { "deck_details", SerializeList(deck_details) }};
		}

	}

	/// <summary>
	/// Daily reward state: the current status object plus the list of days already rewarded.
	/// </summary>
	[Serializable]
	public class SyncDailyReward : IDLiteBase
	{
	
		public SyncDailyRewardStatus daily_reward_status;
		public List<SyncDailyRewardAchieved> daily_reward_achieved;
		
		public SyncDailyReward(SyncDailyRewardStatus daily_reward_status, List<SyncDailyRewardAchieved> daily_reward_achieved) {
			this.daily_reward_status = daily_reward_status;
			this.daily_reward_achieved = daily_reward_achieved;
		}

		/// <summary>
		/// daily_reward_status is required and built from its own sub-dictionary; the list is built
		/// through GetList with one SyncDailyRewardAchieved per element.
		/// </summary>
		public SyncDailyReward(Dictionary<string, object> dict) {
			this.daily_reward_status = new SyncDailyRewardStatus((Dictionary<string, object>) GetItem(dict, "daily_reward_status"));
			this.daily_reward_achieved = GetList(dict, "daily_reward_achieved", o => new SyncDailyRewardAchieved((Dictionary<string, object>) o));
		}

		public override string ToString() {
			return "SyncDailyReward(" + "daily_reward_status=" + daily_reward_status + ", " + "daily_reward_achieved=" + daily_reward_achieved + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{{ "daily_reward_status", daily_reward_status.Serialize() }, { "daily_reward_achieved", SerializeList(daily_reward_achieved) }};
		}

	}

	/// <summary>
	/// One achieved daily reward entry made of three int keys, each read with ParseInt and written
	/// back unchanged.
	/// </summary>
	[Serializable]
	public class SyncDailyRewardAchieved : IDLiteBase
	{
	
		public int day;
		public int daily_id;
		public int sync_reward_id;
		
		public SyncDailyRewardAchieved(int day, int daily_id, int sync_reward_id) {
			this.day = day;
			this.daily_id = daily_id;
			this.sync_reward_id = sync_reward_id;
		}

		public SyncDailyRewardAchieved(Dictionary<string, object> dict) {
			this.day = ParseInt(GetItem(dict, "day"));
			this.daily_id = ParseInt(GetItem(dict, "daily_id"));
			this.sync_reward_id = ParseInt(GetItem(dict, "sync_reward_id"));
		}

		public override string ToString() {
			return "SyncDailyRewardAchieved(" + "day=" + day + ", " + "daily_id=" + daily_id + ", " + "sync_reward_id=" + sync_reward_id + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{{ "day", day }, { "daily_id", daily_id }, { "sync_reward_id", sync_reward_id }};
		}

	}

	[Serializable]
	public class SyncDailyRewardStatus : IDLiteBase
	{
	
		public int day;
		public SyncDailyRewardType daily_reward_type;
		public int total_value;
		
		public SyncDailyRewardStatus(int day, SyncDailyRewardType daily_reward_type, int total_value) {
			this.day = day;
			this.daily_reward_type = daily_reward_type;
			this.total_value = total_value;
		}

		public SyncDailyRewardStatus(Dictionary<string, object> dict) {
			this.day = ParseInt(GetItem(dict, "day"));
			// The enum arrives as an int and is cast without validation, so an undefined number is
			// kept as that numeric value; for example 7 read from the dictionary becomes
			// (SyncDailyRewardType)7, and Serialize writes 7 back.
			this.daily_reward_type = (SyncDailyRewardType) ParseInt(GetItem(dict, "daily_reward_type"));
			this.total_value = ParseInt(GetItem(dict, "total_value"));
		}

		public override string ToString() {
			return "SyncDailyRewardStatus(" + "day=" + day + ", " + "daily_reward_type=" + daily_reward_type + ", " + "total_value=" + total_value + ")";
		}

		public override Dictionary<string, object> Serialize() {
			// Casting back to int keeps the dictionary form numeric, matching the ParseInt read in
			// the dictionary constructor.
			return new Dictionary<string, object>{{ "day", day }, { "daily_reward_type", (int) daily_reward_type }, { "total_value", total_value }};
		}

	}

	/// <summary>
	/// Response wrapping a single arena_info that may be null.
	/// </summary>
	[Serializable]
	public class SyncGetArenaInfoResponse : IDLiteBase
	{
	
		public ArenaInfo arena_info;
		
		public SyncGetArenaInfoResponse(ArenaInfo arena_info) {
			this.arena_info = arena_info;
		}

		public SyncGetArenaInfoResponse(Dictionary<string, object> dict) {
			// A null arena_info value yields a null field instead of a nested object; GetItem is
			// called twice, once for the test and once to build the ArenaInfo.
			this.arena_info = (GetItem(dict, "arena_info") == null) ? null : new ArenaInfo((Dictionary<string, object>) GetItem(dict, "arena_info"));
		}

		public override string ToString() {
			return "SyncGetArenaInfoResponse(" + "arena_info=" + arena_info + ")";
		}

		public override Dictionary<string, object> Serialize() {
			// Mirrors the constructor: a null field serializes as a null value under the key, so
			// the arena_info key is present in the output even when empty.
			return new Dictionary<string, object>{{ "arena_info", (arena_info == null) ? null : arena_info.Serialize() }};
		}

	}

	/// <summary>
	/// Response carrying a list of past battle results.
	/// </summary>
	[Serializable]
	public class SyncGetResultInfoResponse : IDLiteBase
	{
	
		public List<SyncBattleResultInfo> result_list;
		
		public SyncGetResultInfoResponse(List<SyncBattleResultInfo> result_list) {
			this.result_list = result_list;
		}

		public SyncGetResultInfoResponse(Dictionary<string, object> dict) {
			// Each element becomes a SyncBattleResultInfo, which in turn builds its host and
			// guest, so this one call parses the whole result tree.
			this.result_list = GetList(dict, "result_list", o => new SyncBattleResultInfo((Dictionary<string, object>) o));
		}

		public override string ToString() {
			return "SyncGetResultInfoResponse(" + "result_list=" + result_list + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{{ "result_list", SerializeList(result_list) }};
		}

	}

	/// <summary>
	/// Bundles six rival objects: profile, arena info, deck details, heroes, technologies and
	/// sortie soldiers.
	/// </summary>
	[Serializable]
	public class SyncGetRivalInfoResponse : IDLiteBase
	{
	
		public OtherPerson rival_person;
		public ArenaInfo rival_person_arena_info;
		public BattleDeckDetails rival_deck_details;
		public BattleHeroes rival_heroes;
		public BattleTechnologies rival_technologies;
		public BattleDecreaseSoldiers rival_sortie_soldiers;
		
		public SyncGetRivalInfoResponse(OtherPerson rival_person, ArenaInfo rival_person_arena_info, BattleDeckDetails rival_deck_details, BattleHeroes rival_heroes, BattleTechnologies rival_technologies, BattleDecreaseSoldiers rival_sortie_soldiers) {
			this.rival_person = rival_person;
			this.rival_person_arena_info = rival_person_arena_info;
			this.rival_deck_details = rival_deck_details;
			this.rival_heroes = rival_heroes;
			this.rival_technologies = rival_technologies;
			this.rival_sortie_soldiers = rival_sortie_soldiers;
		}

		/// <summary>
		/// All six nested objects are required: none has a null branch, and each value is cast
		/// directly to Dictionary&lt;string, object&gt; before construction.
		/// </summary>
		public SyncGetRivalInfoResponse(Dictionary<string, object> dict) {
			this.rival_person = new OtherPerson((Dictionary<string, object>) GetItem(dict, "rival_person"));
			this.rival_person_arena_info = new ArenaInfo((Dictionary<string, object>) GetItem(dict, "rival_person_arena_info"));
			this.rival_deck_details = new BattleDeckDetails((Dictionary<string, object>) GetItem(dict, "rival_deck_details"));
			this.rival_heroes = new BattleHeroes((Dictionary<string, object>) GetItem(dict, "rival_heroes"));
			this.rival_technologies = new BattleTechnologies((Dictionary<string, object>) GetItem(dict, "rival_technologies"));
			this.rival_sortie_soldiers = new BattleDecreaseSoldiers((Dictionary<string, object>) GetItem(dict, "rival_sortie_soldiers"));
		}

		public override string ToString() {
			return "SyncGetRivalInfoResponse(" + "rival_person=" + rival_person + ", " + "rival_person_arena_info=" + rival_person_arena_info + ", " + "rival_deck_details=" + rival_deck_details + ", " + "rival_heroes=" + rival_heroes + ", " + "rival_technologies=" + rival_technologies + ", " + "rival_sortie_soldiers=" + rival_sortie_soldiers + ")";
		}

		public override Dictionary<string, object> Serialize() {
			// Calls Serialize on all six children, so every field must be set before this is used.
			return new Dictionary<string, object>{{ "rival_person", rival_person.Serialize() }, { "rival_person_arena_info", rival_person_arena_info.Serialize() }, { "rival_deck_details", rival_deck_details.Serialize() }, { "rival_heroes", rival_heroes.Serialize() }, { "rival_technologies", rival_technologies.Serialize() }, { "rival_sortie_soldiers", rival_sortie_soldiers.Serialize() }};
		}

	}

	/// <summary>
	/// Response wrapping an optional SyncBattleConfig, with the same null handling in both
	/// directions as SyncGetArenaInfoResponse.
	/// </summary>
	[Serializable]
	public class SyncGetSyncInfoResponse : IDLiteBase
	{
	
		public SyncBattleConfig config;
		
		public SyncGetSyncInfoResponse(SyncBattleConfig config) {
			this.config = config;
		}

		public SyncGetSyncInfoResponse(Dictionary<string, object> dict) {
			this.config = (GetItem(dict, "config") == null) ? null : new SyncBattleConfig((Dictionary<string, object>) GetItem(dict, "config"));
		}

		public override string ToString() {
			return "SyncGetSyncInfoResponse(" + "config=" + config + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{{ "config", (config == null) ? null : config.Serialize() }};
		}

	}

	/// <summary>
	/// Four int amounts, each read with ParseInt and written back under the same key.
	/// </summary>
	[Serializable]
	public class SyncRewardExpSet : IDLiteBase
	{
	
		public int player;
		public int civilization;
		public int alliance;
		public int hero;
		
		public SyncRewardExpSet(int player, int civilization, int alliance, int hero) {
			this.player = player;
			this.civilization = civilization;
			this.alliance = alliance;
			this.hero = hero;
		}

		public SyncRewardExpSet(Dictionary<string, object> dict) {
			this.player = ParseInt(GetItem(dict, "player"));
			this.civilization = ParseInt(GetItem(dict, "civilization"));
			this.alliance = ParseInt(GetItem(dict, "alliance"));
			this.hero = ParseInt(GetItem(dict, "hero"));
		}

		public override string ToString() {
			return "SyncRewardExpSet(" + "player=" + player + ", " + "civilization=" + civilization + ", " + "alliance=" + alliance + ", " + "hero=" + hero + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{{ "player", player }, { "civilization", civilization }, { "alliance", alliance }, { "hero", hero }};
		}

	}

	/// <summary>
	/// Reward bundle combining an experience set, three int point counts and a resource set.
	/// </summary>
	[Serializable]
	public class SyncRewardFullSet : IDLiteBase
	{
	
		public SyncRewardExpSet exp_set;
		public int alliance_point;
		public int arena_win_point;
		public int arena_lose_point;
		public ResourceSet resource_set;
		
		public SyncRewardFullSet(SyncRewardExpSet exp_set, int alliance_point, int arena_win_point, int arena_lose_point, ResourceSet resource_set) {
			this.exp_set = exp_set;
			this.alliance_point = alliance_point;
			this.arena_win_point = arena_win_point;
			this.arena_lose_point = arena_lose_point;
			this.resource_set = resource_set;
		}

		/// <summary>
		/// exp_set and resource_set are nested objects built without a null branch, so both are
		/// treated as required, while the three point counts are plain ints.
		/// </summary>
		public SyncRewardFullSet(Dictionary<string, object> dict) {
			this.exp_set = new SyncRewardExpSet((Dictionary<string, object>) GetItem(dict, "exp_set"));
			this.alliance_point = ParseInt(GetItem(dict, "alliance_point"));
			this.arena_win_point = ParseInt(GetItem(dict, "arena_win_point"));
			this.arena_lose_point = ParseInt(GetItem(dict, "arena_lose_point"));
			this.resource_set = new ResourceSet((Dictionary<string, object>) GetItem(dict, "resource_set"));
		}

		public override string ToString() {
			return "SyncRewardFullSet(" + "exp_set=" + exp_set + ", " + "alliance_point=" + alliance_point + ", " + "arena_win_point=" + arena_win_point + ", " + "arena_lose_point=" + arena_lose_point + ", " + "resource_set=" + resource_set + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{{ "exp_set", exp_set.Serialize() }, { "alliance_point", alliance_point }, { "arena_win_point", arena_win_point }, { "arena_lose_point", arena_lose_point }, { "resource_set", resource_set.Serialize() }};
		}

	}

	[Serializable]
	public class SyncStartBattleResponse : IDLiteBase
	{
	
		/// <summary>
		/// The battle id is a long, the only 64-bit field in this file, so it is read with
		/// ParseLong rather than ParseInt.
		/// </summary>
		public long sync_battle_id;
		
		public SyncStartBattleResponse(long sync_battle_id) {
			this.sync_battle_id = sync_battle_id;
		}

		public SyncStartBattleResponse(Dictionary<string, object> dict) {
			this.sync_battle_id = ParseLong(GetItem(dict, "sync_battle_id"));
		}

		public override string ToString() {
			return "SyncStartBattleResponse(" + "sync_battle_id=" + sync_battle_id + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{{ "sync_battle_id", sync_battle_id }};
		}

	}

	/// <summary>
	/// Four login values held as two ints and two strings.
	/// </summary>
	[Serializable]
	public class TestGetPrivateLoginInfoResponse : IDLiteBase
	{
	
		public int person_id;
		public string uuid;
		public string common_key;
		public int auth_count;
		
		public TestGetPrivateLoginInfoResponse(int person_id, string uuid, string common_key, int auth_count) {
			this.person_id = person_id;
			this.uuid = uuid;
			this.common_key = common_key;
			this.auth_count = auth_count;
		}

		/// <summary>
		/// uuid and common_key go through ParseString and the ints through ParseInt; nothing here
		/// checks their format.
		/// </summary>
		public TestGetPrivateLoginInfoResponse(Dictionary<string, object> dict) {
			this.person_id = ParseInt(GetItem(dict, "person_id"));
			this.uuid = ParseString(GetItem(dict, "uuid"));
			this.common_key = ParseString(GetItem(dict, "common_key"));
			this.auth_count = ParseInt(GetItem(dict, "auth_count"));
		}

		public override string ToString() {
			return "TestGetPrivateLoginInfoResponse(" + "person_id=" + person_id + ", " + "uuid=" + uuid + ", " + "common_key=" + common_key + ", " + "auth_count=" + auth_count + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{{ "person_id", person_id }, { "uuid", uuid }, { "common_key", common_key }, { "auth_count", auth_count }};
		}

	}

	/// <summary>
	/// Response holding a single int offset.
	/// </summary>
	[Serializable]
	public class TestGetVirtualTimerResponse : IDLiteBase
	{
	
		public int offset;
		
		public TestGetVirtualTimerResponse(int offset) {
			this.offset = offset;
		}

		public TestGetVirtualTimerResponse(Dictionary<string, object> dict) {
			this.offset = ParseInt(GetItem(dict, "offset"));
		}

		public override string ToString() {
			return "TestGetVirtualTimerResponse(" + "offset=" + offset + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{{ "offset", offset }};
		}

	}

	/// <summary>
	/// Result of using a box: limit_break_result is required, person_hero and secret_box_bonus may
	/// be null, and objective_statistics is a list.
	/// </summary>
	[Serializable]
	public class TestSecretBoxUseResponse : IDLiteBase
	{
	
		public LimitBreakResult limit_break_result;
		public PersonHero person_hero;
		public SecretBoxBonus secret_box_bonus;
		public int social_point;
		public int virtual_money;
		public List<PersonObjectiveStatistic> objective_statistics;
		
		public TestSecretBoxUseResponse(LimitBreakResult limit_break_result, PersonHero person_hero, SecretBoxBonus secret_box_bonus, int social_point, int virtual_money, List<PersonObjectiveStatistic> objective_statistics) {
			this.limit_break_result = limit_break_result;
			this.person_hero = person_hero;
			this.secret_box_bonus = secret_box_bonus;
			this.social_point = social_point;
			this.virtual_money = virtual_money;
			this.objective_statistics = objective_statistics;
		}

		public TestSecretBoxUseResponse(Dictionary<string, object> dict) {
			this.limit_break_result = new LimitBreakResult((Dictionary<string, object>) GetItem(dict, "limit_break_result"));
			// person_hero and secret_box_bonus take the null branch, while limit_break_result
			// above is cast and constructed unconditionally.
			this.person_hero = (GetItem(dict, "person_hero") == null) ? null : new PersonHero((Dictionary<string, object>) GetItem(dict, "person_hero"));
			this.secret_box_bonus = (GetItem(dict, "secret_box_bonus") == null) ? null : new SecretBoxBonus((Dictionary<string, object>) GetItem(dict, "secret_box_bonus"));
			this.social_point = ParseInt(GetItem(dict, "social_point"));
			this.virtual_money = ParseInt(GetItem(dict, "virtual_money"));
			this.objective_statistics = GetList(dict, "objective_statistics", o => new PersonObjectiveStatistic((Dictionary<string, object>) o));
		}

		public override string ToString() {
			return "TestSecretBoxUseResponse(" + "limit_break_result=" + limit_break_result + ", " + "person_hero=" + person_hero + ", " + "secret_box_bonus=" + secret_box_bonus + ", " + "social_point=" + social_point + ", " + "virtual_money=" + virtual_money + ", " + "objective_statistics=" + objective_statistics + ")";
		}

		public override Dictionary<string, object> Serialize() {
			// Serialize follows the same split: the two optional children write null when unset,
			// and limit_break_result must be set.
			return new Dictionary<string, object>{{ "limit_break_result", limit_break_result.Serialize() }, { "person_hero", (person_hero == null) ? null : person_hero.Serialize() }, { "secret_box_bonus", (secret_box_bonus == null) ? null : secret_box_bonus.Serialize() }, { "social_point", social_point }, { "virtual_money", virtual_money }, { "objective_statistics", SerializeList(objective_statistics) }};
		}

	}

	/// <summary>
	/// Links a person id to a rival person id under a category id, three ints.
	/// </summary>
	[Serializable]
	public class TierMatching : IDLiteBase
	{
	
		public int person_id;
		public int rival_person_id;
		public int category_id;
		
		public TierMatching(int person_id, int rival_person_id, int category_id) {
			this.person_id = person_id;
			this.rival_person_id = rival_person_id;
			this.category_id = category_id;
		}

		public TierMatching(Dictionary<string, object> dict) {
			this.person_id = ParseInt(GetItem(dict, "person_id"));
			this.rival_person_id = ParseInt(GetItem(dict, "rival_person_id"));
			this.category_id = ParseInt(GetItem(dict, "category_id"));
		}

		public override string ToString() {
			return "TierMatching(" + "person_id=" + person_id + ", " + "rival_person_id=" + rival_person_id + ", " + "category_id=" + category_id + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{{ "person_id", person_id }, { "rival_person_id", rival_person_id }, { "category_id", category_id }};
		}

	}

	/// <summary>
	/// Per-person counter holding two ints.
	/// </summary>
	[Serializable]
	public class TierPromotionCounter : IDLiteBase
	{
	
		public int person_id;
		public int gold_win_consecutively;
		
		public TierPromotionCounter(int person_id, int gold_win_consecutively) {
			this.person_id = person_id;
			this.gold_win_consecutively = gold_win_consecutively;
		}

		public TierPromotionCounter(Dictionary<string, object> dict) {
			this.person_id = ParseInt(GetItem(dict, "person_id"));
			this.gold_win_consecutively = ParseInt(GetItem(dict, "gold_win_consecutively"));
		}

		public override string ToString() {
			return "TierPromotionCounter(" + "person_id=" + person_id + ", " + "gold_win_consecutively=" + gold_win_consecutively + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{{ "person_id", person_id }, { "gold_win_consecutively", gold_win_consecutively }};
		}

	}

	/// <summary>
	/// Two ResourceType enums and an amount; the enums cross the dictionary as ints, cast without
	/// validation on the way in and back to int in Serialize.
	/// </summary>
	[Serializable]
	public class TradeResourceResult : IDLiteBase
	{
	
		public ResourceType giving_type;
		public int giving_amount;
		public ResourceType taking_type;
		
		public TradeResourceResult(ResourceType giving_type, int giving_amount, ResourceType taking_type) {
			this.giving_type = giving_type;
			this.giving_amount = giving_amount;
			this.taking_type = taking_type;
		}

		public TradeResourceResult(Dictionary<string, object> dict) {
			this.giving_type = (ResourceType) ParseInt(GetItem(dict, "giving_type"));
			this.giving_amount = ParseInt(GetItem(dict, "giving_amount"));
			this.taking_type = (ResourceType) ParseInt(GetItem(dict, "taking_type"));
		}

		public override string ToString() {
			return "TradeResourceResult(" + "giving_type=" + giving_type + ", " + "giving_amount=" + giving_amount + ", " + "taking_type=" + taking_type + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{{ "giving_type", (int) giving_type }, { "giving_amount", giving_amount }, { "taking_type", (int) taking_type }};
		}

	}

	/// <summary>
	/// Wraps the OtherPerson held in new_master; the nested object is required in both directions.
	/// </summary>
	[Serializable]
	public class TransferLeadershipResponse : IDLiteBase
	{
	
		public OtherPerson new_master;
		
		public TransferLeadershipResponse(OtherPerson new_master) {
			this.new_master = new_master;
		}

		public TransferLeadershipResponse(Dictionary<string, object> dict) {
			this.new_master = new OtherPerson((Dictionary<string, object>) GetItem(dict, "new_master"));
		}

		public override string ToString() {
			return "TransferLeadershipResponse(" + "new_master=" + new_master + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{{ "new_master", new_master.Serialize() }};
		}

	}

	/// <summary>
	/// Visitor info plus a list of limited objective statistics; the visitor info has no null
	/// branch in either direction.
	/// </summary>
	[Serializable]
	public class TreasureRequestRequestResponse : IDLiteBase
	{
	
		public PersonVisitorsInfo person_visitors_info;
		public List<PersonLimitedObjectiveStatistic> limited_objective_statistics;
		
		public TreasureRequestRequestResponse(PersonVisitorsInfo person_visitors_info, List<PersonLimitedObjectiveStatistic> limited_objective_statistics) {
			this.person_visitors_info = person_visitors_info;
			this.limited_objective_statistics = limited_objective_statistics;
		}

		public TreasureRequestRequestResponse(Dictionary<string, object> dict) {
			this.person_visitors_info = new PersonVisitorsInfo((Dictionary<string, object>) GetItem(dict, "person_visitors_info"));
			this.limited_objective_statistics = GetList(dict, "limited_objective_statistics", o => new PersonLimitedObjectiveStatistic((Dictionary<string, object>) o));
		}

		public override string ToString() {
			return "TreasureRequestRequestResponse(" + "person_visitors_info=" + person_visitors_info + ", " + "limited_objective_statistics=" + limited_objective_statistics + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>{{ "person_visitors_info", person_visitors_info.Serialize() }, { "limited_objective_statistics", SerializeList(limited_objective_statistics) }};
		}

	}

	#endregion
		
}
