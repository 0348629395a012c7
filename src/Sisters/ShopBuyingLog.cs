/*
 * Records one shop purchase entry: the shop and cost kinds, the commodity and its element, the
 * amounts, an optional alliance and a creation value. The dictionary constructor reads each key
 * through the Parse helpers and turns three of the ints into enums. Serialize writes the same keys
 * back with the enums cast to int, so both conversions cover the same key set.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class ShopBuyingLog : IDLiteBase {
        public long id;
        public ShopType shop_type;
        public ShopCostType cost_type;
        public int shop_commodity_m_id;
        public int cost;
        public GameElementType game_element_type;
        /// <summary>
        /// Nullable: read with ParseNullableInt and written as a boxed int?, so a null element id
        /// stays null on output.
        /// </summary>
        public int? element_m_id;
        public int commodity_amount;
        public int bought_amount;
        /// <summary>
        /// Nullable too; a null stays null through both conversions.
        /// </summary>
        public int? alliance_id;
        /// <summary>
        /// Read with ParseLong, as id is, so values beyond the int range are kept.
        /// </summary>
        public long created_at;

        public ShopBuyingLog(long id, ShopType shop_type, ShopCostType cost_type, int shop_commodity_m_id, int cost, GameElementType game_element_type, int? element_m_id, int commodity_amount, int bought_amount, int? alliance_id, long created_at) {
            this.id = id;
            this.shop_type = shop_type;
            this.cost_type = cost_type;
            this.shop_commodity_m_id = shop_commodity_m_id;
            this.cost = cost;
            this.game_element_type = game_element_type;
            this.element_m_id = element_m_id;
            this.commodity_amount = commodity_amount;
            this.bought_amount = bought_amount;
            this.alliance_id = alliance_id;
            this.created_at = created_at;
        }

        public ShopBuyingLog(Dictionary<string, object> dict) {
            id = ParseLong(GetItem(dict, "id"));
            // Casting an int to an enum does not check that it is a defined member, so an unknown
            // number is kept as is and written back unchanged by Serialize.
            shop_type = (ShopType)ParseInt(GetItem(dict, "shop_type"));
            cost_type = (ShopCostType)ParseInt(GetItem(dict, "cost_type"));
            shop_commodity_m_id = ParseInt(GetItem(dict, "shop_commodity_m_id"));
            cost = ParseInt(GetItem(dict, "cost"));
            game_element_type = (GameElementType)ParseInt(GetItem(dict, "game_element_type"));
            element_m_id = ParseNullableInt(GetItem(dict, "element_m_id"));
            commodity_amount = ParseInt(GetItem(dict, "commodity_amount"));
            bought_amount = ParseInt(GetItem(dict, "bought_amount"));
            alliance_id = ParseNullableInt(GetItem(dict, "alliance_id"));
            created_at = ParseLong(GetItem(dict, "created_at"));
        }

        public override string ToString() {
            // Nullable fields print as empty text when null, because concatenating a null int?
            // yields an empty string.
            return "ShopBuyingLog(id=" + id + ", shop_type=" + shop_type + ", cost_type=" + cost_type + ", shop_commodity_m_id=" + shop_commodity_m_id + ", cost=" + cost + ", game_element_type=" + game_element_type + ", element_m_id=" + element_m_id + ", commodity_amount=" + commodity_amount + ", bought_amount=" + bought_amount + ", alliance_id=" + alliance_id + ", created_at=" + created_at + ")";
        }

        public override Dictionary<string, object> Serialize() {
            // The enums are cast back to int, so the dictionary carries the same numbers the
            // fields hold.
            var serialized = new Dictionary<string, object> {
                {"id", id},
                {"shop_type", (int)shop_type},
                {"cost_type", (int)cost_type},
                {"shop_commodity_m_id", shop_commodity_m_id},
                {"cost", cost},
                {"game_element_type", (int)game_element_type},
                {"element_m_id", element_m_id},
                {"commodity_amount", commodity_amount},
                {"bought_amount", bought_amount},
                {"alliance_id", alliance_id},
                {"created_at", created_at},
			};
            return serialized;
        }
    }
}
