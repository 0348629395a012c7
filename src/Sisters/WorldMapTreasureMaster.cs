/*
 * Loads the single game_element_type column of world_map_treasure_m through LoadAll, one object
 * per row, so duplicate rows give duplicate objects.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class WorldMapTreasureMaster
	{
		private const string SELECT_STMT = "SELECT game_element_type FROM world_map_treasure_m";

		public readonly GameElementType game_element_type;

		public WorldMapTreasureMaster(GameElementType game_element_type)
		{
			this.game_element_type = game_element_type;
		}

		public static IEnumerable<WorldMapTreasureMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Column 0 is cast to GameElementType without checking that the value is
					// defined.
					yield return new WorldMapTreasureMaster(
						(GameElementType)reader.GetInt32(0));
				}
			}
		}

		public override string ToString()
		{
			return "WorldMapTreasureMaster(game_element_type=" + game_element_type + ")";
		}
	}
}
