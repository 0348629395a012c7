/*
 * Names one chronicle scenario battle by two integers, the chronicle id and the scenario id. The
 * dictionary constructor and Serialize use the same key names.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class ChronicleScenarioBattle : IDLiteBase
{
    public int chronicle_id;
    public int chronicle_scenario_id;
    public ChronicleScenarioBattle(int chronicle_id, int chronicle_scenario_id)
    {
        this.chronicle_id = chronicle_id;
        this.chronicle_scenario_id = chronicle_scenario_id;
    }
    /// <summary>
    /// Both ids are read through ParseInt and are not checked against each other, so any pair of
    /// integers is accepted.
    /// </summary>
    public ChronicleScenarioBattle(Dictionary<string, object> dict)
    {
        this.chronicle_id = ParseInt(GetItem(dict, "chronicle_id"));
        this.chronicle_scenario_id = ParseInt(GetItem(dict, "chronicle_scenario_id"));
    }
    public override string ToString()
    {
        return string.Format(
            "ChronicleScenarioBattle(chronicle_id={0}, chronicle_scenario_id={1})",
            chronicle_id,
            chronicle_scenario_id);
    }
    /// <summary>
    /// The output keys match those the dictionary constructor reads, so feeding this result back in
    /// gives the same two ids.
    /// </summary>
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"chronicle_id", chronicle_id},
            {"chronicle_scenario_id", chronicle_scenario_id}
        };
    }
}
} //namespace Sisters
