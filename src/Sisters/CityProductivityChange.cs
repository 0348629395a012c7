/*
 * Groups two lists of productivity changes, one for soldier production and one for buildings. Each
 * element is rebuilt from a dictionary by its own type's dictionary constructor, and Serialize
 * turns both lists back through SerializeList under the same two keys.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class CityProductivityChange : IDLiteBase
{
    public System.Collections.Generic.List<ProduceSoldierProductivityChange> produce_soldiers;
    public System.Collections.Generic.List<BuildingProductivityChange> buildings;
    public CityProductivityChange(System.Collections.Generic.List<ProduceSoldierProductivityChange> produce_soldiers, System.Collections.Generic.List<BuildingProductivityChange> buildings)
    {
        this.produce_soldiers = produce_soldiers;
        this.buildings = buildings;
    }
    public CityProductivityChange(Dictionary<string, object> dict)
    {
        // The two lists are read independently. Each element of either list must be a
        // Dictionary<string, object>, or the cast in its lambda throws InvalidCastException.
        this.produce_soldiers = GetList<ProduceSoldierProductivityChange>(dict, "produce_soldiers", (o) => new ProduceSoldierProductivityChange((Dictionary<string, object>)o));
        this.buildings = GetList<BuildingProductivityChange>(dict, "buildings", (o) => new BuildingProductivityChange((Dictionary<string, object>)o));
    }
    public override string ToString()
    {
        // Both lists show up in this text only as List type names, because string.Format calls
        // List's ToString.
        return string.Format(
            "CityProductivityChange(produce_soldiers={0}, buildings={1})",
            produce_soldiers,
            buildings);
    }
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"produce_soldiers", SerializeList<ProduceSoldierProductivityChange>(produce_soldiers)},
            {"buildings", SerializeList<BuildingProductivityChange>(buildings)}
        };
    }
}
} //namespace Sisters
