/*
 * Maps each row of technology_battle_soldier_strengthen_all_m to an immutable record that pairs a
 * technology id with a soldier ability type, an effect value and the value's type. LoadAll builds
 * the query and yields one record per row; the other members only hold or print the values.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class TechnologyBattleSoldierStrengthenAllMaster
	{
		private const string SELECT_STMT = "SELECT technology_m_id, ability_type, effect_value, effect_value_type FROM technology_battle_soldier_strengthen_all_m";

		public readonly int technology_m_id;
		public readonly SoldierAbilityType ability_type;
		public readonly int effect_value;
		public readonly EffectValueType effect_value_type;

		public TechnologyBattleSoldierStrengthenAllMaster(int technology_m_id, SoldierAbilityType ability_type, int effect_value, EffectValueType effect_value_type)
		{
			this.technology_m_id = technology_m_id;
			this.ability_type = ability_type;
			this.effect_value = effect_value;
			this.effect_value_type = effect_value_type;
		}

		/// <summary>
		/// The sequence is lazy: the query runs when enumeration begins, and the reader is disposed
		/// when enumeration ends or is abandoned. An empty whereClause reads the whole table; any
		/// other text is appended after WHERE.
		/// </summary>
		public static IEnumerable<TechnologyBattleSoldierStrengthenAllMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new TechnologyBattleSoldierStrengthenAllMaster(
						reader.GetInt32(0),
						(SoldierAbilityType)reader.GetInt32(1),
						reader.GetInt32(2),
						(EffectValueType)reader.GetInt32(3));
				}
			}
		}

		public override string ToString()
		{
			return "TechnologyBattleSoldierStrengthenAllMaster(technology_m_id=" + technology_m_id + ", ability_type=" + ability_type + ", effect_value=" + effect_value + ", effect_value_type=" + effect_value_type + ")";
		}
	}
}
