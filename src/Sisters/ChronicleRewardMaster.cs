using System.Collections.Generic;

namespace Sisters
{
	public class ChronicleRewardMaster
	{
		private const string SELECT_STMT = "SELECT id, chronicle_id, chronicle_scenario_id, is_first FROM chronicle_reward_m";

		public readonly int id;
		public readonly int chronicle_id;
		public readonly int chronicle_scenario_id;
		public readonly bool is_first;

		public ChronicleRewardMaster(int id, int chronicle_id, int chronicle_scenario_id, bool is_first)
		{
			this.id = id;
			this.chronicle_id = chronicle_id;
			this.chronicle_scenario_id = chronicle_scenario_id;
			this.is_first = is_first;
		}

		public static IEnumerable<ChronicleRewardMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new ChronicleRewardMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetBoolean(3));
				}
			}
		}

		public override string ToString()
		{
			return "ChronicleRewardMaster(id=" + id + ", chronicle_id=" + chronicle_id + ", chronicle_scenario_id=" + chronicle_scenario_id + ", is_first=" + is_first + ")";
		}
	}
}
