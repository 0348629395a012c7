/*
 * Loads shop_commodity_m rows into immutable ShopCommodityMaster objects of sixteen fields and
 * offers localized ShopTitle and Description properties. LoadAll reads each row by column
 * position. It casts four integer columns to ShopType, GameElementType, ShopCostType and
 * AtlasType, and it turns NULL in element_m_id, buying_limit, num_days_reset_limit and
 * newcomer_hours into null. The query runs only when a caller enumerates the result, and it runs
 * again on every new enumeration.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    public class ShopCommodityMaster
    {
        /// <summary>
        /// Sixteen columns in a fixed order; the ordinals 0 to 15 in LoadAll and the copy of this
        /// list in the filtered query depend on it.
        /// </summary>
        private const string SELECT_STMT = "SELECT id, shop_type, shop_title, description, release_start, release_end, game_element_type, element_m_id, cost_type, default_cost, buying_limit, num_days_reset_limit, commodity_amount, newcomer_hours, graphic, atlas FROM shop_commodity_m";
        public readonly int id;
        public readonly ShopType shop_type;
        public readonly string shop_title;
        public readonly string description;
        public readonly int release_start;
        public readonly int release_end;
        public readonly GameElementType game_element_type;
        public readonly Nullable<int> element_m_id;
        public readonly ShopCostType cost_type;
        public readonly int default_cost;
        /// <summary>
        /// buying_limit, num_days_reset_limit and the later newcomer_hours are null when their
        /// columns are NULL. This class only stores them and applies no limit or reset itself.
        /// </summary>
        public readonly Nullable<int> buying_limit;
        public readonly Nullable<int> num_days_reset_limit;
        public readonly int commodity_amount;
        public readonly Nullable<int> newcomer_hours;
        public readonly string graphic;
        public readonly AtlasType atlas;

        public ShopCommodityMaster(int id, ShopType shop_type, string shop_title, string description, int release_start, int release_end, GameElementType game_element_type, Nullable<int> element_m_id, ShopCostType cost_type, int default_cost, Nullable<int> buying_limit, Nullable<int> num_days_reset_limit, int commodity_amount, Nullable<int> newcomer_hours, string graphic, AtlasType atlas)
        {
            this.id = id;
            this.shop_type = shop_type;
            this.shop_title = shop_title;
            this.description = description;
            this.release_start = release_start;
            this.release_end = release_end;
            this.game_element_type = game_element_type;
            this.element_m_id = element_m_id;
            this.cost_type = cost_type;
            this.default_cost = default_cost;
            this.buying_limit = buying_limit;
            this.num_days_reset_limit = num_days_reset_limit;
            this.commodity_amount = commodity_amount;
            this.newcomer_hours = newcomer_hours;
            this.graphic = graphic;
            this.atlas = atlas;
        }

        public static IEnumerable<ShopCommodityMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            // For example, "shop_type = 1 AND release_start <= 100" gives "... FROM
            // shop_commodity_m WHERE shop_type = 1 AND release_start <= 100". The clause may refer
            // to any column of shop_commodity_m, not only the selected ones.
            var query = (whereClause != string.Empty)
                      ? "SELECT id, shop_type, shop_title, description, release_start, release_end, game_element_type, element_m_id, cost_type, default_cost, buying_limit, num_days_reset_limit, commodity_amount, newcomer_hours, graphic, atlas FROM shop_commodity_m WHERE " + whereClause
                      : SELECT_STMT;

            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // None of the four enum casts validates its value. An integer with no matching
                    // member in ShopType, GameElementType, ShopCostType or AtlasType is kept, and
                    // ToString prints it as a number.
                    yield return new ShopCommodityMaster(
                        reader.GetInt32(0),
                        (ShopType)reader.GetInt32(1),
                        reader.GetString(2),
                        reader.GetString(3),
                        reader.GetInt32(4),
                        reader.GetInt32(5),
                        (GameElementType)reader.GetInt32(6),
                        (reader.IsDBNull(7)) ? (Nullable<int>)null : reader.GetInt32(7),
                        (ShopCostType)reader.GetInt32(8),
                        reader.GetInt32(9),
                        (reader.IsDBNull(10)) ? (Nullable<int>)null : reader.GetInt32(10),
                        (reader.IsDBNull(11)) ? (Nullable<int>)null : reader.GetInt32(11),
                        reader.GetInt32(12),
                        (reader.IsDBNull(13)) ? (Nullable<int>)null : reader.GetInt32(13),
                        reader.GetString(14),
                        (AtlasType)reader.GetInt32(15)
                    );
                }
            }
        }

        public override string ToString()
        {
            // Nullable fields without a value print as empty, giving "buying_limit=,
            // num_days_reset_limit=" for a row with both columns NULL; enum fields print their
            // member names.
            return "ShopCommodityMaster(id=" + id + ", shop_type=" + shop_type + ", shop_title=" + shop_title + ", description=" + description + ", release_start=" + release_start + ", release_end=" + release_end + ", game_element_type=" + game_element_type + ", element_m_id=" + element_m_id + ", cost_type=" + cost_type + ", default_cost=" + default_cost + ", buying_limit=" + buying_limit + ", num_days_reset_limit=" + num_days_reset_limit + ", commodity_amount=" + commodity_amount + ", newcomer_hours=" + newcomer_hours + ", graphic=" + graphic + ", atlas=" + atlas + ")";
        }

        public string ShopTitle {
            get {
                return Localizer.Translate(this.shop_title);
            }
        }

        public string Description {
            get {
                return Localizer.Translate(this.description);
            }
        }

    }
}
