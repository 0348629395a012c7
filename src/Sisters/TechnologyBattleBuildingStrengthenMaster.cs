/*
 * Loads technology_battle_building_strengthen_m rows as immutable records. Each links a technology
 * id to a BattleBuildingType, a BattleBuildingAbilityType, an integer effect value and an
 * EffectValueType. LoadAll yields them lazily, casting columns 1, 2 and 4 to their enums without
 * range checks. IsRateValue and EffectValue expose the value and how it is to be read.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class TechnologyBattleBuildingStrengthenMaster
	{
		private const string SELECT_STMT = "SELECT technology_m_id, battle_building_type, ability_type, effect_value, effect_value_type FROM technology_battle_building_strengthen_m";

		public readonly int technology_m_id;
		public readonly BattleBuildingType battle_building_type;
		public readonly BattleBuildingAbilityType ability_type;
		public readonly int effect_value;
		/// <summary>
		/// Sets how effect_value is read; only EffectValueType.rate makes IsRateValue true.
		/// </summary>
		public readonly EffectValueType effect_value_type;

		public TechnologyBattleBuildingStrengthenMaster(int technology_m_id, BattleBuildingType battle_building_type, BattleBuildingAbilityType ability_type, int effect_value, EffectValueType effect_value_type)
		{
			this.technology_m_id = technology_m_id;
			this.battle_building_type = battle_building_type;
			this.ability_type = ability_type;
			this.effect_value = effect_value;
			this.effect_value_type = effect_value_type;
		}

		public static IEnumerable<TechnologyBattleBuildingStrengthenMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new TechnologyBattleBuildingStrengthenMaster(
						reader.GetInt32(0),
						(BattleBuildingType)reader.GetInt32(1),
						(BattleBuildingAbilityType)reader.GetInt32(2),
						reader.GetInt32(3),
						(EffectValueType)reader.GetInt32(4));
				}
			}
		}

		public override string ToString()
		{
			return "TechnologyBattleBuildingStrengthenMaster(technology_m_id=" + technology_m_id + ", battle_building_type=" + battle_building_type + ", ability_type=" + ability_type + ", effect_value=" + effect_value + ", effect_value_type=" + effect_value_type + ")";
		}

		/// <summary>
		/// Any other EffectValueType, including an undeclared number from the cast, gives false.
		/// </summary>
		public bool IsRateValue { get { return effect_value_type == EffectValueType.rate; } }
		/// <summary>
		/// Returns the raw stored integer with no scaling for rate values, so callers must check
		/// IsRateValue themselves.
		/// </summary>
		public int EffectValue { get { return effect_value; } }
	}
}
