/*
 * Holds, for each civilization and age, an increase_age period, four resource amounts and a level
 * from civilization_age_m. LoadAll yields one object per row in SELECT column order. The two
 * properties at the end expose the period and bundle the four amounts into a ResourceSet.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class CivilizationAgeMaster
	{
		/// <summary>
		/// These are eight int columns, and the ordinals 0 to 7 in LoadAll must follow this order.
		/// </summary>
		private const string SELECT_STMT = "SELECT civilization_m_id, age, increase_age_period, increase_age_food, increase_age_wood, increase_age_stone, increase_age_gold, increase_age_level FROM civilization_age_m";

		public readonly int civilization_m_id;
		public readonly int age;
		public readonly int increase_age_period;
		public readonly int increase_age_food;
		public readonly int increase_age_wood;
		public readonly int increase_age_stone;
		public readonly int increase_age_gold;
		public readonly int increase_age_level;

		public CivilizationAgeMaster(int civilization_m_id, int age, int increase_age_period, int increase_age_food, int increase_age_wood, int increase_age_stone, int increase_age_gold, int increase_age_level)
		{
			this.civilization_m_id = civilization_m_id;
			this.age = age;
			this.increase_age_period = increase_age_period;
			this.increase_age_food = increase_age_food;
			this.increase_age_wood = increase_age_wood;
			this.increase_age_stone = increase_age_stone;
			this.increase_age_gold = increase_age_gold;
			this.increase_age_level = increase_age_level;
		}

		/// <summary>
		/// Yields lazily, reruns the query on each enumeration and releases the reader when the
		/// loop ends. A non-empty whereClause such as "civilization_m_id = 1" follows WHERE
		/// unchanged.
		/// </summary>
		public static IEnumerable<CivilizationAgeMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new CivilizationAgeMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetInt32(3),
						reader.GetInt32(4),
						reader.GetInt32(5),
						reader.GetInt32(6),
						reader.GetInt32(7));
				}
			}
		}

		public override string ToString()
		{
			return "CivilizationAgeMaster(civilization_m_id=" + civilization_m_id + ", age=" + age + ", increase_age_period=" + increase_age_period + ", increase_age_food=" + increase_age_food + ", increase_age_wood=" + increase_age_wood + ", increase_age_stone=" + increase_age_stone + ", increase_age_gold=" + increase_age_gold + ", increase_age_level=" + increase_age_level + ")";
		}

		public int IncreaseAgePeriod { get { return increase_age_period; } }
		/// <summary>
		/// Creates a new ResourceSet on each access in food, wood, stone, gold order, the same
		/// order CostBuild in BuildingLevelMaster uses. increase_age_level is not part of it.
		/// </summary>
		public DataModel.ResourceSet IncreaseAgeResource { get { return new DataModel.ResourceSet(increase_age_food, increase_age_wood, increase_age_stone, increase_age_gold); } }
	}
}
