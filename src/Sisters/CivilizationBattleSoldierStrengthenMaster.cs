/*
 * Builds one object per civilization_battle_soldier_strengthen_m row, pairing an effect_id with
 * the soldier category and the soldier ability it strengthens. The table supplies only those three
 * keys. effect_value and effect_value_type stay at their defaults until the age row's numbers are
 * copied in, and IsRateValue and EffectValue simply read those copied fields.
 */
using System.Collections.Generic;

namespace Sisters
{
	/// <summary>
	/// effect_value and effect_value_type live on the age row (civilization_effect_age_m); the repository copies them here.
	/// </summary>
	public class CivilizationBattleSoldierStrengthenMaster
	{
		private const string SELECT_STMT = "SELECT effect_id, soldier_category, ability_type FROM civilization_battle_soldier_strengthen_m";

		public readonly int effect_id;
		public readonly SoldierCategory soldier_category;
		public readonly SoldierAbilityType ability_type;
		/// <summary>
		/// Written after construction rather than loaded here, so it reads as 0 until then.
		/// </summary>
		public int effect_value;
		public EffectValueType effect_value_type;

		public CivilizationBattleSoldierStrengthenMaster(int effect_id, SoldierCategory soldier_category, SoldierAbilityType ability_type)
		{
			this.effect_id = effect_id;
			this.soldier_category = soldier_category;
			this.ability_type = ability_type;
		}

		public static IEnumerable<CivilizationBattleSoldierStrengthenMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// Only an exact empty string skips the WHERE keyword, so a whitespace-only whereClause
			// still adds it.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			// Because LoadAll is an iterator, the query runs on the first MoveNext rather than at
			// the call, and the using block closes the reader when enumeration finishes or the
			// enumerator is disposed early.
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// No ORDER BY is issued, so rows arrive in whatever order SQLite returns them.
					yield return new CivilizationBattleSoldierStrengthenMaster(
						reader.GetInt32(0),
						(SoldierCategory)reader.GetInt32(1),
						(SoldierAbilityType)reader.GetInt32(2));
				}
			}
		}

		public override string ToString()
		{
			return "CivilizationBattleSoldierStrengthenMaster(effect_id=" + effect_id + ", soldier_category=" + soldier_category + ", ability_type=" + ability_type + ", effect_value=" + effect_value + ", effect_value_type=" + effect_value_type + ")";
		}

		public bool IsRateValue { get { return effect_value_type == EffectValueType.rate; } }
		public int EffectValue { get { return effect_value; } }
	}
}
