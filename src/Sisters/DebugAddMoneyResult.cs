/*
 * Holds the integer amount of money added, mapped to and from the single dictionary key
 * added_money.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class DebugAddMoneyResult : IDLiteBase
{
    public int added_money;
    public DebugAddMoneyResult(int added_money)
    {
        this.added_money = added_money;
    }
    /// <summary>
    /// The value is kept exactly as ParseInt returns it, with no range check.
    /// </summary>
    public DebugAddMoneyResult(Dictionary<string, object> dict)
    {
        this.added_money = ParseInt(GetItem(dict, "added_money"));
    }
    public override string ToString()
    {
        return "DebugAddMoneyResult(added_money=" + added_money + ")";
    }
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"added_money", added_money}
        };
    }
}
} //namespace Sisters
