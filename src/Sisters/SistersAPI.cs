/*
 * Converts game records between typed objects and string-keyed dictionaries, in both directions.
 * Each type has a field-wise constructor, a dictionary constructor and a Serialize override that
 * writes the fields back under the same keys the dictionary constructor reads. The dictionary
 * constructor takes scalars from GetItem through the base class Parse helpers, builds nested
 * records by casting the item to a dictionary and calling that record's own dictionary
 * constructor, and builds lists through GetList with one converter per element. Serialize mirrors
 * this by calling Serialize on nested records and SerializeList on lists of records. Instances
 * share no state, and the constructors read keys in the order the fields are declared.
 */
namespace Sisters {
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	using UnityEngine;

	/// <summary>
	/// Wraps a list of alliance members, each carrying person info, under the single key
	/// "member_list".
	/// </summary>
	[Serializable]
	public class GetOtherAllianceMemberResponse : IDLiteBase {
		public List<AllianceMemberWithPersonInfo> member_list;

		public GetOtherAllianceMemberResponse(List<AllianceMemberWithPersonInfo> member_list) {
			this.member_list = member_list;
		}

		/// <summary>
		/// GetList hands every element of "member_list" to the lambda, which casts it to a
		/// dictionary before building the member, so an element of any other type throws
		/// InvalidCastException.
		/// </summary>
		public GetOtherAllianceMemberResponse(Dictionary<string, object> dict) {
			this.member_list = GetList<AllianceMemberWithPersonInfo>(dict, "member_list", (object o) => {
				return new AllianceMemberWithPersonInfo((Dictionary<string, object>)o);
			});
		}

		public override string ToString() {
			return "GetOtherAllianceMemberResponse(member_list=" + this.member_list + ")";
		}

		/// <summary>
		/// SerializeList turns the member records back into a list, so the output uses the same
		/// "member_list" key this type's dictionary constructor reads.
		/// </summary>
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "member_list", SerializeList(this.member_list) }
			};
		}
	}

	/// <summary>
	/// Bundles three nested records (city, civilization and person) that are parsed and serialized
	/// as separate sub-dictionaries.
	/// </summary>
	[Serializable]
	public class GetOtherCityDataResponse : IDLiteBase {
		public OtherCityData city_data;
		public OtherCivilizationData civilization_data;
		public OtherPerson person;

		public GetOtherCityDataResponse(OtherCityData city_data, OtherCivilizationData civilization_data, OtherPerson person) {
			this.city_data = city_data;
			this.civilization_data = civilization_data;
			this.person = person;
		}

		/// <summary>
		/// The three items are cast and built in order: city_data, then civilization_data, then
		/// person. If one cast or nested constructor throws, construction stops there and the later
		/// fields are never set.
		/// </summary>
		public GetOtherCityDataResponse(Dictionary<string, object> dict) {
			this.city_data = new OtherCityData((Dictionary<string, object>)GetItem(dict, "city_data"));
			this.civilization_data = new OtherCivilizationData((Dictionary<string, object>)GetItem(dict, "civilization_data"));
			this.person = new OtherPerson((Dictionary<string, object>)GetItem(dict, "person"));
		}

		public override string ToString() {
			return "GetOtherCityDataResponse(city_data=" + this.city_data + ", civilization_data=" + this.civilization_data + ", person=" + this.person + ")";
		}

		/// <summary>
		/// Each nested record's Serialize is called directly, so all three fields must be non-null
		/// here or a NullReferenceException is thrown.
		/// </summary>
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "city_data", this.city_data.Serialize() },
				{ "civilization_data", this.civilization_data.Serialize() },
				{ "person", this.person.Serialize() }
			};
		}
	}

	/// <summary>
	/// Holds a plain list of strings rather than records, which is why it takes a different path in
	/// both directions.
	/// </summary>
	[Serializable]
	public class GetPresetListResponse : IDLiteBase {
		public List<string> preset_list;

		public GetPresetListResponse(List<string> preset_list) {
			this.preset_list = preset_list;
		}

		/// <summary>
		/// Each element goes through ParseString instead of a dictionary cast, since the elements
		/// are scalar strings and not nested records.
		/// </summary>
		public GetPresetListResponse(Dictionary<string, object> dict) {
			this.preset_list = GetList<string>(dict, "preset_list", (object o) => {
				return ParseString(o);
			});
		}

		public override string ToString() {
			return "GetPresetListResponse(preset_list=" + this.preset_list + ")";
		}

		/// <summary>
		/// The list needs no SerializeList pass because its elements are already plain strings, so
		/// the returned dictionary holds the same list instance as the field, and later changes to
		/// one show in the other.
		/// </summary>
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "preset_list", this.preset_list }
			};
		}
	}

	/// <summary>
	/// Pairs a list of alliance members with one nested visitors record.
	/// </summary>
	[Serializable]
	public class GetVisitorListResponse : IDLiteBase {
		public List<AllianceMemberWithPersonInfo> alliance_member_list;
		public PersonVisitorsInfo person_visitors_info;

		public GetVisitorListResponse(List<AllianceMemberWithPersonInfo> alliance_member_list, PersonVisitorsInfo person_visitors_info) {
			this.alliance_member_list = alliance_member_list;
			this.person_visitors_info = person_visitors_info;
		}

		/// <summary>
		/// The list is read before the nested record. A failure in either the element casts or the
		/// person_visitors_info cast stops construction at that point.
		/// </summary>
		public GetVisitorListResponse(Dictionary<string, object> dict) {
			this.alliance_member_list = GetList<AllianceMemberWithPersonInfo>(dict, "alliance_member_list", (object o) => {
				return new AllianceMemberWithPersonInfo((Dictionary<string, object>)o);
			});
			this.person_visitors_info = new PersonVisitorsInfo((Dictionary<string, object>)GetItem(dict, "person_visitors_info"));
		}

		public override string ToString() {
			return "GetVisitorListResponse(alliance_member_list=" + this.alliance_member_list + ", person_visitors_info=" + this.person_visitors_info + ")";
		}

		/// <summary>
		/// person_visitors_info must be non-null because its Serialize is called unconditionally.
		/// The list goes through SerializeList like other record lists.
		/// </summary>
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "alliance_member_list", SerializeList(this.alliance_member_list) },
				{ "person_visitors_info", this.person_visitors_info.Serialize() }
			};
		}
	}

	/// <summary>
	/// Carries one string under the key "payload". It is read with ParseString and written back as
	/// is.
	/// </summary>
	[Serializable]
	public class GooglePrePurchaseResponse : IDLiteBase {
		public string payload;

		public GooglePrePurchaseResponse(string payload) {
			this.payload = payload;
		}

		/// <summary>
		/// ParseString is used here, not ParseNullableString as for Information.title, so this key
		/// is read through the same path as other required strings.
		/// </summary>
		public GooglePrePurchaseResponse(Dictionary<string, object> dict) {
			this.payload = ParseString(GetItem(dict, "payload"));
		}

		public override string ToString() {
			return "GooglePrePurchaseResponse(payload=" + this.payload + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "payload", this.payload }
			};
		}
	}

	/// <summary>
	/// Groups a possession record with two lists of records, all parsed from one dictionary.
	/// </summary>
	[Serializable]
	public class GooglePurchaseResponse : IDLiteBase {
		public PersonPossession possession;
		public List<PersonItem> items;
		public List<PersonLimitedVirtualMoneyCounter> limited_virtual_money_counter;

		public GooglePurchaseResponse(PersonPossession possession, List<PersonItem> items, List<PersonLimitedVirtualMoneyCounter> limited_virtual_money_counter) {
			this.possession = possession;
			this.items = items;
			this.limited_virtual_money_counter = limited_virtual_money_counter;
		}

		/// <summary>
		/// The order is possession, then items, then limited_virtual_money_counter. Each list
		/// element must be a dictionary, or the cast in its lambda throws.
		/// </summary>
		public GooglePurchaseResponse(Dictionary<string, object> dict) {
			this.possession = new PersonPossession((Dictionary<string, object>)GetItem(dict, "possession"));
			this.items = GetList<PersonItem>(dict, "items", (object o) => {
				return new PersonItem((Dictionary<string, object>)o);
			});
			this.limited_virtual_money_counter = GetList<PersonLimitedVirtualMoneyCounter>(dict, "limited_virtual_money_counter", (object o) => {
				return new PersonLimitedVirtualMoneyCounter((Dictionary<string, object>)o);
			});
		}

		public override string ToString() {
			return "GooglePurchaseResponse(possession=" + this.possession + ", items=" + this.items + ", limited_virtual_money_counter=" + this.limited_virtual_money_counter + ")";
		}

		/// <summary>
		/// possession must be non-null for its Serialize call. Both lists pass through
		/// SerializeList and keep the same keys the dictionary constructor reads.
		/// </summary>
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "possession", this.possession.Serialize() },
				{ "items", SerializeList(this.items) },
				{ "limited_virtual_money_counter", SerializeList(this.limited_virtual_money_counter) }
			};
		}
	}

	/// <summary>
	/// Records one hero's value before and after an operation, with derived properties computed on
	/// each read and never stored or serialized.
	/// </summary>
	[Serializable]
	public class HeroChanges : IDLiteBase {
		public long person_hero_id;
		public int before;
		public int after;

		/// <summary>
		/// Difference computed as after minus before, so it is negative on a drop. For example,
		/// before 3 and after 5 gives 2, and before 5 and after 3 gives -2.
		/// </summary>
		public int delta {
			get {
				return this.after - this.before;
			}
		}

		/// <summary>
		/// True whenever the two values differ. It agrees with delta != 0 except when the int
		/// subtraction in delta wraps.
		/// </summary>
		public bool didChange {
			get {
				return this.after != this.before;
			}
		}

		/// <summary>
		/// Compares the two values directly instead of testing delta, so the answer stays right
		/// even for extreme values where after minus before would wrap. For example, before 3 and
		/// after 5 gives true.
		/// </summary>
		public bool didIncrease {
			get {
				return this.before < this.after;
			}
		}

		/// <summary>
		/// Mirror of didIncrease. At most one of the two is true, and both are false when the
		/// values are equal.
		/// </summary>
		public bool didDecrease {
			get {
				return this.after < this.before;
			}
		}

		public HeroChanges(long person_hero_id, int before, int after) {
			this.person_hero_id = person_hero_id;
			this.before = before;
			this.after = after;
		}

		/// <summary>
		/// The hero id is read as a long while before and after are read as ints, matching the
		/// field types. Serialize writes them back under the same three keys.
		/// </summary>
		public HeroChanges(Dictionary<string, object> dict) {
			this.person_hero_id = ParseLong(GetItem(dict, "person_hero_id"));
			this.before = ParseInt(GetItem(dict, "before"));
			this.after = ParseInt(GetItem(dict, "after"));
		}

		public override string ToString() {
			return "HeroChanges(person_hero_id=" + this.person_hero_id + ", before=" + this.before + ", after=" + this.after + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "person_hero_id", this.person_hero_id },
				{ "before", this.before },
				{ "after", this.after }
			};
		}
	}

	/// <summary>
	/// Pairs a long id with an int exp value under the keys "id" and "exp".
	/// </summary>
	[Serializable]
	public class HeroExp : IDLiteBase {
		public long id;
		public int exp;

		public HeroExp(long id, int exp) {
			this.id = id;
			this.exp = exp;
		}

		/// <summary>
		/// Both keys are required scalars read through ParseLong and ParseInt.
		/// </summary>
		public HeroExp(Dictionary<string, object> dict) {
			this.id = ParseLong(GetItem(dict, "id"));
			this.exp = ParseInt(GetItem(dict, "exp"));
		}

		public override string ToString() {
			return "HeroExp(id=" + this.id + ", exp=" + this.exp + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "id", this.id },
				{ "exp", this.exp }
			};
		}
	}

	/// <summary>
	/// Combines two HeroChanges, one under a level key and one under an exp key, with a list of
	/// reward items.
	/// </summary>
	[Serializable]
	public class HeroMergeResult : IDLiteBase {
		public HeroChanges hero_level_changes;
		public HeroChanges hero_exp_changes;
		public List<BattleRewardItem> exp_item_rewards;

		public HeroMergeResult(HeroChanges hero_level_changes, HeroChanges hero_exp_changes, List<BattleRewardItem> exp_item_rewards) {
			this.hero_level_changes = hero_level_changes;
			this.hero_exp_changes = hero_exp_changes;
			this.exp_item_rewards = exp_item_rewards;
		}

		/// <summary>
		/// Both change records use the same HeroChanges dictionary constructor and differ only in
		/// the key they are read from. The reward list is built last.
		/// </summary>
		public HeroMergeResult(Dictionary<string, object> dict) {
			this.hero_level_changes = new HeroChanges((Dictionary<string, object>)GetItem(dict, "hero_level_changes"));
			this.hero_exp_changes = new HeroChanges((Dictionary<string, object>)GetItem(dict, "hero_exp_changes"));
			this.exp_item_rewards = GetList<BattleRewardItem>(dict, "exp_item_rewards", (object o) => {
				return new BattleRewardItem((Dictionary<string, object>)o);
			});
		}

		public override string ToString() {
			return "HeroMergeResult(hero_level_changes=" + this.hero_level_changes + ", hero_exp_changes=" + this.hero_exp_changes + ", exp_item_rewards=" + this.exp_item_rewards + ")";
		}

		/// <summary>
		/// Both HeroChanges fields must be non-null for their Serialize calls. The rewards go
		/// through SerializeList.
		/// </summary>
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "hero_level_changes", this.hero_level_changes.Serialize() },
				{ "hero_exp_changes", this.hero_exp_changes.Serialize() },
				{ "exp_item_rewards", SerializeList(this.exp_item_rewards) }
			};
		}
	}

	/// <summary>
	/// Carries a single nested possession record.
	/// </summary>
	[Serializable]
	public class HeroSellResponse : IDLiteBase {
		public PersonPossession possession;

		public HeroSellResponse(PersonPossession possession) {
			this.possession = possession;
		}

		/// <summary>
		/// The "possession" item must be a dictionary for the cast to succeed before
		/// PersonPossession is built from it.
		/// </summary>
		public HeroSellResponse(Dictionary<string, object> dict) {
			this.possession = new PersonPossession((Dictionary<string, object>)GetItem(dict, "possession"));
		}

		public override string ToString() {
			return "HeroSellResponse(possession=" + this.possession + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "possession", this.possession.Serialize() }
			};
		}
	}

	/// <summary>
	/// Wraps a list of HonorRank records under "honor_ranks", with the same shape and keys as
	/// HonorRanksResponse.
	/// </summary>
	[Serializable]
	public class HonorMyRanksResponse : IDLiteBase {
		public List<HonorRank> honor_ranks;

		public HonorMyRanksResponse(List<HonorRank> honor_ranks) {
			this.honor_ranks = honor_ranks;
		}

		/// <summary>
		/// Every element is cast to a dictionary and passed to the HonorRank dictionary
		/// constructor, which in turn builds a nested OtherPerson.
		/// </summary>
		public HonorMyRanksResponse(Dictionary<string, object> dict) {
			this.honor_ranks = GetList<HonorRank>(dict, "honor_ranks", (object o) => {
				return new HonorRank((Dictionary<string, object>)o);
			});
		}

		public override string ToString() {
			return "HonorMyRanksResponse(honor_ranks=" + this.honor_ranks + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "honor_ranks", SerializeList(this.honor_ranks) }
			};
		}
	}

	/// <summary>
	/// One ranking entry: a nested person record plus three ints read and written under their own
	/// keys.
	/// </summary>
	[Serializable]
	public class HonorRank : IDLiteBase {
		public OtherPerson person;
		public int rank;
		public int points;
		public int data_position;

		public HonorRank(OtherPerson person, int rank, int points, int data_position) {
			this.person = person;
			this.rank = rank;
			this.points = points;
			this.data_position = data_position;
		}

		/// <summary>
		/// rank, points and data_position are parsed independently. Nothing here ties rank to
		/// points or to data_position.
		/// </summary>
		public HonorRank(Dictionary<string, object> dict) {
			this.person = new OtherPerson((Dictionary<string, object>)GetItem(dict, "person"));
			this.rank = ParseInt(GetItem(dict, "rank"));
			this.points = ParseInt(GetItem(dict, "points"));
			this.data_position = ParseInt(GetItem(dict, "data_position"));
		}

		public override string ToString() {
			return "HonorRank(person=" + this.person + ", rank=" + this.rank + ", points=" + this.points + ", data_position=" + this.data_position + ")";
		}

		/// <summary>
		/// person must be non-null for its Serialize call. The three ints are boxed straight into
		/// the dictionary.
		/// </summary>
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "person", this.person.Serialize() },
				{ "rank", this.rank },
				{ "points", this.points },
				{ "data_position", this.data_position }
			};
		}
	}

	/// <summary>
	/// Same structure and parsing as HonorMyRanksResponse, kept as a separate type.
	/// </summary>
	[Serializable]
	public class HonorRanksResponse : IDLiteBase {
		public List<HonorRank> honor_ranks;

		public HonorRanksResponse(List<HonorRank> honor_ranks) {
			this.honor_ranks = honor_ranks;
		}

		public HonorRanksResponse(Dictionary<string, object> dict) {
			this.honor_ranks = GetList<HonorRank>(dict, "honor_ranks", (object o) => {
				return new HonorRank((Dictionary<string, object>)o);
			});
		}

		public override string ToString() {
			return "HonorRanksResponse(honor_ranks=" + this.honor_ranks + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "honor_ranks", SerializeList(this.honor_ranks) }
			};
		}
	}

	/// <summary>
	/// One information entry with two enum fields and two nullable fields, which take the less
	/// common parsing paths in this code.
	/// </summary>
	[Serializable]
	public class Information : IDLiteBase {
		public long id;
		public string title;
		public string details;
		public InformationCategory information_category;
		public InformationType information_type;
		public long created_at;
		public bool is_new;
		public long? transfer_id;

		public Information(long id, string title, string details, InformationCategory information_category, InformationType information_type, long created_at, bool is_new, long? transfer_id) {
			this.id = id;
			this.title = title;
			this.details = details;
			this.information_category = information_category;
			this.information_type = information_type;
			this.created_at = created_at;
			this.is_new = is_new;
			this.transfer_id = transfer_id;
		}

		/// <summary>
		/// title is read with ParseNullableString while details uses ParseString, so title is the
		/// string field that may hold null.
		/// </summary>
		public Information(Dictionary<string, object> dict) {
			this.id = ParseLong(GetItem(dict, "id"));
			this.title = ParseNullableString(GetItem(dict, "title"));
			this.details = ParseString(GetItem(dict, "details"));
			// The enums arrive as ints and are cast with no range check. In C# such a cast keeps
			// any int value, including values the enum does not define.
			this.information_category = (InformationCategory)ParseInt(GetItem(dict, "information_category"));
			this.information_type = (InformationType)ParseInt(GetItem(dict, "information_type"));
			this.created_at = ParseLong(GetItem(dict, "created_at"));
			this.is_new = ParseBool(GetItem(dict, "is_new"));
			// transfer_id uses ParseNullableLong, so the field can be null, unlike id and
			// created_at, which are plain longs.
			this.transfer_id = ParseNullableLong(GetItem(dict, "transfer_id"));
		}

		public override string ToString() {
			return "Information(id=" + this.id + ", title=" + this.title + ", details=" + this.details + ", information_category=" + this.information_category + ", information_type=" + this.information_type + ", created_at=" + this.created_at + ", is_new=" + this.is_new + ", transfer_id=" + this.transfer_id + ")";
		}

		/// <summary>
		/// Enums are written back as ints so the dictionary constructor's ParseInt reads them
		/// again. A null transfer_id boxes to a null reference under its key.
		/// </summary>
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "id", this.id },
				{ "title", this.title },
				{ "details", this.details },
				{ "information_category", (int)this.information_category },
				{ "information_type", (int)this.information_type },
				{ "created_at", this.created_at },
				{ "is_new", this.is_new },
				{ "transfer_id", this.transfer_id }
			};
		}
	}

	/// <summary>
	/// Holds two Information lists, each with its own unread counter taken from the dictionary
	/// rather than counted from the list.
	/// </summary>
	[Serializable]
	public class InformationGetAllResponse : IDLiteBase {
		public List<Information> operation_news;
		public int operation_unread_count;
		public List<Information> alliance_information;
		public int alliance_unread_count;

		public InformationGetAllResponse(List<Information> operation_news, int operation_unread_count, List<Information> alliance_information, int alliance_unread_count) {
			this.operation_news = operation_news;
			this.operation_unread_count = operation_unread_count;
			this.alliance_information = alliance_information;
			this.alliance_unread_count = alliance_unread_count;
		}

		/// <summary>
		/// The keys are read in declared order, and the unread counts are stored as given, so a
		/// count need not match the number of entries in its list.
		/// </summary>
		public InformationGetAllResponse(Dictionary<string, object> dict) {
			this.operation_news = GetList<Information>(dict, "operation_news", (object o) => {
				return new Information((Dictionary<string, object>)o);
			});
			this.operation_unread_count = ParseInt(GetItem(dict, "operation_unread_count"));
			this.alliance_information = GetList<Information>(dict, "alliance_information", (object o) => {
				return new Information((Dictionary<string, object>)o);
			});
			this.alliance_unread_count = ParseInt(GetItem(dict, "alliance_unread_count"));
		}

		public override string ToString() {
			return "InformationGetAllResponse(operation_news=" + this.operation_news + ", operation_unread_count=" + this.operation_unread_count + ", alliance_information=" + this.alliance_information + ", alliance_unread_count=" + this.alliance_unread_count + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "operation_news", SerializeList(this.operation_news) },
				{ "operation_unread_count", this.operation_unread_count },
				{ "alliance_information", SerializeList(this.alliance_information) },
				{ "alliance_unread_count", this.alliance_unread_count }
			};
		}
	}

	/// <summary>
	/// One list of Information entries plus an optional count that may be null.
	/// </summary>
	[Serializable]
	public class InformationGetNextPageResponse : IDLiteBase {
		public List<Information> information_list;
		public int? new_information_count;

		public InformationGetNextPageResponse(List<Information> information_list, int? new_information_count) {
			this.information_list = information_list;
			this.new_information_count = new_information_count;
		}

		public InformationGetNextPageResponse(Dictionary<string, object> dict) {
			this.information_list = GetList<Information>(dict, "information_list", (object o) => {
				return new Information((Dictionary<string, object>)o);
			});
			// ParseNullableInt allows new_information_count to be null, and Serialize writes that
			// null back under the same key.
			this.new_information_count = ParseNullableInt(GetItem(dict, "new_information_count"));
		}

		public override string ToString() {
			return "InformationGetNextPageResponse(information_list=" + this.information_list + ", new_information_count=" + this.new_information_count + ")";
		}

		/// <summary>
		/// The list goes through SerializeList. The nullable count boxes to either an int or a null
		/// reference.
		/// </summary>
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "information_list", SerializeList(this.information_list) },
				{ "new_information_count", this.new_information_count }
			};
		}
	}

	/// <summary>
	/// Four int fields read and written under keys matching their names, with no arithmetic on them
	/// in this type.
	/// </summary>
	[Serializable]
	public class IntEvaluate : IDLiteBase {
		public int value;
		public int coefficient;
		public int item_boost;
		public int item_m_id;

		public IntEvaluate(int value, int coefficient, int item_boost, int item_m_id) {
			this.value = value;
			this.coefficient = coefficient;
			this.item_boost = item_boost;
			this.item_m_id = item_m_id;
		}

		/// <summary>
		/// Each of the four keys is required and goes through ParseInt in the order declared.
		/// </summary>
		public IntEvaluate(Dictionary<string, object> dict) {
			this.value = ParseInt(GetItem(dict, "value"));
			this.coefficient = ParseInt(GetItem(dict, "coefficient"));
			this.item_boost = ParseInt(GetItem(dict, "item_boost"));
			this.item_m_id = ParseInt(GetItem(dict, "item_m_id"));
		}

		public override string ToString() {
			return "IntEvaluate(value=" + this.value + ", coefficient=" + this.coefficient + ", item_boost=" + this.item_boost + ", item_m_id=" + this.item_m_id + ")";
		}

		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "value", this.value },
				{ "coefficient", this.coefficient },
				{ "item_boost", this.item_boost },
				{ "item_m_id", this.item_m_id }
			};
		}
	}

	/// <summary>
	/// Aggregates interior state: two scalar counters, a raw settings dictionary, two nested
	/// records and six record lists.
	/// </summary>
	[Serializable]
	public class Interior : IDLiteBase {
		public long last_command_id;
		public int max_building_id;
		public Dictionary<string, object> setting_data;
		public List<PersonSoldier> soldiers;
		public PersonPossession possession;
		public List<PersonSoldierProduce> producing_soldiers;
		public List<PersonBuildingItem> building_items;
		public List<PersonBuilding> buildings;
		public List<PersonResourceBonus> resource_bonuses;
		public List<PersonUnlockedTechnology> unlocked_technologies;
		public PersonCivilizationState civilization;

		public Interior(long last_command_id, int max_building_id, Dictionary<string, object> setting_data, List<PersonSoldier> soldiers, PersonPossession possession, List<PersonSoldierProduce> producing_soldiers, List<PersonBuildingItem> building_items, List<PersonBuilding> buildings, List<PersonResourceBonus> resource_bonuses, List<PersonUnlockedTechnology> unlocked_technologies, PersonCivilizationState civilization) {
			this.last_command_id = last_command_id;
			this.max_building_id = max_building_id;
			this.setting_data = setting_data;
			this.soldiers = soldiers;
			this.possession = possession;
			this.producing_soldiers = producing_soldiers;
			this.building_items = building_items;
			this.buildings = buildings;
			this.resource_bonuses = resource_bonuses;
			this.unlocked_technologies = unlocked_technologies;
			this.civilization = civilization;
		}

		/// <summary>
		/// Fields are filled in declared order, and an exception in any cast or nested constructor
		/// stops construction before the later fields are set.
		/// </summary>
		public Interior(Dictionary<string, object> dict) {
			this.last_command_id = ParseLong(GetItem(dict, "last_command_id"));
			this.max_building_id = ParseInt(GetItem(dict, "max_building_id"));
			// setting_data is cast and stored as the raw dictionary with no parsing, so its
			// contents keep whatever shape the source had.
			this.setting_data = (Dictionary<string, object>)GetItem(dict, "setting_data");
			this.soldiers = GetList<PersonSoldier>(dict, "soldiers", (object o) => {
				return new PersonSoldier((Dictionary<string, object>)o);
			});
			// possession and civilization are the only nested single records, so they are the
			// fields whose Serialize call below needs a non-null value.
			this.possession = new PersonPossession((Dictionary<string, object>)GetItem(dict, "possession"));
			this.producing_soldiers = GetList<PersonSoldierProduce>(dict, "producing_soldiers", (object o) => {
				return new PersonSoldierProduce((Dictionary<string, object>)o);
			});
			this.building_items = GetList<PersonBuildingItem>(dict, "building_items", (object o) => {
				return new PersonBuildingItem((Dictionary<string, object>)o);
			});
			this.buildings = GetList<PersonBuilding>(dict, "buildings", (object o) => {
				return new PersonBuilding((Dictionary<string, object>)o);
			});
			this.resource_bonuses = GetList<PersonResourceBonus>(dict, "resource_bonuses", (object o) => {
				return new PersonResourceBonus((Dictionary<string, object>)o);
			});
			this.unlocked_technologies = GetList<PersonUnlockedTechnology>(dict, "unlocked_technologies", (object o) => {
				return new PersonUnlockedTechnology((Dictionary<string, object>)o);
			});
			this.civilization = new PersonCivilizationState((Dictionary<string, object>)GetItem(dict, "civilization"));
		}

		public override string ToString() {
			return "Interior(last_command_id=" + this.last_command_id + ", max_building_id=" + this.max_building_id + ", setting_data=" + this.setting_data + ", soldiers=" + this.soldiers + ", possession=" + this.possession + ", producing_soldiers=" + this.producing_soldiers + ", building_items=" + this.building_items + ", buildings=" + this.buildings + ", resource_bonuses=" + this.resource_bonuses + ", unlocked_technologies=" + this.unlocked_technologies + ", civilization=" + this.civilization + ")";
		}

		/// <summary>
		/// setting_data is returned as the same dictionary instance, not a copy. The other record
		/// lists go through SerializeList, and possession and civilization must be non-null.
		/// </summary>
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "last_command_id", this.last_command_id },
				{ "max_building_id", this.max_building_id },
				{ "setting_data", this.setting_data },
				{ "soldiers", SerializeList(this.soldiers) },
				{ "possession", this.possession.Serialize() },
				{ "producing_soldiers", SerializeList(this.producing_soldiers) },
				{ "building_items", SerializeList(this.building_items) },
				{ "buildings", SerializeList(this.buildings) },
				{ "resource_bonuses", SerializeList(this.resource_bonuses) },
				{ "unlocked_technologies", SerializeList(this.unlocked_technologies) },
				{ "civilization", this.civilization.Serialize() }
			};
		}
	}

	/// <summary>
	/// One executed command: id, time, enum code, a raw result dictionary and a flag.
	/// </summary>
	[Serializable]
	public class InteriorCommand : IDLiteBase {
		public long command_id;
		public long executed_at;
		public CommandCode code;
		public Dictionary<string, object> result;
		public bool debug;

		public InteriorCommand(long command_id, long executed_at, CommandCode code, Dictionary<string, object> result, bool debug) {
			this.command_id = command_id;
			this.executed_at = executed_at;
			this.code = code;
			this.result = result;
			this.debug = debug;
		}

		/// <summary>
		/// command_id and executed_at are read as longs, and debug goes through ParseBool.
		/// </summary>
		public InteriorCommand(Dictionary<string, object> dict) {
			this.command_id = ParseLong(GetItem(dict, "command_id"));
			this.executed_at = ParseLong(GetItem(dict, "executed_at"));
			// The code is cast from an int without a range check, so values outside CommandCode
			// are kept as they are.
			this.code = (CommandCode)ParseInt(GetItem(dict, "code"));
			// result is kept as the raw dictionary from the source, so consumers must read its
			// keys themselves.
			this.result = (Dictionary<string, object>)GetItem(dict, "result");
			this.debug = ParseBool(GetItem(dict, "debug"));
		}

		public override string ToString() {
			return "InteriorCommand(command_id=" + this.command_id + ", executed_at=" + this.executed_at + ", code=" + this.code + ", result=" + this.result + ", debug=" + this.debug + ")";
		}

		/// <summary>
		/// code goes out as an int so the dictionary constructor can read it back. result is placed
		/// as the same dictionary instance.
		/// </summary>
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object>() {
				{ "command_id", this.command_id },
				{ "executed_at", this.executed_at },
				{ "code", (int)this.code },
				{ "result", this.result },
				{ "debug", this.debug }
			};
		}
	}
}
