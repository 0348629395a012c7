/*
 * Holds one row of battle_weapon_siege_graphic_m: a siege weapon id, a civilization id and four
 * asset name strings. LoadAll reads the row in SELECT column order, and the values are exposed
 * through readonly fields plus the Graphic2D accessor.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleWeaponSiegeGraphicMaster
	{
		/// <summary>
		/// These six columns must keep the same order as the ordinals 0 to 5 in LoadAll and the
		/// constructor parameters.
		/// </summary>
		private const string SELECT_STMT = "SELECT battle_weapon_siege_m_id, civilization_m_id, graphic, graphic_2d, battle_thumbnail_graphic, texture FROM battle_weapon_siege_graphic_m";

		public readonly int battle_weapon_siege_m_id;
		public readonly int civilization_m_id;
		public readonly string graphic;
		public readonly string graphic_2d;
		public readonly string battle_thumbnail_graphic;
		public readonly string texture;

		public BattleWeaponSiegeGraphicMaster(int battle_weapon_siege_m_id, int civilization_m_id, string graphic, string graphic_2d, string battle_thumbnail_graphic, string texture)
		{
			this.battle_weapon_siege_m_id = battle_weapon_siege_m_id;
			this.civilization_m_id = civilization_m_id;
			this.graphic = graphic;
			this.graphic_2d = graphic_2d;
			this.battle_thumbnail_graphic = battle_thumbnail_graphic;
			this.texture = texture;
		}

		/// <summary>
		/// Yields objects lazily and disposes the reader when enumeration ends or is abandoned. A
		/// non-empty whereClause goes after WHERE unchanged, for example "civilization_m_id = 2".
		/// </summary>
		public static IEnumerable<BattleWeaponSiegeGraphicMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new BattleWeaponSiegeGraphicMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetString(2),
						reader.GetString(3),
						reader.GetString(4),
						reader.GetString(5));
				}
			}
		}

		public override string ToString()
		{
			return "BattleWeaponSiegeGraphicMaster(battle_weapon_siege_m_id=" + battle_weapon_siege_m_id + ", civilization_m_id=" + civilization_m_id + ", graphic=" + graphic + ", graphic_2d=" + graphic_2d + ", battle_thumbnail_graphic=" + battle_thumbnail_graphic + ", texture=" + texture + ")";
		}

		/// <summary>
		/// Returns the stored graphic_2d string as it is, with no call to Localizer.
		/// </summary>
		public string Graphic2D { get { return graphic_2d; } }
	}
}
