/*
 * Maps building_graphic_m rows to objects holding a building id, an age, a civilization_common
 * flag and a grade. LoadAll reads the four columns by ordinal in SELECT order.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BuildingGraphicMaster
	{
		private const string SELECT_STMT = "SELECT building_m_id, age, civilization_common, grade FROM building_graphic_m";

		public readonly int building_m_id;
		public readonly int age;
		public readonly bool civilization_common;
		public readonly int grade;

		public BuildingGraphicMaster(int building_m_id, int age, bool civilization_common, int grade)
		{
			this.building_m_id = building_m_id;
			this.age = age;
			this.civilization_common = civilization_common;
			this.grade = grade;
		}

		/// <summary>
		/// Ordinal 2 is read with GetBoolean and the others as ints. The query is built and run
		/// only when enumeration starts, and the reader is released when the loop ends.
		/// </summary>
		public static IEnumerable<BuildingGraphicMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new BuildingGraphicMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetBoolean(2),
						reader.GetInt32(3));
				}
			}
		}

		public override string ToString()
		{
			return "BuildingGraphicMaster(building_m_id=" + building_m_id + ", age=" + age + ", civilization_common=" + civilization_common + ", grade=" + grade + ")";
		}
	}
}
