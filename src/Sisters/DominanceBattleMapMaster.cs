/*
 * Loads dominance_battle_map_m as pairs of dominance_id and battle_map_id. Each row becomes one
 * immutable object, so a dominance listed with several maps yields several objects, which a caller
 * must collect by dominance_id.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class DominanceBattleMapMaster
	{
		private const string SELECT_STMT = "SELECT dominance_id, battle_map_id FROM dominance_battle_map_m";

		public readonly int dominance_id;
		public readonly int battle_map_id;

		public DominanceBattleMapMaster(int dominance_id, int battle_map_id)
		{
			this.dominance_id = dominance_id;
			this.battle_map_id = battle_map_id;
		}

		public static IEnumerable<DominanceBattleMapMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Both ids are plain integers, read at positions 0 and 1.
					yield return new DominanceBattleMapMaster(
						reader.GetInt32(0),
						reader.GetInt32(1));
				}
			}
		}

		public override string ToString()
		{
			return "DominanceBattleMapMaster(dominance_id=" + dominance_id + ", battle_map_id=" + battle_map_id + ")";
		}
	}
}
