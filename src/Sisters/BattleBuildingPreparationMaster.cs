/*
 * Reads battle_building_preparation_m, pairing each battle building age with an integer
 * preparation rate. LoadAll streams the two columns into immutable records, and ToString prints
 * both values.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleBuildingPreparationMaster
	{
		const string SELECT_STMT = "SELECT battle_building_age, preparation_rate FROM battle_building_preparation_m";
		public readonly int battle_building_age;
		public readonly int preparation_rate;

		public BattleBuildingPreparationMaster(int battle_building_age, int preparation_rate)
		{
			this.battle_building_age = battle_building_age;
			this.preparation_rate = preparation_rate;
		}

		public static IEnumerable<BattleBuildingPreparationMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query;
			// The default empty whereClause loads all rows; other text is appended after WHERE
			// unchanged.
			if (whereClause != string.Empty)
			{
				query = "SELECT battle_building_age, preparation_rate FROM battle_building_preparation_m WHERE " + whereClause;
			}
			else
			{
				query = SELECT_STMT;
			}
			// Iterator execution defers the query until enumeration begins, and the reader is
			// disposed when it ends.
			using (var reader = conn.ExecuteQuery(query))
			{
				while (reader.Read())
				{
					yield return new BattleBuildingPreparationMaster(
						reader.GetInt32(0),
						reader.GetInt32(1)
					);
				}
			}
		}

		public override string ToString()
		{
			return "BattleBuildingPreparationMaster(battle_building_age=" + battle_building_age + ", preparation_rate=" + preparation_rate + ")";
		}
	}
}
