/*
 * Maps city_expand_object_cost_m rows to cost entries keyed by destroyed_count and a size_x by
 * size_y footprint. Each entry carries a gold cost and a money cost. LoadAll reads the five int
 * columns in SELECT order.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class CityExpandObjectCostMaster
	{
		private const string SELECT_STMT = "SELECT destroyed_count, size_x, size_y, cost_gold, cost_money FROM city_expand_object_cost_m";

		public readonly int destroyed_count;
		public readonly int size_x;
		public readonly int size_y;
		public readonly int cost_gold;
		public readonly int cost_money;

		public CityExpandObjectCostMaster(int destroyed_count, int size_x, int size_y, int cost_gold, int cost_money)
		{
			this.destroyed_count = destroyed_count;
			this.size_x = size_x;
			this.size_y = size_y;
			this.cost_gold = cost_gold;
			this.cost_money = cost_money;
		}

		/// <summary>
		/// Lazy iterator whose reader is disposed when enumeration ends. The default empty
		/// whereClause returns every row, while "size_x = 2 AND size_y = 2" narrows the result to
		/// that footprint.
		/// </summary>
		public static IEnumerable<CityExpandObjectCostMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new CityExpandObjectCostMaster(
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
			return "CityExpandObjectCostMaster(destroyed_count=" + destroyed_count + ", size_x=" + size_x + ", size_y=" + size_y + ", cost_gold=" + cost_gold + ", cost_money=" + cost_money + ")";
		}
	}
}
