/*
 * Loads civilization_battle_weapon_strengthen_m rows, each linking an effect_id to a weapon siege
 * group and the siege ability being raised. The key fields are fixed at construction. effect_value
 * and effect_value_type are public mutable fields that are set from the civilization's age data
 * after loading, and ToString prints both kinds together for inspection.
 */
using System.Collections.Generic;

namespace Sisters
{
	/// <summary>
	/// effect_value and effect_value_type live on the age row (civilization_effect_age_m); the repository copies them here.
	/// </summary>
	public class CivilizationBattleWeaponStrengthenMaster
	{
		private const string SELECT_STMT = "SELECT effect_id, weapon_siege_group, ability_type FROM civilization_battle_weapon_strengthen_m";

		public readonly int effect_id;
		public readonly WeaponSiegeGroup weapon_siege_group;
		public readonly WeaponSiegeAbilityType ability_type;
		/// <summary>
		/// Not part of SELECT_STMT; it holds the age row's value once that is copied in, and is 0
		/// before.
		/// </summary>
		public int effect_value;
		public EffectValueType effect_value_type;

		public CivilizationBattleWeaponStrengthenMaster(int effect_id, WeaponSiegeGroup weapon_siege_group, WeaponSiegeAbilityType ability_type)
		{
			this.effect_id = effect_id;
			this.weapon_siege_group = weapon_siege_group;
			this.ability_type = ability_type;
		}

		public static IEnumerable<CivilizationBattleWeaponStrengthenMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// With the default argument the whole table is read; a caller filter such as
			// "weapon_siege_group = 2" is appended after WHERE unchanged.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Each yield hands back a fresh instance, so enumerating the result again
					// reruns the query and produces new objects.
					yield return new CivilizationBattleWeaponStrengthenMaster(
						reader.GetInt32(0),
						(WeaponSiegeGroup)reader.GetInt32(1),
						(WeaponSiegeAbilityType)reader.GetInt32(2));
				}
			}
		}

		public override string ToString()
		{
			return "CivilizationBattleWeaponStrengthenMaster(effect_id=" + effect_id + ", weapon_siege_group=" + weapon_siege_group + ", ability_type=" + ability_type + ", effect_value=" + effect_value + ", effect_value_type=" + effect_value_type + ")";
		}

		public bool IsRateValue { get { return effect_value_type == EffectValueType.rate; } }
		public int EffectValue { get { return effect_value; } }
	}
}
