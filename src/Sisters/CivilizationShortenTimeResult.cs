/*
 * Reports a time reduction for one civilization paid for with money. It holds the civilization id,
 * the shortened time as a long and the used_money amount as an int, each read and written under a
 * key named like its field.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class CivilizationShortenTimeResult : IDLiteBase
{
    public int civilization_id;
    public long shorten_time;
    public int used_money;
    public CivilizationShortenTimeResult(int civilization_id, long shorten_time, int used_money)
    {
        this.civilization_id = civilization_id;
        this.shorten_time = shorten_time;
        this.used_money = used_money;
    }
    public CivilizationShortenTimeResult(Dictionary<string, object> dict)
    {
        this.civilization_id = ParseInt(GetItem(dict, "civilization_id"));
        // shorten_time is read with ParseLong to fill its long field; the other two fields use
        // ParseInt.
        this.shorten_time = ParseLong(GetItem(dict, "shorten_time"));
        this.used_money = ParseInt(GetItem(dict, "used_money"));
    }
    public override string ToString()
    {
        return string.Format(
            "CivilizationShortenTimeResult(civilization_id={0}, shorten_time={1}, used_money={2})",
            civilization_id,
            shorten_time,
            used_money);
    }
    /// <summary>
    /// All three values are value types, so the returned dictionary holds boxed copies that later
    /// field changes do not affect.
    /// </summary>
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"civilization_id", civilization_id},
            {"shorten_time", shorten_time},
            {"used_money", used_money}
        };
    }
}
} //namespace Sisters
