/*
 * The graphics row for one soldier in one civilization, taken from battle_soldier_graphic_m: model
 * and texture names, horse model and texture types, and a 2D graphic name. LoadAll yields one
 * instance per row, and the properties at the end expose the same fields.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleSoldierGraphicMaster
	{
		/// <summary>
		/// Read by index in this order, with three text columns at 2, 3 and 6 and the horse types
		/// cast from integers at 4 and 5.
		/// </summary>
		private const string SELECT_STMT = "SELECT battle_soldier_m_id, civilization_m_id, graphic, soldier_texture, horse_model_type, horse_texture_type, graphic_2d FROM battle_soldier_graphic_m";

		public readonly int battle_soldier_m_id;
		public readonly int civilization_m_id;
		public readonly string graphic;
		public readonly string soldier_texture;
		public readonly HorseModelType horse_model_type;
		public readonly HorseTextureType horse_texture_type;
		public readonly string graphic_2d;

		public BattleSoldierGraphicMaster(int battle_soldier_m_id, int civilization_m_id, string graphic, string soldier_texture, HorseModelType horse_model_type, HorseTextureType horse_texture_type, string graphic_2d)
		{
			this.battle_soldier_m_id = battle_soldier_m_id;
			this.civilization_m_id = civilization_m_id;
			this.graphic = graphic;
			this.soldier_texture = soldier_texture;
			this.horse_model_type = horse_model_type;
			this.horse_texture_type = horse_texture_type;
			this.graphic_2d = graphic_2d;
		}

		public static IEnumerable<BattleSoldierGraphicMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// e.g. "battle_soldier_m_id = 4 AND civilization_m_id = 2" selects one soldier's look
			// in one civilization.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			// Lazy like the other loaders: the connection must stay open while the result is
			// enumerated.
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new BattleSoldierGraphicMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetString(2),
						reader.GetString(3),
						(HorseModelType)reader.GetInt32(4),
						(HorseTextureType)reader.GetInt32(5),
						reader.GetString(6));
				}
			}
		}

		public override string ToString()
		{
			return "BattleSoldierGraphicMaster(battle_soldier_m_id=" + battle_soldier_m_id + ", civilization_m_id=" + civilization_m_id + ", graphic=" + graphic + ", soldier_texture=" + soldier_texture + ", horse_model_type=" + horse_model_type + ", horse_texture_type=" + horse_texture_type + ", graphic_2d=" + graphic_2d + ")";
		}

		/// <summary>
		/// These return the stored strings unchanged, unlike BattleSoldierMaster's text properties,
		/// which translate.
		/// </summary>
		public string Graphic { get { return graphic; } }
		public string Graphic2D { get { return graphic_2d; } }
		public string SoldierTexture { get { return soldier_texture; } }
		public HorseModelType HorseModelType { get { return horse_model_type; } }
		public HorseTextureType HorseTextureType { get { return horse_texture_type; } }
	}
}
