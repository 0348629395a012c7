/*
 * Loads building_underlay_graphic_m into immutable objects, mapping a building ID, civilization ID
 * and age to an asset bundle name. LoadAll appends an optional WHERE condition and yields rows
 * lazily. The bundle name is the only column in this loader that is checked for NULL.
 */
using System.Collections.Generic;

// 建設遺構(building_m_id, civilization_m_id, age)ごとに使用するアンダーレイグラフィックのアセットバンドル名の一覧
namespace Sisters
{
    /// <summary>
    /// 建設物下敷きグラフィックマスター
    ///  - building_underlay_graphic_m : 
    /// </summary>
    public class BuildingUnderlayGraphicMaster
    {
        // ========================================
        // Constant Field.
        // ========================================
        private const string SELECT_STMT
            = "SELECT building_m_id, civilization_m_id, age, bundle_name" + " FROM building_underlay_graphic_m";

        // ========================================
        // Public Field.
        // ========================================
        public readonly int building_m_id;
        public readonly int civilization_m_id;
        public readonly int age;
        /// <summary>
        /// Null when the database column is NULL, so callers need to handle that before using it as
        /// a bundle name.
        /// </summary>
        public readonly string bundle_name;

        // ========================================
        // Constructor.
        // ========================================
        public BuildingUnderlayGraphicMaster(int building_m_id, int civilization_m_id, int age, string bundle_name)
        {
            this.building_m_id = building_m_id;
            this.civilization_m_id = civilization_m_id;
            this.age = age;
            this.bundle_name = bundle_name;
        }

        // ========================================
        // Factory Method.
        // ========================================
        public static IEnumerable<BuildingUnderlayGraphicMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            string query;
            // For example, "civilization_m_id = 2 AND age = 3" is appended as "WHERE
            // civilization_m_id = 2 AND age = 3". The empty default reads the whole table.
            if (whereClause != string.Empty) { query = SELECT_STMT + " WHERE " + whereClause; }
            else { query = SELECT_STMT; }
            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // IsDBNull guards only ordinal 3. The three integer columns are read with
                    // GetInt32 directly.
                    yield return new BuildingUnderlayGraphicMaster(
                        reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.IsDBNull(3) ? null : reader.GetString(3));
                }
            }
        }

        // ========================================
        // Public Method.
        // ========================================
        public override string ToString()
        {
            // A null bundle_name concatenates as an empty string, so the output then ends in
            // "bundle_name=)".
            return "BuildingUnderlayGraphicMaster(building_m_id=" + building_m_id + ", civilization_m_id=" + civilization_m_id + ", age=" + age + ", bundle_name=" + bundle_name + ")";
        }
    }
}
