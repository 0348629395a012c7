/*
 * Represents rows of arena_reward_pack_m, each holding a game element type, an element id and an
 * amount, tagged with reward_pack_id and sort_id. LoadAll yields the rows lazily. It neither
 * groups them by reward_pack_id nor orders them by sort_id.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class ArenaRewardPackMaster
	{
		private const string SELECT_STMT =
            "SELECT reward_pack_id, sort_id, game_element_type, element_m_id, amount" +
			" FROM arena_reward_pack_m";

		/// <summary>
		/// Several rows may share one reward_pack_id; the class imposes no uniqueness.
		/// </summary>
		public readonly int reward_pack_id;
		public readonly int sort_id;
		/// <summary>
		/// Cast from the stored integer without validation, so undefined GameElementType values
		/// load unchanged.
		/// </summary>
		public readonly GameElementType game_element_type;
		public readonly int element_m_id;
		public readonly int amount;

		public ArenaRewardPackMaster(int reward_pack_id, int sort_id, GameElementType game_element_type, int element_m_id, int amount)
		{
			this.reward_pack_id = reward_pack_id;
			this.sort_id = sort_id;
			this.game_element_type = game_element_type;
			this.element_m_id = element_m_id;
			this.amount = amount;
		}

		public static IEnumerable<ArenaRewardPackMaster> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			if(whereClause != string.Empty)
				query = "SELECT reward_pack_id, sort_id, game_element_type, element_m_id, amount" +
					" FROM arena_reward_pack_m" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new ArenaRewardPackMaster(
						reward_pack_id: reader.GetInt32(0),
						sort_id: reader.GetInt32(1),
						game_element_type: (GameElementType)reader.GetInt32(2),
						element_m_id: reader.GetInt32(3),
						amount: reader.GetInt32(4)
                        );
				}
			}
		}

		public override string ToString()
		{
			return "ArenaRewardPackMaster(reward_pack_id=" +
				reward_pack_id +
				 ", " + "sort_id=" +
				sort_id +
				 ", " + "game_element_type=" +
				game_element_type +
				 ", " + "element_m_id=" +
				element_m_id +
				 ", " + "amount=" +
				amount +
				")";
		}
	}
}
