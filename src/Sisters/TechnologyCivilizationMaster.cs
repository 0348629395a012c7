/*
 * Reads technology_civilization_m, where each row links one technology id to one civilization id.
 * A technology listed under several civilizations gets one record per link.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class TechnologyCivilizationMaster
	{
		private const string SELECT_STMT = "SELECT technology_m_id, civilization_m_id FROM technology_civilization_m";

		public readonly int technology_m_id;
		public readonly int civilization_m_id;

		public TechnologyCivilizationMaster(int technology_m_id, int civilization_m_id)
		{
			this.technology_m_id = technology_m_id;
			this.civilization_m_id = civilization_m_id;
		}

		/// <summary>
		/// Streams the records lazily; an empty whereClause returns every link in the table.
		/// </summary>
		public static IEnumerable<TechnologyCivilizationMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Both columns are plain integers read by position.
					yield return new TechnologyCivilizationMaster(
						reader.GetInt32(0),
						reader.GetInt32(1));
				}
			}
		}

		public override string ToString()
		{
			return "TechnologyCivilizationMaster(technology_m_id=" + technology_m_id + ", civilization_m_id=" + civilization_m_id + ")";
		}
	}
}
