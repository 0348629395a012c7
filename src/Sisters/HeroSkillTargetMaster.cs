/*
 * Maps hero_skill_target_m rows to immutable objects that pair a target id with a SkillTargetType.
 * LoadAll streams them lazily, optionally filtered.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class HeroSkillTargetMaster
	{
		private const string SELECT_STMT = "SELECT id, target_type FROM hero_skill_target_m";

		public readonly int id;
		public readonly SkillTargetType target_type;

		public HeroSkillTargetMaster(int id, SkillTargetType target_type)
		{
			this.id = id;
			this.target_type = target_type;
		}

		public static IEnumerable<HeroSkillTargetMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// An empty whereClause returns every target. Other text becomes the WHERE condition as
			// given.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Column 1 is cast to SkillTargetType without checking that the number is a
					// defined member.
					yield return new HeroSkillTargetMaster(
						reader.GetInt32(0),
						(SkillTargetType)reader.GetInt32(1));
				}
			}
		}

		public override string ToString()
		{
			return "HeroSkillTargetMaster(id=" + id + ", target_type=" + target_type + ")";
		}
	}
}
