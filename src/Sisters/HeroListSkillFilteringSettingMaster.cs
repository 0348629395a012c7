/*
 * Reads each row of hero_list_skill_filtering_setting_m, a pair of hero_list_skill_filtering_m_id
 * and skill_m_id, into an immutable object. LoadAll yields rows lazily, so the query runs only
 * when enumeration starts, and the reader stays open until enumeration finishes or is abandoned.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class HeroListSkillFilteringSettingMaster
	{
		private const string SELECT_STMT = "SELECT hero_list_skill_filtering_m_id, skill_m_id FROM hero_list_skill_filtering_setting_m";

		public readonly int hero_list_skill_filtering_m_id;
		public readonly int skill_m_id;

		public HeroListSkillFilteringSettingMaster(int hero_list_skill_filtering_m_id, int skill_m_id)
		{
			this.hero_list_skill_filtering_m_id = hero_list_skill_filtering_m_id;
			this.skill_m_id = skill_m_id;
		}

		public static IEnumerable<HeroListSkillFilteringSettingMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Columns are read by position, so this order has to match SELECT_STMT: the
					// filtering id first, then the skill id.
					yield return new HeroListSkillFilteringSettingMaster(
						reader.GetInt32(0),
						reader.GetInt32(1));
				}
			}
		}

		public override string ToString()
		{
			return "HeroListSkillFilteringSettingMaster(hero_list_skill_filtering_m_id=" + hero_list_skill_filtering_m_id + ", skill_m_id=" + skill_m_id + ")";
		}
	}
}
