/*
 * Holds the data returned by the account login call and converts it between typed fields and a
 * string-keyed dictionary. The dictionary constructor reads each key with the IDLiteBase helpers
 * and builds nested objects and lists through their own dictionary constructors. Serialize writes
 * the same keys back, calling Serialize on nested objects and SerializeList on lists. Three nested
 * sections, alliance, my_join_application and arena_info, are optional: they are null-checked on
 * read and written as null when absent. Every other nested object is built and serialized
 * unconditionally, so Serialize expects those to be non-null.
 */
using System.Collections.Generic;

namespace Sisters
{
	/// <summary>
	/// The Serializable attribute lets serializers that honor it handle the public fields; the
	/// dictionary round trip in this class does not depend on it.
	/// </summary>
	[System.Serializable]
	public class AccountLoginResponse : IDLiteBase
	{
		/// <summary>
		/// Each List field is filled through IDLiteBase.GetList with a per-element factory and
		/// written back through SerializeList, so each element type must offer both a dictionary
		/// constructor and a Serialize method.
		/// </summary>
		public List<AllianceLimitedCommodityCounter> alliance_limited_commodity_counter;

		/// <summary>
		/// Optional: null when the dictionary has no alliance entry, and Serialize then writes a
		/// null value under this key instead of a nested dictionary.
		/// </summary>
		public PrivateAlliance alliance;

		public List<AllianceMemberWithPersonInfo> alliance_member_list;

		/// <summary>
		/// Optional in the same way as alliance: null when the dictionary yields nothing for
		/// my_join_application.
		/// </summary>
		public AllianceJoinAppWithAllianceInfo my_join_application;

		public List<PersonBattleDeck> decks;

		public List<PersonHero> heroes;

		public List<PersonItem> items;

		public List<PersonLimitedCommodityCounter> limited_commodity_counter;

		public List<PersonLimitedVirtualMoneyCounter> limited_virtual_money_counter;

		/// <summary>
		/// Required: unlike alliance, this is built without a null check and Serialize calls
		/// person.Serialize() directly, so a null here makes Serialize throw a
		/// NullReferenceException.
		/// </summary>
		public PrivatePerson person;

		/// <summary>
		/// token and dbhash are read through IDLiteBase.ParseString, and Serialize writes them back
		/// as they are held.
		/// </summary>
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

		/// <summary>
		/// Stored as a raw int; no range or meaning is enforced here.
		/// </summary>
		public int rob_req;

		public bool is_in_japan;

		/// <summary>
		/// incomplete_battle_type is kept as a raw int rather than an enum, and
		/// incomplete_battle_id as a long read with ParseLong, so an id beyond the int range is
		/// held in full.
		/// </summary>
		public int incomplete_battle_type;

		public long incomplete_battle_id;

		public bool is_user_review_notice;

		/// <summary>
		/// Optional, like alliance: null-checked when read and serialized as null when absent.
		/// </summary>
		public ArenaInfo arena_info;

		/// <summary>
		/// Required, like person: built unconditionally and serialized with a direct Serialize
		/// call.
		/// </summary>
		public ChatConnectionInfo chat_connection_info;

		/// <summary>
		/// Stores each argument as given, in field order; lists and nested objects are kept by
		/// reference, so later changes to a passed list show through this object. No argument is
		/// checked, so passing null for person, async_offensive_battle_count, login_bonus_info,
		/// interior, data_link or chat_connection_info leads to a NullReferenceException in
		/// Serialize.
		/// </summary>
		public AccountLoginResponse(List<AllianceLimitedCommodityCounter> alliance_limited_commodity_counter, PrivateAlliance alliance, List<AllianceMemberWithPersonInfo> alliance_member_list, AllianceJoinAppWithAllianceInfo my_join_application, List<PersonBattleDeck> decks, List<PersonHero> heroes, List<PersonItem> items, List<PersonLimitedCommodityCounter> limited_commodity_counter, List<PersonLimitedVirtualMoneyCounter> limited_virtual_money_counter, PrivatePerson person, string token, string dbhash, AsyncOffensiveBattleCount async_offensive_battle_count, LoginBonusInitialInfo login_bonus_info, List<SpecialNews> special_news, int one_x_one_expand_object_destroyed_count, int two_x_two_expand_object_destroyed_count, int four_x_four_expand_object_destroyed_count, List<PersonAchievedObjective> achieved_objectives, List<PersonObjectiveStatistic> objective_statistic, List<PersonAchievedLimitedObjective> achieved_limited_objectives, List<PersonLimitedObjectiveStatistic> limited_objective_statistic, Interior interior, DeviceDataLinkState data_link, int rob_req, bool is_in_japan, int incomplete_battle_type, long incomplete_battle_id, bool is_user_review_notice, ArenaInfo arena_info, ChatConnectionInfo chat_connection_info)
		{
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
		/// Builds the response from a decoded dictionary, using each field's name as its key. For
		/// lists, the lambda casts each element it receives to Dictionary&lt;string, object&gt;
		/// before calling the element type's dictionary constructor, so an element of any other
		/// non-null type throws InvalidCastException.
		/// </summary>
		public AccountLoginResponse(Dictionary<string, object> dict)
		{
			this.alliance_limited_commodity_counter = IDLiteBase.GetList<AllianceLimitedCommodityCounter>(dict, "alliance_limited_commodity_counter", (object o) => new AllianceLimitedCommodityCounter((Dictionary<string, object>)o));
			// For an optional section, GetItem is called once for the null test and again for the
			// value; a null result leaves the field null and skips the PrivateAlliance
			// constructor.
			this.alliance = ((IDLiteBase.GetItem(dict, "alliance") != null) ? new PrivateAlliance((Dictionary<string, object>)IDLiteBase.GetItem(dict, "alliance")) : null);
			this.alliance_member_list = IDLiteBase.GetList<AllianceMemberWithPersonInfo>(dict, "alliance_member_list", (object o) => new AllianceMemberWithPersonInfo((Dictionary<string, object>)o));
			this.my_join_application = ((IDLiteBase.GetItem(dict, "my_join_application") != null) ? new AllianceJoinAppWithAllianceInfo((Dictionary<string, object>)IDLiteBase.GetItem(dict, "my_join_application")) : null);
			this.decks = IDLiteBase.GetList<PersonBattleDeck>(dict, "decks", (object o) => new PersonBattleDeck((Dictionary<string, object>)o));
			this.heroes = IDLiteBase.GetList<PersonHero>(dict, "heroes", (object o) => new PersonHero((Dictionary<string, object>)o));
			this.items = IDLiteBase.GetList<PersonItem>(dict, "items", (object o) => new PersonItem((Dictionary<string, object>)o));
			this.limited_commodity_counter = IDLiteBase.GetList<PersonLimitedCommodityCounter>(dict, "limited_commodity_counter", (object o) => new PersonLimitedCommodityCounter((Dictionary<string, object>)o));
			this.limited_virtual_money_counter = IDLiteBase.GetList<PersonLimitedVirtualMoneyCounter>(dict, "limited_virtual_money_counter", (object o) => new PersonLimitedVirtualMoneyCounter((Dictionary<string, object>)o));
			// No null test here: if GetItem yields null, the cast still succeeds and null is
			// passed on to the PrivatePerson constructor.
			this.person = new PrivatePerson((Dictionary<string, object>)IDLiteBase.GetItem(dict, "person"));
			this.token = IDLiteBase.ParseString(IDLiteBase.GetItem(dict, "token"));
			this.dbhash = IDLiteBase.ParseString(IDLiteBase.GetItem(dict, "dbhash"));
			// async_offensive_battle_count, login_bonus_info, interior, data_link and
			// chat_connection_info follow the same unconditional pattern as person.
			this.async_offensive_battle_count = new AsyncOffensiveBattleCount((Dictionary<string, object>)IDLiteBase.GetItem(dict, "async_offensive_battle_count"));
			this.login_bonus_info = new LoginBonusInitialInfo((Dictionary<string, object>)IDLiteBase.GetItem(dict, "login_bonus_info"));
			this.special_news = IDLiteBase.GetList<SpecialNews>(dict, "special_news", (object o) => new SpecialNews((Dictionary<string, object>)o));
			this.one_x_one_expand_object_destroyed_count = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "one_x_one_expand_object_destroyed_count"));
			this.two_x_two_expand_object_destroyed_count = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "two_x_two_expand_object_destroyed_count"));
			this.four_x_four_expand_object_destroyed_count = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "four_x_four_expand_object_destroyed_count"));
			this.achieved_objectives = IDLiteBase.GetList<PersonAchievedObjective>(dict, "achieved_objectives", (object o) => new PersonAchievedObjective((Dictionary<string, object>)o));
			this.objective_statistic = IDLiteBase.GetList<PersonObjectiveStatistic>(dict, "objective_statistic", (object o) => new PersonObjectiveStatistic((Dictionary<string, object>)o));
			this.achieved_limited_objectives = IDLiteBase.GetList<PersonAchievedLimitedObjective>(dict, "achieved_limited_objectives", (object o) => new PersonAchievedLimitedObjective((Dictionary<string, object>)o));
			this.limited_objective_statistic = IDLiteBase.GetList<PersonLimitedObjectiveStatistic>(dict, "limited_objective_statistic", (object o) => new PersonLimitedObjectiveStatistic((Dictionary<string, object>)o));
			this.interior = new Interior((Dictionary<string, object>)IDLiteBase.GetItem(dict, "interior"));
			this.data_link = new DeviceDataLinkState((Dictionary<string, object>)IDLiteBase.GetItem(dict, "data_link"));
			this.rob_req = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "rob_req"));
			this.is_in_japan = IDLiteBase.ParseBool(IDLiteBase.GetItem(dict, "is_in_japan"));
			this.incomplete_battle_type = IDLiteBase.ParseInt(IDLiteBase.GetItem(dict, "incomplete_battle_type"));
			// ParseLong matches the long field, so an id above 2147483647 is not cut down to int
			// range on read.
			this.incomplete_battle_id = IDLiteBase.ParseLong(IDLiteBase.GetItem(dict, "incomplete_battle_id"));
			this.is_user_review_notice = IDLiteBase.ParseBool(IDLiteBase.GetItem(dict, "is_user_review_notice"));
			// arena_info is handled like alliance: it stays null when the dictionary has nothing
			// for it.
			this.arena_info = ((IDLiteBase.GetItem(dict, "arena_info") != null) ? new ArenaInfo((Dictionary<string, object>)IDLiteBase.GetItem(dict, "arena_info")) : null);
			this.chat_connection_info = new ChatConnectionInfo((Dictionary<string, object>)IDLiteBase.GetItem(dict, "chat_connection_info"));
		}

		/// <summary>
		/// Builds a one-line debug string of name=value pairs. string.Concat renders a null element
		/// as empty text, so an absent alliance prints as alliance= with nothing after it.
		/// </summary>
		public override string ToString()
		{
			// The object[] overload converts each value with its own ToString; List<T> does not
			// override ToString, so list fields show their type name rather than their elements.
			return "AccountLoginResponse(" + string.Concat(new object[]
			{
				"alliance_limited_commodity_counter=",
				this.alliance_limited_commodity_counter,
				", alliance=",
				this.alliance,
				", alliance_member_list=",
				this.alliance_member_list,
				", my_join_application=",
				this.my_join_application,
				", decks=",
				this.decks,
				", heroes=",
				this.heroes,
				", items=",
				this.items,
				", limited_commodity_counter=",
				this.limited_commodity_counter,
				", limited_virtual_money_counter=",
				this.limited_virtual_money_counter,
				", person=",
				this.person,
				", token=",
				this.token,
				", dbhash=",
				this.dbhash,
				", async_offensive_battle_count=",
				this.async_offensive_battle_count,
				", login_bonus_info=",
				this.login_bonus_info,
				", special_news=",
				this.special_news,
				", one_x_one_expand_object_destroyed_count=",
				this.one_x_one_expand_object_destroyed_count,
				", two_x_two_expand_object_destroyed_count=",
				this.two_x_two_expand_object_destroyed_count,
				", four_x_four_expand_object_destroyed_count=",
				this.four_x_four_expand_object_destroyed_count,
				", achieved_objectives=",
				this.achieved_objectives,
				", objective_statistic=",
				this.objective_statistic,
				", achieved_limited_objectives=",
				this.achieved_limited_objectives,
				", limited_objective_statistic=",
				this.limited_objective_statistic,
				", interior=",
				this.interior,
				", data_link=",
				this.data_link,
				", rob_req=",
				this.rob_req,
				", is_in_japan=",
				this.is_in_japan,
				", incomplete_battle_type=",
				this.incomplete_battle_type,
				", incomplete_battle_id=",
				this.incomplete_battle_id,
				", is_user_review_notice=",
				this.is_user_review_notice,
				", arena_info=",
				this.arena_info,
				", chat_connection_info=",
				this.chat_connection_info,
				")"
			});
		}

		/// <summary>
		/// Writes every field under the same key the dictionary constructor reads, so the result
		/// has the shape that constructor expects. Optional sections become null when absent, and
		/// ints, bools and the long id are boxed into the object values.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			// A new top-level dictionary is created on each call, so adding or removing keys in
			// the result does not change this object.
			return new Dictionary<string, object>
			{
				{
					"alliance_limited_commodity_counter",
					IDLiteBase.SerializeList<AllianceLimitedCommodityCounter>(this.alliance_limited_commodity_counter)
				},
				{
					"alliance",
					(this.alliance != null) ? this.alliance.Serialize() : null
				},
				{
					"alliance_member_list",
					IDLiteBase.SerializeList<AllianceMemberWithPersonInfo>(this.alliance_member_list)
				},
				{
					"my_join_application",
					(this.my_join_application != null) ? this.my_join_application.Serialize() : null
				},
				{
					"decks",
					IDLiteBase.SerializeList<PersonBattleDeck>(this.decks)
				},
				{
					"heroes",
					IDLiteBase.SerializeList<PersonHero>(this.heroes)
				},
				{
					"items",
					IDLiteBase.SerializeList<PersonItem>(this.items)
				},
				{
					"limited_commodity_counter",
					IDLiteBase.SerializeList<PersonLimitedCommodityCounter>(this.limited_commodity_counter)
				},
				{
					"limited_virtual_money_counter",
					IDLiteBase.SerializeList<PersonLimitedVirtualMoneyCounter>(this.limited_virtual_money_counter)
				},
				{
					"person",
					this.person.Serialize()
				},
				{
					"token",
					this.token
				},
				{
					"dbhash",
					this.dbhash
				},
				{
					"async_offensive_battle_count",
					this.async_offensive_battle_count.Serialize()
				},
				{
					"login_bonus_info",
					this.login_bonus_info.Serialize()
				},
				{
					"special_news",
					IDLiteBase.SerializeList<SpecialNews>(this.special_news)
				},
				{
					"one_x_one_expand_object_destroyed_count",
					this.one_x_one_expand_object_destroyed_count
				},
				{
					"two_x_two_expand_object_destroyed_count",
					this.two_x_two_expand_object_destroyed_count
				},
				{
					"four_x_four_expand_object_destroyed_count",
					this.four_x_four_expand_object_destroyed_count
				},
				{
					"achieved_objectives",
					IDLiteBase.SerializeList<PersonAchievedObjective>(this.achieved_objectives)
				},
				{
					"objective_statistic",
					IDLiteBase.SerializeList<PersonObjectiveStatistic>(this.objective_statistic)
				},
				{
					"achieved_limited_objectives",
					IDLiteBase.SerializeList<PersonAchievedLimitedObjective>(this.achieved_limited_objectives)
				},
				{
					"limited_objective_statistic",
					IDLiteBase.SerializeList<PersonLimitedObjectiveStatistic>(this.limited_objective_statistic)
				},
				{
					"interior",
					this.interior.Serialize()
				},
				{
					"data_link",
					this.data_link.Serialize()
				},
				{
					"rob_req",
					this.rob_req
				},
				{
					"is_in_japan",
					this.is_in_japan
				},
				{
					"incomplete_battle_type",
					this.incomplete_battle_type
				},
				{
					"incomplete_battle_id",
					this.incomplete_battle_id
				},
				{
					"is_user_review_notice",
					this.is_user_review_notice
				},
				{
					"arena_info",
					(this.arena_info != null) ? this.arena_info.Serialize() : null
				},
				{
					"chat_connection_info",
					this.chat_connection_info.Serialize()
				}
			};
		}
	}
}
