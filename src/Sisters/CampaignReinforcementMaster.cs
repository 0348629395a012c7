/*
 * Loads campaign_reinforcement_m into immutable objects, each describing one reinforcement entry.
 * An entry holds its deck and point IDs, a hero and level, a soldier type and count, a type, an
 * appearance time in seconds, an AI setting and a special effect flag. LoadAll builds the query
 * from a fixed list of eleven columns plus an optional WHERE condition and maps each row by
 * position, reading the last column as a bool. Entries of one deck share reinforcement_deck_id, a
 * field name that also appears on CampaignLevelMaster.
 */
using System.Collections.Generic;

/// <summary>
/// 増兵配置デッキセット
/// 
/// 
/// </summary>
namespace Sisters
{
    /// <summary>
    /// キャンペーンの増援に関するマスター。
    /// </summary>
    public class CampaignReinforcementMaster
    {
        // ========================================
        // Constant Field.
        // ========================================
        private const string SELECT_STMT = "SELECT id, reinforcement_deck_id, reinforcement_point_id, hero_m_id, hero_level, soldier_id, soldier_quantity, reinforcement_type, reinforcement_time, reinforcement_ai, special_effect"
            + " FROM campaign_reinforcement_m";

        // ========================================
        // Public Field.
        // ========================================
        /// <summary>CampaignID </summary>
        public readonly int id;
        /// <summary>Campaign増援デッキ ID </summary>
        public readonly int reinforcement_deck_id;
        /// <summary>Campaign配置可能地点 ID </summary>
        public readonly int reinforcement_point_id;
        /// <summary>武将ID </summary>
        public readonly int hero_m_id;
        /// <summary>武将のレベル(10以上推奨) </summary>
        public readonly int hero_level;
        /// <summary>兵種ID </summary>
        public readonly int soldier_id;
        /// <summary>兵士の数 </summary>
        public readonly int soldier_quantity;
        /// <summary>増援タイプ(1:援軍型 2:奇襲型)(Enum) </summary>
        public readonly int reinforcement_type;
        /// <summary>増援出現時間(秒) </summary>
        public readonly int reinforcement_time;
        /// <summary>増援AI設定値(敵部隊はAIで動く) </summary>
        public readonly int reinforcement_ai;
        /// <summary>特殊効果(MISC)[TC or RULER]</summary>
        public readonly bool special_effect;

        // ========================================
        // Constructor.
        // ========================================
        public CampaignReinforcementMaster(int id, int reinforcement_deck_id, int reinforcement_point_id, int hero_m_id, int hero_level, int soldier_id, int soldier_quantity, int reinforcement_type, int reinforcement_time, int reinforcement_ai, bool special_effect)
        {
            this.id = id;
            this.reinforcement_deck_id = reinforcement_deck_id;
            this.reinforcement_point_id = reinforcement_point_id;
            this.hero_m_id = hero_m_id;
            this.hero_level = hero_level;
            this.soldier_id = soldier_id;
            this.soldier_quantity = soldier_quantity;
            // reinforcement_type is kept as a plain int, not cast to an enum, so any consumer
            // compares it as a number.
            this.reinforcement_type = reinforcement_type;
            // Held as a whole number of seconds from the ninth column. No conversion to another
            // time unit happens here.
            this.reinforcement_time = reinforcement_time;
            this.reinforcement_ai = reinforcement_ai;
            this.special_effect = special_effect;
        }

        // ========================================
        // Factory Method.
        // ========================================
        public static IEnumerable<CampaignReinforcementMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            string query;
            // For example, "reinforcement_deck_id = 30" restricts the rows to one deck. An empty
            // string returns every entry of every deck.
            if (whereClause != string.Empty) { query = SELECT_STMT + " WHERE " + whereClause; }
            else { query = SELECT_STMT; }
            // The reader is opened on first enumeration and disposed when the foreach ends,
            // including on an early break.
            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // Ordinals 0 to 9 are read with GetInt32 and ordinal 10, special_effect, with
                    // GetBoolean, in the same order as SELECT_STMT.
                    yield return new CampaignReinforcementMaster(
                        reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetInt32(3), reader.GetInt32(4), reader.GetInt32(5), reader.GetInt32(6), reader.GetInt32(7), reader.GetInt32(8), reader.GetInt32(9), reader.GetBoolean(10));
                }
            }
        }

        // ========================================
        // Public Method.
        // ========================================
        public override string ToString()
        {
            // Lists all eleven fields in declaration order, for logging.
            return "CampaignReinforcementMaster(id=" + id + ", reinforcement_deck_id=" + reinforcement_deck_id + ", reinforcement_point_id=" + reinforcement_point_id + ", hero_m_id=" + hero_m_id + ", hero_level=" + hero_level + ", soldier_id=" + soldier_id + ", soldier_quantity=" + soldier_quantity + ", reinforcement_type=" + reinforcement_type + ", reinforcement_time=" + reinforcement_time + ", reinforcement_ai=" + reinforcement_ai + ", special_effect=" + special_effect + ")";
        }
    }
}
