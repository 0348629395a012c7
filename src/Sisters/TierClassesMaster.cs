/*
 * Holds rows of tier_classes_m: each class within a tier type carries a title, promotion and
 * demotion points, a resource bonus, battle resource settings and enemy AI values. LoadAll reads
 * them as immutable records, and Title is the one accessor, returning the title through
 * Localizer.Translate.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class TierClassesMaster
	{
		/// <summary>
		/// Twelve columns in the order the reader uses them; reordering them here requires the same
		/// change to the indexes in LoadAll.
		/// </summary>
		private const string SELECT_STMT = "SELECT id, tier_type, class_number, title, promotion_point, demotion_point, resources_bonus, battle_resource_get_base, battle_resource_add_interval, battle_resource_start_value, enemy_ai, enemy_ai_setting FROM tier_classes_m";

		public readonly int id;
		public readonly TierType tier_type;
		/// <summary>
		/// class_number is stored as read; nothing here orders it or checks it against tier_type.
		/// </summary>
		public readonly int class_number;
		public readonly string title;
		public readonly int promotion_point;
		public readonly int demotion_point;
		public readonly int resources_bonus;
		public readonly int battle_resource_get_base;
		public readonly int battle_resource_add_interval;
		public readonly int battle_resource_start_value;
		public readonly int enemy_ai;
		public readonly int enemy_ai_setting;

		public TierClassesMaster(int id, TierType tier_type, int class_number, string title, int promotion_point, int demotion_point, int resources_bonus, int battle_resource_get_base, int battle_resource_add_interval, int battle_resource_start_value, int enemy_ai, int enemy_ai_setting)
		{
			this.id = id;
			this.tier_type = tier_type;
			this.class_number = class_number;
			this.title = title;
			this.promotion_point = promotion_point;
			this.demotion_point = demotion_point;
			this.resources_bonus = resources_bonus;
			this.battle_resource_get_base = battle_resource_get_base;
			this.battle_resource_add_interval = battle_resource_add_interval;
			this.battle_resource_start_value = battle_resource_start_value;
			this.enemy_ai = enemy_ai;
			this.enemy_ai_setting = enemy_ai_setting;
		}

		/// <summary>
		/// Streams the records lazily and keeps the reader open until enumeration ends; an empty
		/// whereClause selects every class.
		/// </summary>
		public static IEnumerable<TierClassesMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Only tier_type is cast to an enum. The enemy AI values stay plain integers,
					// and no column is checked for NULL.
					yield return new TierClassesMaster(
						reader.GetInt32(0),
						(TierType)reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetString(3),
						reader.GetInt32(4),
						reader.GetInt32(5),
						reader.GetInt32(6),
						reader.GetInt32(7),
						reader.GetInt32(8),
						reader.GetInt32(9),
						reader.GetInt32(10),
						reader.GetInt32(11));
				}
			}
		}

		public override string ToString()
		{
			return "TierClassesMaster(id=" + id + ", tier_type=" + tier_type + ", class_number=" + class_number + ", title=" + title + ", promotion_point=" + promotion_point + ", demotion_point=" + demotion_point + ", resources_bonus=" + resources_bonus + ", battle_resource_get_base=" + battle_resource_get_base + ", battle_resource_add_interval=" + battle_resource_add_interval + ", battle_resource_start_value=" + battle_resource_start_value + ", enemy_ai=" + enemy_ai + ", enemy_ai_setting=" + enemy_ai_setting + ")";
		}

		/// <summary>
		/// Translates on every read instead of storing the result; the title field keeps the stored
		/// text.
		/// </summary>
		public string Title { get { return Localizer.Translate(title); } }
	}
}
