/*
 * Loads world_map_campaign_category_m rows through LoadAll, each a campaign category's id,
 * category_subject, pin_x, pin_y and fog_asset_bundle. CategorySubject gives category_subject
 * translated by Localizer, while the field keeps the raw key.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class WorldMapCampaignCategoryMaster
	{
		private const string SELECT_STMT = "SELECT campaign_category_id, category_subject, pin_x, pin_y, fog_asset_bundle FROM world_map_campaign_category_m";

		public readonly int campaign_category_id;
		public readonly string category_subject;
		public readonly int pin_x;
		public readonly int pin_y;
		public readonly string fog_asset_bundle;

		public WorldMapCampaignCategoryMaster(int campaign_category_id, string category_subject, int pin_x, int pin_y, string fog_asset_bundle)
		{
			this.campaign_category_id = campaign_category_id;
			this.category_subject = category_subject;
			this.pin_x = pin_x;
			this.pin_y = pin_y;
			this.fog_asset_bundle = fog_asset_bundle;
		}

		/// <summary>
		/// Nothing runs until the result is enumerated, because this is an iterator. The using
		/// block disposes the reader when enumeration ends or the enumerator is disposed, so
		/// stopping early, as FirstOrDefault does, still releases it.
		/// </summary>
		public static IEnumerable<WorldMapCampaignCategoryMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new WorldMapCampaignCategoryMaster(
						reader.GetInt32(0),
						reader.GetString(1),
						reader.GetInt32(2),
						reader.GetInt32(3),
						reader.GetString(4));
				}
			}
		}

		public override string ToString()
		{
			return "WorldMapCampaignCategoryMaster(campaign_category_id=" + campaign_category_id + ", category_subject=" + category_subject + ", pin_x=" + pin_x + ", pin_y=" + pin_y + ", fog_asset_bundle=" + fog_asset_bundle + ")";
		}

		public string CategorySubject { get { return Localizer.Translate(category_subject); } }
	}
}
