/*
 * Loads building_soldier_training_level_m into immutable objects, each giving a building ID and
 * level a simultaneous-training count and a cost resource rate. LoadAll appends an optional WHERE
 * condition to the fixed SELECT and yields one object per row while the reader is open.
 */
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 訓練場の兵士の訓練時のレベルのマスター
    ///  - building_soldier_training_level_m : 訓練場の兵士の訓練時のレベル
    /// </summary>
    public class BuildingSoldierTrainingLevelMaster
    {
        // ========================================
        // Constant Field.
        // ========================================
        private const string SELECT_STMT
            = "SELECT building_m_id, building_level, simultaneously_training_count, cost_resource_rate" + " FROM building_soldier_training_level_m";

        // ========================================
        // Public Field.
        // ========================================
        public readonly int building_m_id;
        public readonly int building_level;
        /// <summary>
        /// Stored exactly as read. Nothing here bounds it, so a zero or negative value reaches
        /// callers unchanged.
        /// </summary>
        public readonly int simultaneously_training_count;
        /// <summary>
        /// Integer taken from the fourth column. This class does not apply it to any cost itself.
        /// </summary>
        public readonly int cost_resource_rate;

        // ========================================
        // Constructor.
        // ========================================
        public BuildingSoldierTrainingLevelMaster(int building_m_id, int building_level, int simultaneously_training_count, int cost_resource_rate)
        {
            this.building_m_id = building_m_id;
            this.building_level = building_level;
            this.simultaneously_training_count = simultaneously_training_count;
            this.cost_resource_rate = cost_resource_rate;
        }

        // ========================================
        // Factory Method.
        // ========================================
        public static IEnumerable<BuildingSoldierTrainingLevelMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            string query;
            // Passing an empty string yields all rows. Any other text, such as "building_m_id = 5
            // AND building_level <= 3", follows WHERE unchanged.
            if (whereClause != string.Empty) { query = SELECT_STMT + " WHERE " + whereClause; }
            else { query = SELECT_STMT; }
            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // Each row produces a new object, so enumerating the result twice runs the
                    // query twice and produces distinct instances.
                    yield return new BuildingSoldierTrainingLevelMaster(
                        reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetInt32(3));
                }
            }
        }

        // ========================================
        // Public Method.
        // ========================================
        public override string ToString()
        {
            return "BuildingSoldierTrainingLevelMaster(building_m_id=" + building_m_id + ", building_level=" + building_level + ", simultaneously_training_count=" + simultaneously_training_count + ", cost_resource_rate=" + cost_resource_rate + ")";
        }
    }
}
