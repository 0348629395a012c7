/*
 * Loads hero_skill_m rows into immutable skill definitions. Each has an id, three texts that can
 * be translated, a graphic, three enum classifications, a target id, and integer values for range,
 * time, charge time, count limit, required resource, required eyesight rate and three added
 * statuses. LoadAll maps the eighteen columns by ordinal and yields one object per row lazily.
 * Name, Description and ShortDescription translate their fields on each access.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class HeroSkillMaster
	{
		/// <summary>
		/// The eighteen columns here set ordinals 0 to 17 in LoadAll. Adding or reordering a column
		/// means adjusting every following index, or values land in the wrong fields without any
		/// error.
		/// </summary>
		private const string SELECT_STMT = "SELECT id, name, description, short_description, graphic, skill_type, skill_category, skill_effect_type, skill_target_id, skill_range, skill_time, skill_charge_time, skill_count_limit, skill_required_resource, skill_required_eyesight_rate, skill_add_status1, skill_add_status2, skill_add_status3 FROM hero_skill_m";

		public readonly int id;
		public readonly string name;
		public readonly string description;
		public readonly string short_description;
		public readonly string graphic;
		public readonly HeroSkillType skill_type;
		public readonly HeroSkillCategory skill_category;
		public readonly SkillEffectType skill_effect_type;
		public readonly int skill_target_id;
		public readonly int skill_range;
		public readonly int skill_time;
		public readonly int skill_charge_time;
		public readonly int skill_count_limit;
		public readonly int skill_required_resource;
		public readonly int skill_required_eyesight_rate;
		public readonly int skill_add_status1;
		public readonly int skill_add_status2;
		public readonly int skill_add_status3;

		public HeroSkillMaster(int id, string name, string description, string short_description, string graphic, HeroSkillType skill_type, HeroSkillCategory skill_category, SkillEffectType skill_effect_type, int skill_target_id, int skill_range, int skill_time, int skill_charge_time, int skill_count_limit, int skill_required_resource, int skill_required_eyesight_rate, int skill_add_status1, int skill_add_status2, int skill_add_status3)
		{
			this.id = id;
			this.name = name;
			this.description = description;
			this.short_description = short_description;
			this.graphic = graphic;
			this.skill_type = skill_type;
			this.skill_category = skill_category;
			this.skill_effect_type = skill_effect_type;
			this.skill_target_id = skill_target_id;
			this.skill_range = skill_range;
			this.skill_time = skill_time;
			this.skill_charge_time = skill_charge_time;
			this.skill_count_limit = skill_count_limit;
			this.skill_required_resource = skill_required_resource;
			this.skill_required_eyesight_rate = skill_required_eyesight_rate;
			this.skill_add_status1 = skill_add_status1;
			this.skill_add_status2 = skill_add_status2;
			this.skill_add_status3 = skill_add_status3;
		}

		public static IEnumerable<HeroSkillMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// An empty whereClause yields every skill. Any other text is appended after WHERE
			// unchanged, for example "skill_type = 2".
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Ordinals 5, 6 and 7 are cast to HeroSkillType, HeroSkillCategory and
					// SkillEffectType without a range check. No column is checked for NULL, and
					// ordinals 8 to 17 are read as plain Int32 values.
					yield return new HeroSkillMaster(
						reader.GetInt32(0),
						reader.GetString(1),
						reader.GetString(2),
						reader.GetString(3),
						reader.GetString(4),
						(HeroSkillType)reader.GetInt32(5),
						(HeroSkillCategory)reader.GetInt32(6),
						(SkillEffectType)reader.GetInt32(7),
						reader.GetInt32(8),
						reader.GetInt32(9),
						reader.GetInt32(10),
						reader.GetInt32(11),
						reader.GetInt32(12),
						reader.GetInt32(13),
						reader.GetInt32(14),
						reader.GetInt32(15),
						reader.GetInt32(16),
						reader.GetInt32(17));
				}
			}
		}

		public override string ToString()
		{
			// The enum fields print their member names when defined. An integer that matches no
			// member prints as that number.
			return "HeroSkillMaster(id=" + id + ", name=" + name + ", description=" + description + ", short_description=" + short_description + ", graphic=" + graphic + ", skill_type=" + skill_type + ", skill_category=" + skill_category + ", skill_effect_type=" + skill_effect_type + ", skill_target_id=" + skill_target_id + ", skill_range=" + skill_range + ", skill_time=" + skill_time + ", skill_charge_time=" + skill_charge_time + ", skill_count_limit=" + skill_count_limit + ", skill_required_resource=" + skill_required_resource + ", skill_required_eyesight_rate=" + skill_required_eyesight_rate + ", skill_add_status1=" + skill_add_status1 + ", skill_add_status2=" + skill_add_status2 + ", skill_add_status3=" + skill_add_status3 + ")";
		}

		/// <summary>
		/// Each of these three properties calls Localizer.Translate on its raw field at every
		/// access. Nothing is stored.
		/// </summary>
		public string Name { get { return Localizer.Translate(name); } }
		public string Description { get { return Localizer.Translate(description); } }
		public string ShortDescription { get { return Localizer.Translate(short_description); } }
	}
}
