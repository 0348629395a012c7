/*
 * Holds hero_trimming_m rows, each keyed by a string and holding two integer rectangles: x, y,
 * width and height for deck_hero, then the same four for before_battle. LoadAll reads them lazily
 * with an optional filter, and ToString prints all nine values.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class HeroTrimmingMaster
	{
		/// <summary>
		/// The first column is named key. A condition on it passed as whereClause refers to that
		/// column name as written.
		/// </summary>
		private const string SELECT_STMT = "SELECT key, deck_hero_x, deck_hero_y, deck_hero_w, deck_hero_h, before_battle_x, before_battle_y, before_battle_w, before_battle_h FROM hero_trimming_m";

		public readonly string key;
		public readonly int deck_hero_x;
		public readonly int deck_hero_y;
		public readonly int deck_hero_w;
		public readonly int deck_hero_h;
		public readonly int before_battle_x;
		public readonly int before_battle_y;
		public readonly int before_battle_w;
		public readonly int before_battle_h;

		public HeroTrimmingMaster(string key, int deck_hero_x, int deck_hero_y, int deck_hero_w, int deck_hero_h, int before_battle_x, int before_battle_y, int before_battle_w, int before_battle_h)
		{
			this.key = key;
			this.deck_hero_x = deck_hero_x;
			this.deck_hero_y = deck_hero_y;
			this.deck_hero_w = deck_hero_w;
			this.deck_hero_h = deck_hero_h;
			this.before_battle_x = before_battle_x;
			this.before_battle_y = before_battle_y;
			this.before_battle_w = before_battle_w;
			this.before_battle_h = before_battle_h;
		}

		public static IEnumerable<HeroTrimmingMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// The default empty string selects every row. Otherwise the condition is appended
			// after WHERE unchanged.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Ordinal 0 is the string key. Ordinals 1 to 4 fill the deck_hero rectangle
					// and 5 to 8 the before_battle rectangle, each in x, y, w, h order, as in
					// SELECT_STMT.
					yield return new HeroTrimmingMaster(
						reader.GetString(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetInt32(3),
						reader.GetInt32(4),
						reader.GetInt32(5),
						reader.GetInt32(6),
						reader.GetInt32(7),
						reader.GetInt32(8));
				}
			}
		}

		public override string ToString()
		{
			// Prints the fields in the same order as the constructor, so the two rectangles can be
			// read side by side.
			return "HeroTrimmingMaster(key=" + key + ", deck_hero_x=" + deck_hero_x + ", deck_hero_y=" + deck_hero_y + ", deck_hero_w=" + deck_hero_w + ", deck_hero_h=" + deck_hero_h + ", before_battle_x=" + before_battle_x + ", before_battle_y=" + before_battle_y + ", before_battle_w=" + before_battle_w + ", before_battle_h=" + before_battle_h + ")";
		}
	}
}
