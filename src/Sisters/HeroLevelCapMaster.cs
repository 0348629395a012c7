/*
 * Maps hero_level_cap_m rows to immutable objects that pair a rarity and a level_cap_up_count with
 * the resulting level_cap. LoadAll streams them lazily from the connection, optionally filtered.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class HeroLevelCapMaster
	{
		private const string SELECT_STMT = "SELECT rarity, level_cap_up_count, level_cap FROM hero_level_cap_m";

		public readonly int rarity;
		public readonly int level_cap_up_count;
		public readonly int level_cap;

		public HeroLevelCapMaster(int rarity, int level_cap_up_count, int level_cap)
		{
			this.rarity = rarity;
			this.level_cap_up_count = level_cap_up_count;
			this.level_cap = level_cap;
		}

		public static IEnumerable<HeroLevelCapMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// The default empty string selects every rarity. A condition such as "rarity = 3" is
			// appended after WHERE.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// All three columns are read as Int32 in the order rarity, level_cap_up_count
					// and level_cap, as listed in SELECT_STMT.
					yield return new HeroLevelCapMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2));
				}
			}
		}

		public override string ToString()
		{
			return "HeroLevelCapMaster(rarity=" + rarity + ", level_cap_up_count=" + level_cap_up_count + ", level_cap=" + level_cap + ")";
		}
	}
}
