/*
 * Reads hero_m rows into immutable hero definitions: id, name, description, rarity, civilization
 * id, an optional skill id, graphic and animation names, horse model and texture types, and a
 * voice name. LoadAll streams them with an optional filter. Name and Description translate the
 * stored text, and the other properties return fields under different names.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class HeroMaster
	{
		private const string SELECT_STMT = "SELECT hero_m_id, name, description, rarity, civilization_m_id, skill_m_id, graphic, hero_animation, horse_model_type, horse_texture_type, voice_se FROM hero_m";

		public readonly int hero_m_id;
		public readonly string name;
		public readonly string description;
		public readonly int rarity;
		public readonly int civilization_m_id;
		/// <summary>
		/// Nullable because LoadAll maps a NULL skill_m_id column to null, so a hero may have no
		/// skill.
		/// </summary>
		public readonly int? skill_m_id;
		public readonly string graphic;
		public readonly string hero_animation;
		public readonly HorseModelType horse_model_type;
		public readonly HorseTextureType horse_texture_type;
		public readonly string voice_se;

		public HeroMaster(int hero_m_id, string name, string description, int rarity, int civilization_m_id, int? skill_m_id, string graphic, string hero_animation, HorseModelType horse_model_type, HorseTextureType horse_texture_type, string voice_se)
		{
			this.hero_m_id = hero_m_id;
			this.name = name;
			this.description = description;
			this.rarity = rarity;
			this.civilization_m_id = civilization_m_id;
			this.skill_m_id = skill_m_id;
			this.graphic = graphic;
			this.hero_animation = hero_animation;
			this.horse_model_type = horse_model_type;
			this.horse_texture_type = horse_texture_type;
			this.voice_se = voice_se;
		}

		public static IEnumerable<HeroMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// When whereClause is empty the whole table is read. Otherwise the condition follows
			// WHERE, for example "rarity >= 4".
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Only ordinal 5, the skill id, is checked for NULL. Ordinals 8 and 9 are cast
					// to the horse enums without validation, and every index follows SELECT_STMT
					// order.
					yield return new HeroMaster(
						reader.GetInt32(0),
						reader.GetString(1),
						reader.GetString(2),
						reader.GetInt32(3),
						reader.GetInt32(4),
						reader.IsDBNull(5) ? (int?)null : reader.GetInt32(5),
						reader.GetString(6),
						reader.GetString(7),
						(HorseModelType)reader.GetInt32(8),
						(HorseTextureType)reader.GetInt32(9),
						reader.GetString(10));
				}
			}
		}

		public override string ToString()
		{
			// If skill_m_id is null, concatenation adds nothing, so the text reads "skill_m_id=,
			// graphic=...".
			return "HeroMaster(hero_m_id=" + hero_m_id + ", name=" + name + ", description=" + description + ", rarity=" + rarity + ", civilization_m_id=" + civilization_m_id + ", skill_m_id=" + skill_m_id + ", graphic=" + graphic + ", hero_animation=" + hero_animation + ", horse_model_type=" + horse_model_type + ", horse_texture_type=" + horse_texture_type + ", voice_se=" + voice_se + ")";
		}

		/// <summary>
		/// Name and Description call Localizer.Translate on every read. The raw name and
		/// description fields stay unchanged.
		/// </summary>
		public string Name { get { return Localizer.Translate(name); } }
		public string Description { get { return Localizer.Translate(description); } }
		public int Rarity { get { return rarity; } }
		/// <summary>
		/// SkillID passes the nullable skill_m_id through as it is, so callers must handle null.
		/// SpriteName returns the graphic field.
		/// </summary>
		public int? SkillID { get { return skill_m_id; } }
		public string SpriteName { get { return graphic; } }
	}
}
