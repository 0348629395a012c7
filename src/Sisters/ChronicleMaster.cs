/*
 * Loads chronicle_m rows into immutable objects holding two pairs of term bounds, a title and two
 * graphic names. LoadAll reads the eight columns by ordinal in SELECT order.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class ChronicleMaster
	{
		/// <summary>
		/// Column order must match the ordinals 0 to 7 in LoadAll. The display terms are at
		/// ordinals 1 and 2, and term_start and term_end are at 6 and 7.
		/// </summary>
		private const string SELECT_STMT = "SELECT chronicle_id, term_display_start, term_display_end, title, button_graphic, background_graphic, term_start, term_end FROM chronicle_m";

		public readonly int chronicle_id;
		public readonly int term_display_start;
		public readonly int term_display_end;
		public readonly string title;
		public readonly string button_graphic;
		public readonly string background_graphic;
		public readonly int term_start;
		public readonly int term_end;

		public ChronicleMaster(int chronicle_id, int term_display_start, int term_display_end, string title, string button_graphic, string background_graphic, int term_start, int term_end)
		{
			this.chronicle_id = chronicle_id;
			this.term_display_start = term_display_start;
			this.term_display_end = term_display_end;
			this.title = title;
			this.button_graphic = button_graphic;
			this.background_graphic = background_graphic;
			this.term_start = term_start;
			this.term_end = term_end;
		}

		/// <summary>
		/// Yields one object per row lazily, and disposes the reader when enumeration finishes or
		/// stops early. No field is nullable, and title is kept as stored with no translation.
		/// </summary>
		public static IEnumerable<ChronicleMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new ChronicleMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetString(3),
						reader.GetString(4),
						reader.GetString(5),
						reader.GetInt32(6),
						reader.GetInt32(7));
				}
			}
		}

		public override string ToString()
		{
			return "ChronicleMaster(chronicle_id=" + chronicle_id + ", term_display_start=" + term_display_start + ", term_display_end=" + term_display_end + ", title=" + title + ", button_graphic=" + button_graphic + ", background_graphic=" + background_graphic + ", term_start=" + term_start + ", term_end=" + term_end + ")";
		}
	}
}
