/*
 * Holds per-level building data from building_level_m: two text keys, resource costs, build and
 * remove periods, and a gain_civ_exp value. LoadAll yields one object per row in SELECT column
 * order. The properties at the end wrap the fields for callers, translating the text keys and
 * grouping four of the costs into a ResourceSet.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BuildingLevelMaster
	{
		/// <summary>
		/// There are twelve columns, and their order must match the ordinals 0 to 11 in LoadAll and
		/// the constructor parameters.
		/// </summary>
		private const string SELECT_STMT = "SELECT building_m_id, building_level, description, short_description, cost_food, cost_wood, cost_stone, cost_gold, cost_money, period_build, period_remove, gain_civ_exp FROM building_level_m";

		public readonly int building_m_id;
		public readonly int building_level;
		public readonly string description;
		public readonly string short_description;
		public readonly int cost_food;
		public readonly int cost_wood;
		public readonly int cost_stone;
		public readonly int cost_gold;
		public readonly int cost_money;
		public readonly int period_build;
		public readonly int period_remove;
		public readonly int gain_civ_exp;

		public BuildingLevelMaster(int building_m_id, int building_level, string description, string short_description, int cost_food, int cost_wood, int cost_stone, int cost_gold, int cost_money, int period_build, int period_remove, int gain_civ_exp)
		{
			this.building_m_id = building_m_id;
			this.building_level = building_level;
			this.description = description;
			this.short_description = short_description;
			this.cost_food = cost_food;
			this.cost_wood = cost_wood;
			this.cost_stone = cost_stone;
			this.cost_gold = cost_gold;
			this.cost_money = cost_money;
			this.period_build = period_build;
			this.period_remove = period_remove;
			this.gain_civ_exp = gain_civ_exp;
		}

		/// <summary>
		/// Lazy iterator that reruns the query on each enumeration and disposes the reader when the
		/// loop ends. An empty whereClause returns every building level.
		/// </summary>
		public static IEnumerable<BuildingLevelMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new BuildingLevelMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetString(2),
						reader.GetString(3),
						reader.GetInt32(4),
						reader.GetInt32(5),
						reader.GetInt32(6),
						reader.GetInt32(7),
						reader.GetInt32(8),
						reader.GetInt32(9),
						reader.GetInt32(10),
						reader.GetInt32(11));
				}
			}
		}

		public override string ToString()
		{
			return "BuildingLevelMaster(building_m_id=" + building_m_id + ", building_level=" + building_level + ", description=" + description + ", short_description=" + short_description + ", cost_food=" + cost_food + ", cost_wood=" + cost_wood + ", cost_stone=" + cost_stone + ", cost_gold=" + cost_gold + ", cost_money=" + cost_money + ", period_build=" + period_build + ", period_remove=" + period_remove + ", gain_civ_exp=" + gain_civ_exp + ")";
		}

		/// <summary>
		/// Both text properties translate the stored key each time they are read.
		/// </summary>
		public string Description { get { return Localizer.Translate(description); } }
		public string ShortDescription { get { return Localizer.Translate(short_description); } }
		/// <summary>
		/// Creates a fresh ResourceSet on each access from food, wood, stone and gold, in that
		/// argument order. cost_money is not included and is read only from its field.
		/// </summary>
		public DataModel.ResourceSet CostBuild { get { return new DataModel.ResourceSet(cost_food, cost_wood, cost_stone, cost_gold); } }
		public int PeriodBuild { get { return period_build; } }
		public int PeriodRemove { get { return period_remove; } }
	}
}
