/*
 * Reads dominance_daily_reward_pack_m, where each row gives one element of a reward pack: a
 * GameElementType, the element_m_id within that type and an amount, with a sort_id alongside.
 * LoadAll yields rows in database order, so gathering a pack's rows and ordering them by sort_id
 * is up to the caller.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class DominanceDailyRewardPackMaster
	{
		private const string SELECT_STMT = "SELECT reward_pack_id, sort_id, game_element_type, element_m_id, amount FROM dominance_daily_reward_pack_m";

		public readonly int reward_pack_id;
		public readonly int sort_id;
		public readonly GameElementType game_element_type;
		public readonly int element_m_id;
		public readonly int amount;

		public DominanceDailyRewardPackMaster(int reward_pack_id, int sort_id, GameElementType game_element_type, int element_m_id, int amount)
		{
			this.reward_pack_id = reward_pack_id;
			this.sort_id = sort_id;
			this.game_element_type = game_element_type;
			this.element_m_id = element_m_id;
			this.amount = amount;
		}

		public static IEnumerable<DominanceDailyRewardPackMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// game_element_type comes from column 2 through an unchecked enum cast, and
					// amount is kept as read.
					yield return new DominanceDailyRewardPackMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						(GameElementType)reader.GetInt32(2),
						reader.GetInt32(3),
						reader.GetInt32(4));
				}
			}
		}

		public override string ToString()
		{
			return "DominanceDailyRewardPackMaster(reward_pack_id=" + reward_pack_id + ", sort_id=" + sort_id + ", game_element_type=" + game_element_type + ", element_m_id=" + element_m_id + ", amount=" + amount + ")";
		}
	}
}
