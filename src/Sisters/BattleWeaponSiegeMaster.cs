/*
 * Loads siege weapon definitions from battle_weapon_siege_m and yields one immutable object per
 * row. Three integer columns are cast to the type, category and group enums, and the rest are read
 * as ints and strings in SELECT order. Name and Description translate the stored keys each time
 * they are read. WeaponSiegeGroupList returns the two groups named in the class summary.
 */
using System.Collections.Generic;

namespace Sisters
{
	/// <summary>
	/// The civilization effects of a weapon are those of its own group and those of the group all.
	/// </summary>
	public class BattleWeaponSiegeMaster
	{
		/// <summary>
		/// There are twenty-one columns, and their order must match the ordinals 0 to 20 in LoadAll
		/// and the constructor parameters.
		/// </summary>
		private const string SELECT_STMT = "SELECT battle_weapon_siege_m_id, weapon_siege_type, weapon_siege_category, weapon_siege_group, level, technology_m_id, name, description, sort, base_battle_power, battle_cap, cost, hp, field_view, attack_power, defense_power, range_defense_power, attack_speed, max_attack_range, move_speed, period_produce_sec FROM battle_weapon_siege_m";

		public readonly int battle_weapon_siege_m_id;
		/// <summary>
		/// The three enum fields are cast straight from integers. A stored number with no matching
		/// enum member is kept as an unnamed value rather than rejected.
		/// </summary>
		public readonly WeaponSiegeType weapon_siege_type;
		public readonly WeaponSiegeCategory weapon_siege_category;
		public readonly WeaponSiegeGroup weapon_siege_group;
		public readonly int level;
		public readonly int technology_m_id;
		/// <summary>
		/// The name and description fields hold untranslated keys; use Name and Description for
		/// display text.
		/// </summary>
		public readonly string name;
		public readonly string description;
		public readonly int sort;
		public readonly int base_battle_power;
		public readonly int battle_cap;
		public readonly int cost;
		public readonly int hp;
		public readonly int field_view;
		public readonly int attack_power;
		public readonly int defense_power;
		public readonly int range_defense_power;
		public readonly int attack_speed;
		public readonly int max_attack_range;
		public readonly int move_speed;
		public readonly int period_produce_sec;

		public BattleWeaponSiegeMaster(int battle_weapon_siege_m_id, WeaponSiegeType weapon_siege_type, WeaponSiegeCategory weapon_siege_category, WeaponSiegeGroup weapon_siege_group, int level, int technology_m_id, string name, string description, int sort, int base_battle_power, int battle_cap, int cost, int hp, int field_view, int attack_power, int defense_power, int range_defense_power, int attack_speed, int max_attack_range, int move_speed, int period_produce_sec)
		{
			this.battle_weapon_siege_m_id = battle_weapon_siege_m_id;
			this.weapon_siege_type = weapon_siege_type;
			this.weapon_siege_category = weapon_siege_category;
			this.weapon_siege_group = weapon_siege_group;
			this.level = level;
			this.technology_m_id = technology_m_id;
			this.name = name;
			this.description = description;
			this.sort = sort;
			this.base_battle_power = base_battle_power;
			this.battle_cap = battle_cap;
			this.cost = cost;
			this.hp = hp;
			this.field_view = field_view;
			this.attack_power = attack_power;
			this.defense_power = defense_power;
			this.range_defense_power = range_defense_power;
			this.attack_speed = attack_speed;
			this.max_attack_range = max_attack_range;
			this.move_speed = move_speed;
			this.period_produce_sec = period_produce_sec;
		}

		/// <summary>
		/// Iterator: the query runs on the first enumeration, and the reader is disposed when the
		/// loop finishes or is left early. Every column is read as non-nullable, with no IsDBNull
		/// check.
		/// </summary>
		public static IEnumerable<BattleWeaponSiegeMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// A whereClause such as "level = 2" gives "... FROM battle_weapon_siege_m WHERE level
			// = 2". The default empty string returns every row.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new BattleWeaponSiegeMaster(
						reader.GetInt32(0),
						(WeaponSiegeType)reader.GetInt32(1),
						(WeaponSiegeCategory)reader.GetInt32(2),
						(WeaponSiegeGroup)reader.GetInt32(3),
						reader.GetInt32(4),
						reader.GetInt32(5),
						reader.GetString(6),
						reader.GetString(7),
						reader.GetInt32(8),
						reader.GetInt32(9),
						reader.GetInt32(10),
						reader.GetInt32(11),
						reader.GetInt32(12),
						reader.GetInt32(13),
						reader.GetInt32(14),
						reader.GetInt32(15),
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
			// Enum fields print their member name, or the plain number when the value has no
			// member.
			return "BattleWeaponSiegeMaster(battle_weapon_siege_m_id=" + battle_weapon_siege_m_id + ", weapon_siege_type=" + weapon_siege_type + ", weapon_siege_category=" + weapon_siege_category + ", weapon_siege_group=" + weapon_siege_group + ", level=" + level + ", technology_m_id=" + technology_m_id + ", name=" + name + ", description=" + description + ", sort=" + sort + ", base_battle_power=" + base_battle_power + ", battle_cap=" + battle_cap + ", cost=" + cost + ", hp=" + hp + ", field_view=" + field_view + ", attack_power=" + attack_power + ", defense_power=" + defense_power + ", range_defense_power=" + range_defense_power + ", attack_speed=" + attack_speed + ", max_attack_range=" + max_attack_range + ", move_speed=" + move_speed + ", period_produce_sec=" + period_produce_sec + ")";
		}

		/// <summary>
		/// Calls Localizer.Translate on every read; the result is not stored.
		/// </summary>
		public string Name { get { return Localizer.Translate(name); } }
		public string Description { get { return Localizer.Translate(description); } }
		/// <summary>
		/// Builds a new list on each call, with all first and the weapon's own group second. A
		/// weapon whose group is itself all yields a list containing all twice.
		/// </summary>
		public List<WeaponSiegeGroup> WeaponSiegeGroupList { get { return new List<WeaponSiegeGroup> { WeaponSiegeGroup.all, weapon_siege_group }; } }
	}
}
