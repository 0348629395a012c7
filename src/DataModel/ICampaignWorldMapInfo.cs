/*
 * Holds the map position, graphic type and asset path of one campaign world-map entry.
 */
namespace DataModel
{
    public interface ICampaignWorldMapInfo
    {
        float MapX { get; }
        float MapY { get; }
        Sisters.WorldMapGraphicType MapType { get; }
        string AssetPath { get; }
    }
}
