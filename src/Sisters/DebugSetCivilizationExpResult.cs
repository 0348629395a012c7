/*
 * Pairs a civilization id with the experience value set for it. Both are ints read with ParseInt
 * and written back under keys that match the field names.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class DebugSetCivilizationExpResult : IDLiteBase
{
    public int civilization_id;
    public int civilization_exp;
    public DebugSetCivilizationExpResult(int civilization_id, int civilization_exp)
    {
        this.civilization_id = civilization_id;
        this.civilization_exp = civilization_exp;
    }
    /// <summary>
    /// The two keys are read independently, so their order in the incoming dictionary does not
    /// matter.
    /// </summary>
    public DebugSetCivilizationExpResult(Dictionary<string, object> dict)
    {
        this.civilization_id = ParseInt(GetItem(dict, "civilization_id"));
        this.civilization_exp = ParseInt(GetItem(dict, "civilization_exp"));
    }
    public override string ToString()
    {
        return string.Format(
            "DebugSetCivilizationExpResult(civilization_id={0}, civilization_exp={1})",
            civilization_id,
            civilization_exp);
    }
    /// <summary>
    /// This output can go straight back into the dictionary constructor, since both use
    /// civilization_id and civilization_exp.
    /// </summary>
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"civilization_id", civilization_id},
            {"civilization_exp", civilization_exp}
        };
    }
}
} //namespace Sisters
