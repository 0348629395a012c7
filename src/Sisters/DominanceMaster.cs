/*
 * Loads dominance_m, one row per dominance_id, with its DominanceType, title, start effect
 * graphic, the BGM start and stop event names, a tutorial id and four term values. All eleven
 * columns are stored readonly exactly as read, and only dominance_type is cast to an enum. The
 * four term_* values are kept as raw integers, with no conversion.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class DominanceMaster
	{
		/// <summary>
		/// Eleven columns; the reader indices 0 to 10 below follow this order, so a new column must
		/// be added to both.
		/// </summary>
		private const string SELECT_STMT = "SELECT dominance_id, dominance_type, title, start_effect_graphic, battle_bgm_start_event, battle_bgm_stop_event, event_easy_tutorial_id, term_display_start, term_event_start, term_event_end, term_display_end FROM dominance_m";

		public readonly int dominance_id;
		public readonly DominanceType dominance_type;
		public readonly string title;
		public readonly string start_effect_graphic;
		public readonly string battle_bgm_start_event;
		public readonly string battle_bgm_stop_event;
		/// <summary>
		/// Stored as read; nothing here checks that it refers to an existing tutorial.
		/// </summary>
		public readonly int event_easy_tutorial_id;
		/// <summary>
		/// The four term fields are independent integers, and no ordering between them is checked
		/// here.
		/// </summary>
		public readonly int term_display_start;
		public readonly int term_event_start;
		public readonly int term_event_end;
		public readonly int term_display_end;

		public DominanceMaster(int dominance_id, DominanceType dominance_type, string title, string start_effect_graphic, string battle_bgm_start_event, string battle_bgm_stop_event, int event_easy_tutorial_id, int term_display_start, int term_event_start, int term_event_end, int term_display_end)
		{
			this.dominance_id = dominance_id;
			this.dominance_type = dominance_type;
			this.title = title;
			this.start_effect_graphic = start_effect_graphic;
			this.battle_bgm_start_event = battle_bgm_start_event;
			this.battle_bgm_stop_event = battle_bgm_stop_event;
			this.event_easy_tutorial_id = event_easy_tutorial_id;
			this.term_display_start = term_display_start;
			this.term_event_start = term_event_start;
			this.term_event_end = term_event_end;
			this.term_display_end = term_display_end;
		}

		public static IEnumerable<DominanceMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Strings at positions 2 to 5 and integers at 6 to 10 must keep those types in
					// the table, since each column is read with a fixed accessor.
					yield return new DominanceMaster(
						reader.GetInt32(0),
						(DominanceType)reader.GetInt32(1),
						reader.GetString(2),
						reader.GetString(3),
						reader.GetString(4),
						reader.GetString(5),
						reader.GetInt32(6),
						reader.GetInt32(7),
						reader.GetInt32(8),
						reader.GetInt32(9),
						reader.GetInt32(10));
				}
			}
		}

		public override string ToString()
		{
			return "DominanceMaster(dominance_id=" + dominance_id + ", dominance_type=" + dominance_type + ", title=" + title + ", start_effect_graphic=" + start_effect_graphic + ", battle_bgm_start_event=" + battle_bgm_start_event + ", battle_bgm_stop_event=" + battle_bgm_stop_event + ", event_easy_tutorial_id=" + event_easy_tutorial_id + ", term_display_start=" + term_display_start + ", term_event_start=" + term_event_start + ", term_event_end=" + term_event_end + ", term_display_end=" + term_display_end + ")";
		}
	}
}
