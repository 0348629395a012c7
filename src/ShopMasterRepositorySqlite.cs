/*
 * Serves shop master data read once from SQLite into three arrays at construction, answering every
 * lookup from memory. The connection is not kept, so later table changes are not seen.
 */
using System.Collections.Generic;
using System.Linq;
using DataStorage;
using Sisters;
using UnityEngine;

public class ShopMasterRepositorySqlite : IShopMasterRepository
{
    private ShopCommodityMaster[] commods;
    private ShopPackSetMaster[] packSets;
    private ShopDiscountMaster[] discounts;

    public ShopMasterRepositorySqlite(SqliteConnection conn)
    {
        this.commods = ShopCommodityMaster.LoadAll(conn, string.Empty).ToArray();
        this.packSets = ShopPackSetMaster.LoadAll(conn, string.Empty).ToArray();
        this.discounts = ShopDiscountMaster.LoadAll(conn, string.Empty).ToArray();
    }

    public IList<ShopCommodityMaster> GetShopCommodityMasters()
    {
        // Returns the cached array itself, not a copy. As an IList it rejects Add and Remove, but
        // setting an element changes what every later call sees.
        return this.commods;
    }

    public IList<ShopCommodityMaster> GetShopCommodityMasters(ShopType shopType)
    {
        // The filtered overloads return a new array on each call, so callers can modify the result
        // without touching the cache.
        return this.commods.Where(t => t.shop_type == shopType).ToArray();
    }

    public IList<ShopCommodityMaster> GetShopCommodityMasters(GameElementType type, int element_m_id)
    {
        return this.commods.Where(t => t.game_element_type == type && t.element_m_id == element_m_id).ToArray();
    }

    public ShopCommodityMaster GetShopCommodityMaster(int shopId)
    {
        return this.commods.FirstOrDefault(t => t.id == shopId);
    }

    public ShopCommodityMaster GetShopPackCommodityMaster(int element_m_id)
    {
        // Only commodities of type shop_pack are matched, so the same element_m_id under another
        // element type is ignored.
        return this.commods.FirstOrDefault(t => t.game_element_type == GameElementType.shop_pack && t.element_m_id == element_m_id);
    }

    public IList<ShopPackSetMaster> GetShopPackSetMasters(int shopPackSetId)
    {
        return this.packSets.Where(t => t.pack_id == shopPackSetId).ToArray();
    }

    public ShopDiscountMaster GetShopDiscountMaster(int shopCommodityId, long now)
    {
        // start is inclusive and end exclusive: with start 100 and end 200, a now of 199 matches
        // but 200 does not. When windows overlap, the first row in load order wins.
        return this.discounts.Where(t => t.shop_commodity_m_id == shopCommodityId && t.start <= now && now < t.end).FirstOrDefault();
    }
}
