/*
 * Loads campaign_win_condition_pack_m into immutable objects, each row pairing a win condition
 * pack ID with one condition master ID and a display order. LoadAll yields the rows lazily after
 * appending an optional WHERE condition. It adds no ORDER BY, so callers that need display order
 * must sort by order_id themselves.
 */
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 勝利条件パック
    /// 
    /// note:
    ///   Campaignの勝利条件指定は、このテーブルを参照して行われる
    /// </summary>
    public class CampaignWinConditionPackMaster
    {
        // ========================================
        // Constant Field.
        // ========================================
        private const string SELECT_STMT = "SELECT win_condition_pack_id, condition_master_id, order_id" + " FROM campaign_win_condition_pack_m";

        // ========================================
        // Public Field.
        // ========================================
        /// <summary>Campaign勝利条件パック ID</summary>
        public readonly int win_condition_pack_id;
        /// <summary> Campaign勝利条件 ID</summary>
        public readonly int condition_master_id;
        /// <summary>Campaign条件を表示する側の順番</summary>
        public readonly int order_id;

        // ========================================
        // Constructor.
        // ========================================
        public CampaignWinConditionPackMaster(int win_condition_pack_id, int condition_master_id, int order_id)
        {
            this.win_condition_pack_id = win_condition_pack_id;
            this.condition_master_id = condition_master_id;
            this.order_id = order_id;
        }

        // ========================================
        // Factory Method.
        // ========================================
        public static IEnumerable<CampaignWinConditionPackMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            string query;
            // whereClause "win_condition_pack_id = 3" limits the rows to that pack. An empty
            // string returns the rows of every pack.
            if (whereClause != string.Empty) { query = SELECT_STMT + " WHERE " + whereClause; }
            else { query = SELECT_STMT; }
            // Deferred until enumeration, and the using block disposes the reader when iteration
            // ends or breaks off.
            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    // Ordinals 0, 1 and 2 map to the pack ID, condition ID and order_id, in SELECT
                    // order.
                    yield return new CampaignWinConditionPackMaster(
                        reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2));
                }
            }
        }

        // ========================================
        // Public Method.
        // ========================================
        public override string ToString()
        {
            // Lists the three fields in SELECT order.
            return "CampaignWinConditionPackMaster(win_condition_pack_id=" + win_condition_pack_id + ", condition_master_id=" + condition_master_id + ", order_id=" + order_id + ")";
        }
    }
}
