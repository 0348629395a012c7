/*
 * Maps initial_heroes_m rows to immutable objects that place a hero_m_id at a sort position within
 * a civilization_m_id. LoadAll yields them lazily, optionally filtered.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class InitialHeroesMaster
	{
		private const string SELECT_STMT = "SELECT civilization_m_id, sort_id, hero_m_id FROM initial_heroes_m";

		public readonly int civilization_m_id;
		public readonly int sort_id;
		public readonly int hero_m_id;

		public InitialHeroesMaster(int civilization_m_id, int sort_id, int hero_m_id)
		{
			this.civilization_m_id = civilization_m_id;
			this.sort_id = sort_id;
			this.hero_m_id = hero_m_id;
		}

		public static IEnumerable<InitialHeroesMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// The default empty string returns all rows. A condition such as "civilization_m_id =
			// 1" is appended after WHERE.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// The three Int32 columns are read in SELECT_STMT order: civilization, sort
					// and hero. Rows come back in whatever order the query returns, since no ORDER
					// BY is applied.
					yield return new InitialHeroesMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2));
				}
			}
		}

		public override string ToString()
		{
			return "InitialHeroesMaster(civilization_m_id=" + civilization_m_id + ", sort_id=" + sort_id + ", hero_m_id=" + hero_m_id + ")";
		}
	}
}
