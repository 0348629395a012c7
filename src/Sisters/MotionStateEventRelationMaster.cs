/*
 * Loads motion_state_event_relation_m rows as immutable records, each pairing a motion_state_id
 * with a motion_state_event_id. LoadAll yields the pairs lazily. Nothing here deduplicates or
 * groups them, so callers do any grouping.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class MotionStateEventRelationMaster
	{
		private const string SELECT_STMT = "SELECT motion_state_id, motion_state_event_id FROM motion_state_event_relation_m";

		public readonly int motion_state_id;
		public readonly int motion_state_event_id;

		public MotionStateEventRelationMaster(int motion_state_id, int motion_state_event_id)
		{
			this.motion_state_id = motion_state_id;
			this.motion_state_event_id = motion_state_event_id;
		}

		public static IEnumerable<MotionStateEventRelationMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// A filter such as "motion_state_id = 3" returns only that state's event links.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new MotionStateEventRelationMaster(
						reader.GetInt32(0),
						reader.GetInt32(1));
				}
			}
		}

		public override string ToString()
		{
			return "MotionStateEventRelationMaster(motion_state_id=" + motion_state_id + ", motion_state_event_id=" + motion_state_event_id + ")";
		}
	}
}
