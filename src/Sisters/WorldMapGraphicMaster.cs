/*
 * Loads world_map_graphic_m rows through LoadAll, each a graphic string placed at map_x, map_y
 * with a WorldMapGraphicType.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class WorldMapGraphicMaster
	{
		private const string SELECT_STMT = "SELECT id, type, map_x, map_y, graphic FROM world_map_graphic_m";

		public readonly int id;
		public readonly WorldMapGraphicType type;
		public readonly int map_x;
		public readonly int map_y;
		public readonly string graphic;

		public WorldMapGraphicMaster(int id, WorldMapGraphicType type, int map_x, int map_y, string graphic)
		{
			this.id = id;
			this.type = type;
			this.map_x = map_x;
			this.map_y = map_y;
			this.graphic = graphic;
		}

		public static IEnumerable<WorldMapGraphicMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// The clause is appended unchanged after WHERE, so it must use this table's column
			// names, as in "type = 1".
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Column 1 holds the type as an integer, and the cast keeps numbers that name
					// no WorldMapGraphicType member, which ToString then shows as bare numbers.
					yield return new WorldMapGraphicMaster(
						reader.GetInt32(0),
						(WorldMapGraphicType)reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetInt32(3),
						reader.GetString(4));
				}
			}
		}

		public override string ToString()
		{
			return "WorldMapGraphicMaster(id=" + id + ", type=" + type + ", map_x=" + map_x + ", map_y=" + map_y + ", graphic=" + graphic + ")";
		}
	}
}
