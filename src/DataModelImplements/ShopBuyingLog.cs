/*
 * An immutable record of one shop purchase for display. It is built either from explicit values or
 * from a server purchase-log entry joined with its commodity master.
 */
using UnityEngine;
using Sisters;
using DataModel;

namespace DataModelImplements
{
    public class ShopBuyingLog : IShopBuyingLog
    {
        public ShopBuyingLog(string graphic, string name, int boughtAmount, ShopCostType costType, int cost, long boughtTime, GameElementType elementType, AtlasType atlasType)
        {
            Graphic = graphic;
            Name = name;
            BoughtAmount = boughtAmount;
            CostType = costType;
            Cost = cost;
            BoughtTime = boughtTime;
            CategoryId = elementType;
            AtlasType = atlasType;
        }

        /// <summary>
        /// The graphic, title, category and atlas come from the commodity master found by the log's
        /// commodity id. The amount, cost type, cost and time come from the log itself, with
        /// BoughtTime taken from created_at.
        /// </summary>
        public ShopBuyingLog(Sisters.ShopBuyingLog sister)
        {
            var master = G.shopMRepos.GetShopCommodityMaster(sister.shop_commodity_m_id);

            Graphic = master.graphic;
            Name = master.ShopTitle;
            BoughtAmount = sister.bought_amount;
            CostType = sister.cost_type;
            Cost = sister.cost;
            BoughtTime = sister.created_at;
            CategoryId = master.game_element_type;
            AtlasType = master.atlas;
        }

        public string Graphic { get; private set; }
        public string Name { get; private set; }
        public int BoughtAmount { get; private set; }
        public ShopCostType CostType { get; private set; }
        public int Cost { get; private set; }
        public long BoughtTime { get; private set; }
        public GameElementType CategoryId { get; private set; }
        public AtlasType AtlasType { get; private set; }
    }
}
