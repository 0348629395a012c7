/*
 * Reads rows of battle_building_graphic_m into immutable records keyed by building id, level and
 * civilization id, each carrying a graphic name, a battle thumbnail name and a common-bundle flag.
 * LoadAll builds the query, optionally filtered, and streams each row through the constructor.
 * ToString flattens all six fields into one line of text.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleBuildingGraphicMaster
	{
		/// <summary>
		/// The column order here fixes the ordinals read in LoadAll, and the filtered query below
		/// repeats the same list, so both strings must change together.
		/// </summary>
		const string SELECT_STMT = "SELECT battle_building_m_id, level, civilization_m_id, graphic, battle_thumbnail_graphic, common_bundle FROM battle_building_graphic_m";
		public readonly int battle_building_m_id;
		public readonly int level;
		public readonly int civilization_m_id;
		public readonly string graphic;
		public readonly string battle_thumbnail_graphic;
		public readonly bool common_bundle;

		public BattleBuildingGraphicMaster(int battle_building_m_id, int level, int civilization_m_id, string graphic, string battle_thumbnail_graphic, bool common_bundle)
		{
			this.battle_building_m_id = battle_building_m_id;
			this.level = level;
			this.civilization_m_id = civilization_m_id;
			this.graphic = graphic;
			this.battle_thumbnail_graphic = battle_thumbnail_graphic;
			this.common_bundle = common_bundle;
		}

		public static IEnumerable<BattleBuildingGraphicMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query;
			// The default empty whereClause selects the whole table; any other text is appended
			// verbatim after WHERE.
			if (whereClause != string.Empty)
			{
				query = "SELECT battle_building_m_id, level, civilization_m_id, graphic, battle_thumbnail_graphic, common_bundle FROM battle_building_graphic_m WHERE " + whereClause;
			}
			else
			{
				query = SELECT_STMT;
			}
			// Because LoadAll is an iterator, the query runs only when enumeration starts, and the
			// reader is disposed when the loop finishes or the caller disposes the enumerator
			// early.
			using (var reader = conn.ExecuteQuery(query))
			{
				while (reader.Read())
				{
					// Ordinals 0 to 5 follow the SELECT order. Only graphic is checked for NULL
					// and then becomes null; battle_thumbnail_graphic is read directly as a
					// string.
					yield return new BattleBuildingGraphicMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.IsDBNull(3) ? null : reader.GetString(3),
						reader.GetString(4),
						reader.GetBoolean(5)
					);
				}
			}
		}

		public override string ToString()
		{
			return "BattleBuildingGraphicMaster(battle_building_m_id=" + battle_building_m_id + ", level=" + level + ", civilization_m_id=" + civilization_m_id + ", graphic=" + graphic + ", battle_thumbnail_graphic=" + battle_thumbnail_graphic + ", common_bundle=" + common_bundle + ")";
		}
	}
}
