/*
 * Pairs a civilization id with the level set for it. Both are ints read with ParseInt and written
 * back under keys that match the field names.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class DebugSetCivilizationLevelResult : IDLiteBase
{
    public int civilization_id;
    public int civilization_level;
    public DebugSetCivilizationLevelResult(int civilization_id, int civilization_level)
    {
        this.civilization_id = civilization_id;
        this.civilization_level = civilization_level;
    }
    /// <summary>
    /// Each key is read on its own, and no check ties the level to the id or limits its range.
    /// </summary>
    public DebugSetCivilizationLevelResult(Dictionary<string, object> dict)
    {
        this.civilization_id = ParseInt(GetItem(dict, "civilization_id"));
        this.civilization_level = ParseInt(GetItem(dict, "civilization_level"));
    }
    public override string ToString()
    {
        return string.Format(
            "DebugSetCivilizationLevelResult(civilization_id={0}, civilization_level={1})",
            civilization_id,
            civilization_level);
    }
    /// <summary>
    /// The output uses the same two keys the dictionary constructor reads, so a round trip gives
    /// back equal values.
    /// </summary>
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"civilization_id", civilization_id},
            {"civilization_level", civilization_level}
        };
    }
}
} //namespace Sisters
