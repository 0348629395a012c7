/*
 * Loads civilization_effect_m rows describing each effect_id: its target and a description key. As
 * with the strengthen masters, effect_value and effect_value_type are blank after loading and must
 * be copied from the age row before EffectValue, IsRateValue or EffectRatio mean anything.
 * Description resolves the key for display.
 */
using System.Collections.Generic;

namespace Sisters
{
	/// <summary>
	/// effect_value and effect_value_type live on the age row (civilization_effect_age_m); the caller copies them here.
	/// </summary>
	public class CivilizationEffectMaster
	{
		private const string SELECT_STMT = "SELECT effect_id, effect_target, description FROM civilization_effect_m";

		public readonly int effect_id;
		public readonly CivilizationEffectTarget effect_target;
		public readonly string description;
		/// <summary>
		/// Set by the caller after loading; EffectRatio is derived from it.
		/// </summary>
		public int effect_value;
		public EffectValueType effect_value_type;

		public CivilizationEffectMaster(int effect_id, CivilizationEffectTarget effect_target, string description)
		{
			this.effect_id = effect_id;
			this.effect_target = effect_target;
			this.description = description;
		}

		public static IEnumerable<CivilizationEffectMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// description comes from GetString on column 2 and is kept raw; translation
					// waits until Description is read.
					yield return new CivilizationEffectMaster(
						reader.GetInt32(0),
						(CivilizationEffectTarget)reader.GetInt32(1),
						reader.GetString(2));
				}
			}
		}

		public override string ToString()
		{
			return "CivilizationEffectMaster(effect_id=" + effect_id + ", effect_target=" + effect_target + ", description=" + description + ", effect_value=" + effect_value + ", effect_value_type=" + effect_value_type + ")";
		}

		/// <summary>
		/// Calls Localizer.Translate on every access; the result is not cached.
		/// </summary>
		public string Description { get { return Localizer.Translate(description); } }
		public bool IsRateValue { get { return effect_value_type == EffectValueType.rate; } }
		public int EffectValue { get { return effect_value; } }
		/// <summary>
		/// Converted from the current effect_value through DataModel.Permillion.ToRate on each
		/// read, so it follows any later reassignment of effect_value.
		/// </summary>
		public double EffectRatio { get { return DataModel.Permillion.ToRate(effect_value); } }
	}
}
