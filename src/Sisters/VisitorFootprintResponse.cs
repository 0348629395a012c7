/*
 * Wraps the list of visitor footprints returned by the server and converts it to and from a
 * dictionary under the key "visitor_footprint".
 */
using System.Collections.Generic;

namespace Sisters
{
[System.Serializable]
public class VisitorFootprintResponse : IDLiteBase
{
    public List<VisitorFootprintWithPersonInfo> visitor_footprint;

    public VisitorFootprintResponse(List<VisitorFootprintWithPersonInfo> visitor_footprint)
    {
        this.visitor_footprint = visitor_footprint;
    }

    public VisitorFootprintResponse(Dictionary<string, object> dict)
    {
        // GetList casts each element to a dictionary and wraps it in
        // VisitorFootprintWithPersonInfo. Serialize reverses this through SerializeList.
        visitor_footprint = GetList(dict, "visitor_footprint", o => new VisitorFootprintWithPersonInfo((Dictionary<string, object>) o));
    }

    #region Object methods

    public override string ToString()
    {
        // Concatenating a List calls List.ToString, which prints the list's type name, not its
        // entries.
        return "VisitorFootprintResponse" +
            "(visitor_footprint=" + visitor_footprint +
            ")";
    }

    #endregion

    #region Serialization

    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            { "visitor_footprint", SerializeList(visitor_footprint) },
        };
    }

    #endregion
}
} // namespace Sisters
