/*
 * Maps rows of the item_m table into immutable ItemMaster objects. LoadAll builds one query from
 * SELECT_STMT plus an optional WHERE filter and yields one object per row. It reads columns by
 * position, so the column order in SELECT_STMT and the ordinals in LoadAll must change together.
 * The text fields hold keys, and the Name, Description and UseMessage properties pass them through
 * Localizer.Translate each time they are read, with nothing cached.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class ItemMaster
	{
		private const string SELECT_STMT = "SELECT item_m_id, sort_id, name, description, use_message, effect_type, effect_value, effect_value2, graphic, thumbnail_graphic, atlas FROM item_m";

		public readonly int item_m_id;
		public readonly int sort_id;
		public readonly string name;
		public readonly string description;
		public readonly string use_message;
		public readonly ItemEffectType effect_type;
		public readonly int effect_value;
		public readonly int? effect_value2;
		public readonly string graphic;
		public readonly string thumbnail_graphic;
		public readonly AtlasType atlas;

		public ItemMaster(int item_m_id, int sort_id, string name, string description, string use_message, ItemEffectType effect_type, int effect_value, int? effect_value2, string graphic, string thumbnail_graphic, AtlasType atlas)
		{
			this.item_m_id = item_m_id;
			this.sort_id = sort_id;
			this.name = name;
			this.description = description;
			this.use_message = use_message;
			this.effect_type = effect_type;
			this.effect_value = effect_value;
			this.effect_value2 = effect_value2;
			this.graphic = graphic;
			this.thumbnail_graphic = thumbnail_graphic;
			this.atlas = atlas;
		}

		/// <summary>
		/// Runs lazily: nothing is queried until the result is first enumerated, and the reader is
		/// disposed when the loop ends or a foreach stops early. An empty whereClause returns every
		/// row. Any other text is appended after " WHERE " as written, e.g. "sort_id &gt; 3".
		/// </summary>
		public static IEnumerable<ItemMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// A NULL effect_value2 becomes a null int?. The enum casts accept any integer,
					// so a value the enum does not declare passes through unchecked.
					yield return new ItemMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetString(2),
						reader.GetString(3),
						reader.GetString(4),
						(ItemEffectType)reader.GetInt32(5),
						reader.GetInt32(6),
						reader.IsDBNull(7) ? (int?)null : reader.GetInt32(7),
						reader.GetString(8),
						reader.GetString(9),
						(AtlasType)reader.GetInt32(10));
				}
			}
		}

		public override string ToString()
		{
			return "ItemMaster(item_m_id=" + item_m_id + ", sort_id=" + sort_id + ", name=" + name + ", description=" + description + ", use_message=" + use_message + ", effect_type=" + effect_type + ", effect_value=" + effect_value + ", effect_value2=" + effect_value2 + ", graphic=" + graphic + ", thumbnail_graphic=" + thumbnail_graphic + ", atlas=" + atlas + ")";
		}

		public ItemEffectType Type { get { return effect_type; } }
		public string Name { get { return Localizer.Translate(name); } }
		public string Description { get { return Localizer.Translate(description); } }
		public string UseMessage { get { return Localizer.Translate(use_message); } }
		public string Graphic { get { return graphic; } }
	}
}
