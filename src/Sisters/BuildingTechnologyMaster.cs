/*
 * Loads building_technology_m into immutable objects, where each row links a technology ID to a
 * building ID and a building level limit. LoadAll filters through an optional WHERE condition and
 * yields the objects lazily, one per row.
 */
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 建設物に必要な技術の解放上限
    /// 
    ///  - building_technology_m  :  建設物に必要な技術
    /// </summary>
    public class BuildingTechnologyMaster
    {
        // ========================================
        // Constant Field.
        // ========================================
        private const string SELECT_STMT = "SELECT technology_m_id, building_m_id, building_level_limit"
           + " FROM building_technology_m";

        // ========================================
        // Public Field.
        // ========================================
        /// <summary>技術ID </summary>
        public readonly int technology_m_id;
        /// <summary>建設物ID </summary>
        public readonly int building_m_id;
        /// <summary>  建設レベルの上限</summary>
        public readonly int building_level_limit;

        // ========================================
        // Constructor.
        // ========================================
        public BuildingTechnologyMaster(int technology_m_id, int building_m_id, int building_level_limit)
        {
            this.technology_m_id = technology_m_id;
            this.building_m_id = building_m_id;
            this.building_level_limit = building_level_limit;
        }

        // ========================================
        // Factory Method.
        // ========================================
        public static IEnumerable<BuildingTechnologyMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            string query;
            // With whereClause "technology_m_id = 12" the query ends "FROM building_technology_m
            // WHERE technology_m_id = 12". An empty string returns all rows.
            if (whereClause != string.Empty) { query = SELECT_STMT + " WHERE " + whereClause; }
            else { query = SELECT_STMT; }
            // Nothing is read until the sequence is enumerated. Breaking out of the loop early
            // still disposes the reader through the using block.
            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // Column 0 here is technology_m_id, not building_m_id as in the other building
                    // tables, so these ordinals must not be copied from those loaders.
                    yield return new BuildingTechnologyMaster(
                        reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2));
                }
            }
        }

        // ========================================
        // Public Method.
        // ========================================
        public override string ToString()
        {
            // Fields appear in declaration order, which matches the SELECT column order.
            return "BuildingTechnologyMaster(" +
            "technology_m_id=" + this.technology_m_id +
            ", building_m_id=" + this.building_m_id +
            ", building_level_limit=" + this.building_level_limit +
            ")";
        }
    }
}
