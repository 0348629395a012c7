/*
 * Loads merge_cost_m rows into immutable records holding food, wood, stone and gold amounts keyed
 * by an integer hero_rarity. Its shape matches MergeCostEnchantMaster except for the key column.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class MergeCostMaster
	{
		private const string SELECT_STMT = "SELECT hero_rarity, food, wood, stone, gold FROM merge_cost_m";

		public readonly int hero_rarity;
		public readonly int food;
		public readonly int wood;
		public readonly int stone;
		public readonly int gold;

		public MergeCostMaster(int hero_rarity, int food, int wood, int stone, int gold)
		{
			this.hero_rarity = hero_rarity;
			this.food = food;
			this.wood = wood;
			this.stone = stone;
			this.gold = gold;
		}

		public static IEnumerable<MergeCostMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Columns are read by ordinal. If two resource names are swapped in
					// SELECT_STMT without swapping these arguments, the amounts are silently
					// swapped too.
					yield return new MergeCostMaster(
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
			return "MergeCostMaster(hero_rarity=" + hero_rarity + ", food=" + food + ", wood=" + wood + ", stone=" + stone + ", gold=" + gold + ")";
		}
	}
}
