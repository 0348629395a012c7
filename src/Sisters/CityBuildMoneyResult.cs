/*
 * Adds a build time held as a long and a used_money amount held as an int to the building id and
 * x/y position. The dictionary constructor reads each key with the matching parser, and Serialize
 * writes the same five keys back.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class CityBuildMoneyResult : IDLiteBase
{
    public int building_m_id;
    public int x;
    public int y;
    public long build_time;
    public int used_money;
    public CityBuildMoneyResult(int building_m_id, int x, int y, long build_time, int used_money)
    {
        this.building_m_id = building_m_id;
        this.x = x;
        this.y = y;
        this.build_time = build_time;
        this.used_money = used_money;
    }
    public CityBuildMoneyResult(Dictionary<string, object> dict)
    {
        this.building_m_id = ParseInt(GetItem(dict, "building_m_id"));
        this.x = ParseInt(GetItem(dict, "x"));
        this.y = ParseInt(GetItem(dict, "y"));
        // build_time is the only field here read with ParseLong, to match its long type.
        this.build_time = ParseLong(GetItem(dict, "build_time"));
        this.used_money = ParseInt(GetItem(dict, "used_money"));
    }
    public override string ToString()
    {
        return string.Format(
            "CityBuildMoneyResult(building_m_id={0}, x={1}, y={2}, build_time={3}, used_money={4})",
            building_m_id,
            x,
            y,
            build_time,
            used_money);
    }
    /// <summary>
    /// Every field is a value type, so the returned dictionary holds boxed copies that do not
    /// change when the instance is later modified.
    /// </summary>
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"building_m_id", building_m_id},
            {"x", x},
            {"y", y},
            {"build_time", build_time},
            {"used_money", used_money}
        };
    }
}
} //namespace Sisters
