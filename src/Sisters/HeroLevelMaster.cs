/*
 * Loads hero_level_m rows, one per hero id and level. Each row holds experience thresholds,
 * soldier capacity, sortie time, soldier category and type, and up to three bonus parameters, each
 * with an optional rate. LoadAll reads the fourteen columns by ordinal and yields immutable
 * objects lazily. A few properties expose single fields by other names, and HeroMaster follows
 * hero_m_id to the hero row through unitMRepos.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class HeroLevelMaster
	{
		/// <summary>
		/// The fourteen column names set the ordinals 0 to 13 used in LoadAll. Reordering or
		/// inserting a column here means renumbering every later GetInt32 and IsDBNull call.
		/// </summary>
		private const string SELECT_STMT = "SELECT hero_m_id, level, level_exp, next_level_exp, max_number_of_soldier, sortie_time, soldier_category, soldier_type, bonus_parameter1, parameter1_rate, bonus_parameter2, parameter2_rate, bonus_parameter3, parameter3_rate FROM hero_level_m";

		public readonly int hero_m_id;
		public readonly int level;
		public readonly int level_exp;
		public readonly int next_level_exp;
		public readonly int max_number_of_soldier;
		public readonly int sortie_time;
		public readonly SoldierCategory soldier_category;
		public readonly SoldierType soldier_type;
		public readonly HeroBonusParameterType bonus_parameter1;
		/// <summary>
		/// The rate fields are nullable because LoadAll turns a NULL column into null, while the
		/// matching bonus_parameter fields are always read as integers.
		/// </summary>
		public readonly int? parameter1_rate;
		public readonly HeroBonusParameterType bonus_parameter2;
		public readonly int? parameter2_rate;
		public readonly HeroBonusParameterType bonus_parameter3;
		public readonly int? parameter3_rate;

		public HeroLevelMaster(int hero_m_id, int level, int level_exp, int next_level_exp, int max_number_of_soldier, int sortie_time, SoldierCategory soldier_category, SoldierType soldier_type, HeroBonusParameterType bonus_parameter1, int? parameter1_rate, HeroBonusParameterType bonus_parameter2, int? parameter2_rate, HeroBonusParameterType bonus_parameter3, int? parameter3_rate)
		{
			this.hero_m_id = hero_m_id;
			this.level = level;
			this.level_exp = level_exp;
			this.next_level_exp = next_level_exp;
			this.max_number_of_soldier = max_number_of_soldier;
			this.sortie_time = sortie_time;
			this.soldier_category = soldier_category;
			this.soldier_type = soldier_type;
			this.bonus_parameter1 = bonus_parameter1;
			this.parameter1_rate = parameter1_rate;
			this.bonus_parameter2 = bonus_parameter2;
			this.parameter2_rate = parameter2_rate;
			this.bonus_parameter3 = bonus_parameter3;
			this.parameter3_rate = parameter3_rate;
		}

		public static IEnumerable<HeroLevelMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// An empty whereClause returns every level of every hero. Otherwise the text follows
			// WHERE, for example "hero_m_id = 10 AND level = 5".
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Only ordinals 9, 11 and 13 are checked with IsDBNull. The other eleven
					// columns go straight to GetInt32, and the enum casts accept any integer
					// without a range check.
					yield return new HeroLevelMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetInt32(3),
						reader.GetInt32(4),
						reader.GetInt32(5),
						(SoldierCategory)reader.GetInt32(6),
						(SoldierType)reader.GetInt32(7),
						(HeroBonusParameterType)reader.GetInt32(8),
						reader.IsDBNull(9) ? (int?)null : reader.GetInt32(9),
						(HeroBonusParameterType)reader.GetInt32(10),
						reader.IsDBNull(11) ? (int?)null : reader.GetInt32(11),
						(HeroBonusParameterType)reader.GetInt32(12),
						reader.IsDBNull(13) ? (int?)null : reader.GetInt32(13));
				}
			}
		}

		public override string ToString()
		{
			// String concatenation of a null int? adds nothing, so a row with no first rate prints
			// "parameter1_rate=," followed by the next field.
			return "HeroLevelMaster(hero_m_id=" + hero_m_id + ", level=" + level + ", level_exp=" + level_exp + ", next_level_exp=" + next_level_exp + ", max_number_of_soldier=" + max_number_of_soldier + ", sortie_time=" + sortie_time + ", soldier_category=" + soldier_category + ", soldier_type=" + soldier_type + ", bonus_parameter1=" + bonus_parameter1 + ", parameter1_rate=" + parameter1_rate + ", bonus_parameter2=" + bonus_parameter2 + ", parameter2_rate=" + parameter2_rate + ", bonus_parameter3=" + bonus_parameter3 + ", parameter3_rate=" + parameter3_rate + ")";
		}

		/// <summary>
		/// NextLevelExp, MaxNumberOfSoldier and SortieTime return their fields unchanged.
		/// </summary>
		public int NextLevelExp { get { return next_level_exp; } }
		public int MaxNumberOfSoldier { get { return max_number_of_soldier; } }
		public int SortieTime { get { return sortie_time; } }
		/// <summary>
		/// Resolves hero_m_id through unitMRepos.GetHeroMaster on every access. Nothing is cached
		/// in this object.
		/// </summary>
		public HeroMaster HeroMaster { get { return DataModelImplements.G.unitMRepos.GetHeroMaster(hero_m_id); } }
	}
}
