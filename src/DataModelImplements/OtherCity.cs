/*
 * Wraps another player's city snapshot. The constructor indexes buildings by id and civilization
 * age data by civilization_m_id into dictionaries, which the getters then read directly.
 */
using System.Collections.Generic;
using DataModel;
using Sisters;

namespace DataModelImplements
{
  public class OtherCity : IOtherCity
  {
    private Dictionary<int, OtherBuildingData> buildings;
    private Dictionary<int, OtherCivilizationAgeData> civilizations;

    /// <summary>
    /// Dictionary.Add throws ArgumentException if either list holds a duplicate id.
    /// </summary>
    public OtherCity(OtherPerson person, OtherCityData sisters, OtherCivilizationData civilization)
    {
      this.Person = person;

      buildings = new Dictionary<int, OtherBuildingData>();
      foreach (var building in sisters.buildings_data)
      {
        buildings.Add(building.id, building);
      }

      civilizations = new Dictionary<int, OtherCivilizationAgeData>();
      foreach (var civ in civilization.civilizations_age_data)
      {
        civilizations.Add(civ.civilization_m_id, civ);
      }
    }

    public OtherPerson Person
    {
      get;
      private set;
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for an unknown id, and there is no fallback.
    /// </summary>
    public IOtherBuilding GetBuilding(int buildingId)
    {
      return this.buildings[buildingId];
    }

    /// <summary>
    /// Returns a fresh copy of the keys, so changing the list leaves the dictionary untouched.
    /// </summary>
    public IList<int> GetBuildingIds()
    {
      var ids = new List<int>();
      foreach (var id in buildings.Keys)
      {
        ids.Add(id);
      }

      return ids;
    }

    public IOtherCivilization GetCivilization(int civId)
    {
      return this.civilizations[civId];
    }
  }
}
