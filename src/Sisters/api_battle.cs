/*
 * Defines plain data records for battle, building, campaign, civilization and world chat results,
 * each mirroring one dictionary shape. Every class has a field-by-field constructor and a
 * constructor that reads the same fields from a Dictionary<string, object> using the base class
 * helpers GetItem, ParseInt, ParseLong, ParseBool and GetList. Each class also has a ToString that
 * prints its fields and a Serialize override that writes them back under the same keys. Nested
 * records are read by casting the stored value to a dictionary and passing it to the nested type's
 * dictionary constructor, and are written by calling that type's Serialize, so reading and writing
 * recurse through matching pairs of methods. A dictionary survives a read-then-write round trip
 * only while each class's constructor and Serialize use identical key strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sisters {
/// <summary>
/// Wraps a single nested BattleRobCandidate. Serialize calls battle_rob_candidate.Serialize()
/// directly, so the field must be non-null by then or a NullReferenceException is thrown.
/// </summary>
[Serializable]
public class BattleRobSetResponse : IDLiteBase {
  public BattleRobCandidate battle_rob_candidate;

  public BattleRobSetResponse(BattleRobCandidate battle_rob_candidate) {
    this.battle_rob_candidate = battle_rob_candidate;
  }

  public BattleRobSetResponse(Dictionary<string, object> dict) {
    // The value from GetItem is cast to Dictionary<string, object> before the nested constructor
    // receives it. A value of any other runtime type makes the cast throw InvalidCastException. A
    // null value passes the cast and reaches BattleRobCandidate's constructor as null.
    battle_rob_candidate = new BattleRobCandidate((Dictionary<string, object>) GetItem(dict, "battle_rob_candidate"));
  }

  public override string ToString() {
    // String concatenation calls the candidate's own ToString, and a null candidate prints as an
    // empty string instead of throwing.
    return "BattleRobSetResponse(battle_rob_candidate=" + battle_rob_candidate + ")";
  }

  public override Dictionary<string, object> Serialize() {
    // The nested record is written as the dictionary its Serialize returns, not as the object.
    // That keeps the value under the key in the same shape the dictionary constructor casts back.
    return new Dictionary<string, object>() {
      {"battle_rob_candidate", battle_rob_candidate.Serialize()},
    };
  }
}

/// <summary>
/// Combines a 64-bit battle id with two lists. decrease_soldiers holds nested records and
/// used_items holds plain ints, so the two lists are read and written by different routes.
/// </summary>
[Serializable]
public class BattleRobStartResponse : IDLiteBase {
  public long battle_id;
  public List<BattleDecreaseSoldier> decrease_soldiers;
  public List<int> used_items;

  public BattleRobStartResponse(long battle_id, List<BattleDecreaseSoldier> decrease_soldiers, List<int> used_items) {
    this.battle_id = battle_id;
    this.decrease_soldiers = decrease_soldiers;
    this.used_items = used_items;
  }

  public BattleRobStartResponse(Dictionary<string, object> dict) {
    // The field is a long and is filled through ParseLong, so ids beyond int.MaxValue
    // (2147483647), such as 3000000000, still fit.
    battle_id = ParseLong(GetItem(dict, "battle_id"));
    // The lambda converts one raw element by casting it to a dictionary and building a
    // BattleDecreaseSoldier from it. An element that is not a Dictionary<string, object> fails at
    // that cast with InvalidCastException.
    decrease_soldiers = GetList<BattleDecreaseSoldier>(dict, "decrease_soldiers", o => new BattleDecreaseSoldier((Dictionary<string, object>) o));
    // Here the lambda hands each raw element to ParseInt instead of casting it to a dictionary,
    // because these elements are plain numbers rather than nested records.
    used_items = GetList<int>(dict, "used_items", o => ParseInt(o));
  }

  public override string ToString() {
    return "BattleRobStartResponse(battle_id=" + battle_id + ", decrease_soldiers=" + decrease_soldiers + ", used_items=" + used_items + ")";
  }

  public override Dictionary<string, object> Serialize() {
    // decrease_soldiers goes through the inherited SerializeList. used_items is stored as the same
    // List<int> instance, so later edits to the field's list also show in a dictionary already
    // returned.
    return new Dictionary<string, object>() {
      {"battle_id", battle_id},
      {"decrease_soldiers", SerializeList(decrease_soldiers)},
      {"used_items", used_items},
    };
  }
}

/// <summary>
/// Holds only a list of ints stored under the technologies key, read through GetList with ParseInt
/// for each element.
/// </summary>
[Serializable]
public class BattleTechnologies : IDLiteBase {
  public List<int> technologies;

  public BattleTechnologies(List<int> technologies) {
    this.technologies = technologies;
  }

  public BattleTechnologies(Dictionary<string, object> dict) {
    technologies = GetList<int>(dict, "technologies", o => ParseInt(o));
  }

  public override string ToString() {
    return "BattleTechnologies(technologies=" + technologies + ")";
  }

  public override Dictionary<string, object> Serialize() {
    // The list reference itself goes into the dictionary, not a copy, so a caller that edits the
    // returned list also changes this object's field.
    return new Dictionary<string, object>() {
      {"technologies", technologies},
    };
  }
}

/// <summary>
/// Pairs a boolean with an int coefficient. Both are stored independently, and nothing in this
/// class combines them.
/// </summary>
[Serializable]
public class BoolEvaluate : IDLiteBase {
  public bool value;
  public int coefficient;

  public BoolEvaluate(bool value, int coefficient) {
    this.value = value;
    this.coefficient = coefficient;
  }

  public BoolEvaluate(Dictionary<string, object> dict) {
    // For example, {"value": true, "coefficient": 3} reads as value=true and coefficient=3, and
    // Serialize writes back the same two keys.
    value = ParseBool(GetItem(dict, "value"));
    coefficient = ParseInt(GetItem(dict, "coefficient"));
  }

  public override string ToString() {
    return "BoolEvaluate(value=" + value + ", coefficient=" + coefficient + ")";
  }

  public override Dictionary<string, object> Serialize() {
    // Both values are boxed into object as bool and int. A reader of this dictionary gets those
    // runtime types back, not strings.
    return new Dictionary<string, object>() {
      {"value", value},
      {"coefficient", coefficient},
    };
  }
}

/// <summary>
/// Holds the building id and the resources handed back. It has exactly the fields and keys of
/// BuildingCancelRaiseLevelResult, so the same dictionary parses into either class.
/// </summary>
[Serializable]
public class BuildingCancelBuildResult : IDLiteBase {
  public int building_id;
  public ResourceSet added_resource;

  public BuildingCancelBuildResult(int building_id, ResourceSet added_resource) {
    this.building_id = building_id;
    this.added_resource = added_resource;
  }

  public BuildingCancelBuildResult(Dictionary<string, object> dict) {
    building_id = ParseInt(GetItem(dict, "building_id"));
    // added_resource is a nested ResourceSet built from the dictionary under its key. Serialize
    // later calls its Serialize, so it must not be left null.
    added_resource = new ResourceSet((Dictionary<string, object>) GetItem(dict, "added_resource"));
  }

  public override string ToString() {
    return "BuildingCancelBuildResult(building_id=" + building_id + ", added_resource=" + added_resource + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"building_id", building_id},
      {"added_resource", added_resource.Serialize()},
    };
  }
}

/// <summary>
/// Same fields and keys as BuildingCancelBuildResult; only the type name and the ToString prefix
/// differ.
/// </summary>
[Serializable]
public class BuildingCancelRaiseLevelResult : IDLiteBase {
  public int building_id;
  public ResourceSet added_resource;

  public BuildingCancelRaiseLevelResult(int building_id, ResourceSet added_resource) {
    this.building_id = building_id;
    this.added_resource = added_resource;
  }

  public BuildingCancelRaiseLevelResult(Dictionary<string, object> dict) {
    building_id = ParseInt(GetItem(dict, "building_id"));
    added_resource = new ResourceSet((Dictionary<string, object>) GetItem(dict, "added_resource"));
  }

  public override string ToString() {
    return "BuildingCancelRaiseLevelResult(building_id=" + building_id + ", added_resource=" + added_resource + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"building_id", building_id},
      {"added_resource", added_resource.Serialize()},
    };
  }
}

/// <summary>
/// Carries only the building id and no resource change, unlike the other two cancel results in this
/// file.
/// </summary>
[Serializable]
public class BuildingCancelRemoveResult : IDLiteBase {
  public int building_id;

  public BuildingCancelRemoveResult(int building_id) {
    this.building_id = building_id;
  }

  public BuildingCancelRemoveResult(Dictionary<string, object> dict) {
    // With a single field, the dictionary needs only the building_id key.
    building_id = ParseInt(GetItem(dict, "building_id"));
  }

  public override string ToString() {
    return "BuildingCancelRemoveResult(building_id=" + building_id + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"building_id", building_id},
    };
  }
}

/// <summary>
/// Holds the building id, a remaining time as a long, and the resources gained. This class does not
/// fix the time's unit; it copies the number exactly as read.
/// </summary>
[Serializable]
public class BuildingHarvestResult : IDLiteBase {
  public int building_id;
  public long harvest_remaining_time;
  public ResourceSet added_resource;

  public BuildingHarvestResult(int building_id, long harvest_remaining_time, ResourceSet added_resource) {
    this.building_id = building_id;
    this.harvest_remaining_time = harvest_remaining_time;
    this.added_resource = added_resource;
  }

  public BuildingHarvestResult(Dictionary<string, object> dict) {
    building_id = ParseInt(GetItem(dict, "building_id"));
    harvest_remaining_time = ParseLong(GetItem(dict, "harvest_remaining_time"));
    // Unlike the two numeric fields, this one is a nested dictionary cast, so a non-dictionary
    // value here throws InvalidCastException even when the numbers parse.
    added_resource = new ResourceSet((Dictionary<string, object>) GetItem(dict, "added_resource"));
  }

  public override string ToString() {
    return "BuildingHarvestResult(building_id=" + building_id + ", harvest_remaining_time=" + harvest_remaining_time + ", added_resource=" + added_resource + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"building_id", building_id},
      {"harvest_remaining_time", harvest_remaining_time},
      {"added_resource", added_resource.Serialize()},
    };
  }
}

/// <summary>
/// Records a building id and a grid position, all three as ints.
/// </summary>
[Serializable]
public class BuildingMoveResult : IDLiteBase {
  public int building_id;
  public int x;
  public int y;

  public BuildingMoveResult(int building_id, int x, int y) {
    this.building_id = building_id;
    this.x = x;
    this.y = y;
  }

  /// <summary>
  /// For example, {"building_id": 12, "x": 4, "y": 9} gives building_id=12, x=4 and y=9, and
  /// Serialize rebuilds a dictionary with those three keys and values.
  /// </summary>
  public BuildingMoveResult(Dictionary<string, object> dict) {
    building_id = ParseInt(GetItem(dict, "building_id"));
    x = ParseInt(GetItem(dict, "x"));
    y = ParseInt(GetItem(dict, "y"));
  }

  public override string ToString() {
    return "BuildingMoveResult(building_id=" + building_id + ", x=" + x + ", y=" + y + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"building_id", building_id},
      {"x", x},
      {"y", y},
    };
  }
}

/// <summary>
/// Pairs a building id with harvested_at, a long that is stored and written back unchanged.
/// </summary>
[Serializable]
public class BuildingProductivityChange : IDLiteBase {
  public int building_id;
  public long harvested_at;

  public BuildingProductivityChange(int building_id, long harvested_at) {
    this.building_id = building_id;
    this.harvested_at = harvested_at;
  }

  public BuildingProductivityChange(Dictionary<string, object> dict) {
    building_id = ParseInt(GetItem(dict, "building_id"));
    harvested_at = ParseLong(GetItem(dict, "harvested_at"));
  }

  public override string ToString() {
    return "BuildingProductivityChange(building_id=" + building_id + ", harvested_at=" + harvested_at + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"building_id", building_id},
      {"harvested_at", harvested_at},
    };
  }
}

/// <summary>
/// Records an id, a long raise_level_time and an int used_money. It differs from
/// BuildingRaiseLevelResult, which carries two ResourceSets instead of money.
/// </summary>
[Serializable]
public class BuildingRaiseLevelMoneyResult : IDLiteBase {
  public int building_id;
  public long raise_level_time;
  public int used_money;

  public BuildingRaiseLevelMoneyResult(int building_id, long raise_level_time, int used_money) {
    this.building_id = building_id;
    this.raise_level_time = raise_level_time;
    this.used_money = used_money;
  }

  public BuildingRaiseLevelMoneyResult(Dictionary<string, object> dict) {
    building_id = ParseInt(GetItem(dict, "building_id"));
    raise_level_time = ParseLong(GetItem(dict, "raise_level_time"));
    // used_money is an int while raise_level_time is a long, so each goes through its matching
    // parse helper.
    used_money = ParseInt(GetItem(dict, "used_money"));
  }

  public override string ToString() {
    return "BuildingRaiseLevelMoneyResult(building_id=" + building_id + ", raise_level_time=" + raise_level_time + ", used_money=" + used_money + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"building_id", building_id},
      {"raise_level_time", raise_level_time},
      {"used_money", used_money},
    };
  }
}

/// <summary>
/// Carries both added_resource and used_resource as separate ResourceSets. Serialize calls
/// Serialize on each, so both must be non-null.
/// </summary>
[Serializable]
public class BuildingRaiseLevelResult : IDLiteBase {
  public int building_id;
  public long raise_level_time;
  public ResourceSet added_resource;
  public ResourceSet used_resource;

  public BuildingRaiseLevelResult(int building_id, long raise_level_time, ResourceSet added_resource, ResourceSet used_resource) {
    this.building_id = building_id;
    this.raise_level_time = raise_level_time;
    this.added_resource = added_resource;
    this.used_resource = used_resource;
  }

  public BuildingRaiseLevelResult(Dictionary<string, object> dict) {
    building_id = ParseInt(GetItem(dict, "building_id"));
    raise_level_time = ParseLong(GetItem(dict, "raise_level_time"));
    // The two ResourceSets come from different keys. If the keys were swapped here but not in
    // Serialize, a round trip would quietly exchange the two sets.
    added_resource = new ResourceSet((Dictionary<string, object>) GetItem(dict, "added_resource"));
    used_resource = new ResourceSet((Dictionary<string, object>) GetItem(dict, "used_resource"));
  }

  public override string ToString() {
    return "BuildingRaiseLevelResult(building_id=" + building_id + ", raise_level_time=" + raise_level_time + ", added_resource=" + added_resource + ", used_resource=" + used_resource + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"building_id", building_id},
      {"raise_level_time", raise_level_time},
      {"added_resource", added_resource.Serialize()},
      {"used_resource", used_resource.Serialize()},
    };
  }
}

/// <summary>
/// Stores five values exactly as given. Nothing here checks that after_level agrees with
/// is_level_up.
/// </summary>
[Serializable]
public class BuildingReceiveCivilizationExp : IDLiteBase {
  public int building_id;
  public int added_civ_exp;
  public bool is_level_up;
  public int after_level;
  public int civilization_m_id;

  public BuildingReceiveCivilizationExp(int building_id, int added_civ_exp, bool is_level_up, int after_level, int civilization_m_id) {
    this.building_id = building_id;
    this.added_civ_exp = added_civ_exp;
    this.is_level_up = is_level_up;
    this.after_level = after_level;
    this.civilization_m_id = civilization_m_id;
  }

  public BuildingReceiveCivilizationExp(Dictionary<string, object> dict) {
    building_id = ParseInt(GetItem(dict, "building_id"));
    added_civ_exp = ParseInt(GetItem(dict, "added_civ_exp"));
    // is_level_up is the only bool among these five keys, so it uses ParseBool while the rest use
    // ParseInt.
    is_level_up = ParseBool(GetItem(dict, "is_level_up"));
    after_level = ParseInt(GetItem(dict, "after_level"));
    civilization_m_id = ParseInt(GetItem(dict, "civilization_m_id"));
  }

  public override string ToString() {
    return "BuildingReceiveCivilizationExp(building_id=" + building_id + ", added_civ_exp=" + added_civ_exp + ", is_level_up=" + is_level_up + ", after_level=" + after_level + ", civilization_m_id=" + civilization_m_id + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"building_id", building_id},
      {"added_civ_exp", added_civ_exp},
      {"is_level_up", is_level_up},
      {"after_level", after_level},
      {"civilization_m_id", civilization_m_id},
    };
  }
}

/// <summary>
/// Holds an id, a long remove_time and the resources returned. Its Serialize requires
/// added_resource to be non-null.
/// </summary>
[Serializable]
public class BuildingRemoveResult : IDLiteBase {
  public int building_id;
  public long remove_time;
  public ResourceSet added_resource;

  public BuildingRemoveResult(int building_id, long remove_time, ResourceSet added_resource) {
    this.building_id = building_id;
    this.remove_time = remove_time;
    this.added_resource = added_resource;
  }

  public BuildingRemoveResult(Dictionary<string, object> dict) {
    building_id = ParseInt(GetItem(dict, "building_id"));
    remove_time = ParseLong(GetItem(dict, "remove_time"));
    added_resource = new ResourceSet((Dictionary<string, object>) GetItem(dict, "added_resource"));
  }

  public override string ToString() {
    return "BuildingRemoveResult(building_id=" + building_id + ", remove_time=" + remove_time + ", added_resource=" + added_resource + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"building_id", building_id},
      {"remove_time", remove_time},
      {"added_resource", added_resource.Serialize()},
    };
  }
}

/// <summary>
/// The three ShortenTime result classes share identical fields and keys, so a dictionary that
/// parses into one parses into the others. Only the type name and the ToString prefix differ.
/// </summary>
[Serializable]
public class BuildingShortenTimeBuildResult : IDLiteBase {
  public int building_id;
  public long shorten_time;
  public int used_money;

  public BuildingShortenTimeBuildResult(int building_id, long shorten_time, int used_money) {
    this.building_id = building_id;
    this.shorten_time = shorten_time;
    this.used_money = used_money;
  }

  public BuildingShortenTimeBuildResult(Dictionary<string, object> dict) {
    building_id = ParseInt(GetItem(dict, "building_id"));
    // shorten_time is parsed as a long and used_money as an int, mirroring the field types.
    shorten_time = ParseLong(GetItem(dict, "shorten_time"));
    used_money = ParseInt(GetItem(dict, "used_money"));
  }

  public override string ToString() {
    return "BuildingShortenTimeBuildResult(building_id=" + building_id + ", shorten_time=" + shorten_time + ", used_money=" + used_money + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"building_id", building_id},
      {"shorten_time", shorten_time},
      {"used_money", used_money},
    };
  }
}

/// <summary>
/// Same three fields and keys as BuildingShortenTimeBuildResult.
/// </summary>
[Serializable]
public class BuildingShortenTimeRaiseLevelResult : IDLiteBase {
  public int building_id;
  public long shorten_time;
  public int used_money;

  public BuildingShortenTimeRaiseLevelResult(int building_id, long shorten_time, int used_money) {
    this.building_id = building_id;
    this.shorten_time = shorten_time;
    this.used_money = used_money;
  }

  public BuildingShortenTimeRaiseLevelResult(Dictionary<string, object> dict) {
    building_id = ParseInt(GetItem(dict, "building_id"));
    shorten_time = ParseLong(GetItem(dict, "shorten_time"));
    used_money = ParseInt(GetItem(dict, "used_money"));
  }

  public override string ToString() {
    return "BuildingShortenTimeRaiseLevelResult(building_id=" + building_id + ", shorten_time=" + shorten_time + ", used_money=" + used_money + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"building_id", building_id},
      {"shorten_time", shorten_time},
      {"used_money", used_money},
    };
  }
}

/// <summary>
/// Same three fields and keys as the other two ShortenTime results.
/// </summary>
[Serializable]
public class BuildingShortenTimeRemoveResult : IDLiteBase {
  public int building_id;
  public long shorten_time;
  public int used_money;

  public BuildingShortenTimeRemoveResult(int building_id, long shorten_time, int used_money) {
    this.building_id = building_id;
    this.shorten_time = shorten_time;
    this.used_money = used_money;
  }

  public BuildingShortenTimeRemoveResult(Dictionary<string, object> dict) {
    building_id = ParseInt(GetItem(dict, "building_id"));
    shorten_time = ParseLong(GetItem(dict, "shorten_time"));
    used_money = ParseInt(GetItem(dict, "used_money"));
  }

  public override string ToString() {
    return "BuildingShortenTimeRemoveResult(building_id=" + building_id + ", shorten_time=" + shorten_time + ", used_money=" + used_money + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"building_id", building_id},
      {"shorten_time", shorten_time},
      {"used_money", used_money},
    };
  }
}

/// <summary>
/// Records the money spent and the resources received. added_resource must be non-null before
/// Serialize is called.
/// </summary>
[Serializable]
public class BuyResourceResult : IDLiteBase {
  public int used_money;
  public ResourceSet added_resource;

  public BuyResourceResult(int used_money, ResourceSet added_resource) {
    this.used_money = used_money;
    this.added_resource = added_resource;
  }

  public BuyResourceResult(Dictionary<string, object> dict) {
    used_money = ParseInt(GetItem(dict, "used_money"));
    // The ResourceSet comes from the added_resource key through the same dictionary cast used by
    // the building results.
    added_resource = new ResourceSet((Dictionary<string, object>) GetItem(dict, "added_resource"));
  }

  public override string ToString() {
    return "BuyResourceResult(used_money=" + used_money + ", added_resource=" + added_resource + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"used_money", used_money},
      {"added_resource", added_resource.Serialize()},
    };
  }
}

/// <summary>
/// Names a campaign scenario by its int id and pairs it with a CampaignDifficulty. It has the same
/// fields and keys as CampaignStatus, so the same dictionary parses into either class.
/// </summary>
[Serializable]
public class CampaignBattle : IDLiteBase {
  public int campaign_scenario_id;
  public CampaignDifficulty difficulty;

  public CampaignBattle(int campaign_scenario_id, CampaignDifficulty difficulty) {
    this.campaign_scenario_id = campaign_scenario_id;
    this.difficulty = difficulty;
  }

  public CampaignBattle(Dictionary<string, object> dict) {
    campaign_scenario_id = ParseInt(GetItem(dict, "campaign_scenario_id"));
    // The int is cast straight to CampaignDifficulty, and C# enum casts do no range check. A
    // number with no named member therefore still loads, and Serialize writes the same number
    // back. For example, 7 reads as (CampaignDifficulty)7 and serializes as 7.
    difficulty = (CampaignDifficulty) ParseInt(GetItem(dict, "difficulty"));
  }

  public override string ToString() {
    // Concatenating an enum prints its member name, or the bare number when no member has that
    // value.
    return "CampaignBattle(campaign_scenario_id=" + campaign_scenario_id + ", difficulty=" + difficulty + ")";
  }

  public override Dictionary<string, object> Serialize() {
    // The difficulty is written as an int, not as an enum name, so the dictionary constructor's
    // ParseInt-then-cast can read it back.
    return new Dictionary<string, object>() {
      {"campaign_scenario_id", campaign_scenario_id},
      {"difficulty", (int) difficulty},
    };
  }
}

/// <summary>
/// Holds battle rewards plus the campaigns unlocked by the finish. The reward object must be
/// non-null for Serialize, and the list goes through SerializeList.
/// </summary>
[Serializable]
public class CampaignFinishResponse : IDLiteBase {
  public BattleResultRewards battle_result_rewards;
  public List<CampaignStatus> unlocked_campaigns;

  public CampaignFinishResponse(BattleResultRewards battle_result_rewards, List<CampaignStatus> unlocked_campaigns) {
    this.battle_result_rewards = battle_result_rewards;
    this.unlocked_campaigns = unlocked_campaigns;
  }

  public CampaignFinishResponse(Dictionary<string, object> dict) {
    // The reward record is built from a dictionary cast, the same route as the other nested
    // records in this file.
    battle_result_rewards = new BattleResultRewards((Dictionary<string, object>) GetItem(dict, "battle_result_rewards"));
    // Each list element is cast to a dictionary and turned into a CampaignStatus, so every element
    // needs the campaign_scenario_id and difficulty keys that CampaignStatus reads.
    unlocked_campaigns = GetList<CampaignStatus>(dict, "unlocked_campaigns", o => new CampaignStatus((Dictionary<string, object>) o));
  }

  public override string ToString() {
    return "CampaignFinishResponse(battle_result_rewards=" + battle_result_rewards + ", unlocked_campaigns=" + unlocked_campaigns + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"battle_result_rewards", battle_result_rewards.Serialize()},
      {"unlocked_campaigns", SerializeList(unlocked_campaigns)},
    };
  }
}

/// <summary>
/// Pairs a list of int ids with a single int rate. The list is written back as the same instance
/// and the rate as a boxed int.
/// </summary>
[Serializable]
public class CampaignRewardTemporaryPack : IDLiteBase {
  public List<int> campaign_reward_master_ids;
  public int param_camp_reward_rate;

  public CampaignRewardTemporaryPack(List<int> campaign_reward_master_ids, int param_camp_reward_rate) {
    this.campaign_reward_master_ids = campaign_reward_master_ids;
    this.param_camp_reward_rate = param_camp_reward_rate;
  }

  public CampaignRewardTemporaryPack(Dictionary<string, object> dict) {
    // List elements pass through ParseInt one at a time, while the rate comes from a single
    // GetItem and ParseInt.
    campaign_reward_master_ids = GetList<int>(dict, "campaign_reward_master_ids", o => ParseInt(o));
    param_camp_reward_rate = ParseInt(GetItem(dict, "param_camp_reward_rate"));
  }

  public override string ToString() {
    return "CampaignRewardTemporaryPack(campaign_reward_master_ids=" + campaign_reward_master_ids + ", param_camp_reward_rate=" + param_camp_reward_rate + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"campaign_reward_master_ids", campaign_reward_master_ids},
      {"param_camp_reward_rate", param_camp_reward_rate},
    };
  }
}

/// <summary>
/// Mirrors BattleRobStartResponse in structure but reads and writes campaign_battle_id instead of
/// battle_id, so the two classes need differently keyed dictionaries.
/// </summary>
[Serializable]
public class CampaignStartResponse : IDLiteBase {
  public long campaign_battle_id;
  public List<BattleDecreaseSoldier> decrease_soldiers;
  public List<int> used_items;

  public CampaignStartResponse(long campaign_battle_id, List<BattleDecreaseSoldier> decrease_soldiers, List<int> used_items) {
    this.campaign_battle_id = campaign_battle_id;
    this.decrease_soldiers = decrease_soldiers;
    this.used_items = used_items;
  }

  public CampaignStartResponse(Dictionary<string, object> dict) {
    // The id is a long, parsed with ParseLong like battle_id in BattleRobStartResponse.
    campaign_battle_id = ParseLong(GetItem(dict, "campaign_battle_id"));
    decrease_soldiers = GetList<BattleDecreaseSoldier>(dict, "decrease_soldiers", o => new BattleDecreaseSoldier((Dictionary<string, object>) o));
    used_items = GetList<int>(dict, "used_items", o => ParseInt(o));
  }

  public override string ToString() {
    return "CampaignStartResponse(campaign_battle_id=" + campaign_battle_id + ", decrease_soldiers=" + decrease_soldiers + ", used_items=" + used_items + ")";
  }

  public override Dictionary<string, object> Serialize() {
    // The soldier records go through SerializeList, while used_items is placed in the dictionary
    // as the field's own List<int> instance.
    return new Dictionary<string, object>() {
      {"campaign_battle_id", campaign_battle_id},
      {"decrease_soldiers", SerializeList(decrease_soldiers)},
      {"used_items", used_items},
    };
  }
}

/// <summary>
/// Same fields and keys as CampaignBattle. This is the element type of
/// CampaignFinishResponse.unlocked_campaigns.
/// </summary>
[Serializable]
public class CampaignStatus : IDLiteBase {
  public int campaign_scenario_id;
  public CampaignDifficulty difficulty;

  public CampaignStatus(int campaign_scenario_id, CampaignDifficulty difficulty) {
    this.campaign_scenario_id = campaign_scenario_id;
    this.difficulty = difficulty;
  }

  public CampaignStatus(Dictionary<string, object> dict) {
    campaign_scenario_id = ParseInt(GetItem(dict, "campaign_scenario_id"));
    // As in CampaignBattle, an int with no matching CampaignDifficulty member is kept as is rather
    // than rejected.
    difficulty = (CampaignDifficulty) ParseInt(GetItem(dict, "difficulty"));
  }

  public override string ToString() {
    return "CampaignStatus(campaign_scenario_id=" + campaign_scenario_id + ", difficulty=" + difficulty + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"campaign_scenario_id", campaign_scenario_id},
      {"difficulty", (int) difficulty},
    };
  }
}

/// <summary>
/// Records a building id, an int civilization_m_id and the resources spent. used_resource must be
/// non-null before Serialize.
/// </summary>
[Serializable]
public class ChangeBuildingExteriorResult : IDLiteBase {
  public int building_id;
  public int civilization_m_id;
  public ResourceSet used_resource;

  public ChangeBuildingExteriorResult(int building_id, int civilization_m_id, ResourceSet used_resource) {
    this.building_id = building_id;
    this.civilization_m_id = civilization_m_id;
    this.used_resource = used_resource;
  }

  public ChangeBuildingExteriorResult(Dictionary<string, object> dict) {
    building_id = ParseInt(GetItem(dict, "building_id"));
    civilization_m_id = ParseInt(GetItem(dict, "civilization_m_id"));
    // Only used_resource is nested here; the two ids are plain ints parsed with ParseInt.
    used_resource = new ResourceSet((Dictionary<string, object>) GetItem(dict, "used_resource"));
  }

  public override string ToString() {
    return "ChangeBuildingExteriorResult(building_id=" + building_id + ", civilization_m_id=" + civilization_m_id + ", used_resource=" + used_resource + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"building_id", building_id},
      {"civilization_m_id", civilization_m_id},
      {"used_resource", used_resource.Serialize()},
    };
  }
}

/// <summary>
/// Adds used_money to the civilization id that ChangeCivilizationResult carries alone. Both values
/// are ints.
/// </summary>
[Serializable]
public class ChangeCivilizationChargedResult : IDLiteBase {
  public int civilization_id;
  public int used_money;

  public ChangeCivilizationChargedResult(int civilization_id, int used_money) {
    this.civilization_id = civilization_id;
    this.used_money = used_money;
  }

  public ChangeCivilizationChargedResult(Dictionary<string, object> dict) {
    civilization_id = ParseInt(GetItem(dict, "civilization_id"));
    // used_money is read with ParseInt into an int field, like the other used_money fields in this
    // file.
    used_money = ParseInt(GetItem(dict, "used_money"));
  }

  public override string ToString() {
    return "ChangeCivilizationChargedResult(civilization_id=" + civilization_id + ", used_money=" + used_money + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"civilization_id", civilization_id},
      {"used_money", used_money},
    };
  }
}

/// <summary>
/// Holds just the civilization id, read and written under the civilization_id key.
/// </summary>
[Serializable]
public class ChangeCivilizationResult : IDLiteBase {
  public int civilization_id;

  public ChangeCivilizationResult(int civilization_id) {
    this.civilization_id = civilization_id;
  }

  public ChangeCivilizationResult(Dictionary<string, object> dict) {
    civilization_id = ParseInt(GetItem(dict, "civilization_id"));
  }

  public override string ToString() {
    return "ChangeCivilizationResult(civilization_id=" + civilization_id + ")";
  }

  public override Dictionary<string, object> Serialize() {
    return new Dictionary<string, object>() {
      {"civilization_id", civilization_id},
    };
  }
}

/// <summary>
/// Wraps one nested ChatConnectionInfo, which is read by dictionary cast and written by its own
/// Serialize.
/// </summary>
[Serializable]
public class ChangeWorldChatResponse : IDLiteBase {
  public ChatConnectionInfo chat_connection_info;

  public ChangeWorldChatResponse(ChatConnectionInfo chat_connection_info) {
    this.chat_connection_info = chat_connection_info;
  }

  public ChangeWorldChatResponse(Dictionary<string, object> dict) {
    // As with the other nested reads, a value under this key that is not a Dictionary<string,
    // object> throws InvalidCastException, while null passes the cast to ChatConnectionInfo's
    // constructor.
    chat_connection_info = new ChatConnectionInfo((Dictionary<string, object>) GetItem(dict, "chat_connection_info"));
  }

  public override string ToString() {
    return "ChangeWorldChatResponse(chat_connection_info=" + chat_connection_info + ")";
  }

  public override Dictionary<string, object> Serialize() {
    // chat_connection_info must be non-null here, since its Serialize is called without a check.
    return new Dictionary<string, object>() {
      {"chat_connection_info", chat_connection_info.Serialize()},
    };
  }
}
}
