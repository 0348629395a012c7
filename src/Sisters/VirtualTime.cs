/*
 * Holds a single integer offset and maps it to and from a dictionary under the key "offset". It is
 * read with ParseInt and written as the raw int, with no unit or conversion applied in this class.
 */
using System.Collections.Generic;

namespace Sisters
{
[System.Serializable]
public class VirtualTime : IDLiteBase
{
    public int offset;

    public VirtualTime(int offset)
    {
        this.offset = offset;
    }

    public VirtualTime(Dictionary<string, object> dict)
    {
        offset = ParseInt(GetItem(dict, "offset"));
    }

    #region Object methods

    public override string ToString()
    {
        return "VirtualTime" +
            "(offset=" + offset +
            ")";
    }

    #endregion

    #region Serialization

    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            { "offset", offset },
        };
    }

    #endregion
}
} // namespace Sisters
