/*
 * Loads dominance_tier_division_detail_m rows, each naming one division of a dominance id, into
 * immutable objects. LoadAll yields them one at a time through an open reader. It can narrow the
 * rows with a caller-supplied condition.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class DominanceTierDivisionDetailMaster
	{
		private const string SELECT_STMT = "SELECT dominance_id, division_id, name FROM dominance_tier_division_detail_m";

		public readonly int dominance_id;
		public readonly int division_id;
		public readonly string name;

		public DominanceTierDivisionDetailMaster(int dominance_id, int division_id, string name)
		{
			this.dominance_id = dominance_id;
			this.division_id = division_id;
			this.name = name;
		}

		public static IEnumerable<DominanceTierDivisionDetailMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// An empty whereClause selects every row. Other text becomes the WHERE condition
			// exactly as given.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// The name is read with GetString from ordinal 2. Ordinals 0 to 2 must match
					// the column order of SELECT_STMT.
					yield return new DominanceTierDivisionDetailMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetString(2));
				}
			}
		}

		public override string ToString()
		{
			return "DominanceTierDivisionDetailMaster(dominance_id=" + dominance_id + ", division_id=" + division_id + ", name=" + name + ")";
		}
	}
}
