/*
 * Loads limited_objective_term_m rows into immutable records holding an id, integer start and end
 * values and an is_daily flag. LoadAll defers the query until enumeration and reads columns by
 * position, so the order in SELECT_STMT and the ordinals must match.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class LimitedObjectiveTermMaster
	{
		private const string SELECT_STMT = "SELECT id, start, end, is_daily FROM limited_objective_term_m";

		public readonly int id;
		public readonly int start;
		public readonly int end;
		public readonly bool is_daily;

		public LimitedObjectiveTermMaster(int id, int start, int end, bool is_daily)
		{
			this.id = id;
			this.start = start;
			this.end = end;
			this.is_daily = is_daily;
		}

		public static IEnumerable<LimitedObjectiveTermMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// A non-empty whereClause is appended as the WHERE condition; the empty default
			// returns every term.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new LimitedObjectiveTermMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetBoolean(3));
				}
			}
		}

		public override string ToString()
		{
			return "LimitedObjectiveTermMaster(id=" + id + ", start=" + start + ", end=" + end + ", is_daily=" + is_daily + ")";
		}
	}
}
