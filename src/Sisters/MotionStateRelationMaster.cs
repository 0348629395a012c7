/*
 * Loads motion_state_relation_m rows as pairs linking a motion_id to a motion_state_id. LoadAll
 * yields each pair lazily. The query has no ORDER BY, so duplicates and row order are left exactly
 * as the table returns them.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class MotionStateRelationMaster
	{
		private const string SELECT_STMT = "SELECT motion_id, motion_state_id FROM motion_state_relation_m";

		public readonly int motion_id;
		public readonly int motion_state_id;

		public MotionStateRelationMaster(int motion_id, int motion_state_id)
		{
			this.motion_id = motion_id;
			this.motion_state_id = motion_state_id;
		}

		public static IEnumerable<MotionStateRelationMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// An empty whereClause returns every link.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new MotionStateRelationMaster(
						reader.GetInt32(0),
						reader.GetInt32(1));
				}
			}
		}

		public override string ToString()
		{
			return "MotionStateRelationMaster(motion_id=" + motion_id + ", motion_state_id=" + motion_state_id + ")";
		}
	}
}
