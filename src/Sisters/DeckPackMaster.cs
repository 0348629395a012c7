/*
 * Loads deck_pack_m, where each row places one hero at a given level, together with a soldier id
 * and quantity and an enemy_ai value, under a deck_pack_id and order_id. Nothing here groups rows
 * by deck_pack_id or sorts them by order_id, so callers that need a pack's entries in order must
 * do that themselves.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class DeckPackMaster
	{
		/// <summary>
		/// Seven integer columns, read by position 0 to 6, so adding or moving a column means
		/// changing both lists.
		/// </summary>
		private const string SELECT_STMT = "SELECT deck_pack_id, order_id, hero_m_id, hero_level, soldier_id, soldier_quantity, enemy_ai FROM deck_pack_m";

		public readonly int deck_pack_id;
		public readonly int order_id;
		public readonly int hero_m_id;
		public readonly int hero_level;
		public readonly int soldier_id;
		public readonly int soldier_quantity;
		public readonly int enemy_ai;

		public DeckPackMaster(int deck_pack_id, int order_id, int hero_m_id, int hero_level, int soldier_id, int soldier_quantity, int enemy_ai)
		{
			this.deck_pack_id = deck_pack_id;
			this.order_id = order_id;
			this.hero_m_id = hero_m_id;
			this.hero_level = hero_level;
			this.soldier_id = soldier_id;
			this.soldier_quantity = soldier_quantity;
			this.enemy_ai = enemy_ai;
		}

		public static IEnumerable<DeckPackMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// enemy_ai is kept as a raw integer and is not cast to an enum.
					yield return new DeckPackMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetInt32(3),
						reader.GetInt32(4),
						reader.GetInt32(5),
						reader.GetInt32(6));
				}
			}
		}

		public override string ToString()
		{
			return "DeckPackMaster(deck_pack_id=" + deck_pack_id + ", order_id=" + order_id + ", hero_m_id=" + hero_m_id + ", hero_level=" + hero_level + ", soldier_id=" + soldier_id + ", soldier_quantity=" + soldier_quantity + ", enemy_ai=" + enemy_ai + ")";
		}
	}
}
