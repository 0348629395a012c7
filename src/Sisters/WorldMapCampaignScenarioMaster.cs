/*
 * Loads world_map_campaign_scenario_m rows through LoadAll, each a scenario with its category, pin
 * position and battle_map_m_id. Subject and Description give the subject and description columns
 * translated by Localizer, while the fields keep the raw keys.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class WorldMapCampaignScenarioMaster
	{
		/// <summary>
		/// The seven columns are read by position in this order, with integers at 0, 1, 4, 5 and 6
		/// and strings at 2 and 3, and the constructor call in LoadAll mirrors that order.
		/// </summary>
		private const string SELECT_STMT = "SELECT campaign_scenario_id, campaign_category_id, subject, description, pin_x, pin_y, battle_map_m_id FROM world_map_campaign_scenario_m";

		public readonly int campaign_scenario_id;
		public readonly int campaign_category_id;
		public readonly string subject;
		public readonly string description;
		public readonly int pin_x;
		public readonly int pin_y;
		public readonly int battle_map_m_id;

		public WorldMapCampaignScenarioMaster(int campaign_scenario_id, int campaign_category_id, string subject, string description, int pin_x, int pin_y, int battle_map_m_id)
		{
			this.campaign_scenario_id = campaign_scenario_id;
			this.campaign_category_id = campaign_category_id;
			this.subject = subject;
			this.description = description;
			this.pin_x = pin_x;
			this.pin_y = pin_y;
			this.battle_map_m_id = battle_map_m_id;
		}

		public static IEnumerable<WorldMapCampaignScenarioMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// With the default empty clause the whole table loads, while a clause such as
			// "campaign_category_id = 3" gives only the scenarios of category 3.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new WorldMapCampaignScenarioMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetString(2),
						reader.GetString(3),
						reader.GetInt32(4),
						reader.GetInt32(5),
						reader.GetInt32(6));
				}
			}
		}

		public override string ToString()
		{
			return "WorldMapCampaignScenarioMaster(campaign_scenario_id=" + campaign_scenario_id + ", campaign_category_id=" + campaign_category_id + ", subject=" + subject + ", description=" + description + ", pin_x=" + pin_x + ", pin_y=" + pin_y + ", battle_map_m_id=" + battle_map_m_id + ")";
		}

		public string Subject { get { return Localizer.Translate(subject); } }
		public string Description { get { return Localizer.Translate(description); } }
	}
}
