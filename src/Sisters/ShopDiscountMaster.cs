/*
 * Reads shop_discount_m rows into immutable ShopDiscountMaster objects of five integers. The link
 * to a commodity is only the shop_commodity_m_id value; LoadAll does no join and does not look the
 * commodity up.
 */
using System.Collections.Generic;

namespace Sisters
{
    public class ShopDiscountMaster
    {
        private const string SELECT_STMT = "SELECT id, shop_commodity_m_id, cost, start, end FROM shop_discount_m";
        public readonly int id;
        public readonly int shop_commodity_m_id;
        public readonly int cost;
        public readonly int start;
        public readonly int end;

        public ShopDiscountMaster(int id, int shop_commodity_m_id, int cost, int start, int end)
        {
            this.id = id;
            this.shop_commodity_m_id = shop_commodity_m_id;
            this.cost = cost;
            this.start = start;
            this.end = end;
        }

        public static IEnumerable<ShopDiscountMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            var query = (whereClause != string.Empty)
                      ? "SELECT id, shop_commodity_m_id, cost, start, end FROM shop_discount_m WHERE " + whereClause
                      : SELECT_STMT;

            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // start and end are read as plain integers from columns 3 and 4. Nothing here
                    // compares them with a time or with each other, so deciding whether a discount
                    // applies is left to callers.
                    yield return new ShopDiscountMaster(
                        reader.GetInt32(0),
                        reader.GetInt32(1),
                        reader.GetInt32(2),
                        reader.GetInt32(3),
                        reader.GetInt32(4)
                    );
                }
            }
        }

        public override string ToString()
        {
            return "ShopDiscountMaster(id=" + id + ", shop_commodity_m_id=" + shop_commodity_m_id + ", cost=" + cost + ", start=" + start + ", end=" + end + ")";
        }

    }
}
