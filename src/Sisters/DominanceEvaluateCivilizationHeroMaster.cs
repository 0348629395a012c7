/*
 * Loads dominance_evaluate_civilization_hero_m as a list of dominance_id and civilization_m_id
 * pairs. Each row maps to one readonly object, and several rows for the same dominance_id give
 * several objects, which callers collect themselves.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class DominanceEvaluateCivilizationHeroMaster
	{
		/// <summary>
		/// Same two-column shape as dominance_evaluate_civilization_m, but read from its own table.
		/// </summary>
		private const string SELECT_STMT = "SELECT dominance_id, civilization_m_id FROM dominance_evaluate_civilization_hero_m";

		public readonly int dominance_id;
		public readonly int civilization_m_id;

		public DominanceEvaluateCivilizationHeroMaster(int dominance_id, int civilization_m_id)
		{
			this.dominance_id = dominance_id;
			this.civilization_m_id = civilization_m_id;
		}

		public static IEnumerable<DominanceEvaluateCivilizationHeroMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new DominanceEvaluateCivilizationHeroMaster(
						reader.GetInt32(0),
						reader.GetInt32(1));
				}
			}
		}

		public override string ToString()
		{
			return "DominanceEvaluateCivilizationHeroMaster(dominance_id=" + dominance_id + ", civilization_m_id=" + civilization_m_id + ")";
		}
	}
}
