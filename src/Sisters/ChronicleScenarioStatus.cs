/*
 * Wraps a single scenario id, read with ParseInt and written back under chronicle_scenario_id. It
 * is the element type of the status list in ChronicleScenarioFinishResponse.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class ChronicleScenarioStatus : IDLiteBase
{
    public int chronicle_scenario_id;
    public ChronicleScenarioStatus(int chronicle_scenario_id)
    {
        this.chronicle_scenario_id = chronicle_scenario_id;
    }
    public ChronicleScenarioStatus(Dictionary<string, object> dict)
    {
        this.chronicle_scenario_id = ParseInt(GetItem(dict, "chronicle_scenario_id"));
    }
    public override string ToString()
    {
        // Builds the text by string concatenation, giving the same Name(field=value) shape that
        // other types produce with string.Format.
        return "ChronicleScenarioStatus(chronicle_scenario_id=" + chronicle_scenario_id + ")";
    }
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"chronicle_scenario_id", chronicle_scenario_id}
        };
    }
}
} //namespace Sisters
