/*
 * Reports an age increase for one civilization: its integer id, the time as a long, and the
 * resources spent as a nested ResourceSet. ResourceSet parses and serializes itself, while the two
 * numbers go through ParseInt and ParseLong.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class CivilizationIncreaseAgeResult : IDLiteBase
{
    public int civilization_id;
    public long increase_age_time;
    public ResourceSet used_resource;
    public CivilizationIncreaseAgeResult(int civilization_id, long increase_age_time, ResourceSet used_resource)
    {
        this.civilization_id = civilization_id;
        this.increase_age_time = increase_age_time;
        this.used_resource = used_resource;
    }
    public CivilizationIncreaseAgeResult(Dictionary<string, object> dict)
    {
        this.civilization_id = ParseInt(GetItem(dict, "civilization_id"));
        this.increase_age_time = ParseLong(GetItem(dict, "increase_age_time"));
        // No null check comes before the cast, so the value under used_resource goes straight to
        // ResourceSet's dictionary constructor.
        this.used_resource = new ResourceSet((Dictionary<string, object>)GetItem(dict, "used_resource"));
    }
    public override string ToString()
    {
        return string.Format(
            "CivilizationIncreaseAgeResult(civilization_id={0}, increase_age_time={1}, used_resource={2})",
            civilization_id,
            increase_age_time,
            used_resource);
    }
    /// <summary>
    /// used_resource must be non-null, because its Serialize method is called directly.
    /// </summary>
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"civilization_id", civilization_id},
            {"increase_age_time", increase_age_time},
            {"used_resource", used_resource.Serialize()}
        };
    }
}
} //namespace Sisters
