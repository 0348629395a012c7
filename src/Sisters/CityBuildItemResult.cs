/*
 * Records which building was placed and where: an integer building master id plus x and y
 * coordinates, each read and written under a key named after its field. Unlike the money and
 * resource build results, it carries no time or cost.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class CityBuildItemResult : IDLiteBase
{
    public int building_m_id;
    public int x;
    public int y;
    public CityBuildItemResult(int building_m_id, int x, int y)
    {
        this.building_m_id = building_m_id;
        this.x = x;
        this.y = y;
    }
    /// <summary>
    /// Each field is parsed separately with ParseInt, and the coordinates have no range limit
    /// applied.
    /// </summary>
    public CityBuildItemResult(Dictionary<string, object> dict)
    {
        this.building_m_id = ParseInt(GetItem(dict, "building_m_id"));
        this.x = ParseInt(GetItem(dict, "x"));
        this.y = ParseInt(GetItem(dict, "y"));
    }
    public override string ToString()
    {
        return string.Format(
            "CityBuildItemResult(building_m_id={0}, x={1}, y={2})",
            building_m_id,
            x,
            y);
    }
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"building_m_id", building_m_id},
            {"x", x},
            {"y", y}
        };
    }
}
} //namespace Sisters
