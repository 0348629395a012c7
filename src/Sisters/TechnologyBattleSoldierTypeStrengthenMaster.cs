/*
 * Loads technology_battle_soldier_type_strengthen_m into immutable records, each giving one
 * technology's effect on one ability of one soldier type. LoadAll yields the records lazily while
 * it holds the reader open, and IsRateValue and EffectValue give read access to the effect.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class TechnologyBattleSoldierTypeStrengthenMaster
	{
		private const string SELECT_STMT = "SELECT technology_m_id, soldier_type, ability_type, effect_value, effect_value_type FROM technology_battle_soldier_type_strengthen_m";

		public readonly int technology_m_id;
		public readonly SoldierType soldier_type;
		public readonly SoldierAbilityType ability_type;
		public readonly int effect_value;
		public readonly EffectValueType effect_value_type;

		public TechnologyBattleSoldierTypeStrengthenMaster(int technology_m_id, SoldierType soldier_type, SoldierAbilityType ability_type, int effect_value, EffectValueType effect_value_type)
		{
			this.technology_m_id = technology_m_id;
			this.soldier_type = soldier_type;
			this.ability_type = ability_type;
			this.effect_value = effect_value;
			this.effect_value_type = effect_value_type;
		}

		public static IEnumerable<TechnologyBattleSoldierTypeStrengthenMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// No condition is added for an empty whereClause, so every row is returned.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			// The using block sits inside the iterator, so the reader stays open until the caller
			// finishes or disposes the enumeration.
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new TechnologyBattleSoldierTypeStrengthenMaster(
						reader.GetInt32(0),
						(SoldierType)reader.GetInt32(1),
						(SoldierAbilityType)reader.GetInt32(2),
						reader.GetInt32(3),
						(EffectValueType)reader.GetInt32(4));
				}
			}
		}

		public override string ToString()
		{
			return "TechnologyBattleSoldierTypeStrengthenMaster(technology_m_id=" + technology_m_id + ", soldier_type=" + soldier_type + ", ability_type=" + ability_type + ", effect_value=" + effect_value + ", effect_value_type=" + effect_value_type + ")";
		}

		/// <summary>
		/// Compares against EffectValueType.rate alone; EffectValue returns effect_value unchanged
		/// in either case.
		/// </summary>
		public bool IsRateValue { get { return effect_value_type == EffectValueType.rate; } }
		public int EffectValue { get { return effect_value; } }
	}
}
