/*
 * Maps dominance_world_map_position_m rows to immutable objects that hold a dominance id and
 * integer pin_x and pin_y coordinates. LoadAll streams them lazily from the given connection, with
 * an optional filter.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class DominanceWorldMapPositionMaster
	{
		private const string SELECT_STMT = "SELECT dominance_id, pin_x, pin_y FROM dominance_world_map_position_m";

		public readonly int dominance_id;
		public readonly int pin_x;
		public readonly int pin_y;

		public DominanceWorldMapPositionMaster(int dominance_id, int pin_x, int pin_y)
		{
			this.dominance_id = dominance_id;
			this.pin_x = pin_x;
			this.pin_y = pin_y;
		}

		public static IEnumerable<DominanceWorldMapPositionMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// The condition is used only when whereClause is not empty. The default returns the
			// whole table.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// All three columns are read as Int32 in SELECT_STMT order, so the coordinates
					// keep whatever integers the table stores.
					yield return new DominanceWorldMapPositionMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2));
				}
			}
		}

		public override string ToString()
		{
			return "DominanceWorldMapPositionMaster(dominance_id=" + dominance_id + ", pin_x=" + pin_x + ", pin_y=" + pin_y + ")";
		}
	}
}
