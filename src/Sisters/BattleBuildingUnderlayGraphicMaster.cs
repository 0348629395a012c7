/*
 * Reads battle_building_underlay_graphic_m, mapping a building id, level and civilization id to an
 * optional bundle name. LoadAll builds an optionally filtered query and lazily yields one
 * immutable record per row. ToString prints the four fields.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleBuildingUnderlayGraphicMaster
	{
		const string SELECT_STMT = "SELECT battle_building_m_id, level, civilization_m_id, bundle_name FROM battle_building_underlay_graphic_m";
		public readonly int battle_building_m_id;
		public readonly int level;
		public readonly int civilization_m_id;
		/// <summary>
		/// Null when the stored column is NULL, so readers of this field must handle a missing
		/// bundle.
		/// </summary>
		public readonly string bundle_name;

		public BattleBuildingUnderlayGraphicMaster(int battle_building_m_id, int level, int civilization_m_id, string bundle_name)
		{
			this.battle_building_m_id = battle_building_m_id;
			this.level = level;
			this.civilization_m_id = civilization_m_id;
			this.bundle_name = bundle_name;
		}

		public static IEnumerable<BattleBuildingUnderlayGraphicMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query;
			// An empty whereClause selects the full table; any other text is placed after WHERE as
			// given.
			if (whereClause != string.Empty)
			{
				query = "SELECT battle_building_m_id, level, civilization_m_id, bundle_name FROM battle_building_underlay_graphic_m WHERE " + whereClause;
			}
			else
			{
				query = SELECT_STMT;
			}
			// The query runs on first enumeration, and the reader is released when the loop
			// completes or the enumerator is disposed.
			using (var reader = conn.ExecuteQuery(query))
			{
				while (reader.Read())
				{
					// Ordinals follow the SELECT order. Only ordinal 3 is checked for NULL.
					yield return new BattleBuildingUnderlayGraphicMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.IsDBNull(3) ? null : reader.GetString(3)
					);
				}
			}
		}

		public override string ToString()
		{
			return "BattleBuildingUnderlayGraphicMaster(battle_building_m_id=" + battle_building_m_id + ", level=" + level + ", civilization_m_id=" + civilization_m_id + ", bundle_name=" + bundle_name + ")";
		}
	}
}
