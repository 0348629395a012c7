/*
 * Loads rows of tutorial_technology_m into read-only objects, one per row, through the static
 * LoadAll iterator, and ToString prints every field as name=value.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class TutorialTechnologyMaster
	{
		/// <summary>
		/// LoadAll reads the columns by their position in this list, so civilization_m_id is
		/// ordinal 0 and soldier_category is ordinal 3; reordering or adding a column means
		/// changing the reader calls to match.
		/// </summary>
		private const string SELECT_STMT = "SELECT civilization_m_id, tutorial_target_value, technology_m_id, soldier_category FROM tutorial_technology_m";

		public readonly int civilization_m_id;
		public readonly int tutorial_target_value;
		public readonly int technology_m_id;
		public readonly SoldierCategory soldier_category;

		public TutorialTechnologyMaster(int civilization_m_id, int tutorial_target_value, int technology_m_id, SoldierCategory soldier_category)
		{
			this.civilization_m_id = civilization_m_id;
			this.tutorial_target_value = tutorial_target_value;
			this.technology_m_id = technology_m_id;
			this.soldier_category = soldier_category;
		}

		public static IEnumerable<TutorialTechnologyMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// The cast to SoldierCategory checks nothing, so a stored number that names no
					// member still becomes a value, and ToString then prints the bare number.
					yield return new TutorialTechnologyMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						(SoldierCategory)reader.GetInt32(3));
				}
			}
		}

		public override string ToString()
		{
			return "TutorialTechnologyMaster(civilization_m_id=" + civilization_m_id + ", tutorial_target_value=" + tutorial_target_value + ", technology_m_id=" + technology_m_id + ", soldier_category=" + soldier_category + ")";
		}
	}
}
