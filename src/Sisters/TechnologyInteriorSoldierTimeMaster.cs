/*
 * Maps technology_interior_soldier_time_m rows to immutable records of a technology id, a soldier
 * category and an integer effect_rate. The layout matches the soldier cost table, but the rows
 * come from a different source table.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class TechnologyInteriorSoldierTimeMaster
	{
		private const string SELECT_STMT = "SELECT technology_m_id, soldier_category, effect_rate FROM technology_interior_soldier_time_m";

		public readonly int technology_m_id;
		public readonly SoldierCategory soldier_category;
		public readonly int effect_rate;

		public TechnologyInteriorSoldierTimeMaster(int technology_m_id, SoldierCategory soldier_category, int effect_rate)
		{
			this.technology_m_id = technology_m_id;
			this.soldier_category = soldier_category;
			this.effect_rate = effect_rate;
		}

		/// <summary>
		/// Nothing is cached, so enumerating the result twice runs the query twice. An empty
		/// whereClause reads all rows.
		/// </summary>
		public static IEnumerable<TechnologyInteriorSoldierTimeMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// soldier_category is cast from column 1 without validation.
					yield return new TechnologyInteriorSoldierTimeMaster(
						reader.GetInt32(0),
						(SoldierCategory)reader.GetInt32(1),
						reader.GetInt32(2));
				}
			}
		}

		public override string ToString()
		{
			return "TechnologyInteriorSoldierTimeMaster(technology_m_id=" + technology_m_id + ", soldier_category=" + soldier_category + ", effect_rate=" + effect_rate + ")";
		}
	}
}
