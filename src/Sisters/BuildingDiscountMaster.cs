/*
 * Maps each row of building_discount_m to an object keyed by building and civilization that holds
 * a discount_start and discount_end pair. LoadAll reads the rows lazily, taking the four int
 * columns in SELECT order.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BuildingDiscountMaster
	{
		private const string SELECT_STMT = "SELECT building_m_id, civilization_m_id, discount_start, discount_end FROM building_discount_m";

		public readonly int building_m_id;
		public readonly int civilization_m_id;
		public readonly int discount_start;
		public readonly int discount_end;

		public BuildingDiscountMaster(int building_m_id, int civilization_m_id, int discount_start, int discount_end)
		{
			this.building_m_id = building_m_id;
			this.civilization_m_id = civilization_m_id;
			this.discount_start = discount_start;
			this.discount_end = discount_end;
		}

		/// <summary>
		/// Yields rows on demand and disposes the reader when enumeration ends. A non-empty
		/// whereClause such as "building_m_id = 10" is added after WHERE as written.
		/// </summary>
		public static IEnumerable<BuildingDiscountMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new BuildingDiscountMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetInt32(3));
				}
			}
		}

		public override string ToString()
		{
			return "BuildingDiscountMaster(building_m_id=" + building_m_id + ", civilization_m_id=" + civilization_m_id + ", discount_start=" + discount_start + ", discount_end=" + discount_end + ")";
		}
	}
}
