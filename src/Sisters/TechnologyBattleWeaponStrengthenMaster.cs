/*
 * Turns technology_battle_weapon_strengthen_m rows into immutable records that link a technology
 * to a siege weapon category, a weapon ability type, and an effect value with its type. LoadAll
 * delivers the records one row at a time, and IsRateValue and EffectValue are the accessors for
 * the effect.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class TechnologyBattleWeaponStrengthenMaster
	{
		private const string SELECT_STMT = "SELECT technology_m_id, weapon_siege_category, ability_type, effect_value, effect_value_type FROM technology_battle_weapon_strengthen_m";

		public readonly int technology_m_id;
		public readonly WeaponSiegeCategory weapon_siege_category;
		public readonly WeaponSiegeAbilityType ability_type;
		public readonly int effect_value;
		public readonly EffectValueType effect_value_type;

		public TechnologyBattleWeaponStrengthenMaster(int technology_m_id, WeaponSiegeCategory weapon_siege_category, WeaponSiegeAbilityType ability_type, int effect_value, EffectValueType effect_value_type)
		{
			this.technology_m_id = technology_m_id;
			this.weapon_siege_category = weapon_siege_category;
			this.ability_type = ability_type;
			this.effect_value = effect_value;
			this.effect_value_type = effect_value_type;
		}

		public static IEnumerable<TechnologyBattleWeaponStrengthenMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// whereClause is appended verbatim after WHERE unless it is empty, in which case all
			// rows load.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Column 2 is cast to WeaponSiegeAbilityType, not SoldierAbilityType. The
					// positions must stay aligned with SELECT_STMT.
					yield return new TechnologyBattleWeaponStrengthenMaster(
						reader.GetInt32(0),
						(WeaponSiegeCategory)reader.GetInt32(1),
						(WeaponSiegeAbilityType)reader.GetInt32(2),
						reader.GetInt32(3),
						(EffectValueType)reader.GetInt32(4));
				}
			}
		}

		public override string ToString()
		{
			return "TechnologyBattleWeaponStrengthenMaster(technology_m_id=" + technology_m_id + ", weapon_siege_category=" + weapon_siege_category + ", ability_type=" + ability_type + ", effect_value=" + effect_value + ", effect_value_type=" + effect_value_type + ")";
		}

		/// <summary>
		/// Only the rate value type yields true.
		/// </summary>
		public bool IsRateValue { get { return effect_value_type == EffectValueType.rate; } }
		public int EffectValue { get { return effect_value; } }
	}
}
