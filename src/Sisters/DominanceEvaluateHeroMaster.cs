/*
 * Loads dominance_evaluate_hero_m as pairs of dominance_id and hero_m_id; LoadAll reads them
 * lazily, one readonly object per row, and leaves any grouping by dominance_id to the caller.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class DominanceEvaluateHeroMaster
	{
		private const string SELECT_STMT = "SELECT dominance_id, hero_m_id FROM dominance_evaluate_hero_m";

		public readonly int dominance_id;
		public readonly int hero_m_id;

		public DominanceEvaluateHeroMaster(int dominance_id, int hero_m_id)
		{
			this.dominance_id = dominance_id;
			this.hero_m_id = hero_m_id;
		}

		public static IEnumerable<DominanceEvaluateHeroMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// The query runs only when enumeration starts, and the reader closes when
					// enumeration ends.
					yield return new DominanceEvaluateHeroMaster(
						reader.GetInt32(0),
						reader.GetInt32(1));
				}
			}
		}

		public override string ToString()
		{
			return "DominanceEvaluateHeroMaster(dominance_id=" + dominance_id + ", hero_m_id=" + hero_m_id + ")";
		}
	}
}
