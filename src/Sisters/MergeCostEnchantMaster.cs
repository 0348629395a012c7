/*
 * Loads merge_cost_enchant_m rows into immutable records, each giving food, wood, stone and gold
 * amounts for one hero_level. LoadAll runs the query only when enumerated and maps columns by
 * position.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class MergeCostEnchantMaster
	{
		private const string SELECT_STMT = "SELECT hero_level, food, wood, stone, gold FROM merge_cost_enchant_m";

		public readonly int hero_level;
		public readonly int food;
		public readonly int wood;
		public readonly int stone;
		public readonly int gold;

		public MergeCostEnchantMaster(int hero_level, int food, int wood, int stone, int gold)
		{
			this.hero_level = hero_level;
			this.food = food;
			this.wood = wood;
			this.stone = stone;
			this.gold = gold;
		}

		public static IEnumerable<MergeCostEnchantMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// The optional whereClause narrows the rows, e.g. "hero_level = 10" gives only that
			// level's costs; the empty default returns them all. Nothing here enforces one row per
			// level.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new MergeCostEnchantMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetInt32(3),
						reader.GetInt32(4));
				}
			}
		}

		public override string ToString()
		{
			return "MergeCostEnchantMaster(hero_level=" + hero_level + ", food=" + food + ", wood=" + wood + ", stone=" + stone + ", gold=" + gold + ")";
		}
	}
}
