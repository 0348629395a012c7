/*
 * Loads building_soldier_training_type_m, linking a building ID to a battle soldier ID together
 * with four resource costs and a production period in seconds. LoadAll builds the query from the
 * fixed column list plus an optional WHERE condition. It then maps each row, by column position,
 * onto an immutable object and yields it lazily.
 */
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 訓練場の兵士の訓練時のタイプのマスター
    ///  - building_soldier_training_type_m : 訓練場の兵士の訓練時の消費リソース
    /// </summary>
    public class BuildingSoldierTrainingTypeMaster
    {
        // ========================================
        // Constant Field.
        // ========================================
        private const string SELECT_STMT
            = "SELECT building_m_id, battle_soldier_m_id, cost_food, cost_wood, cost_stone, cost_gold, period_produce_sec" + " FROM building_soldier_training_type_m";

        // ========================================
        // Public Field.
        // ========================================
        public readonly int building_m_id;
        /// <summary>
        /// Nothing in the loader prevents several rows with the same building_m_id, each naming a
        /// different soldier ID.
        /// </summary>
        public readonly int battle_soldier_m_id;
        public readonly int cost_food;
        public readonly int cost_wood;
        public readonly int cost_stone;
        public readonly int cost_gold;
        /// <summary>
        /// Whole seconds, held as an int read from the seventh column.
        /// </summary>
        public readonly int period_produce_sec;

        // ========================================
        // Constructor.
        // ========================================
        public BuildingSoldierTrainingTypeMaster(int building_m_id, int battle_soldier_m_id, int cost_food, int cost_wood, int cost_stone, int cost_gold, int period_produce_sec)
        {
            this.building_m_id = building_m_id;
            this.battle_soldier_m_id = battle_soldier_m_id;
            this.cost_food = cost_food;
            this.cost_wood = cost_wood;
            this.cost_stone = cost_stone;
            this.cost_gold = cost_gold;
            this.period_produce_sec = period_produce_sec;
        }

        // ========================================
        // Factory Method.
        // ========================================
        public static IEnumerable<BuildingSoldierTrainingTypeMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            string query;
            // For example, whereClause "building_m_id = 4" makes the query end in "FROM
            // building_soldier_training_type_m WHERE building_m_id = 4". The empty default leaves
            // the query unfiltered.
            if (whereClause != string.Empty) { query = SELECT_STMT + " WHERE " + whereClause; }
            else { query = SELECT_STMT; }
            // The reader lives inside the iterator, so it stays open between yields until the
            // caller finishes or disposes the enumeration.
            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // Ordinals 0 to 6 must stay aligned with the SELECT list: cost_food is 2,
                    // cost_gold is 5 and period_produce_sec is 6.
                    yield return new BuildingSoldierTrainingTypeMaster(
                        reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetInt32(3), reader.GetInt32(4), reader.GetInt32(5), reader.GetInt32(6));
                }
            }
        }

        // ========================================
        // Public Method.
        // ========================================
        public override string ToString()
        {
            return "BuildingSoldierTrainingTypeMaster(building_m_id=" + building_m_id + ", battle_soldier_m_id=" + battle_soldier_m_id + ", cost_food=" + cost_food + ", cost_wood=" + cost_wood + ", cost_stone=" + cost_stone + ", cost_gold=" + cost_gold + ", period_produce_sec=" + period_produce_sec + ")";
        }
    }
}
