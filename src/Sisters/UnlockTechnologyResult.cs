/*
 * Carries the outcome of unlocking a technology: its master id, the civilization points spent and
 * the resulting city productivity change. Objects can be built from the fields or from a
 * string-keyed dictionary. Serialize writes the same keys back and nests city_change through its
 * own Serialize, so the two forms round-trip.
 */
using System.Collections.Generic;

namespace Sisters
{
[System.Serializable]
public class UnlockTechnologyResult : IDLiteBase
{
    public int technology_m_id;
    public int used_civilization_point;
    public CityProductivityChange city_change;

    public UnlockTechnologyResult(int technology_m_id, int used_civilization_point, CityProductivityChange city_change)
    {
        this.technology_m_id = technology_m_id;
        this.used_civilization_point = used_civilization_point;
        this.city_change = city_change;
    }

    public UnlockTechnologyResult(Dictionary<string, object> dict)
    {
        technology_m_id = ParseInt(GetItem(dict, "technology_m_id"));
        used_civilization_point = ParseInt(GetItem(dict, "used_civilization_point"));
        // city_change is treated as required. The entry is cast to a dictionary and wrapped
        // without a null test, and Serialize likewise calls city_change.Serialize() directly.
        city_change = new CityProductivityChange((Dictionary<string, object>) GetItem(dict, "city_change"));
    }

    #region Object methods

    public override string ToString()
    {
        return "UnlockTechnologyResult" +
            "(technology_m_id=" + technology_m_id +
            ", used_civilization_point=" + used_civilization_point +
            ", city_change=" + city_change +
            ")";
    }

    #endregion

    #region Serialization

    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            { "technology_m_id", technology_m_id },
            { "used_civilization_point", used_civilization_point },
            { "city_change", city_change.Serialize() },
        };
    }

    #endregion
}
} // namespace Sisters
