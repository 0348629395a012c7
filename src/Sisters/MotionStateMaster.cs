/*
 * Loads motion_state_m rows into immutable records, each with an id, a state name, a clip name and
 * a clip path. LoadAll runs its query on first enumeration and yields one record per row, reading
 * the four columns by position.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class MotionStateMaster
	{
		private const string SELECT_STMT = "SELECT id, state_name, clip_name, clip_path FROM motion_state_m";

		public readonly int id;
		public readonly string state_name;
		public readonly string clip_name;
		public readonly string clip_path;

		public MotionStateMaster(int id, string state_name, string clip_name, string clip_path)
		{
			this.id = id;
			this.state_name = state_name;
			this.clip_name = clip_name;
			this.clip_path = clip_path;
		}

		public static IEnumerable<MotionStateMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// The text columns go through GetString with no IsDBNull check, so each is
					// expected to hold a value.
					yield return new MotionStateMaster(
						reader.GetInt32(0),
						reader.GetString(1),
						reader.GetString(2),
						reader.GetString(3));
				}
			}
		}

		public override string ToString()
		{
			return "MotionStateMaster(id=" + id + ", state_name=" + state_name + ", clip_name=" + clip_name + ", clip_path=" + clip_path + ")";
		}
	}
}
