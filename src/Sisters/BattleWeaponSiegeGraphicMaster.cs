using System.Collections.Generic;

namespace Sisters
{
	public class BattleWeaponSiegeGraphicMaster
	{
		private const string SELECT_STMT = "SELECT battle_weapon_siege_m_id, civilization_m_id, graphic FROM battle_weapon_siege_graphic_m";

		public readonly int battle_weapon_siege_m_id;
		public readonly int civilization_m_id;
		public readonly string graphic;

		public BattleWeaponSiegeGraphicMaster(int battle_weapon_siege_m_id, int civilization_m_id, string graphic)
		{
			this.battle_weapon_siege_m_id = battle_weapon_siege_m_id;
			this.civilization_m_id = civilization_m_id;
			this.graphic = graphic;
		}

		public static IEnumerable<BattleWeaponSiegeGraphicMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new BattleWeaponSiegeGraphicMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetString(2));
				}
			}
		}

		public override string ToString()
		{
			return "BattleWeaponSiegeGraphicMaster(battle_weapon_siege_m_id=" + battle_weapon_siege_m_id + ", civilization_m_id=" + civilization_m_id + ", graphic=" + graphic + ")";
		}
	}
}
