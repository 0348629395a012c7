/*
 * Loads campaign_lose_condition_pack_m into immutable objects, each row pairing a lose condition
 * pack ID with one condition master ID. A pack with several conditions appears as several rows
 * sharing lose_condition_pack_id, so callers gather every object with that ID to get the whole
 * pack. LoadAll yields the rows lazily after appending an optional WHERE condition.
 */
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 敗北条件パック
    /// 
    /// note:
    ///   Campaignの敗北条件指定は、このテーブルを参照して行われる
    /// </summary>
    public class CampaignLoseConditionPackMaster
    {
        // ========================================
        // Constant Field.
        // ========================================
        private const string SELECT_STMT = "SELECT lose_condition_pack_id, condition_master_id" + " FROM campaign_lose_condition_pack_m";

        // ========================================
        // Public Field.
        // ========================================
        /// <summary>Campaign敗北条件パック ID</summary>
        public readonly int lose_condition_pack_id;
        /// <summary> Campaign敗北条件 ID</summary>
        public readonly int condition_master_id;

        // ========================================
        // Constructor.
        // ========================================
        public CampaignLoseConditionPackMaster(int lose_condition_pack_id, int condition_master_id)
        {
            this.lose_condition_pack_id = lose_condition_pack_id;
            this.condition_master_id = condition_master_id;
        }

        // ========================================
        // Factory Method.
        // ========================================
        public static IEnumerable<CampaignLoseConditionPackMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            string query;
            // For a single pack, whereClause "lose_condition_pack_id = 7" yields only that pack's
            // rows. The empty default yields the rows of every pack.
            if (whereClause != string.Empty) { query = SELECT_STMT + " WHERE " + whereClause; }
            else { query = SELECT_STMT; }
            // Deferred: nothing runs until enumeration, and the reader closes when iteration ends.
            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // Ordinal 0 is the pack ID and ordinal 1 the condition ID, matching the SELECT
                    // order.
                    yield return new CampaignLoseConditionPackMaster(
                        reader.GetInt32(0), reader.GetInt32(1));
                }
            }
        }

        // ========================================
        // Public Method.
        // ========================================
        public override string ToString()
        {
            return "CampaignLoseConditionPackMaster(lose_condition_pack_id=" + lose_condition_pack_id + ", condition_master_id=" + condition_master_id + ")";
        }
    }
}
