/*
 * Holds one building_limit_m row (building id, minimum player level, build limit) as an immutable
 * record, and LoadAll streams such rows from a SQLite connection.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BuildingLimitMaster
	{
		private const string SELECT_STMT = "SELECT building_m_id, min_player_level, build_limit FROM building_limit_m";

		public readonly int building_m_id;
		public readonly int min_player_level;
		public readonly int build_limit;

		public BuildingLimitMaster(int building_m_id, int min_player_level, int build_limit)
		{
			this.building_m_id = building_m_id;
			this.min_player_level = min_player_level;
			this.build_limit = build_limit;
		}

		/// <summary>
		/// An empty whereClause selects every row; otherwise the clause follows WHERE as given. The
		/// query runs only when enumeration starts, so conn must still be usable then.
		/// </summary>
		public static IEnumerable<BuildingLimitMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query;
			if (whereClause != string.Empty) {
				query = SELECT_STMT + " WHERE " + whereClause;
			} else {
				query = SELECT_STMT;
			}
			using (var reader = conn.ExecuteQuery(query)) {
				while (reader.Read()) {
					yield return new BuildingLimitMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2)
					);
				}
			}
		}

		public override string ToString()
		{
			return "BuildingLimitMaster(building_m_id=" + building_m_id +
				", min_player_level=" + min_player_level +
				", build_limit=" + build_limit +
				")";
		}
	}
}
