/*
 * Carries the player's possession after a world-map treasure is received, and maps it to and from
 * a dictionary under the key "possession".
 */
using System.Collections.Generic;

namespace Sisters
{
[System.Serializable]
public class WorldMapTreasureReceiveResponse : IDLiteBase
{
    public PersonPossession possession;

    public WorldMapTreasureReceiveResponse(PersonPossession possession)
    {
        this.possession = possession;
    }

    public WorldMapTreasureReceiveResponse(Dictionary<string, object> dict)
    {
        // possession is required; the entry is cast and wrapped without a null test, and Serialize
        // calls possession.Serialize() directly.
        possession = new PersonPossession((Dictionary<string, object>) GetItem(dict, "possession"));
    }

    #region Object methods

    public override string ToString()
    {
        return "WorldMapTreasureReceiveResponse" +
            "(possession=" + possession +
            ")";
    }

    #endregion

    #region Serialization

    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            { "possession", possession.Serialize() },
        };
    }

    #endregion
}
} // namespace Sisters
