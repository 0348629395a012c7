/*
 * Loads the base definition of each battle building from battle_building_m: its name, footprint
 * size, building type and sort value. LoadAll streams rows into immutable records. Name exposes
 * the translated form of the stored name.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleBuildingMaster
	{
		/// <summary>
		/// Column positions here determine the ordinals used in LoadAll, and the filtered query
		/// below repeats this list.
		/// </summary>
		const string SELECT_STMT = "SELECT battle_building_m_id, name, size_x, size_y, building_type, sort FROM battle_building_m";
		public readonly int battle_building_m_id;
		public readonly string name;
		public readonly int size_x;
		public readonly int size_y;
		public readonly BattleBuildingType building_type;
		public readonly int sort;

		public BattleBuildingMaster(int battle_building_m_id, string name, int size_x, int size_y, BattleBuildingType building_type, int sort)
		{
			this.battle_building_m_id = battle_building_m_id;
			this.name = name;
			this.size_x = size_x;
			this.size_y = size_y;
			this.building_type = building_type;
			this.sort = sort;
		}

		public static IEnumerable<BattleBuildingMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query;
			// The default empty whereClause selects every row; otherwise the text follows WHERE
			// verbatim.
			if (whereClause != string.Empty)
			{
				query = "SELECT battle_building_m_id, name, size_x, size_y, building_type, sort FROM battle_building_m WHERE " + whereClause;
			}
			else
			{
				query = SELECT_STMT;
			}
			using (var reader = conn.ExecuteQuery(query))
			{
				while (reader.Read())
				{
					// The enum cast at ordinal 4 accepts any integer. A stored value with no
					// matching BattleBuildingType member, say 99, is kept as is and prints as 99
					// in ToString.
					yield return new BattleBuildingMaster(
						reader.GetInt32(0),
						reader.GetString(1),
						reader.GetInt32(2),
						reader.GetInt32(3),
						(BattleBuildingType)reader.GetInt32(4),
						reader.GetInt32(5)
					);
				}
			}
		}

		public override string ToString()
		{
			return "BattleBuildingMaster(battle_building_m_id=" + battle_building_m_id + ", name=" + name + ", size_x=" + size_x + ", size_y=" + size_y + ", building_type=" + building_type + ", sort=" + sort + ")";
		}

		/// <summary>
		/// Calls Localizer.Translate on the raw name each time it is read.
		/// </summary>
		public string Name {
			get {
				return Localizer.Translate(name);
			}
		}
	}
}
