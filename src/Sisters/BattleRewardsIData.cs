/*
 * Converts battle rewards and rob-battle records between typed objects and string-keyed
 * dictionaries. Every class derives from IDLiteBase and follows one pattern: a constructor taking
 * each field in order, a constructor that reads each field from a Dictionary<string, object>
 * through the base-class helpers GetItem, ParseInt, ParseLong, ParseBool and GetList, a ToString
 * listing the fields, and a Serialize override that writes the same keys back. A nested object is
 * read by casting its entry to a dictionary and passing it to that type's own dictionary
 * constructor, and Serialize recurses through each nested Serialize or SerializeList, so reading
 * or writing an outer object walks the whole tree. BattleRobFinishResponse and
 * BattleRobInfoResponse are the outer wrappers, and only these two test their nested entries for
 * null.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
/// <summary>
/// Groups the reward changes that come with a battle result: Changes and ChangesExt objects for
/// levels, experience and resources, typed lists for heroes, items, titles and bonuses, and plain
/// int totals and rates. A field must appear in the field list, both constructors, ToString and
/// Serialize under one key; if a field is left out of one of these, its value is lost on a round
/// trip.
/// </summary>
[Serializable]
public class BattleResultRewards : IDLiteBase{
	/// <summary>
	/// Every Changes and ChangesExt field is read from a nested dictionary and written back as one.
	/// Serialize calls Serialize on each of them with no check, so none may be null when Serialize
	/// runs, or a NullReferenceException is thrown.
	/// </summary>
	public Changes person_level;
	public ChangesExt person_exp;
	public ChangesExt civilization_level;
	public ChangesExt civilization_exp;
	public Changes alliance_level;
	public Changes alliance_exp;
	/// <summary>
	/// Per-hero lists, each element built from its own dictionary inside the source list.
	/// </summary>
	public List<HeroChanges> hero_level;
	public List<HeroChanges> hero_exp;
	public ChangesExt food;
	public ChangesExt gold;
	public ChangesExt wood;
	public ChangesExt stone;
	public Changes money;
	public Changes social_point;
	/// <summary>
	/// civilization_point is a bare int, while alliance_point and social_point are Changes objects,
	/// so its key must hold a number, not a dictionary.
	/// </summary>
	public int civilization_point;
	public Changes alliance_point;
	public Changes alliance_rank;
	/// <summary>
	/// Integer lists are read element by element through ParseInt, but Serialize puts this same
	/// List instance into its output rather than a copy.
	/// </summary>
	public List<int> technologies;
	public List<LimitBreakResult> limit_break_results;
	public List<int> hero_rewards;
	public List<BattleRewardItem> item_rewards;
	public List<PersonReward> title_rewards;
	public List<PersonResourceBonus> resource_bonuses;
	/// <summary>
	/// Plain int totals, read with ParseInt and written unchanged.
	/// </summary>
	public int reward_person_exp;
	public int reward_hero_exp;
	public int reward_alliance_exp;
	public int reward_civilization_exp;
	public List<PersonObjectiveStatistic> objective_statistics;
	public List<BattleDecreaseSoldier> repatriated_soldiers;
	/// <summary>
	/// The two rates are stored exactly as received; nothing in this class applies either one to an
	/// experience value.
	/// </summary>
	public int civilization_exp_bonus_rate;
	public int hero_exp_bonus_rate;
	public List<int> selected_items;
	public List<int> used_items;
	public bool is_resource_not_consume;

	/// <summary>
	/// Stores each argument as given. Lists and nested objects are kept by reference, so later
	/// changes the caller makes to them show up in this object and in its Serialize output.
	/// </summary>
	public BattleResultRewards(
		Changes person_level, ChangesExt person_exp, ChangesExt civilization_level, ChangesExt civilization_exp, Changes alliance_level, Changes alliance_exp, List<HeroChanges> hero_level, List<HeroChanges> hero_exp, ChangesExt food, ChangesExt gold, ChangesExt wood, ChangesExt stone, Changes money, Changes social_point, int civilization_point, Changes alliance_point, Changes alliance_rank, List<int> technologies, List<LimitBreakResult> limit_break_results, List<int> hero_rewards, List<BattleRewardItem> item_rewards, List<PersonReward> title_rewards, List<PersonResourceBonus> resource_bonuses, int reward_person_exp, int reward_hero_exp, int reward_alliance_exp, int reward_civilization_exp, List<PersonObjectiveStatistic> objective_statistics, List<BattleDecreaseSoldier> repatriated_soldiers, int civilization_exp_bonus_rate, int hero_exp_bonus_rate, List<int> selected_items, List<int> used_items, bool is_resource_not_consume) {
		this.person_level = person_level;
		this.person_exp = person_exp;
		this.civilization_level = civilization_level;
		this.civilization_exp = civilization_exp;
		this.alliance_level = alliance_level;
		this.alliance_exp = alliance_exp;
		this.hero_level = hero_level;
		this.hero_exp = hero_exp;
		this.food = food;
		this.gold = gold;
		this.wood = wood;
		this.stone = stone;
		this.money = money;
		this.social_point = social_point;
		this.civilization_point = civilization_point;
		this.alliance_point = alliance_point;
		this.alliance_rank = alliance_rank;
		this.technologies = technologies;
		this.limit_break_results = limit_break_results;
		this.hero_rewards = hero_rewards;
		this.item_rewards = item_rewards;
		this.title_rewards = title_rewards;
		this.resource_bonuses = resource_bonuses;
		this.reward_person_exp = reward_person_exp;
		this.reward_hero_exp = reward_hero_exp;
		this.reward_alliance_exp = reward_alliance_exp;
		this.reward_civilization_exp = reward_civilization_exp;
		this.objective_statistics = objective_statistics;
		this.repatriated_soldiers = repatriated_soldiers;
		this.civilization_exp_bonus_rate = civilization_exp_bonus_rate;
		this.hero_exp_bonus_rate = hero_exp_bonus_rate;
		this.selected_items = selected_items;
		this.used_items = used_items;
		this.is_resource_not_consume = is_resource_not_consume;
	}

	/// <summary>
	/// Reads the keys in field order. Each cast to Dictionary&lt;string, object&gt; throws
	/// InvalidCastException if the entry is a non-null value of another type. A null entry casts to
	/// null and is handed on unchanged to the nested constructor, because this constructor makes no
	/// null test.
	/// </summary>
	public BattleResultRewards(Dictionary<string, object> dict) {
		this.person_level = new Changes((Dictionary<string, object>)GetItem(dict, "person_level"));
		this.person_exp = new ChangesExt((Dictionary<string, object>)GetItem(dict, "person_exp"));
		this.civilization_level = new ChangesExt((Dictionary<string, object>)GetItem(dict, "civilization_level"));
		this.civilization_exp = new ChangesExt((Dictionary<string, object>)GetItem(dict, "civilization_exp"));
		this.alliance_level = new Changes((Dictionary<string, object>)GetItem(dict, "alliance_level"));
		this.alliance_exp = new Changes((Dictionary<string, object>)GetItem(dict, "alliance_exp"));
		// GetList takes the key and a converter for each element; this lambda casts each element
		// to a dictionary before building a HeroChanges from it.
		this.hero_level = GetList<HeroChanges>(dict, "hero_level", o => new HeroChanges((Dictionary<string, object>)o));
		this.hero_exp = GetList<HeroChanges>(dict, "hero_exp", o => new HeroChanges((Dictionary<string, object>)o));
		this.food = new ChangesExt((Dictionary<string, object>)GetItem(dict, "food"));
		this.gold = new ChangesExt((Dictionary<string, object>)GetItem(dict, "gold"));
		this.wood = new ChangesExt((Dictionary<string, object>)GetItem(dict, "wood"));
		this.stone = new ChangesExt((Dictionary<string, object>)GetItem(dict, "stone"));
		this.money = new Changes((Dictionary<string, object>)GetItem(dict, "money"));
		this.social_point = new Changes((Dictionary<string, object>)GetItem(dict, "social_point"));
		// Read as a scalar, matching the bare int that Serialize writes for this key.
		this.civilization_point = ParseInt(GetItem(dict, "civilization_point"));
		this.alliance_point = new Changes((Dictionary<string, object>)GetItem(dict, "alliance_point"));
		this.alliance_rank = new Changes((Dictionary<string, object>)GetItem(dict, "alliance_rank"));
		// Integer elements go through ParseInt one by one, so the list's element type is decided
		// here and not by the source.
		this.technologies = GetList<int>(dict, "technologies", o => ParseInt(o));
		this.limit_break_results = GetList<LimitBreakResult>(dict, "limit_break_results", o => new LimitBreakResult((Dictionary<string, object>)o));
		this.hero_rewards = GetList<int>(dict, "hero_rewards", o => ParseInt(o));
		this.item_rewards = GetList<BattleRewardItem>(dict, "item_rewards", o => new BattleRewardItem((Dictionary<string, object>)o));
		this.title_rewards = GetList<PersonReward>(dict, "title_rewards", o => new PersonReward((Dictionary<string, object>)o));
		this.resource_bonuses = GetList<PersonResourceBonus>(dict, "resource_bonuses", o => new PersonResourceBonus((Dictionary<string, object>)o));
		this.reward_person_exp = ParseInt(GetItem(dict, "reward_person_exp"));
		this.reward_hero_exp = ParseInt(GetItem(dict, "reward_hero_exp"));
		this.reward_alliance_exp = ParseInt(GetItem(dict, "reward_alliance_exp"));
		this.reward_civilization_exp = ParseInt(GetItem(dict, "reward_civilization_exp"));
		this.objective_statistics = GetList<PersonObjectiveStatistic>(dict, "objective_statistics", o => new PersonObjectiveStatistic((Dictionary<string, object>)o));
		this.repatriated_soldiers = GetList<BattleDecreaseSoldier>(dict, "repatriated_soldiers", o => new BattleDecreaseSoldier((Dictionary<string, object>)o));
		this.civilization_exp_bonus_rate = ParseInt(GetItem(dict, "civilization_exp_bonus_rate"));
		this.hero_exp_bonus_rate = ParseInt(GetItem(dict, "hero_exp_bonus_rate"));
		this.selected_items = GetList<int>(dict, "selected_items", o => ParseInt(o));
		this.used_items = GetList<int>(dict, "used_items", o => ParseInt(o));
		// The only bool field, read with ParseBool and written back as a bool.
		this.is_resource_not_consume = ParseBool(GetItem(dict, "is_resource_not_consume"));
	}

	/// <summary>
	/// Concatenation calls ToString on each field: nested objects print through their own
	/// overrides, a null reference prints as an empty string, and a List prints its type name
	/// rather than its elements.
	/// </summary>
	public override string ToString() {
		return "BattleResultRewards(person_level=" + this.person_level + ", person_exp=" + this.person_exp + ", civilization_level=" + this.civilization_level + ", civilization_exp=" + this.civilization_exp + ", alliance_level=" + this.alliance_level + ", alliance_exp=" + this.alliance_exp + ", hero_level=" + this.hero_level + ", hero_exp=" + this.hero_exp + ", food=" + this.food + ", gold=" + this.gold + ", wood=" + this.wood + ", stone=" + this.stone + ", money=" + this.money + ", social_point=" + this.social_point + ", civilization_point=" + this.civilization_point + ", alliance_point=" + this.alliance_point + ", alliance_rank=" + this.alliance_rank + ", technologies=" + this.technologies + ", limit_break_results=" + this.limit_break_results + ", hero_rewards=" + this.hero_rewards + ", item_rewards=" + this.item_rewards + ", title_rewards=" + this.title_rewards + ", resource_bonuses=" + this.resource_bonuses + ", reward_person_exp=" + this.reward_person_exp + ", reward_hero_exp=" + this.reward_hero_exp + ", reward_alliance_exp=" + this.reward_alliance_exp + ", reward_civilization_exp=" + this.reward_civilization_exp + ", objective_statistics=" + this.objective_statistics + ", repatriated_soldiers=" + this.repatriated_soldiers + ", civilization_exp_bonus_rate=" + this.civilization_exp_bonus_rate + ", hero_exp_bonus_rate=" + this.hero_exp_bonus_rate + ", selected_items=" + this.selected_items + ", used_items=" + this.used_items + ", is_resource_not_consume=" + this.is_resource_not_consume + ")";
	}

	/// <summary>
	/// Builds a new dictionary with one entry per field, under the same key the dictionary
	/// constructor reads, so the result can be passed back to that constructor. The collection
	/// initializer calls Add for each entry, so a repeated key would throw ArgumentException at
	/// runtime. Object lists go through SerializeList, while int lists and scalars are stored as
	/// they are.
	/// </summary>
	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>
		{
			{
				"person_level",
				this.person_level.Serialize()
			},
			{
				"person_exp",
				this.person_exp.Serialize()
			},
			{
				"civilization_level",
				this.civilization_level.Serialize()
			},
			{
				"civilization_exp",
				this.civilization_exp.Serialize()
			},
			{
				"alliance_level",
				this.alliance_level.Serialize()
			},
			{
				"alliance_exp",
				this.alliance_exp.Serialize()
			},
			{
				"hero_level",
				SerializeList<HeroChanges>(this.hero_level)
			},
			{
				"hero_exp",
				SerializeList<HeroChanges>(this.hero_exp)
			},
			{
				"food",
				this.food.Serialize()
			},
			{
				"gold",
				this.gold.Serialize()
			},
			{
				"wood",
				this.wood.Serialize()
			},
			{
				"stone",
				this.stone.Serialize()
			},
			{
				"money",
				this.money.Serialize()
			},
			{
				"social_point",
				this.social_point.Serialize()
			},
			{
				"civilization_point",
				this.civilization_point
			},
			{
				"alliance_point",
				this.alliance_point.Serialize()
			},
			{
				"alliance_rank",
				this.alliance_rank.Serialize()
			},
			{
				"technologies",
				this.technologies
			},
			{
				"limit_break_results",
				SerializeList<LimitBreakResult>(this.limit_break_results)
			},
			{
				"hero_rewards",
				this.hero_rewards
			},
			{
				"item_rewards",
				SerializeList<BattleRewardItem>(this.item_rewards)
			},
			{
				"title_rewards",
				SerializeList<PersonReward>(this.title_rewards)
			},
			{
				"resource_bonuses",
				SerializeList<PersonResourceBonus>(this.resource_bonuses)
			},
			{
				"reward_person_exp",
				this.reward_person_exp
			},
			{
				"reward_hero_exp",
				this.reward_hero_exp
			},
			{
				"reward_alliance_exp",
				this.reward_alliance_exp
			},
			{
				"reward_civilization_exp",
				this.reward_civilization_exp
			},
			{
				"objective_statistics",
				SerializeList<PersonObjectiveStatistic>(this.objective_statistics)
			},
			{
				"repatriated_soldiers",
				SerializeList<BattleDecreaseSoldier>(this.repatriated_soldiers)
			},
			{
				"civilization_exp_bonus_rate",
				this.civilization_exp_bonus_rate
			},
			{
				"hero_exp_bonus_rate",
				this.hero_exp_bonus_rate
			},
			{
				"selected_items",
				this.selected_items
			},
			{
				"used_items",
				this.used_items
			},
			{
				"is_resource_not_consume",
				this.is_resource_not_consume
			}
		};
	}
}

/// <summary>
/// A single item grant made of item_m_id and amount. It is the element type of
/// BattleResultRewards.item_rewards, and each one is built from one list element's dictionary.
/// </summary>
[Serializable]
public class BattleRewardItem : IDLiteBase{
	public int item_m_id;
	public int amount;

	public BattleRewardItem(int item_m_id, int amount) {
		this.item_m_id = item_m_id;
		this.amount = amount;
	}

	/// <summary>
	/// Both values go through ParseInt, the same way as the int fields in the other classes here.
	/// </summary>
	public BattleRewardItem(Dictionary<string, object> dict) {
		this.item_m_id = ParseInt(GetItem(dict, "item_m_id"));
		this.amount = ParseInt(GetItem(dict, "amount"));
	}

	public override string ToString() {
		return "BattleRewardItem(item_m_id=" + this.item_m_id + ", amount=" + this.amount + ")";
	}

	/// <summary>
	/// Writes the same two keys the dictionary constructor reads. Serializing and then rebuilding
	/// from the result gives equal item_m_id and amount values.
	/// </summary>
	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>
		{
			{
				"item_m_id",
				this.item_m_id
			},
			{
				"amount",
				this.amount
			}
		};
	}
}

/// <summary>
/// Four fields: three longs and finished_reason, an enum that is stored in dictionaries as an int.
/// </summary>
[Serializable]
public class BattleRobBattle : IDLiteBase{
	public long battle_rob_candidate_id;
	/// <summary>
	/// Kept as the enum type in memory and converted to or from int only at the dictionary
	/// boundary.
	/// </summary>
	public BattleFinishReason finished_reason;
	public long finished_at;
	public long favorite_deck_id;

	public BattleRobBattle(long battle_rob_candidate_id, BattleFinishReason finished_reason, long finished_at, long favorite_deck_id) {
		this.battle_rob_candidate_id = battle_rob_candidate_id;
		this.finished_reason = finished_reason;
		this.finished_at = finished_at;
		this.favorite_deck_id = favorite_deck_id;
	}

	/// <summary>
	/// finished_reason is cast from ParseInt's result. A C# enum cast accepts any int, so a code
	/// that matches no BattleFinishReason member is kept as that number rather than rejected.
	/// </summary>
	public BattleRobBattle(Dictionary<string, object> dict) {
		this.battle_rob_candidate_id = ParseLong(GetItem(dict, "battle_rob_candidate_id"));
		this.finished_reason = (BattleFinishReason)ParseInt(GetItem(dict, "finished_reason"));
		this.finished_at = ParseLong(GetItem(dict, "finished_at"));
		this.favorite_deck_id = ParseLong(GetItem(dict, "favorite_deck_id"));
	}

	/// <summary>
	/// finished_reason prints as its member name when the value is defined, or as the bare number
	/// when it is not.
	/// </summary>
	public override string ToString() {
		return "BattleRobBattle(battle_rob_candidate_id=" + this.battle_rob_candidate_id + ", finished_reason=" + this.finished_reason + ", finished_at=" + this.finished_at + ", favorite_deck_id=" + this.favorite_deck_id + ")";
	}

	/// <summary>
	/// Casting finished_reason back to int keeps the stored code: a value read from 2 is written as
	/// 2, and the enum object itself never enters the dictionary.
	/// </summary>
	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>
		{
			{
				"battle_rob_candidate_id",
				this.battle_rob_candidate_id
			},
			{
				"finished_reason",
				(int)this.finished_reason
			},
			{
				"finished_at",
				this.finished_at
			},
			{
				"favorite_deck_id",
				this.favorite_deck_id
			}
		};
	}
}

/// <summary>
/// A flat record made only of ints and longs: an id, the defense and offense person ids, and a set
/// of offense_* values. It has no reference fields, so Serialize here can never fail on a null
/// member.
/// </summary>
[Serializable]
public class BattleRobCandidate : IDLiteBase{
	/// <summary>
	/// id and battle_rob_at are longs read with ParseLong; the other nine fields are ints read with
	/// ParseInt. The declared type decides which parser a new field needs.
	/// </summary>
	public long id;
	public int defense_person_id;
	public int offense_person_id;
	public int offense_level;
	public int offense_icon_hero_m_id;
	public int offense_title_m_id;
	public int offense_civilization_m_id;
	public int offense_civilization_level;
	public int offense_civilization_age;
	public int offense_tier_class_m_id;
	public long battle_rob_at;

	public BattleRobCandidate(long id, int defense_person_id, int offense_person_id, int offense_level, int offense_icon_hero_m_id, int offense_title_m_id, int offense_civilization_m_id, int offense_civilization_level, int offense_civilization_age, int offense_tier_class_m_id, long battle_rob_at) {
		this.id = id;
		this.defense_person_id = defense_person_id;
		this.offense_person_id = offense_person_id;
		this.offense_level = offense_level;
		this.offense_icon_hero_m_id = offense_icon_hero_m_id;
		this.offense_title_m_id = offense_title_m_id;
		this.offense_civilization_m_id = offense_civilization_m_id;
		this.offense_civilization_level = offense_civilization_level;
		this.offense_civilization_age = offense_civilization_age;
		this.offense_tier_class_m_id = offense_tier_class_m_id;
		this.battle_rob_at = battle_rob_at;
	}

	/// <summary>
	/// Reads each key with the parser that matches the field's width, in declaration order.
	/// </summary>
	public BattleRobCandidate(Dictionary<string, object> dict) {
		this.id = ParseLong(GetItem(dict, "id"));
		this.defense_person_id = ParseInt(GetItem(dict, "defense_person_id"));
		this.offense_person_id = ParseInt(GetItem(dict, "offense_person_id"));
		this.offense_level = ParseInt(GetItem(dict, "offense_level"));
		this.offense_icon_hero_m_id = ParseInt(GetItem(dict, "offense_icon_hero_m_id"));
		this.offense_title_m_id = ParseInt(GetItem(dict, "offense_title_m_id"));
		this.offense_civilization_m_id = ParseInt(GetItem(dict, "offense_civilization_m_id"));
		this.offense_civilization_level = ParseInt(GetItem(dict, "offense_civilization_level"));
		this.offense_civilization_age = ParseInt(GetItem(dict, "offense_civilization_age"));
		this.offense_tier_class_m_id = ParseInt(GetItem(dict, "offense_tier_class_m_id"));
		this.battle_rob_at = ParseLong(GetItem(dict, "battle_rob_at"));
	}

	public override string ToString() {
		return "BattleRobCandidate(id=" + this.id + ", defense_person_id=" + this.defense_person_id + ", offense_person_id=" + this.offense_person_id + ", offense_level=" + this.offense_level + ", offense_icon_hero_m_id=" + this.offense_icon_hero_m_id + ", offense_title_m_id=" + this.offense_title_m_id + ", offense_civilization_m_id=" + this.offense_civilization_m_id + ", offense_civilization_level=" + this.offense_civilization_level + ", offense_civilization_age=" + this.offense_civilization_age + ", offense_tier_class_m_id=" + this.offense_tier_class_m_id + ", battle_rob_at=" + this.battle_rob_at + ")";
	}

	/// <summary>
	/// Writes the eleven keys the dictionary constructor reads, with each value boxed at its
	/// declared width.
	/// </summary>
	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>
		{
			{
				"id",
				this.id
			},
			{
				"defense_person_id",
				this.defense_person_id
			},
			{
				"offense_person_id",
				this.offense_person_id
			},
			{
				"offense_level",
				this.offense_level
			},
			{
				"offense_icon_hero_m_id",
				this.offense_icon_hero_m_id
			},
			{
				"offense_title_m_id",
				this.offense_title_m_id
			},
			{
				"offense_civilization_m_id",
				this.offense_civilization_m_id
			},
			{
				"offense_civilization_level",
				this.offense_civilization_level
			},
			{
				"offense_civilization_age",
				this.offense_civilization_age
			},
			{
				"offense_tier_class_m_id",
				this.offense_tier_class_m_id
			},
			{
				"battle_rob_at",
				this.battle_rob_at
			}
		};
	}
}

/// <summary>
/// Pairs a BattleRobLootedResult with a BattleResultRewards, and either one may be null.
/// </summary>
[Serializable]
public class BattleRobFinishResponse : IDLiteBase{
	public BattleRobLootedResult looted;
	public BattleResultRewards battle_result_rewards;

	public BattleRobFinishResponse(BattleRobLootedResult looted, BattleResultRewards battle_result_rewards) {
		this.looted = looted;
		this.battle_result_rewards = battle_result_rewards;
	}

	/// <summary>
	/// GetItem is called twice for each key, once for the null test and once for the value. A null
	/// entry leaves the field null and never reaches the nested constructor, so an empty part of a
	/// response does not fail here.
	/// </summary>
	public BattleRobFinishResponse(Dictionary<string, object> dict) {
		this.looted = GetItem(dict, "looted") == null ? null : new BattleRobLootedResult((Dictionary<string, object>)GetItem(dict, "looted"));
		this.battle_result_rewards = GetItem(dict, "battle_result_rewards") == null ? null : new BattleResultRewards((Dictionary<string, object>)GetItem(dict, "battle_result_rewards"));
	}

	/// <summary>
	/// A null part prints as an empty string after its label.
	/// </summary>
	public override string ToString() {
		return "BattleRobFinishResponse(looted=" + this.looted + ", battle_result_rewards=" + this.battle_result_rewards + ")";
	}

	/// <summary>
	/// Writes null for a null field, so a response read with a null entry serializes back to a null
	/// entry under the same key.
	/// </summary>
	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>
		{
			{
				"looted",
				(this.looted == null) ? null : this.looted.Serialize()
			},
			{
				"battle_result_rewards",
				(this.battle_result_rewards == null) ? null : this.battle_result_rewards.Serialize()
			}
		};
	}
}

/// <summary>
/// A wrapper around one BattleRobInformation that may be null.
/// </summary>
[Serializable]
public class BattleRobInfoResponse : IDLiteBase{
	public BattleRobInformation battle_rob_info;

	public BattleRobInfoResponse(BattleRobInformation battle_rob_info) {
		this.battle_rob_info = battle_rob_info;
	}

	/// <summary>
	/// Uses the same null guard as BattleRobFinishResponse: a null entry gives a null field instead
	/// of a nested constructor call.
	/// </summary>
	public BattleRobInfoResponse(Dictionary<string, object> dict) {
		this.battle_rob_info = GetItem(dict, "battle_rob_info") == null ? null : new BattleRobInformation((Dictionary<string, object>)GetItem(dict, "battle_rob_info"));
	}

	public override string ToString() {
		return "BattleRobInfoResponse(battle_rob_info=" + this.battle_rob_info + ")";
	}

	/// <summary>
	/// A null battle_rob_info is written as a null entry; otherwise the nested dictionary from its
	/// own Serialize is stored.
	/// </summary>
	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>
		{
			{
				"battle_rob_info",
				(this.battle_rob_info == null) ? null : this.battle_rob_info.Serialize()
			}
		};
	}
}

/// <summary>
/// Holds rob_id, an OtherPerson, its deck, heroes, technologies and decreased soldiers, the loot
/// set, and an optional remaining_time.
/// </summary>
[Serializable]
public class BattleRobInformation : IDLiteBase{
	public long rob_id;
	public OtherPerson battle_rob_person;
	public BattleDeckDetails battle_rob_deck_heroes;
	public BattleHeroes battle_rob_heroes;
	public BattleTechnologies battle_rob_technologies;
	public BattleDecreaseSoldiers battle_rob_decrease_soldier;
	public BattleRobLootFullSet loot_full_set;
	/// <summary>
	/// The only nullable value in this class. A null here means the key held no number, while the
	/// six nested fields must always be present.
	/// </summary>
	public int? remaining_time;

	public BattleRobInformation(long rob_id, OtherPerson battle_rob_person, BattleDeckDetails battle_rob_deck_heroes, BattleHeroes battle_rob_heroes, BattleTechnologies battle_rob_technologies, BattleDecreaseSoldiers battle_rob_decrease_soldier, BattleRobLootFullSet loot_full_set, int? remaining_time) {
		this.rob_id = rob_id;
		this.battle_rob_person = battle_rob_person;
		this.battle_rob_deck_heroes = battle_rob_deck_heroes;
		this.battle_rob_heroes = battle_rob_heroes;
		this.battle_rob_technologies = battle_rob_technologies;
		this.battle_rob_decrease_soldier = battle_rob_decrease_soldier;
		this.loot_full_set = loot_full_set;
		this.remaining_time = remaining_time;
	}

	/// <summary>
	/// The six nested entries are cast and passed on without a null test, unlike the wrappers.
	/// remaining_time goes through ParseNullableInt, so it alone can stay null.
	/// </summary>
	public BattleRobInformation(Dictionary<string, object> dict) {
		this.rob_id = ParseLong(GetItem(dict, "rob_id"));
		this.battle_rob_person = new OtherPerson((Dictionary<string, object>)GetItem(dict, "battle_rob_person"));
		this.battle_rob_deck_heroes = new BattleDeckDetails((Dictionary<string, object>)GetItem(dict, "battle_rob_deck_heroes"));
		this.battle_rob_heroes = new BattleHeroes((Dictionary<string, object>)GetItem(dict, "battle_rob_heroes"));
		this.battle_rob_technologies = new BattleTechnologies((Dictionary<string, object>)GetItem(dict, "battle_rob_technologies"));
		this.battle_rob_decrease_soldier = new BattleDecreaseSoldiers((Dictionary<string, object>)GetItem(dict, "battle_rob_decrease_soldier"));
		this.loot_full_set = new BattleRobLootFullSet((Dictionary<string, object>)GetItem(dict, "loot_full_set"));
		this.remaining_time = ParseNullableInt(GetItem(dict, "remaining_time"));
	}

	/// <summary>
	/// A null remaining_time prints as an empty string after its label.
	/// </summary>
	public override string ToString() {
		return "BattleRobInformation(rob_id=" + this.rob_id + ", battle_rob_person=" + this.battle_rob_person + ", battle_rob_deck_heroes=" + this.battle_rob_deck_heroes + ", battle_rob_heroes=" + this.battle_rob_heroes + ", battle_rob_technologies=" + this.battle_rob_technologies + ", battle_rob_decrease_soldier=" + this.battle_rob_decrease_soldier + ", loot_full_set=" + this.loot_full_set + ", remaining_time=" + this.remaining_time + ")";
	}

	/// <summary>
	/// The six nested fields are dereferenced with no check, so each must be non-null.
	/// remaining_time is boxed as int?, so a null value is stored as a null entry and a value of 30
	/// as a boxed int 30.
	/// </summary>
	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>
		{
			{
				"rob_id",
				this.rob_id
			},
			{
				"battle_rob_person",
				this.battle_rob_person.Serialize()
			},
			{
				"battle_rob_deck_heroes",
				this.battle_rob_deck_heroes.Serialize()
			},
			{
				"battle_rob_heroes",
				this.battle_rob_heroes.Serialize()
			},
			{
				"battle_rob_technologies",
				this.battle_rob_technologies.Serialize()
			},
			{
				"battle_rob_decrease_soldier",
				this.battle_rob_decrease_soldier.Serialize()
			},
			{
				"loot_full_set",
				this.loot_full_set.Serialize()
			},
			{
				"remaining_time",
				this.remaining_time
			}
		};
	}
}

/// <summary>
/// Wraps one ResourceSet under the key resource_set.
/// </summary>
[Serializable]
public class BattleRobLootFullSet : IDLiteBase{
	public ResourceSet resource_set;

	public BattleRobLootFullSet(ResourceSet resource_set) {
		this.resource_set = resource_set;
	}

	/// <summary>
	/// The entry is cast and passed to ResourceSet with no null test.
	/// </summary>
	public BattleRobLootFullSet(Dictionary<string, object> dict) {
		this.resource_set = new ResourceSet((Dictionary<string, object>)GetItem(dict, "resource_set"));
	}

	public override string ToString() {
		return "BattleRobLootFullSet(resource_set=" + this.resource_set + ")";
	}

	/// <summary>
	/// resource_set must be non-null here, or the Serialize call on it throws a
	/// NullReferenceException.
	/// </summary>
	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>
		{
			{
				"resource_set",
				this.resource_set.Serialize()
			}
		};
	}
}

/// <summary>
/// Holds the food, gold, wood and stone changes as Changes, where BattleResultRewards uses
/// ChangesExt for the same names, together with the OtherPerson involved.
/// </summary>
[Serializable]
public class BattleRobLootedResult : IDLiteBase{
	public Changes food;
	public Changes gold;
	public Changes wood;
	public Changes stone;
	public OtherPerson person;

	public BattleRobLootedResult(Changes food, Changes gold, Changes wood, Changes stone, OtherPerson person) {
		this.food = food;
		this.gold = gold;
		this.wood = wood;
		this.stone = stone;
		this.person = person;
	}

	/// <summary>
	/// Each of the five entries must hold a dictionary; none of them is tested for null before its
	/// constructor is called.
	/// </summary>
	public BattleRobLootedResult(Dictionary<string, object> dict) {
		this.food = new Changes((Dictionary<string, object>)GetItem(dict, "food"));
		this.gold = new Changes((Dictionary<string, object>)GetItem(dict, "gold"));
		this.wood = new Changes((Dictionary<string, object>)GetItem(dict, "wood"));
		this.stone = new Changes((Dictionary<string, object>)GetItem(dict, "stone"));
		this.person = new OtherPerson((Dictionary<string, object>)GetItem(dict, "person"));
	}

	/// <summary>
	/// Each nested value prints through its own ToString, and a null one prints as empty.
	/// </summary>
	public override string ToString() {
		return "BattleRobLootedResult(food=" + this.food + ", gold=" + this.gold + ", wood=" + this.wood + ", stone=" + this.stone + ", person=" + this.person + ")";
	}

	/// <summary>
	/// All five fields are dereferenced, so each must be non-null. Together with the dictionary
	/// constructor, this gives a round trip over the same five keys.
	/// </summary>
	public override Dictionary<string, object> Serialize() {
		return new Dictionary<string, object>
		{
			{
				"food",
				this.food.Serialize()
			},
			{
				"gold",
				this.gold.Serialize()
			},
			{
				"wood",
				this.wood.Serialize()
			},
			{
				"stone",
				this.stone.Serialize()
			},
			{
				"person",
				this.person.Serialize()
			}
		};
	}
}

}
