/*
 * Holds rows of technology_interior_production_m, each pairing a technology with a resource type
 * and an integer effect_rate, which LoadAll reads as immutable records.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class TechnologyInteriorProductionMaster
	{
		private const string SELECT_STMT = "SELECT technology_m_id, resource_type, effect_rate FROM technology_interior_production_m";

		public readonly int technology_m_id;
		public readonly ResourceType resource_type;
		public readonly int effect_rate;

		public TechnologyInteriorProductionMaster(int technology_m_id, ResourceType resource_type, int effect_rate)
		{
			this.technology_m_id = technology_m_id;
			this.resource_type = resource_type;
			this.effect_rate = effect_rate;
		}

		/// <summary>
		/// Yields one record per row as the reader advances. The query does not run until the
		/// sequence is enumerated, and an empty whereClause selects every row.
		/// </summary>
		public static IEnumerable<TechnologyInteriorProductionMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// resource_type is cast from the integer column with no range check.
					yield return new TechnologyInteriorProductionMaster(
						reader.GetInt32(0),
						(ResourceType)reader.GetInt32(1),
						reader.GetInt32(2));
				}
			}
		}

		public override string ToString()
		{
			return "TechnologyInteriorProductionMaster(technology_m_id=" + technology_m_id + ", resource_type=" + resource_type + ", effect_rate=" + effect_rate + ")";
		}
	}
}
