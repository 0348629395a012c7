/*
 * Loads building_soldier_stock_m into immutable objects, each pairing a building ID and level with
 * a single soldier capacity value. LoadAll composes the query from the fixed column list and an
 * optional WHERE condition, and yields the rows lazily as they are read.
 */
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 建設物兵士容量マスター
    ///  - building_soldier_stock_m : 建設物の兵士容量
    /// </summary>
    public class BuildingSoldierStockMaster
    {
        // ========================================
        // Constant Field.
        // ========================================
        private const string SELECT_STMT
            = "SELECT building_m_id, building_level, capacity" + " FROM building_soldier_stock_m";

        // ========================================
        // Public Field.
        // ========================================
        public readonly int building_m_id;
        public readonly int building_level;
        /// <summary>
        /// Read from the third selected column and stored as given, with no range check.
        /// </summary>
        public readonly int capacity;

        // ========================================
        // Constructor.
        // ========================================
        public BuildingSoldierStockMaster(int building_m_id, int building_level, int capacity)
        {
            this.building_m_id = building_m_id;
            this.building_level = building_level;
            this.capacity = capacity;
        }

        // ========================================
        // Factory Method.
        // ========================================
        public static IEnumerable<BuildingSoldierStockMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            string query;
            // The condition is appended after WHERE without change, and the empty default selects
            // every row. For example, "building_level = 2" restricts the result to level-2 rows
            // across all buildings.
            if (whereClause != string.Empty) { query = SELECT_STMT + " WHERE " + whereClause; }
            else { query = SELECT_STMT; }
            // Execution is deferred to the first MoveNext, and the reader closes when the foreach
            // completes or is abandoned.
            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    yield return new BuildingSoldierStockMaster(
                        reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2));
                }
            }
        }

        // ========================================
        // Public Method.
        // ========================================
        public override string ToString()
        {
            return "BuildingSoldierStockMaster(building_m_id=" + building_m_id + ", building_level=" + building_level + ", capacity=" + capacity + ")";
        }
    }
}
