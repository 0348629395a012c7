/*
 * Loads motion_m rows as an integer id and a uniq_name into immutable records. LoadAll queries
 * lazily and yields one record per row, with an optional WHERE filter appended to SELECT_STMT.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class MotionMaster
	{
		private const string SELECT_STMT = "SELECT id, uniq_name FROM motion_m";

		public readonly int id;
		public readonly string uniq_name;

		public MotionMaster(int id, string uniq_name)
		{
			this.id = id;
			this.uniq_name = uniq_name;
		}

		public static IEnumerable<MotionMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// An empty whereClause returns all motions.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new MotionMaster(
						reader.GetInt32(0),
						reader.GetString(1));
				}
			}
		}

		public override string ToString()
		{
			return "MotionMaster(id=" + id + ", uniq_name=" + uniq_name + ")";
		}
	}
}
