/*
 * Turns each row of civilization_battle_building_strengthen_m into an object naming which battle
 * building type and which ability an effect_id strengthens. LoadAll streams the rows lazily
 * through one reader. effect_value and effect_value_type start at their defaults and are filled in
 * afterwards from the matching age row, so IsRateValue and EffectValue only reflect real data once
 * that copy has happened.
 */
using System.Collections.Generic;

namespace Sisters
{
	/// <summary>
	/// effect_value and effect_value_type live on the age row (civilization_effect_age_m); the repository copies them here.
	/// </summary>
	public class CivilizationBattleBuildingStrengthenMaster
	{
		private const string SELECT_STMT = "SELECT effect_id, battle_building_type, ability_type FROM civilization_battle_building_strengthen_m";

		public readonly int effect_id;
		public readonly BattleBuildingType battle_building_type;
		public readonly BattleBuildingAbilityType ability_type;
		/// <summary>
		/// Left writable, unlike the fields read from this table, because its value is assigned
		/// after construction.
		/// </summary>
		public int effect_value;
		public EffectValueType effect_value_type;

		public CivilizationBattleBuildingStrengthenMaster(int effect_id, BattleBuildingType battle_building_type, BattleBuildingAbilityType ability_type)
		{
			this.effect_id = effect_id;
			this.battle_building_type = battle_building_type;
			this.ability_type = ability_type;
		}

		public static IEnumerable<CivilizationBattleBuildingStrengthenMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// An empty whereClause gives the bare SELECT; any other text follows WHERE verbatim,
			// so "effect_id = 3" yields "... FROM civilization_battle_building_strengthen_m WHERE
			// effect_id = 3".
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Reader indices 0, 1 and 2 must track the column order in SELECT_STMT; the
					// enum casts accept any integer, whether or not it is a defined member.
					yield return new CivilizationBattleBuildingStrengthenMaster(
						reader.GetInt32(0),
						(BattleBuildingType)reader.GetInt32(1),
						(BattleBuildingAbilityType)reader.GetInt32(2));
				}
			}
		}

		public override string ToString()
		{
			return "CivilizationBattleBuildingStrengthenMaster(effect_id=" + effect_id + ", battle_building_type=" + battle_building_type + ", ability_type=" + ability_type + ", effect_value=" + effect_value + ", effect_value_type=" + effect_value_type + ")";
		}

		public bool IsRateValue { get { return effect_value_type == EffectValueType.rate; } }
		public int EffectValue { get { return effect_value; } }
	}
}
