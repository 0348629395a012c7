/*
 * Reads civilization_hero_skill_strengthen_m, whose rows tie an effect_id to a hero skill ability
 * type. It has one key column fewer than the building, soldier and weapon masters, with no unit or
 * group selector. It follows the same pattern of leaving effect_value and effect_value_type for
 * the age row to fill.
 */
using System.Collections.Generic;

namespace Sisters
{
	/// <summary>
	/// effect_value and effect_value_type live on the age row (civilization_effect_age_m); the repository copies them here.
	/// </summary>
	public class CivilizationHeroSkillStrengthenMaster
	{
		private const string SELECT_STMT = "SELECT effect_id, ability_type FROM civilization_hero_skill_strengthen_m";

		public readonly int effect_id;
		public readonly HeroSkillAbilityType ability_type;
		/// <summary>
		/// Stays 0 until the age row's value is assigned.
		/// </summary>
		public int effect_value;
		public EffectValueType effect_value_type;

		public CivilizationHeroSkillStrengthenMaster(int effect_id, HeroSkillAbilityType ability_type)
		{
			this.effect_id = effect_id;
			this.ability_type = ability_type;
		}

		public static IEnumerable<CivilizationHeroSkillStrengthenMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Only two columns are read, at indices 0 and 1, in SELECT_STMT order.
					yield return new CivilizationHeroSkillStrengthenMaster(
						reader.GetInt32(0),
						(HeroSkillAbilityType)reader.GetInt32(1));
				}
			}
		}

		public override string ToString()
		{
			return "CivilizationHeroSkillStrengthenMaster(effect_id=" + effect_id + ", ability_type=" + ability_type + ", effect_value=" + effect_value + ", effect_value_type=" + effect_value_type + ")";
		}

		public bool IsRateValue { get { return effect_value_type == EffectValueType.rate; } }
		public int EffectValue { get { return effect_value; } }
	}
}
