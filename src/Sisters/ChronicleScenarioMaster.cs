using System.Collections.Generic;

namespace Sisters
{
	public class ChronicleScenarioMaster
	{
		private const string SELECT_STMT = "SELECT chronicle_id, chronicle_scenario_id, time_limit_sec FROM chronicle_scenario_m";

		public readonly int chronicle_id;
		public readonly int chronicle_scenario_id;
		public readonly int time_limit_sec;

		public ChronicleScenarioMaster(int chronicle_id, int chronicle_scenario_id, int time_limit_sec)
		{
			this.chronicle_id = chronicle_id;
			this.chronicle_scenario_id = chronicle_scenario_id;
			this.time_limit_sec = time_limit_sec;
		}

		public static IEnumerable<ChronicleScenarioMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new ChronicleScenarioMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2));
				}
			}
		}

		public override string ToString()
		{
			return "ChronicleScenarioMaster(chronicle_id=" + chronicle_id + ", chronicle_scenario_id=" + chronicle_scenario_id + ", time_limit_sec=" + time_limit_sec + ")";
		}
	}
}
