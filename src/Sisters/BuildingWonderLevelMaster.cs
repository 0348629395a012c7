/*
 * Loads building_wonder_level_m into immutable objects holding an experience bonus rate and a
 * wonder effect string. The rows carry a building level but no building ID. LoadAll adds an
 * optional WHERE condition and yields one object per row as the reader advances.
 */
using System.Collections.Generic;

/// <summary>
/// 世界の遺産上の効果マスター
/// </summary>
namespace Sisters
{
    /// <summary>
    /// note: 世界の遺産上の効果のマスター
    /// </summary>
    public class BuildingWonderLevelMaster
    {
        // ========================================
        // Constant Field.
        // ========================================
        private const string SELECT_STMT
            = "SELECT building_level, exp_bonus_rate, wonder_effect" + " FROM building_wonder_level_m";

        // ========================================
        // Public Field.
        // ========================================
        /// <summary>建設レベル </summary>
        public readonly int building_level;
        /// <summary>経験値ボーナス比率の変更[%] </summary>
        public readonly int exp_bonus_rate;
        /// <summary>世界の遺産効果(2桁[兵μ][国P]) </summary>
        public readonly string wonder_effect;

        // ========================================
        // Constructor.
        // ========================================
        public BuildingWonderLevelMaster(int building_level, int exp_bonus_rate, string wonder_effect)
        {
            this.building_level = building_level;
            this.exp_bonus_rate = exp_bonus_rate;
            this.wonder_effect = wonder_effect;
        }

        // ========================================
        // Factory Method.
        // ========================================
        public static IEnumerable<BuildingWonderLevelMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            string query;
            // An empty whereClause selects every level. The condition "building_level >= 5" would
            // give "... FROM building_wonder_level_m WHERE building_level >= 5".
            if (whereClause != string.Empty) { query = SELECT_STMT + " WHERE " + whereClause; }
            else { query = SELECT_STMT; }
            // The query is deferred until enumeration, and the reader is released when iteration
            // stops.
            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // wonder_effect is read as text from ordinal 2 and kept as the raw string.
                    // This class does not parse its two-digit format.
                    yield return new BuildingWonderLevelMaster(
                        reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2));
                }
            }
        }

        // ========================================
        // Public Method.
        // ========================================
        public override string ToString()
        {
            // Prints the raw wonder_effect text unchanged, next to the two integer fields.
            return "BuildingWonderLevelMaster(building_level=" + building_level + ", exp_bonus_rate=" + exp_bonus_rate + ", wonder_effect=" + wonder_effect + ")";
        }
    }
}
