/*
 * Loads motion_state_event_m rows into immutable records with 21 columns. These are an id, a type
 * string, a float time, several string names and paths, optional effect ids, a weapon flag, and
 * position, scale and four-part rotation values. LoadAll yields one record per row while the
 * reader stays open, mapping columns strictly by position. Only the first eight columns are read
 * without a NULL check. Every later column turns NULL into null, so consumers must handle missing
 * transform parts one axis at a time.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class MotionStateEventMaster
	{
		private const string SELECT_STMT = "SELECT id, type, time, function_name, extra, event_name, asset_path, node_name, effect_type, throw_effect_type, is_weapon_effect, position_x, position_y, position_z, scale_x, scale_y, scale_z, rotate_x, rotate_y, rotate_z, rotate_w FROM motion_state_event_m";

		public readonly int id;
		public readonly string type;
		public readonly float time;
		public readonly string function_name;
		public readonly string extra;
		public readonly string event_name;
		public readonly string asset_path;
		public readonly string node_name;
		/// <summary>
		/// Null when the column is NULL. These stay raw nullable ints, so no enum check applies.
		/// </summary>
		public readonly int? effect_type;
		public readonly int? throw_effect_type;
		public readonly bool? is_weapon_effect;
		/// <summary>
		/// Each axis is nullable on its own, so a row may supply position_x and leave position_y
		/// null; nothing here fills in defaults.
		/// </summary>
		public readonly float? position_x;
		public readonly float? position_y;
		public readonly float? position_z;
		public readonly float? scale_x;
		public readonly float? scale_y;
		public readonly float? scale_z;
		/// <summary>
		/// rotate_x to rotate_w are four separate nullable floats. No completeness check is made,
		/// so a row can carry only some of them.
		/// </summary>
		public readonly float? rotate_x;
		public readonly float? rotate_y;
		public readonly float? rotate_z;
		public readonly float? rotate_w;

		public MotionStateEventMaster(int id, string type, float time, string function_name, string extra, string event_name, string asset_path, string node_name, int? effect_type, int? throw_effect_type, bool? is_weapon_effect, float? position_x, float? position_y, float? position_z, float? scale_x, float? scale_y, float? scale_z, float? rotate_x, float? rotate_y, float? rotate_z, float? rotate_w)
		{
			this.id = id;
			this.type = type;
			this.time = time;
			this.function_name = function_name;
			this.extra = extra;
			this.event_name = event_name;
			this.asset_path = asset_path;
			this.node_name = node_name;
			this.effect_type = effect_type;
			this.throw_effect_type = throw_effect_type;
			this.is_weapon_effect = is_weapon_effect;
			this.position_x = position_x;
			this.position_y = position_y;
			this.position_z = position_z;
			this.scale_x = scale_x;
			this.scale_y = scale_y;
			this.scale_z = scale_z;
			this.rotate_x = rotate_x;
			this.rotate_y = rotate_y;
			this.rotate_z = rotate_z;
			this.rotate_w = rotate_w;
		}

		public static IEnumerable<MotionStateEventMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// An empty whereClause returns every event; otherwise the text is used as the WHERE
			// condition, e.g. "id = 7".
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Argument order must follow SELECT_STMT. Columns 0-7 are read directly, 8-9
					// as int?, 10 as bool? and 11-20 as float?, each after an IsDBNull check.
					// Adding a column means updating the SELECT list, the field, the constructor
					// and this call together.
					yield return new MotionStateEventMaster(
						reader.GetInt32(0),
						reader.GetString(1),
						reader.GetFloat(2),
						reader.GetString(3),
						reader.GetString(4),
						reader.GetString(5),
						reader.GetString(6),
						reader.GetString(7),
						reader.IsDBNull(8) ? (int?)null : reader.GetInt32(8),
						reader.IsDBNull(9) ? (int?)null : reader.GetInt32(9),
						reader.IsDBNull(10) ? (bool?)null : reader.GetBoolean(10),
						reader.IsDBNull(11) ? (float?)null : reader.GetFloat(11),
						reader.IsDBNull(12) ? (float?)null : reader.GetFloat(12),
						reader.IsDBNull(13) ? (float?)null : reader.GetFloat(13),
						reader.IsDBNull(14) ? (float?)null : reader.GetFloat(14),
						reader.IsDBNull(15) ? (float?)null : reader.GetFloat(15),
						reader.IsDBNull(16) ? (float?)null : reader.GetFloat(16),
						reader.IsDBNull(17) ? (float?)null : reader.GetFloat(17),
						reader.IsDBNull(18) ? (float?)null : reader.GetFloat(18),
						reader.IsDBNull(19) ? (float?)null : reader.GetFloat(19),
						reader.IsDBNull(20) ? (float?)null : reader.GetFloat(20));
				}
			}
		}

		public override string ToString()
		{
			// Null nullable members print as empty text, e.g. "scale_x=, ". Float values follow
			// the current culture's number format.
			return "MotionStateEventMaster(id=" + id + ", type=" + type + ", time=" + time + ", function_name=" + function_name + ", extra=" + extra + ", event_name=" + event_name + ", asset_path=" + asset_path + ", node_name=" + node_name + ", effect_type=" + effect_type + ", throw_effect_type=" + throw_effect_type + ", is_weapon_effect=" + is_weapon_effect + ", position_x=" + position_x + ", position_y=" + position_y + ", position_z=" + position_z + ", scale_x=" + scale_x + ", scale_y=" + scale_y + ", scale_z=" + scale_z + ", rotate_x=" + rotate_x + ", rotate_y=" + rotate_y + ", rotate_z=" + rotate_z + ", rotate_w=" + rotate_w + ")";
		}
	}
}
