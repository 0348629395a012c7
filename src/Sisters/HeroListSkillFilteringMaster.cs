/*
 * Turns each row of hero_list_skill_filtering_m into an immutable object of id, name, graphic and
 * sort. LoadAll is an iterator, so the query only runs once enumeration starts, and the reader is
 * disposed when enumeration ends or is abandoned.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class HeroListSkillFilteringMaster
	{
		private const string SELECT_STMT = "SELECT id, name, graphic, sort FROM hero_list_skill_filtering_m";

		public readonly int id;
		public readonly string name;
		public readonly string graphic;
		public readonly int sort;

		public HeroListSkillFilteringMaster(int id, string name, string graphic, int sort)
		{
			this.id = id;
			this.name = name;
			this.graphic = graphic;
			this.sort = sort;
		}

		public static IEnumerable<HeroListSkillFilteringMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// An empty whereClause runs the bare SELECT; other text is appended after " WHERE " as
			// given, so "sort > 0" ends the query with "WHERE sort > 0".
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new HeroListSkillFilteringMaster(
						reader.GetInt32(0),
						reader.GetString(1),
						reader.GetString(2),
						reader.GetInt32(3));
				}
			}
		}

		public override string ToString()
		{
			return "HeroListSkillFilteringMaster(id=" + id + ", name=" + name + ", graphic=" + graphic + ", sort=" + sort + ")";
		}
	}
}
