/*
 * Pairs a campaign category id with the rival persons for that category, and converts them to and
 * from a dictionary with the keys "campaign_category_id" and "rival_persons".
 */
using System.Collections.Generic;

namespace Sisters
{
[System.Serializable]
public class WorldMapRival : IDLiteBase
{
    public int campaign_category_id;
    public List<OtherPerson> rival_persons;

    public WorldMapRival(int campaign_category_id, List<OtherPerson> rival_persons)
    {
        this.campaign_category_id = campaign_category_id;
        this.rival_persons = rival_persons;
    }

    public WorldMapRival(Dictionary<string, object> dict)
    {
        campaign_category_id = ParseInt(GetItem(dict, "campaign_category_id"));
        // Each rival entry is cast to a dictionary and wrapped as OtherPerson. SerializeList in
        // Serialize produces the matching list form.
        rival_persons = GetList(dict, "rival_persons", o => new OtherPerson((Dictionary<string, object>) o));
    }

    #region Object methods

    public override string ToString()
    {
        return "WorldMapRival" +
            "(campaign_category_id=" + campaign_category_id +
            ", rival_persons=" + rival_persons +
            ")";
    }

    #endregion

    #region Serialization

    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            { "campaign_category_id", campaign_category_id },
            { "rival_persons", SerializeList(rival_persons) },
        };
    }

    #endregion
}
} // namespace Sisters
