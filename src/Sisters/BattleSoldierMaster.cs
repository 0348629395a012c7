/*
 * One soldier's stats and texts from battle_soldier_m, loaded by LoadAll with one instance per
 * row. The name, description and short_description fields hold raw stored strings, and ToString
 * prints those. The Name, Description and ShortDescription properties pass the same strings
 * through Localizer.Translate.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleSoldierMaster
	{
		/// <summary>
		/// Seventeen columns are read by positions 0 to 16. range_attack_flag, the last one, is the
		/// only boolean and is read with GetBoolean; soldier_type is cast from an integer.
		/// </summary>
		private const string SELECT_STMT = "SELECT id, soldier_type, name, description, short_description, required_technology_m_id, base_battle_power, cost, hp, attack_power, defense_power, range_defense_power, attack_speed, max_attack_range, move_speed, period_produce_sec, range_attack_flag FROM battle_soldier_m";

		public readonly int id;
		public readonly SoldierType soldier_type;
		public readonly string name;
		public readonly string description;
		public readonly string short_description;
		public readonly int required_technology_m_id;
		public readonly int base_battle_power;
		public readonly int cost;
		public readonly int hp;
		public readonly int attack_power;
		public readonly int defense_power;
		public readonly int range_defense_power;
		public readonly int attack_speed;
		public readonly int max_attack_range;
		public readonly int move_speed;
		public readonly int period_produce_sec;
		public readonly bool range_attack_flag;

		public BattleSoldierMaster(int id, SoldierType soldier_type, string name, string description, string short_description, int required_technology_m_id, int base_battle_power, int cost, int hp, int attack_power, int defense_power, int range_defense_power, int attack_speed, int max_attack_range, int move_speed, int period_produce_sec, bool range_attack_flag)
		{
			this.id = id;
			this.soldier_type = soldier_type;
			this.name = name;
			this.description = description;
			this.short_description = short_description;
			this.required_technology_m_id = required_technology_m_id;
			this.base_battle_power = base_battle_power;
			this.cost = cost;
			this.hp = hp;
			this.attack_power = attack_power;
			this.defense_power = defense_power;
			this.range_defense_power = range_defense_power;
			this.attack_speed = attack_speed;
			this.max_attack_range = max_attack_range;
			this.move_speed = move_speed;
			this.period_produce_sec = period_produce_sec;
			this.range_attack_flag = range_attack_flag;
		}

		public static IEnumerable<BattleSoldierMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// A filter such as "soldier_type = 1" is appended after WHERE as written; the default
			// reads every soldier.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			// Rows come lazily while the caller enumerates, and the reader is disposed when
			// enumeration ends or is cut short.
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new BattleSoldierMaster(
						reader.GetInt32(0),
						(SoldierType)reader.GetInt32(1),
						reader.GetString(2),
						reader.GetString(3),
						reader.GetString(4),
						reader.GetInt32(5),
						reader.GetInt32(6),
						reader.GetInt32(7),
						reader.GetInt32(8),
						reader.GetInt32(9),
						reader.GetInt32(10),
						reader.GetInt32(11),
						reader.GetInt32(12),
						reader.GetInt32(13),
						reader.GetInt32(14),
						reader.GetInt32(15),
						reader.GetBoolean(16));
				}
			}
		}

		public override string ToString()
		{
			return "BattleSoldierMaster(id=" + id + ", soldier_type=" + soldier_type + ", name=" + name + ", description=" + description + ", short_description=" + short_description + ", required_technology_m_id=" + required_technology_m_id + ", base_battle_power=" + base_battle_power + ", cost=" + cost + ", hp=" + hp + ", attack_power=" + attack_power + ", defense_power=" + defense_power + ", range_defense_power=" + range_defense_power + ", attack_speed=" + attack_speed + ", max_attack_range=" + max_attack_range + ", move_speed=" + move_speed + ", period_produce_sec=" + period_produce_sec + ", range_attack_flag=" + range_attack_flag + ")";
		}

		/// <summary>
		/// Translate runs on every read and nothing is cached.
		/// </summary>
		public string Name { get { return Localizer.Translate(name); } }
		public string Description { get { return Localizer.Translate(description); } }
		public string ShortDescription { get { return Localizer.Translate(short_description); } }
		/// <summary>
		/// Returns the raw value; hp is the only stat with a property, and the rest are read
		/// through the public fields.
		/// </summary>
		public int Hp { get { return hp; } }
	}
}
