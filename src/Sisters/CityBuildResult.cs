/*
 * Describes a building paid for with resources: the building master id, a long build time, x and y
 * position, and a nested ResourceSet for the cost. Parsing and serializing the cost are handed to
 * ResourceSet's dictionary constructor and its Serialize method.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class CityBuildResult : IDLiteBase
{
    public int building_m_id;
    public long build_time;
    public int x;
    public int y;
    public ResourceSet used_resource;
    public CityBuildResult(int building_m_id, long build_time, int x, int y, ResourceSet used_resource)
    {
        this.building_m_id = building_m_id;
        this.build_time = build_time;
        this.x = x;
        this.y = y;
        this.used_resource = used_resource;
    }
    public CityBuildResult(Dictionary<string, object> dict)
    {
        this.building_m_id = ParseInt(GetItem(dict, "building_m_id"));
        this.build_time = ParseLong(GetItem(dict, "build_time"));
        this.x = ParseInt(GetItem(dict, "x"));
        this.y = ParseInt(GetItem(dict, "y"));
        // The used_resource entry is cast to a dictionary with no null check before ResourceSet's
        // constructor receives it.
        this.used_resource = new ResourceSet((Dictionary<string, object>)GetItem(dict, "used_resource"));
    }
    public override string ToString()
    {
        return string.Format(
            "CityBuildResult(building_m_id={0}, build_time={1}, x={2}, y={3}, used_resource={4})",
            building_m_id,
            build_time,
            x,
            y,
            used_resource);
    }
    /// <summary>
    /// used_resource must not be null when this runs, because Serialize is called on it directly.
    /// </summary>
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"building_m_id", building_m_id},
            {"build_time", build_time},
            {"x", x},
            {"y", y},
            {"used_resource", used_resource.Serialize()}
        };
    }
}
} //namespace Sisters
