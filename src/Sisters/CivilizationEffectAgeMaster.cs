/*
 * Reads civilization_effect_age_m, where each row fixes, for one civilization_m_id and age, the
 * effect_value and effect_value_type of one effect_id. These are the two values that the
 * strengthen and effect masters leave unset and take from this row by matching effect_id. All
 * fields here are readonly once loaded.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class CivilizationEffectAgeMaster
	{
		/// <summary>
		/// Unlike the strengthen tables, this one carries the value columns itself, so all five
		/// columns are read and kept readonly.
		/// </summary>
		private const string SELECT_STMT = "SELECT civilization_m_id, age, effect_id, effect_value, effect_value_type FROM civilization_effect_age_m";

		public readonly int civilization_m_id;
		public readonly int age;
		public readonly int effect_id;
		public readonly int effect_value;
		public readonly EffectValueType effect_value_type;

		public CivilizationEffectAgeMaster(int civilization_m_id, int age, int effect_id, int effect_value, EffectValueType effect_value_type)
		{
			this.civilization_m_id = civilization_m_id;
			this.age = age;
			this.effect_id = effect_id;
			this.effect_value = effect_value;
			this.effect_value_type = effect_value_type;
		}

		public static IEnumerable<CivilizationEffectAgeMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Column 4 is stored as an integer and is cast to EffectValueType without
					// checking that it names a defined member.
					yield return new CivilizationEffectAgeMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetInt32(3),
						(EffectValueType)reader.GetInt32(4));
				}
			}
		}

		public override string ToString()
		{
			return "CivilizationEffectAgeMaster(civilization_m_id=" + civilization_m_id + ", age=" + age + ", effect_id=" + effect_id + ", effect_value=" + effect_value + ", effect_value_type=" + effect_value_type + ")";
		}
	}
}
