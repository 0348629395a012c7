/*
 * Loads civilization_level_m, one row per civilization_m_id and level, holding that level's
 * level_exp and civilization_point as plain integers. The class only reads and exposes these
 * values.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class CivilizationLevelMaster
	{
		/// <summary>
		/// Four integer columns in this order; the reader indices 0 to 3 below depend on it.
		/// </summary>
		private const string SELECT_STMT = "SELECT civilization_m_id, level, level_exp, civilization_point FROM civilization_level_m";

		public readonly int civilization_m_id;
		public readonly int level;
		public readonly int level_exp;
		public readonly int civilization_point;

		public CivilizationLevelMaster(int civilization_m_id, int level, int level_exp, int civilization_point)
		{
			this.civilization_m_id = civilization_m_id;
			this.level = level;
			this.level_exp = level_exp;
			this.civilization_point = civilization_point;
		}

		public static IEnumerable<CivilizationLevelMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Rows are yielded in the order SQLite returns them, because no ORDER BY is
					// added, so a caller that wants levels in ascending order must sort them
					// itself.
					yield return new CivilizationLevelMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetInt32(3));
				}
			}
		}

		public override string ToString()
		{
			return "CivilizationLevelMaster(civilization_m_id=" + civilization_m_id + ", level=" + level + ", level_exp=" + level_exp + ", civilization_point=" + civilization_point + ")";
		}
	}
}
