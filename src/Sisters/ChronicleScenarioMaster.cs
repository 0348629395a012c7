/*
 * Describes each scenario of a chronicle from chronicle_scenario_m. A scenario holds a time limit,
 * texts, a difficulty, map and condition pack ids, the enemy setup, a fog flag and battle resource
 * settings. LoadAll yields one immutable object per row, casting ordinal 6 to ChronicleDifficulty
 * and reading ordinal 15 as a bool. Every other column is read as an int or string in SELECT
 * order, and none is treated as nullable.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class ChronicleScenarioMaster
	{
		/// <summary>
		/// There are twenty-one columns. The ordinals 0 to 20 in LoadAll and the constructor
		/// parameters follow this order, so a reordering here must be mirrored in both.
		/// </summary>
		private const string SELECT_STMT = "SELECT chronicle_id, chronicle_scenario_id, time_limit_sec, subject, description, background_graphic, difficulty, map_id, win_condition_pack_id, lose_condition_pack_id, enemy_civ, enemy_age, enemy_technology_pack_id, enemy_deck_id, reinforcement_deck_id, fog_enable, enemy_ai, enemy_ai_setting, battle_resource_get_base, battle_resource_add_interval, battle_resource_start_value FROM chronicle_scenario_m";

		public readonly int chronicle_id;
		public readonly int chronicle_scenario_id;
		public readonly int time_limit_sec;
		/// <summary>
		/// The subject and description fields are kept as read from the table; this class has no
		/// translating accessors.
		/// </summary>
		public readonly string subject;
		public readonly string description;
		public readonly string background_graphic;
		/// <summary>
		/// Cast from an int without validation, so a value with no ChronicleDifficulty member is
		/// kept as its number.
		/// </summary>
		public readonly ChronicleDifficulty difficulty;
		public readonly int map_id;
		public readonly int win_condition_pack_id;
		public readonly int lose_condition_pack_id;
		public readonly int enemy_civ;
		public readonly int enemy_age;
		public readonly int enemy_technology_pack_id;
		public readonly int enemy_deck_id;
		public readonly int reinforcement_deck_id;
		public readonly bool fog_enable;
		public readonly int enemy_ai;
		public readonly int enemy_ai_setting;
		public readonly int battle_resource_get_base;
		public readonly int battle_resource_add_interval;
		public readonly int battle_resource_start_value;

		public ChronicleScenarioMaster(int chronicle_id, int chronicle_scenario_id, int time_limit_sec, string subject, string description, string background_graphic, ChronicleDifficulty difficulty, int map_id, int win_condition_pack_id, int lose_condition_pack_id, int enemy_civ, int enemy_age, int enemy_technology_pack_id, int enemy_deck_id, int reinforcement_deck_id, bool fog_enable, int enemy_ai, int enemy_ai_setting, int battle_resource_get_base, int battle_resource_add_interval, int battle_resource_start_value)
		{
			this.chronicle_id = chronicle_id;
			this.chronicle_scenario_id = chronicle_scenario_id;
			this.time_limit_sec = time_limit_sec;
			this.subject = subject;
			this.description = description;
			this.background_graphic = background_graphic;
			this.difficulty = difficulty;
			this.map_id = map_id;
			this.win_condition_pack_id = win_condition_pack_id;
			this.lose_condition_pack_id = lose_condition_pack_id;
			this.enemy_civ = enemy_civ;
			this.enemy_age = enemy_age;
			this.enemy_technology_pack_id = enemy_technology_pack_id;
			this.enemy_deck_id = enemy_deck_id;
			this.reinforcement_deck_id = reinforcement_deck_id;
			this.fog_enable = fog_enable;
			this.enemy_ai = enemy_ai;
			this.enemy_ai_setting = enemy_ai_setting;
			this.battle_resource_get_base = battle_resource_get_base;
			this.battle_resource_add_interval = battle_resource_add_interval;
			this.battle_resource_start_value = battle_resource_start_value;
		}

		/// <summary>
		/// Lazy iterator: each enumeration reruns the query, and the reader is disposed when the
		/// loop ends or is abandoned.
		/// </summary>
		public static IEnumerable<ChronicleScenarioMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// For example, "chronicle_id = 4" gives "... FROM chronicle_scenario_m WHERE
			// chronicle_id = 4". The default empty string returns every scenario.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Ordinals 3 to 5 are strings, 6 becomes the difficulty enum and 15 becomes
					// the fog flag; all others are ints.
					yield return new ChronicleScenarioMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetString(3),
						reader.GetString(4),
						reader.GetString(5),
						(ChronicleDifficulty)reader.GetInt32(6),
						reader.GetInt32(7),
						reader.GetInt32(8),
						reader.GetInt32(9),
						reader.GetInt32(10),
						reader.GetInt32(11),
						reader.GetInt32(12),
						reader.GetInt32(13),
						reader.GetInt32(14),
						reader.GetBoolean(15),
						reader.GetInt32(16),
						reader.GetInt32(17),
						reader.GetInt32(18),
						reader.GetInt32(19),
						reader.GetInt32(20));
				}
			}
		}

		public override string ToString()
		{
			// difficulty prints its member name, or its number when the value is undefined.
			// fog_enable prints True or False.
			return "ChronicleScenarioMaster(chronicle_id=" + chronicle_id + ", chronicle_scenario_id=" + chronicle_scenario_id + ", time_limit_sec=" + time_limit_sec + ", subject=" + subject + ", description=" + description + ", background_graphic=" + background_graphic + ", difficulty=" + difficulty + ", map_id=" + map_id + ", win_condition_pack_id=" + win_condition_pack_id + ", lose_condition_pack_id=" + lose_condition_pack_id + ", enemy_civ=" + enemy_civ + ", enemy_age=" + enemy_age + ", enemy_technology_pack_id=" + enemy_technology_pack_id + ", enemy_deck_id=" + enemy_deck_id + ", reinforcement_deck_id=" + reinforcement_deck_id + ", fog_enable=" + fog_enable + ", enemy_ai=" + enemy_ai + ", enemy_ai_setting=" + enemy_ai_setting + ", battle_resource_get_base=" + battle_resource_get_base + ", battle_resource_add_interval=" + battle_resource_add_interval + ", battle_resource_start_value=" + battle_resource_start_value + ")";
		}
	}
}
