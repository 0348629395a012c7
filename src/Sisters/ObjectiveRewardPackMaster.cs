/*
 * Reads objective_reward_pack_m rows into immutable ObjectiveRewardPackMaster objects, one per
 * row, and no column is checked for NULL. LoadAll builds the query, opens a reader only when
 * enumeration begins and yields objects in the order the database returns them. No ORDER BY is
 * added, so sort_id is carried as data and not applied here.
 */
using System.Collections.Generic;

namespace Sisters
{
    public class ObjectiveRewardPackMaster
    {
        private const string SELECT_STMT = "SELECT reward_pack_id, sort_id, game_element_type, element_m_id, amount, show_delay FROM objective_reward_pack_m";
        public readonly int reward_pack_id;
        public readonly int sort_id;
        public readonly GameElementType game_element_type;
        public readonly int element_m_id;
        public readonly int amount;
        public readonly int show_delay;

        public ObjectiveRewardPackMaster(int reward_pack_id, int sort_id, GameElementType game_element_type, int element_m_id, int amount, int show_delay)
        {
            this.reward_pack_id = reward_pack_id;
            this.sort_id = sort_id;
            this.game_element_type = game_element_type;
            this.element_m_id = element_m_id;
            this.amount = amount;
            this.show_delay = show_delay;
        }

        public static IEnumerable<ObjectiveRewardPackMaster> LoadAll(SqliteConnection conn, string whereClause = "")
        {
            // Only the exact empty string selects the plain statement; whitespace or any other
            // text goes after WHERE unchanged. A caller can pass "reward_pack_id = 7 ORDER BY
            // sort_id" to get one pack sorted.
            var query = (whereClause != string.Empty)
                      ? "SELECT reward_pack_id, sort_id, game_element_type, element_m_id, amount, show_delay FROM objective_reward_pack_m WHERE " + whereClause
                      : SELECT_STMT;

            using (var reader = conn.ExecuteQuery(query))
            {
                while (reader.Read())
                {
                    yield return new ObjectiveRewardPackMaster(
                        reader.GetInt32(0),
                        reader.GetInt32(1),
                        (GameElementType)reader.GetInt32(2),
                        reader.GetInt32(3),
                        reader.GetInt32(4),
                        reader.GetInt32(5)
                    );
                }
            }
        }

        public override string ToString()
        {
            return "ObjectiveRewardPackMaster(reward_pack_id=" + reward_pack_id + ", sort_id=" + sort_id + ", game_element_type=" + game_element_type + ", element_m_id=" + element_m_id + ", amount=" + amount + ", show_delay=" + show_delay + ")";
        }

    }
}
