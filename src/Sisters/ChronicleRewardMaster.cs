/*
 * Maps chronicle_reward_m rows to entries tied to a chronicle and a scenario. Each entry names a
 * game element by type and id, with an amount, a rate and an is_first flag. LoadAll yields the
 * entries in SELECT column order.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class ChronicleRewardMaster
	{
		private const string SELECT_STMT = "SELECT id, chronicle_id, chronicle_scenario_id, is_first, game_element_type, element_m_id, amount, rate FROM chronicle_reward_m";

		public readonly int id;
		public readonly int chronicle_id;
		public readonly int chronicle_scenario_id;
		public readonly bool is_first;
		/// <summary>
		/// Cast from the stored integer with no range check, so an unknown value is carried as an
		/// unnamed GameElementType.
		/// </summary>
		public readonly GameElementType game_element_type;
		public readonly int element_m_id;
		public readonly int amount;
		public readonly int rate;

		public ChronicleRewardMaster(int id, int chronicle_id, int chronicle_scenario_id, bool is_first, GameElementType game_element_type, int element_m_id, int amount, int rate)
		{
			this.id = id;
			this.chronicle_id = chronicle_id;
			this.chronicle_scenario_id = chronicle_scenario_id;
			this.is_first = is_first;
			this.game_element_type = game_element_type;
			this.element_m_id = element_m_id;
			this.amount = amount;
			this.rate = rate;
		}

		/// <summary>
		/// Iterator: it runs the query on the first MoveNext and releases the reader when the loop
		/// ends. If whereClause is not empty it follows WHERE verbatim, for example "chronicle_id =
		/// 1".
		/// </summary>
		public static IEnumerable<ChronicleRewardMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new ChronicleRewardMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetBoolean(3),
						(GameElementType)reader.GetInt32(4),
						reader.GetInt32(5),
						reader.GetInt32(6),
						reader.GetInt32(7));
				}
			}
		}

		public override string ToString()
		{
			return "ChronicleRewardMaster(id=" + id + ", chronicle_id=" + chronicle_id + ", chronicle_scenario_id=" + chronicle_scenario_id + ", is_first=" + is_first + ", game_element_type=" + game_element_type + ", element_m_id=" + element_m_id + ", amount=" + amount + ", rate=" + rate + ")";
		}
	}
}
