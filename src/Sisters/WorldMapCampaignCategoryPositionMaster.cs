/*
 * Loads world_map_campaign_category_position_m rows through LoadAll, each a pin_x, pin_y position
 * of one WorldMapPositionType that is tied to a campaign category by campaign_category_id.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class WorldMapCampaignCategoryPositionMaster
	{
		private const string SELECT_STMT = "SELECT id, campaign_category_id, type, pin_x, pin_y FROM world_map_campaign_category_position_m";

		public readonly int id;
		public readonly int campaign_category_id;
		/// <summary>
		/// Filled from the stored integer without a check, so a number that WorldMapPositionType
		/// has no member for is kept as it is.
		/// </summary>
		public readonly WorldMapPositionType type;
		public readonly int pin_x;
		public readonly int pin_y;

		public WorldMapCampaignCategoryPositionMaster(int id, int campaign_category_id, WorldMapPositionType type, int pin_x, int pin_y)
		{
			this.id = id;
			this.campaign_category_id = campaign_category_id;
			this.type = type;
			this.pin_x = pin_x;
			this.pin_y = pin_y;
		}

		/// <summary>
		/// Every enumeration of the returned sequence runs the query again and builds new objects,
		/// so enumerating the same result twice queries twice.
		/// </summary>
		public static IEnumerable<WorldMapCampaignCategoryPositionMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new WorldMapCampaignCategoryPositionMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						(WorldMapPositionType)reader.GetInt32(2),
						reader.GetInt32(3),
						reader.GetInt32(4));
				}
			}
		}

		public override string ToString()
		{
			return "WorldMapCampaignCategoryPositionMaster(id=" + id + ", campaign_category_id=" + campaign_category_id + ", type=" + type + ", pin_x=" + pin_x + ", pin_y=" + pin_y + ")";
		}
	}
}
