/*
 * Pairs a SoldierType with a SoldierCategory, one pair per row of battle_soldier_category_m.
 * LoadAll casts both integer columns to their enums.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleSoldierCategoryMaster
	{
		private const string SELECT_STMT = "SELECT soldier_type, soldier_category FROM battle_soldier_category_m";

		public readonly SoldierType soldier_type;
		public readonly SoldierCategory soldier_category;

		public BattleSoldierCategoryMaster(SoldierType soldier_type, SoldierCategory soldier_category)
		{
			this.soldier_type = soldier_type;
			this.soldier_category = soldier_category;
		}

		public static IEnumerable<BattleSoldierCategoryMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// The clause, if given, follows WHERE verbatim. Rows are produced lazily, and the
			// reader closes when enumeration stops.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new BattleSoldierCategoryMaster(
						(SoldierType)reader.GetInt32(0),
						(SoldierCategory)reader.GetInt32(1));
				}
			}
		}

		public override string ToString()
		{
			return "BattleSoldierCategoryMaster(soldier_type=" + soldier_type + ", soldier_category=" + soldier_category + ")";
		}
	}
}
