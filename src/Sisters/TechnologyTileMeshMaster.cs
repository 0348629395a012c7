/*
 * Reads technology_tile_mesh_m, where each row places one tile of a given tile type at an x, y
 * cell inside a mesh category, optionally tied to a technology.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class TechnologyTileMeshMaster
	{
		private const string SELECT_STMT = "SELECT category_id, x, y, technology_m_id, tile_type FROM technology_tile_mesh_m";

		public readonly TechnologyTileMeshCategory category_id;
		public readonly int x;
		public readonly int y;
		/// <summary>
		/// Null when the tile has no technology attached; LoadAll maps a NULL column to null.
		/// </summary>
		public readonly int? technology_m_id;
		public readonly TechnologyTileMesh tile_type;

		public TechnologyTileMeshMaster(TechnologyTileMeshCategory category_id, int x, int y, int? technology_m_id, TechnologyTileMesh tile_type)
		{
			this.category_id = category_id;
			this.x = x;
			this.y = y;
			this.technology_m_id = technology_m_id;
			this.tile_type = tile_type;
		}

		/// <summary>
		/// Lazy; an empty whereClause returns every tile, and only column 3 is checked for NULL.
		/// </summary>
		public static IEnumerable<TechnologyTileMeshMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// The first column is the category enum rather than an id, and the reader
					// indexes follow that order.
					yield return new TechnologyTileMeshMaster(
						(TechnologyTileMeshCategory)reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.IsDBNull(3) ? (int?)null : reader.GetInt32(3),
						(TechnologyTileMesh)reader.GetInt32(4));
				}
			}
		}

		public override string ToString()
		{
			return "TechnologyTileMeshMaster(category_id=" + category_id + ", x=" + x + ", y=" + y + ", technology_m_id=" + technology_m_id + ", tile_type=" + tile_type + ")";
		}
	}
}
