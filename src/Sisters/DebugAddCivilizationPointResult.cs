/*
 * Holds one integer, the number of civilization points added, read with ParseInt and written back
 * under the key added_civilization_point.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class DebugAddCivilizationPointResult : IDLiteBase
{
    public int added_civilization_point;
    public DebugAddCivilizationPointResult(int added_civilization_point)
    {
        this.added_civilization_point = added_civilization_point;
    }
    /// <summary>
    /// Whatever ParseInt returns is stored as is, including zero or a negative number, because no
    /// check follows.
    /// </summary>
    public DebugAddCivilizationPointResult(Dictionary<string, object> dict)
    {
        this.added_civilization_point = ParseInt(GetItem(dict, "added_civilization_point"));
    }
    public override string ToString()
    {
        return "DebugAddCivilizationPointResult(added_civilization_point=" + added_civilization_point + ")";
    }
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"added_civilization_point", added_civilization_point}
        };
    }
}
} //namespace Sisters
