/*
 * Loads per-level battle building statistics from battle_building_level_m: required technology,
 * cost, build time, hit points, attack and defense values, view and attack ranges, a description,
 * a ranged-attack flag and a battle cap. LoadAll streams each row into an immutable record.
 * ToString prints the raw fields. The Description property returns a translated form of the stored
 * description.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleBuildingLevelMaster
	{
		/// <summary>
		/// The seventeen columns listed here map one-to-one, by position, onto the GetInt32,
		/// GetString and GetBoolean calls in LoadAll. The filtered query below duplicates this list
		/// and must stay identical to it.
		/// </summary>
		const string SELECT_STMT = "SELECT battle_building_m_id, level, required_technology_m_id, battle_build_cost, build_time, hp, base_battle_power, attack_power, field_view, min_attack_range, max_attack_range, attack_speed, defense_power, range_defense_power, description, range_attack_flag, battle_cap FROM battle_building_level_m";
		public readonly int battle_building_m_id;
		public readonly int level;
		public readonly int required_technology_m_id;
		public readonly int battle_build_cost;
		public readonly int build_time;
		public readonly int hp;
		public readonly int base_battle_power;
		public readonly int attack_power;
		public readonly int field_view;
		public readonly int min_attack_range;
		public readonly int max_attack_range;
		public readonly int attack_speed;
		public readonly int defense_power;
		public readonly int range_defense_power;
		/// <summary>
		/// Raw stored value. Description passes it through Localizer.Translate, while ToString
		/// prints it untranslated.
		/// </summary>
		public readonly string description;
		public readonly bool range_attack_flag;
		public readonly int battle_cap;

		/// <summary>
		/// Copies every argument unchanged. No value is validated or clamped, so costs, ranges and
		/// flags are exactly what the row held.
		/// </summary>
		public BattleBuildingLevelMaster(int battle_building_m_id, int level, int required_technology_m_id, int battle_build_cost, int build_time, int hp, int base_battle_power, int attack_power, int field_view, int min_attack_range, int max_attack_range, int attack_speed, int defense_power, int range_defense_power, string description, bool range_attack_flag, int battle_cap)
		{
			this.battle_building_m_id = battle_building_m_id;
			this.level = level;
			this.required_technology_m_id = required_technology_m_id;
			this.battle_build_cost = battle_build_cost;
			this.build_time = build_time;
			this.hp = hp;
			this.base_battle_power = base_battle_power;
			this.attack_power = attack_power;
			this.field_view = field_view;
			this.min_attack_range = min_attack_range;
			this.max_attack_range = max_attack_range;
			this.attack_speed = attack_speed;
			this.defense_power = defense_power;
			this.range_defense_power = range_defense_power;
			this.description = description;
			this.range_attack_flag = range_attack_flag;
			this.battle_cap = battle_cap;
		}

		public static IEnumerable<BattleBuildingLevelMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query;
			// An empty whereClause loads every level row; any other text is appended after WHERE
			// as given, for example "battle_building_m_id = 3".
			if (whereClause != string.Empty)
			{
				query = "SELECT battle_building_m_id, level, required_technology_m_id, battle_build_cost, build_time, hp, base_battle_power, attack_power, field_view, min_attack_range, max_attack_range, attack_speed, defense_power, range_defense_power, description, range_attack_flag, battle_cap FROM battle_building_level_m WHERE " + whereClause;
			}
			else
			{
				query = SELECT_STMT;
			}
			// The query executes lazily on first MoveNext, and the using block disposes the reader
			// once enumeration ends or is abandoned through Dispose.
			using (var reader = conn.ExecuteQuery(query))
			{
				while (reader.Read())
				{
					// Arguments are read by position, with ordinal 14 read as a string and ordinal
					// 15 read as a bool. Inserting a column after hp in the SELECT would shift
					// base_battle_power from ordinal 6 to 7 and every later index with it, so this
					// list must be updated in step.
					yield return new BattleBuildingLevelMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetInt32(3),
						reader.GetInt32(4),
						reader.GetInt32(5),
						reader.GetInt32(6),
						reader.GetInt32(7),
						reader.GetInt32(8),
						reader.GetInt32(9),
						reader.GetInt32(10),
						reader.GetInt32(11),
						reader.GetInt32(12),
						reader.GetInt32(13),
						reader.GetString(14),
						reader.GetBoolean(15),
						reader.GetInt32(16)
					);
				}
			}
		}

		public override string ToString()
		{
			// String concatenation renders a null description as empty text rather than throwing.
			return "BattleBuildingLevelMaster(battle_building_m_id=" + battle_building_m_id + ", level=" + level + ", required_technology_m_id=" + required_technology_m_id + ", battle_build_cost=" + battle_build_cost + ", build_time=" + build_time + ", hp=" + hp + ", base_battle_power=" + base_battle_power + ", attack_power=" + attack_power + ", field_view=" + field_view + ", min_attack_range=" + min_attack_range + ", max_attack_range=" + max_attack_range + ", attack_speed=" + attack_speed + ", defense_power=" + defense_power + ", range_defense_power=" + range_defense_power + ", description=" + description + ", range_attack_flag=" + range_attack_flag + ", battle_cap=" + battle_cap + ")";
		}

		/// <summary>
		/// Translates on every read. Nothing is cached here, so repeated access repeats the
		/// Localizer call.
		/// </summary>
		public string Description {
			get {
				return Localizer.Translate(description);
			}
		}
	}
}
