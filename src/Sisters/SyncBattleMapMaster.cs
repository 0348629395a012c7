/*
 * Loads the battle_map_id column of sync_battle_map_m as single-field immutable records, yielded
 * lazily by LoadAll.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class SyncBattleMapMaster
	{
		private const string SELECT_STMT = "SELECT battle_map_id FROM sync_battle_map_m";

		public readonly int battle_map_id;

		public SyncBattleMapMaster(int battle_map_id)
		{
			this.battle_map_id = battle_map_id;
		}

		public static IEnumerable<SyncBattleMapMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// With the empty default every listed map id is returned; a whereClause such as
			// "battle_map_id > 100" narrows the set.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new SyncBattleMapMaster(
						reader.GetInt32(0));
				}
			}
		}

		public override string ToString()
		{
			return "SyncBattleMapMaster(battle_map_id=" + battle_map_id + ")";
		}
	}
}
