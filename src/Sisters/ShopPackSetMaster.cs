/*
 * Maps shop_pack_set_m rows to immutable ShopPackSetMaster objects. Rows that share a pack_id come
 * back as separate objects, since LoadAll yields one object per row and does no grouping.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    public class ShopPackSetMaster
    {
        private const string SELECT_STMT = "SELECT id, pack_id, game_element_type, element_m_id, amount FROM shop_pack_set_m";
        public readonly int id;
        public readonly int pack_id;
        public readonly GameElementType game_element_type;
        /// <summary>
        /// Null when the element_m_id column is NULL; the other four fields are read without a NULL
        /// check.
        /// </summary>
        public readonly Nullable<int> element_m_id;
        public readonly int amount;

        public ShopPackSetMaster(int id, int pack_id, GameElementType game_element_type, Nullable<int> element_m_id, int amount)
        {
            this.id = id;
            this.pack_id = pack_id;
            this.game_element_type = game_element_type;
            this.element_m_id = element_m_id;
            this.amount = amount;
        }

        public static IEnumerable<ShopPackSetMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            // With whereClause "pack_id = 12" the query becomes "SELECT id, pack_id,
            // game_element_type, element_m_id, amount FROM shop_pack_set_m WHERE pack_id = 12",
            // returning only that pack's rows.
            var query = (whereClause != string.Empty)
                      ? "SELECT id, pack_id, game_element_type, element_m_id, amount FROM shop_pack_set_m WHERE " + whereClause
                      : SELECT_STMT;

            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    yield return new ShopPackSetMaster(
                        reader.GetInt32(0),
                        reader.GetInt32(1),
                        (GameElementType)reader.GetInt32(2),
                        (reader.IsDBNull(3)) ? (Nullable<int>)null : reader.GetInt32(3),
                        reader.GetInt32(4)
                    );
                }
            }
        }

        public override string ToString()
        {
            return "ShopPackSetMaster(id=" + id + ", pack_id=" + pack_id + ", game_element_type=" + game_element_type + ", element_m_id=" + element_m_id + ", amount=" + amount + ")";
        }

    }
}
