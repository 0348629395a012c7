/*
 * Defines plain data records for a player's account state and profile lookups, each deriving from
 * IDLiteBase and converting to and from a string-keyed dictionary. Each class pairs a
 * field-by-field constructor with a dictionary constructor that reads the same keys its Serialize
 * method writes, so a Serialize result carries exactly the keys needed to rebuild the record.
 * Nested records and lists are read through GetList and each element type's own dictionary
 * constructor, and written back through Serialize and SerializeList. PersonCivilizationState and
 * PersonItem also read master data through the global DataModelImplements.G services on each
 * property access, while PersonItem keeps its shop commodity cached between reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Sisters
{
	/// <summary>
	/// Holds one civilization entry's progress; PersonCivilizationState keeps a list of these and
	/// rebuilds each one through the dictionary constructor below.
	/// </summary>
	[System.Serializable]
	public class PersonCivilization : IDLiteBase
	{
		public int civilization_m_id;
		public int age;
		/// <summary>
		/// Read with ParseLong rather than ParseInt, so it holds a 64-bit value; keep its type in
		/// step with the long that Serialize writes back.
		/// </summary>
		public long increase_age_time;
		public int level;
		public int level_exp;
		/// <summary>
		/// Copies each argument into the matching field with no checks; ranges, and any consistency
		/// between level and level_exp, are left to the caller.
		/// </summary>
		public PersonCivilization(int civilization_m_id, int age, long increase_age_time, int level, int level_exp)
		{
			// constructor params
			this.civilization_m_id = civilization_m_id;
			this.age = age;
			this.increase_age_time = increase_age_time;
			this.level = level;
			this.level_exp = level_exp;

		}

		/// <summary>
		/// Reads each field by its snake_case key through the base-class helpers GetItem and
		/// ParseInt or ParseLong; these keys must stay identical to the ones Serialize writes for a
		/// round trip to work.
		/// </summary>
		public PersonCivilization(Dictionary<string, object> dict)
		{
			// from dict
			civilization_m_id = ParseInt(GetItem(dict, "civilization_m_id"));
			age = ParseInt(GetItem(dict, "age"));
			increase_age_time = ParseLong(GetItem(dict, "increase_age_time"));
			level = ParseInt(GetItem(dict, "level"));
			level_exp = ParseInt(GetItem(dict, "level_exp"));
		}
		/// <summary>
		/// Builds a one-line debug string with string.Concat in field order; value fields print as
		/// their numbers.
		/// </summary>
		public override string ToString()
		{
			return string.Concat("PersonCivilization("
				,"civilization_m_id=", civilization_m_id ,", "
				,"age=", age ,", "
				,"increase_age_time=", increase_age_time ,", "
				,"level=", level ,", "
				,"level_exp=", level_exp
							,")");
		}
		/// <summary>
		/// Returns a new dictionary on each call, with keys mirroring the dictionary constructor,
		/// so renaming a key here without renaming it there breaks reloading.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object> {
				{"civilization_m_id", civilization_m_id}
				,{"age", age}
				,{"increase_age_time", increase_age_time}
				,{"level", level}
				,{"level_exp", level_exp}
			};
		}
	}
	/// <summary>
	/// Tracks which civilization is the main one, when that choice last changed, and the list of
	/// all civilization entries for a person.
	/// </summary>
	[System.Serializable]
	public class PersonCivilizationState : IDLiteBase
	{
		public int main_civilization_id;
		/// <summary>
		/// Nullable, so an unset timestamp is kept distinct from zero; it is read with
		/// ParseNullableLong and written back unchanged, which lets a null survive a Serialize
		/// round trip as null.
		/// </summary>
		public long? changed_civilization_at;
		public List<PersonCivilization> civilizations;
		public PersonCivilizationState(int main_civilization_id, long? changed_civilization_at, List<PersonCivilization> civilizations)
		{
			// constructor params
			this.main_civilization_id = main_civilization_id;
			this.changed_civilization_at = changed_civilization_at;
			this.civilizations = civilizations;

		}

		/// <summary>
		/// Reads the scalar fields first, then builds the list by handing each raw element to
		/// GetList with a lambda that casts it to a dictionary and constructs a PersonCivilization
		/// from it.
		/// </summary>
		public PersonCivilizationState(Dictionary<string, object> dict)
		{
			// from dict
			main_civilization_id = ParseInt(GetItem(dict, "main_civilization_id"));
			changed_civilization_at = ParseNullableLong(GetItem(dict, "changed_civilization_at"));
			// The explicit cast throws InvalidCastException if an element is not a
			// Dictionary<string, object>, so every list element must arrive in that shape.
			civilizations = GetList<PersonCivilization>(dict, "civilizations", (o) => {
				return new PersonCivilization((Dictionary<string, object>)o);
			});
		}
		/// <summary>
		/// Concatenating the list directly prints the List type name rather than its entries,
		/// because List&lt;T&gt; does not override ToString.
		/// </summary>
		public override string ToString()
		{
			return string.Concat("PersonCivilizationState("
				,"main_civilization_id=", main_civilization_id ,", "
				,"changed_civilization_at=", changed_civilization_at ,", "
				,"civilizations=", civilizations
							,")");
		}
		/// <summary>
		/// The list goes through SerializeList so each PersonCivilization becomes its own
		/// dictionary, which is the shape the dictionary constructor expects when reading it back.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object> {
				{"main_civilization_id", main_civilization_id}
				,{"changed_civilization_at", changed_civilization_at}
				,{"civilizations", SerializeList(civilizations)}
			};
		}
		/// <summary>
		/// Read-only wrapper over main_civilization_id; it does not check that this id appears in
		/// civilizations.
		/// </summary>
		public int MainCivilizationID
		{
			get {
				return main_civilization_id;
			}
		}
		/// <summary>
		/// Looks up the master record for MainCivilizationID through the global technology
		/// repository on every access, with no caching, so the result follows whatever the
		/// repository holds at that moment.
		/// </summary>
		public CivilizationMaster Civilization
		{
			get {
				return DataModelImplements.G.technologyMRepos.GetCivilizationMaster(MainCivilizationID);
			}
		}
	}
	/// <summary>
	/// Holds one external data-link account: which service, its id on that service and its
	/// passcode.
	/// </summary>
	[System.Serializable]
	public class PersonDataLink : IDLiteBase
	{
		public DataLinkServiceType service_type;
		public string service_id;
		public string passcode;
		public PersonDataLink(DataLinkServiceType service_type, string service_id, string passcode)
		{
			// constructor params
			this.service_type = service_type;
			this.service_id = service_id;
			this.passcode = passcode;

		}

		/// <summary>
		/// service_type arrives as an integer and is cast to the enum; a C# enum cast accepts any
		/// int, so a number with no named member still becomes a DataLinkServiceType without error.
		/// </summary>
		public PersonDataLink(Dictionary<string, object> dict)
		{
			// from dict
			service_type = (DataLinkServiceType)ParseInt(GetItem(dict, "service_type"));
			service_id = ParseString(GetItem(dict, "service_id"));
			passcode = ParseString(GetItem(dict, "passcode"));
		}
		public override string ToString()
		{
			return string.Concat("PersonDataLink("
				,"service_type=", service_type ,", "
				,"service_id=", service_id ,", "
				,"passcode=", passcode
							,")");
		}
		/// <summary>
		/// Writes service_type back as an int, the inverse of the cast in the dictionary
		/// constructor, so the stored value stays numeric. Example: a member whose value is 2 is
		/// written as 2 and read back as that same member.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object> {
				{"service_type", (int)service_type}
				,{"service_id", service_id}
				,{"passcode", passcode}
			};
		}
	}
	/// <summary>
	/// Aggregates a whole account snapshot in one record; each nested value is another IDLiteBase
	/// type or a list of them, next to a few scalar counters and flags.
	/// </summary>
	[System.Serializable]
	public class PersonDataModel : IDLiteBase
	{
		public List<AllianceLimitedCommodityCounter> alliance_limited_commodity_counter;
		public PrivateAlliance alliance;
		public List<AllianceMemberWithPersonInfo> alliance_member_list;
		public AllianceJoinAppWithAllianceInfo my_join_application;
		public List<PersonBattleDeck> decks;
		public List<PersonHero> heroes;
		public List<PersonItem> items;
		public List<PersonLimitedCommodityCounter> limited_commodity_counter;
		public List<PersonLimitedVirtualMoneyCounter> limited_virtual_money_counter;
		public PrivatePerson person;
		public string token;
		public string dbhash;
		public AsyncOffensiveBattleCount async_offensive_battle_count;
		public LoginBonusInitialInfo login_bonus_info;
		public List<SpecialNews> special_news;
		public int one_x_one_expand_object_destroyed_count;
		public int two_x_two_expand_object_destroyed_count;
		public int four_x_four_expand_object_destroyed_count;
		public List<PersonAchievedObjective> achieved_objectives;
		public List<PersonObjectiveStatistic> objective_statistic;
		public List<PersonAchievedLimitedObjective> achieved_limited_objectives;
		public List<PersonLimitedObjectiveStatistic> limited_objective_statistic;
		public Interior interior;
		public DeviceDataLinkState data_link;
		public int rob_req;
		public bool is_in_japan;
		public int incomplete_battle_type;
		public long incomplete_battle_id;
		public bool is_user_review_notice;
		public ArenaInfo arena_info;
		public ChatConnectionInfo chat_connection_info;
		/// <summary>
		/// Assigns all 31 arguments directly in declaration order; lists and nested objects are
		/// stored by reference, so later changes the caller makes to them show up in this model.
		/// </summary>
		public PersonDataModel(List<AllianceLimitedCommodityCounter> alliance_limited_commodity_counter, PrivateAlliance alliance, List<AllianceMemberWithPersonInfo> alliance_member_list, AllianceJoinAppWithAllianceInfo my_join_application, List<PersonBattleDeck> decks, List<PersonHero> heroes, List<PersonItem> items, List<PersonLimitedCommodityCounter> limited_commodity_counter, List<PersonLimitedVirtualMoneyCounter> limited_virtual_money_counter, PrivatePerson person, string token, string dbhash, AsyncOffensiveBattleCount async_offensive_battle_count, LoginBonusInitialInfo login_bonus_info, List<SpecialNews> special_news, int one_x_one_expand_object_destroyed_count, int two_x_two_expand_object_destroyed_count, int four_x_four_expand_object_destroyed_count, List<PersonAchievedObjective> achieved_objectives, List<PersonObjectiveStatistic> objective_statistic, List<PersonAchievedLimitedObjective> achieved_limited_objectives, List<PersonLimitedObjectiveStatistic> limited_objective_statistic, Interior interior, DeviceDataLinkState data_link, int rob_req, bool is_in_japan, int incomplete_battle_type, long incomplete_battle_id, bool is_user_review_notice, ArenaInfo arena_info, ChatConnectionInfo chat_connection_info)
		{
			// constructor params
			this.alliance_limited_commodity_counter = alliance_limited_commodity_counter;
			this.alliance = alliance;
			this.alliance_member_list = alliance_member_list;
			this.my_join_application = my_join_application;
			this.decks = decks;
			this.heroes = heroes;
			this.items = items;
			this.limited_commodity_counter = limited_commodity_counter;
			this.limited_virtual_money_counter = limited_virtual_money_counter;
			this.person = person;
			this.token = token;
			this.dbhash = dbhash;
			this.async_offensive_battle_count = async_offensive_battle_count;
			this.login_bonus_info = login_bonus_info;
			this.special_news = special_news;
			this.one_x_one_expand_object_destroyed_count = one_x_one_expand_object_destroyed_count;
			this.two_x_two_expand_object_destroyed_count = two_x_two_expand_object_destroyed_count;
			this.four_x_four_expand_object_destroyed_count = four_x_four_expand_object_destroyed_count;
			this.achieved_objectives = achieved_objectives;
			this.objective_statistic = objective_statistic;
			this.achieved_limited_objectives = achieved_limited_objectives;
			this.limited_objective_statistic = limited_objective_statistic;
			this.interior = interior;
			this.data_link = data_link;
			this.rob_req = rob_req;
			this.is_in_japan = is_in_japan;
			this.incomplete_battle_type = incomplete_battle_type;
			this.incomplete_battle_id = incomplete_battle_id;
			this.is_user_review_notice = is_user_review_notice;
			this.arena_info = arena_info;
			this.chat_connection_info = chat_connection_info;

		}

		/// <summary>
		/// Splits its fields into two groups: alliance, my_join_application and arena_info are
		/// null-tested before construction and may end up null, while person,
		/// async_offensive_battle_count, login_bonus_info, interior, data_link and
		/// chat_connection_info are built from whatever GetItem returns.
		/// </summary>
		public PersonDataModel(Dictionary<string, object> dict)
		{
			// from dict
			alliance_limited_commodity_counter = GetList<AllianceLimitedCommodityCounter>(dict, "alliance_limited_commodity_counter", (o) => {
				return new AllianceLimitedCommodityCounter((Dictionary<string, object>)o);
			});
			// GetItem runs twice, once for the null test and once for the value; both calls read
			// the same key from the same dictionary.
			alliance = GetItem(dict, "alliance") == null ? null : new PrivateAlliance((Dictionary<string, object>)GetItem(dict, "alliance"));
			alliance_member_list = GetList<AllianceMemberWithPersonInfo>(dict, "alliance_member_list", (o) => {
				return new AllianceMemberWithPersonInfo((Dictionary<string, object>)o);
			});
			my_join_application = GetItem(dict, "my_join_application") == null ? null : new AllianceJoinAppWithAllianceInfo((Dictionary<string, object>)GetItem(dict, "my_join_application"));
			decks = GetList<PersonBattleDeck>(dict, "decks", (o) => {
				return new PersonBattleDeck((Dictionary<string, object>)o);
			});
			heroes = GetList<PersonHero>(dict, "heroes", (o) => {
				return new PersonHero((Dictionary<string, object>)o);
			});
			items = GetList<PersonItem>(dict, "items", (o) => {
				return new PersonItem((Dictionary<string, object>)o);
			});
			limited_commodity_counter = GetList<PersonLimitedCommodityCounter>(dict, "limited_commodity_counter", (o) => {
				return new PersonLimitedCommodityCounter((Dictionary<string, object>)o);
			});
			limited_virtual_money_counter = GetList<PersonLimitedVirtualMoneyCounter>(dict, "limited_virtual_money_counter", (o) => {
				return new PersonLimitedVirtualMoneyCounter((Dictionary<string, object>)o);
			});
			// No null test here: the value is cast and passed straight to the PrivatePerson
			// constructor, so that constructor alone decides what happens when the entry is null.
			person = new PrivatePerson((Dictionary<string, object>)GetItem(dict, "person"));
			token = ParseString(GetItem(dict, "token"));
			dbhash = ParseString(GetItem(dict, "dbhash"));
			async_offensive_battle_count = new AsyncOffensiveBattleCount((Dictionary<string, object>)GetItem(dict, "async_offensive_battle_count"));
			login_bonus_info = new LoginBonusInitialInfo((Dictionary<string, object>)GetItem(dict, "login_bonus_info"));
			special_news = GetList<SpecialNews>(dict, "special_news", (o) => {
				return new SpecialNews((Dictionary<string, object>)o);
			});
			// The three destroyed counts are independent ints, each read and written on its own
			// with no relation enforced between them.
			one_x_one_expand_object_destroyed_count = ParseInt(GetItem(dict, "one_x_one_expand_object_destroyed_count"));
			two_x_two_expand_object_destroyed_count = ParseInt(GetItem(dict, "two_x_two_expand_object_destroyed_count"));
			four_x_four_expand_object_destroyed_count = ParseInt(GetItem(dict, "four_x_four_expand_object_destroyed_count"));
			achieved_objectives = GetList<PersonAchievedObjective>(dict, "achieved_objectives", (o) => {
				return new PersonAchievedObjective((Dictionary<string, object>)o);
			});
			objective_statistic = GetList<PersonObjectiveStatistic>(dict, "objective_statistic", (o) => {
				return new PersonObjectiveStatistic((Dictionary<string, object>)o);
			});
			achieved_limited_objectives = GetList<PersonAchievedLimitedObjective>(dict, "achieved_limited_objectives", (o) => {
				return new PersonAchievedLimitedObjective((Dictionary<string, object>)o);
			});
			limited_objective_statistic = GetList<PersonLimitedObjectiveStatistic>(dict, "limited_objective_statistic", (o) => {
				return new PersonLimitedObjectiveStatistic((Dictionary<string, object>)o);
			});
			interior = new Interior((Dictionary<string, object>)GetItem(dict, "interior"));
			data_link = new DeviceDataLinkState((Dictionary<string, object>)GetItem(dict, "data_link"));
			rob_req = ParseInt(GetItem(dict, "rob_req"));
			is_in_japan = ParseBool(GetItem(dict, "is_in_japan"));
			incomplete_battle_type = ParseInt(GetItem(dict, "incomplete_battle_type"));
			// incomplete_battle_id is read as a long while incomplete_battle_type is an int;
			// Serialize writes each back with the same type.
			incomplete_battle_id = ParseLong(GetItem(dict, "incomplete_battle_id"));
			is_user_review_notice = ParseBool(GetItem(dict, "is_user_review_notice"));
			// Same optional pattern as alliance: a null entry leaves arena_info null, and
			// Serialize then writes null under its key instead of calling Serialize on it.
			arena_info = GetItem(dict, "arena_info") == null ? null : new ArenaInfo((Dictionary<string, object>)GetItem(dict, "arena_info"));
			chat_connection_info = new ChatConnectionInfo((Dictionary<string, object>)GetItem(dict, "chat_connection_info"));
		}
		/// <summary>
		/// Nested records print through their own ToString overrides, lists print only their type
		/// name, and a null optional field prints as nothing because string.Concat treats null as
		/// empty.
		/// </summary>
		public override string ToString()
		{
			return string.Concat("PersonDataModel("
				,"alliance_limited_commodity_counter=", alliance_limited_commodity_counter ,", "
				,"alliance=", alliance ,", "
				,"alliance_member_list=", alliance_member_list ,", "
				,"my_join_application=", my_join_application ,", "
				,"decks=", decks ,", "
				,"heroes=", heroes ,", "
				,"items=", items ,", "
				,"limited_commodity_counter=", limited_commodity_counter ,", "
				,"limited_virtual_money_counter=", limited_virtual_money_counter ,", "
				,"person=", person ,", "
				,"token=", token ,", "
				,"dbhash=", dbhash ,", "
				,"async_offensive_battle_count=", async_offensive_battle_count ,", "
				,"login_bonus_info=", login_bonus_info ,", "
				,"special_news=", special_news ,", "
				,"one_x_one_expand_object_destroyed_count=", one_x_one_expand_object_destroyed_count ,", "
				,"two_x_two_expand_object_destroyed_count=", two_x_two_expand_object_destroyed_count ,", "
				,"four_x_four_expand_object_destroyed_count=", four_x_four_expand_object_destroyed_count ,", "
				,"achieved_objectives=", achieved_objectives ,", "
				,"objective_statistic=", objective_statistic ,", "
				,"achieved_limited_objectives=", achieved_limited_objectives ,", "
				,"limited_objective_statistic=", limited_objective_statistic ,", "
				,"interior=", interior ,", "
				,"data_link=", data_link ,", "
				,"rob_req=", rob_req ,", "
				,"is_in_japan=", is_in_japan ,", "
				,"incomplete_battle_type=", incomplete_battle_type ,", "
				,"incomplete_battle_id=", incomplete_battle_id ,", "
				,"is_user_review_notice=", is_user_review_notice ,", "
				,"arena_info=", arena_info ,", "
				,"chat_connection_info=", chat_connection_info
							,")");
		}
		/// <summary>
		/// Mirrors the dictionary constructor key for key; the six nested objects without a null
		/// test are dereferenced directly, so each must be non-null or this throws
		/// NullReferenceException.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object> {
				{"alliance_limited_commodity_counter", SerializeList(alliance_limited_commodity_counter)}
				,{"alliance", alliance == null ? null : alliance.Serialize()}
				,{"alliance_member_list", SerializeList(alliance_member_list)}
				,{"my_join_application", my_join_application == null ? null : my_join_application.Serialize()}
				,{"decks", SerializeList(decks)}
				,{"heroes", SerializeList(heroes)}
				,{"items", SerializeList(items)}
				,{"limited_commodity_counter", SerializeList(limited_commodity_counter)}
				,{"limited_virtual_money_counter", SerializeList(limited_virtual_money_counter)}
				,{"person", person.Serialize()}
				,{"token", token}
				,{"dbhash", dbhash}
				,{"async_offensive_battle_count", async_offensive_battle_count.Serialize()}
				,{"login_bonus_info", login_bonus_info.Serialize()}
				,{"special_news", SerializeList(special_news)}
				,{"one_x_one_expand_object_destroyed_count", one_x_one_expand_object_destroyed_count}
				,{"two_x_two_expand_object_destroyed_count", two_x_two_expand_object_destroyed_count}
				,{"four_x_four_expand_object_destroyed_count", four_x_four_expand_object_destroyed_count}
				,{"achieved_objectives", SerializeList(achieved_objectives)}
				,{"objective_statistic", SerializeList(objective_statistic)}
				,{"achieved_limited_objectives", SerializeList(achieved_limited_objectives)}
				,{"limited_objective_statistic", SerializeList(limited_objective_statistic)}
				,{"interior", interior.Serialize()}
				,{"data_link", data_link.Serialize()}
				,{"rob_req", rob_req}
				,{"is_in_japan", is_in_japan}
				,{"incomplete_battle_type", incomplete_battle_type}
				,{"incomplete_battle_id", incomplete_battle_id}
				,{"is_user_review_notice", is_user_review_notice}
				,{"arena_info", arena_info == null ? null : arena_info.Serialize()}
				,{"chat_connection_info", chat_connection_info.Serialize()}
			};
		}
	}
	/// <summary>
	/// Carries a partial update of person data as a dictionary of changed entries together with the
	/// keys that were removed.
	/// </summary>
	[System.Serializable]
	public class PersonDataResult : IDLiteBase
	{
		/// <summary>
		/// personデータの差分を返す
		/// </summary>
		public Dictionary<string, object> changed_dict;
		/// <summary>
		/// 削除されたデータのキーを返す
		/// </summary>
		public List<string> removed_keys;
		public PersonDataResult(Dictionary<string, object> changed_dict, List<string> removed_keys)
		{
			// constructor params
			this.changed_dict = changed_dict;
			this.removed_keys = removed_keys;

		}

		public PersonDataResult(Dictionary<string, object> dict)
		{
			// from dict
			changed_dict = (Dictionary<string, object>)GetItem(dict, "changed_dict");
			// Each removed key passes through ParseString, so the list is built as strings
			// whatever form the raw elements arrive in.
			removed_keys = GetList<string>(dict, "removed_keys", (o) => {
				return ParseString(o);
			});
		}
		public override string ToString()
		{
			return string.Concat("PersonDataResult("
				,"changed_dict=", changed_dict ,", "
				,"removed_keys=", removed_keys
							,")");
		}
		/// <summary>
		/// Puts the same dictionary and list instances into the result, not copies, so changing the
		/// returned entries changes this object's fields too.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object> {
				{"changed_dict", changed_dict}
				,{"removed_keys", removed_keys}
			};
		}
	}
	/// <summary>
	/// Profile lookup result holding another player's person data and, optionally, their alliance.
	/// </summary>
	[System.Serializable]
	public class PersonGetProfileBySnsResponse : IDLiteBase
	{
		public OtherPerson person;
		public OtherAlliance alliance;
		public PersonGetProfileBySnsResponse(OtherPerson person, OtherAlliance alliance)
		{
			// constructor params
			this.person = person;
			this.alliance = alliance;

		}

		/// <summary>
		/// person is always constructed, while alliance stays null when its entry is null;
		/// Serialize follows the same split and calls person.Serialize unconditionally.
		/// </summary>
		public PersonGetProfileBySnsResponse(Dictionary<string, object> dict)
		{
			// from dict
			person = new OtherPerson((Dictionary<string, object>)GetItem(dict, "person"));
			alliance = GetItem(dict, "alliance") == null ? null : new OtherAlliance((Dictionary<string, object>)GetItem(dict, "alliance"));
		}
		public override string ToString()
		{
			return string.Concat("PersonGetProfileBySnsResponse("
				,"person=", person ,", "
				,"alliance=", alliance
							,")");
		}
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object> {
				{"person", person.Serialize()}
				,{"alliance", alliance == null ? null : alliance.Serialize()}
			};
		}
	}
	/// <summary>
	/// Same shape as the SNS profile response with invite and arena data added; all three fields
	/// besides person are optional.
	/// </summary>
	[System.Serializable]
	public class PersonGetProfileResponse : IDLiteBase
	{
		public OtherPerson person;
		public OtherAlliance alliance;
		public InviteInfo invite_info;
		public ArenaInfo arena_info;
		public PersonGetProfileResponse(OtherPerson person, OtherAlliance alliance, InviteInfo invite_info, ArenaInfo arena_info)
		{
			// constructor params
			this.person = person;
			this.alliance = alliance;
			this.invite_info = invite_info;
			this.arena_info = arena_info;

		}

		/// <summary>
		/// Each optional field is null-tested with its own GetItem call before construction, so any
		/// combination of them may be absent while person is always built.
		/// </summary>
		public PersonGetProfileResponse(Dictionary<string, object> dict)
		{
			// from dict
			person = new OtherPerson((Dictionary<string, object>)GetItem(dict, "person"));
			alliance = GetItem(dict, "alliance") == null ? null : new OtherAlliance((Dictionary<string, object>)GetItem(dict, "alliance"));
			invite_info = GetItem(dict, "invite_info") == null ? null : new InviteInfo((Dictionary<string, object>)GetItem(dict, "invite_info"));
			arena_info = GetItem(dict, "arena_info") == null ? null : new ArenaInfo((Dictionary<string, object>)GetItem(dict, "arena_info"));
		}
		public override string ToString()
		{
			return string.Concat("PersonGetProfileResponse("
				,"person=", person ,", "
				,"alliance=", alliance ,", "
				,"invite_info=", invite_info ,", "
				,"arena_info=", arena_info
							,")");
		}
		/// <summary>
		/// Writes null under the key of each absent optional field; person is dereferenced directly
		/// and must be set.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object> {
				{"person", person.Serialize()}
				,{"alliance", alliance == null ? null : alliance.Serialize()}
				,{"invite_info", invite_info == null ? null : invite_info.Serialize()}
				,{"arena_info", arena_info == null ? null : arena_info.Serialize()}
			};
		}
	}
	/// <summary>
	/// One owned hero, identified by a 64-bit id, with its experience, level, level cap progress
	/// and the master id that links it to hero master data.
	/// </summary>
	[System.Serializable]
	public class PersonHero : IDLiteBase
	{
		public long id;
		public int exp;
		public int level_cap_up_count;
		public int level;
		public int hero_m_id;
		public long created_at;
		/// <summary>
		/// Stores the values as given; nothing here ties level to exp or to level_cap_up_count.
		/// </summary>
		public PersonHero(long id, int exp, int level_cap_up_count, int level, int hero_m_id, long created_at)
		{
			// constructor params
			this.id = id;
			this.exp = exp;
			this.level_cap_up_count = level_cap_up_count;
			this.level = level;
			this.hero_m_id = hero_m_id;
			this.created_at = created_at;

		}

		/// <summary>
		/// id and created_at use ParseLong and the rest ParseInt; Serialize keeps the same types on
		/// the way out.
		/// </summary>
		public PersonHero(Dictionary<string, object> dict)
		{
			// from dict
			id = ParseLong(GetItem(dict, "id"));
			exp = ParseInt(GetItem(dict, "exp"));
			level_cap_up_count = ParseInt(GetItem(dict, "level_cap_up_count"));
			level = ParseInt(GetItem(dict, "level"));
			hero_m_id = ParseInt(GetItem(dict, "hero_m_id"));
			created_at = ParseLong(GetItem(dict, "created_at"));
		}
		public override string ToString()
		{
			return string.Concat("PersonHero("
				,"id=", id ,", "
				,"exp=", exp ,", "
				,"level_cap_up_count=", level_cap_up_count ,", "
				,"level=", level ,", "
				,"hero_m_id=", hero_m_id ,", "
				,"created_at=", created_at
							,")");
		}
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object> {
				{"id", id}
				,{"exp", exp}
				,{"level_cap_up_count", level_cap_up_count}
				,{"level", level}
				,{"hero_m_id", hero_m_id}
				,{"created_at", created_at}
			};
		}
	}
	/// <summary>
	/// Pairs a person id with a hero master id; these two fields make up the whole record.
	/// </summary>
	[System.Serializable]
	public class PersonHeroKnown : IDLiteBase
	{
		public long person_id;
		public int hero_m_id;
		public PersonHeroKnown(long person_id, int hero_m_id)
		{
			// constructor params
			this.person_id = person_id;
			this.hero_m_id = hero_m_id;

		}

		public PersonHeroKnown(Dictionary<string, object> dict)
		{
			// from dict
			person_id = ParseLong(GetItem(dict, "person_id"));
			hero_m_id = ParseInt(GetItem(dict, "hero_m_id"));
		}
		public override string ToString()
		{
			return string.Concat("PersonHeroKnown("
				,"person_id=", person_id ,", "
				,"hero_m_id=", hero_m_id
							,")");
		}
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object> {
				{"person_id", person_id}
				,{"hero_m_id", hero_m_id}
			};
		}
	}
	/// <summary>
	/// An owned item stack that also implements the DataModel item interfaces, exposing master-data
	/// and shop fields through properties that look them up on demand.
	/// </summary>
	[System.Serializable]
	public class PersonItem : IDLiteBase
		,DataModel.IMyItemBase
		,DataModel.IMyItem
	{
		public int item_m_id;
		public int amount;
		public PersonItem(int item_m_id, int amount)
		{
			// constructor params
			this.item_m_id = item_m_id;
			this.amount = amount;

		}

		/// <summary>
		/// Only item_m_id and amount are stored; everything else the interfaces expose is derived
		/// from them at read time.
		/// </summary>
		public PersonItem(Dictionary<string, object> dict)
		{
			// from dict
			item_m_id = ParseInt(GetItem(dict, "item_m_id"));
			amount = ParseInt(GetItem(dict, "amount"));
		}
		public override string ToString()
		{
			return string.Concat("PersonItem("
				,"item_m_id=", item_m_id ,", "
				,"amount=", amount
							,")");
		}
		/// <summary>
		/// Only the two stored fields are written; shop data goes out through
		/// SerializeByShopCommodity instead.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object> {
				{"item_m_id", item_m_id}
				,{"amount", amount}
			};
		}
		/// <summary>
		/// ItemMID and Amount expose the stored fields for the item interfaces; ItemMID also keys
		/// every master and shop lookup below.
		/// </summary>
		public int ItemMID
		{
			get {
				return item_m_id;
			}
		}
		public int Amount
		{
			get {
				return amount;
			}
		}
		/// <summary>
		/// Private accessor that fetches the item master by ItemMID from the global item repository
		/// each time it is read, so every property built on it repeats that lookup.
		/// </summary>
		ItemMaster master
		{
			get {
				return DataModelImplements.G.itemMRepos.GetItemMaster (ItemMID);
			}
		}
		/// <summary>
		/// Type, Name, Graphic, Description and the accessors after them pass master values through
		/// unchanged, so they reflect the repository rather than this record.
		/// </summary>
		public ItemEffectType Type
		{
			get {
				return master.Type ;
			}
		}
		public string Name
		{
			get {
				return master.Name ;
			}
		}
		public string Graphic
		{
			get {
				return master.Graphic ;
			}
		}
		public string Description
		{
			get {
				return  master.Description ;
			}
		}
		public string UseMessage {
			get {
				return master.UseMessage;
			}
		}
		public AtlasType Atlas {
			get {
				return master.atlas;
			}
		}
		public int SortId {
			get {
				return master.sort_id;
			}
		}
		/// <summary>
		/// Maps a null thumbnail_graphic to string.Empty, so callers get a non-null string even
		/// when the master has no thumbnail.
		/// </summary>
		public string ThumbnailGraphic {
			get {
				return master.thumbnail_graphic == null ? string.Empty : master.thumbnail_graphic;
			}
		}
		/// <summary>
		/// Fixed at 99 for every item, independent of item_m_id, amount and the master record.
		/// </summary>
		public int AmountLimit {
			get {
				return 99;
			}
		}
		/// <summary>
		/// Cached best-price commodity, filled lazily by ShopCommodity; it is not part of Serialize
		/// or the dictionary constructor, so a rebuilt PersonItem starts with it unset.
		/// </summary>
		DataModel.IShopCommodity shopCommodity;
		public DataModel.IShopCommodity ShopCommodity {
			get {
				// Refetches when nothing is cached or the cached commodity is a sale whose
				// SaleRemainingTime has reached 0. Example: a cached sale with 0 remaining
				// triggers a new GetBestPriceCommodityByItemId call, while a non-sale commodity
				// stays cached; if the service returns null, each later read calls it again.
				if (shopCommodity == null || ( shopCommodity.IsSale &&  shopCommodity.SaleRemainingTime == 0)) {
					shopCommodity = DataModelImplements.G.shopService.GetBestPriceCommodityByItemId (ItemMID);
				}
				return shopCommodity;
			}
		}
		/// <summary>
		/// Falls back to 0 when no commodity is found; ShopCommodity is read twice here, and the
		/// second read can refetch.
		/// </summary>
		public int Price {
			get {
				return ShopCommodity == null ? 0 : ShopCommodity.Cost;
			}
		}
		/// <summary>
		/// Returns false when no commodity is found, instead of dereferencing null.
		/// </summary>
		public bool IsSale {
			get {
				return ShopCommodity == null ? false : ShopCommodity.IsSale;
			}
		}
		public int EffectValue {
			get {
				return master.effect_value;
			}
		}
		/// <summary>
		/// Converts EffectValue through DataModel.Permillion.ToRate; Effect2Rate applies the same
		/// conversion to Effect2Value.
		/// </summary>
		public double EffectRate {
			get {
				return DataModel.Permillion.ToRate (EffectValue);
			}
		}
		/// <summary>
		/// effect_value2 is nullable in the master; a missing value becomes 0, which Effect2Rate
		/// then converts.
		/// </summary>
		public int Effect2Value {
			get {
				return master.effect_value2.HasValue ? master.effect_value2.Value : 0;
			}
		}
		public double Effect2Rate {
			get {
				return DataModel.Permillion.ToRate (Effect2Value);
			}
		}

		/// <summary>
		/// Builds the shop payload from ShopCommodity, using -1 as the id and Price's 0 as the cost
		/// when no commodity is found. Example: with no commodity the result is shop_commodity_m_id
		/// = -1 and cost = 0.
		/// </summary>
		public Dictionary<string, object> SerializeByShopCommodity() {
			return new Dictionary<string, object>() {
				{"shop_commodity_m_id", ShopCommodity == null ? -1 : ShopCommodity.ID},
				{"cost", Price},
			};
		}
	}
}
