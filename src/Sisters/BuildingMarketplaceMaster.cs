/*
 * Represents one building_marketplace_m row that pairs a given resource type and a taken resource
 * type with an integer trade rate, and LoadAll streams such rows from SQLite.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BuildingMarketplaceMaster
	{
		private const string SELECT_STMT = "SELECT giving_type, taking_type, trade_rate FROM building_marketplace_m";

		public readonly ResourceType giving_type;
		public readonly ResourceType taking_type;
		public readonly int trade_rate;

		public BuildingMarketplaceMaster(ResourceType giving_type, ResourceType taking_type, int trade_rate)
		{
			this.giving_type = giving_type;
			this.taking_type = taking_type;
			this.trade_rate = trade_rate;
		}

		public static IEnumerable<BuildingMarketplaceMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query;
			if (whereClause != string.Empty) {
				query = SELECT_STMT + " WHERE " + whereClause;
			} else {
				query = SELECT_STMT;
			}
			using (var reader = conn.ExecuteQuery(query)) {
				while (reader.Read()) {
					// Ordinals 0-2 follow the SELECT column order. The stored integers are cast
					// straight to ResourceType, and a C# enum cast does not check that the number
					// names a member.
					yield return new BuildingMarketplaceMaster(
						(ResourceType)reader.GetInt32(0),
						(ResourceType)reader.GetInt32(1),
						reader.GetInt32(2)
					);
				}
			}
		}

		public override string ToString()
		{
			return "BuildingMarketplaceMaster(giving_type=" + giving_type +
				", taking_type=" + taking_type +
				", trade_rate=" + trade_rate +
				")";
		}
	}
}
