/*
 * Describes one entry of a shop pack from its master row: category, optional element id, display
 * name and amount. HasAmount reports how much of that thing the player holds now, reading the item
 * service, the city's resources or the player's alliance emblems.
 */
using System;
using DataModel;
using Sisters;

namespace DataModelImplements
{
internal class PackItem : IPackItem
{
    /// <summary>
    /// One entry of a shop pack; an entry without an element id (a plain resource) is named by its
    /// category.
    /// </summary>
    public PackItem(ShopPackSetMaster master)
    {
        CategoryId = master.game_element_type;
        CommodityId = master.element_m_id;
        CommodityName = master.element_m_id.HasValue ? G.gameElementDictionary.GetName(master.game_element_type, master.element_m_id.Value) : G.gameElementDictionary.GetName(master.game_element_type);
        CommodityAmount = master.amount;
    }

    public GameElementType CategoryId { get; private set; }

    public int? CommodityId { get; private set; }

    public string CommodityName { get; private set; }

    public int CommodityAmount { get; private set; }


    /// <summary>
    /// Evaluated on each read: an item gives its held amount, food, gold, stone and wood give the
    /// city stock, an alliance emblem gives 1 if the player's alliance owns it, and everything
    /// else, shop packs included, gives 0.
    /// </summary>
    public int HasAmount {
        get {
            if (CategoryId == GameElementType.item) {
                // Items need an element id here; .Value on a null CommodityId throws.
                IMyItem item = G.itemService.GetItemById(CommodityId.Value);
                return item.Amount;
            } else if (CategoryId == GameElementType.food) {
                return G.city.Resource.Food;
            } else if (CategoryId == GameElementType.gold) {
                return G.city.Resource.Gold;
            } else if (CategoryId == GameElementType.stone) {
                return G.city.Resource.Stone;
            } else if (CategoryId == GameElementType.wood) {
                return G.city.Resource.Wood;
            } else if (CategoryId == GameElementType.shop_pack) {
                return 0;
            } else if (CategoryId == GameElementType.alliance_emblem && G.allianceService.MyAlliance != null) {
                if (G.allianceService.MyAlliance.emblems.Contains(CommodityId.Value)) {
                    return 1;
                }
            }
            return 0;
        }
    }

}
}
