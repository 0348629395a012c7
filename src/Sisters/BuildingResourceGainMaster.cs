/*
 * Represents one building_resource_gain_m row carrying a building id, a building level, an hourly
 * production figure and a pool amount, and LoadAll streams such rows from SQLite.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BuildingResourceGainMaster
	{
		private const string SELECT_STMT = "SELECT building_m_id, building_level, produce_per_hour, pool_amount FROM building_resource_gain_m";

		public readonly int building_m_id;
		public readonly int building_level;
		public readonly int produce_per_hour;
		public readonly int pool_amount;

		public BuildingResourceGainMaster(int building_m_id, int building_level, int produce_per_hour, int pool_amount)
		{
			this.building_m_id = building_m_id;
			this.building_level = building_level;
			this.produce_per_hour = produce_per_hour;
			this.pool_amount = pool_amount;
		}

		/// <summary>
		/// An empty whereClause selects every row. Any other string is appended after WHERE as
		/// given, so "building_m_id = 3" gives "... FROM building_resource_gain_m WHERE
		/// building_m_id = 3". Rows are built lazily, one per Read.
		/// </summary>
		public static IEnumerable<BuildingResourceGainMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query;
			if (whereClause != string.Empty) {
				query = SELECT_STMT + " WHERE " + whereClause;
			} else {
				query = SELECT_STMT;
			}
			using (var reader = conn.ExecuteQuery(query)) {
				while (reader.Read()) {
					yield return new BuildingResourceGainMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetInt32(3)
					);
				}
			}
		}

		public override string ToString()
		{
			return "BuildingResourceGainMaster(building_m_id=" + building_m_id +
				", building_level=" + building_level +
				", produce_per_hour=" + produce_per_hour +
				", pool_amount=" + pool_amount +
				")";
		}
	}
}
