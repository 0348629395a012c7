/*
 * Combines a BattleResultRewards object with a list of ChronicleScenarioStatus entries. When
 * parsing, both nested types are built through their own dictionary constructors. Serialize turns
 * them back into dictionaries: the single object through its Serialize method and the list through
 * SerializeList.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class ChronicleScenarioFinishResponse : IDLiteBase
{
    public BattleResultRewards battle_result_rewards;
    public System.Collections.Generic.List<ChronicleScenarioStatus> chronicle_scenario_status;
    public ChronicleScenarioFinishResponse(BattleResultRewards battle_result_rewards, System.Collections.Generic.List<ChronicleScenarioStatus> chronicle_scenario_status)
    {
        this.battle_result_rewards = battle_result_rewards;
        this.chronicle_scenario_status = chronicle_scenario_status;
    }
    public ChronicleScenarioFinishResponse(Dictionary<string, object> dict)
    {
        // The rewards value is cast straight to a dictionary and passed to the BattleResultRewards
        // constructor, with no null check first.
        this.battle_result_rewards = new BattleResultRewards((Dictionary<string, object>)GetItem(dict, "battle_result_rewards"));
        this.chronicle_scenario_status = GetList<ChronicleScenarioStatus>(dict, "chronicle_scenario_status", (o) => new ChronicleScenarioStatus((Dictionary<string, object>)o));
    }
    public override string ToString()
    {
        return string.Format(
            "ChronicleScenarioFinishResponse(battle_result_rewards={0}, chronicle_scenario_status={1})",
            battle_result_rewards,
            chronicle_scenario_status);
    }
    /// <summary>
    /// battle_result_rewards must be non-null, because its Serialize method is called without a
    /// check; the status list goes through SerializeList instead.
    /// </summary>
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"battle_result_rewards", battle_result_rewards.Serialize()},
            {"chronicle_scenario_status", SerializeList<ChronicleScenarioStatus>(chronicle_scenario_status)}
        };
    }
}
} //namespace Sisters
