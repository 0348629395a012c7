/*
 * Reads building_resource_stock_m into immutable objects, each holding a building ID, a building
 * level and amounts of food, wood, stone and gold. LoadAll builds the query from a fixed column
 * list plus an optional WHERE condition supplied by the caller, then yields one object per row as
 * the reader advances. The Capacity property packages the four amounts as a DataModel.ResourceSet,
 * in the order food, wood, stone, gold.
 */
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 建設物資源容量マスター
    ///  - building_resource_stock_m : 建設物の資源容量
    /// </summary>
    public class BuildingResourceStockMaster
    {
        // ========================================
        // Constant Field.
        // ========================================
        private const string SELECT_STMT
            = "SELECT building_m_id, building_level, food, wood, stone, gold" + " FROM building_resource_stock_m";

        // ========================================
        // Public Field.
        // ========================================
        public readonly int building_m_id;
        public readonly int building_level;
        public readonly int food;
        public readonly int wood;
        public readonly int stone;
        public readonly int gold;

        // ========================================
        // Constructor.
        // ========================================
        public BuildingResourceStockMaster(int building_m_id, int building_level, int food, int wood, int stone, int gold)
        {
            this.building_m_id = building_m_id;
            this.building_level = building_level;
            this.food = food;
            this.wood = wood;
            this.stone = stone;
            this.gold = gold;
        }

        // ========================================
        // Factory Method.
        // ========================================
        public static IEnumerable<BuildingResourceStockMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            string query;
            // An empty whereClause returns the whole table. Any other text is appended after WHERE
            // exactly as given: "building_m_id = 3" gives "... FROM building_resource_stock_m
            // WHERE building_m_id = 3".
            if (whereClause != string.Empty) { query = SELECT_STMT + " WHERE " + whereClause; }
            else { query = SELECT_STMT; }
            // Because LoadAll is an iterator, the query runs only when enumeration begins. The
            // reader is disposed when enumeration ends or the enumerator is disposed, so the
            // connection must still be usable while the caller iterates.
            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // Ordinals 0 to 5 follow the SELECT column order, so reordering SELECT_STMT
                    // means changing these indexes too.
                    yield return new BuildingResourceStockMaster(
                        reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetInt32(3), reader.GetInt32(4), reader.GetInt32(5));
                }
            }
        }

        // ========================================
        // Public Method.
        // ========================================
        public override string ToString()
        {
            return "BuildingResourceStockMaster(building_m_id=" + building_m_id + ", building_level=" + building_level + ", food=" + food + ", wood=" + wood + ", stone=" + stone + ", gold=" + gold + ")";
        }
        // ========================================
        // Public Property.
        // ========================================
        public DataModel.ResourceSet Capacity { get { return new DataModel.ResourceSet(food, wood, stone, gold); } }
    }
}
