/*
 * Reads dominance_evaluation_axis_m, which gives for each dominance_id an evaluation axis and an
 * is_only_win flag. The axis is cast to DominanceEvaluationAxis and the flag is read as a boolean;
 * nothing else is derived.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class DominanceEvaluationAxisMaster
	{
		private const string SELECT_STMT = "SELECT dominance_id, evaluation_axis, is_only_win FROM dominance_evaluation_axis_m";

		public readonly int dominance_id;
		public readonly DominanceEvaluationAxis evaluation_axis;
		public readonly bool is_only_win;

		public DominanceEvaluationAxisMaster(int dominance_id, DominanceEvaluationAxis evaluation_axis, bool is_only_win)
		{
			this.dominance_id = dominance_id;
			this.evaluation_axis = evaluation_axis;
			this.is_only_win = is_only_win;
		}

		public static IEnumerable<DominanceEvaluationAxisMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Column 2 goes through GetBoolean rather than GetInt32, which makes it the
					// only boolean column among these masters.
					yield return new DominanceEvaluationAxisMaster(
						reader.GetInt32(0),
						(DominanceEvaluationAxis)reader.GetInt32(1),
						reader.GetBoolean(2));
				}
			}
		}

		public override string ToString()
		{
			return "DominanceEvaluationAxisMaster(dominance_id=" + dominance_id + ", evaluation_axis=" + evaluation_axis + ", is_only_win=" + is_only_win + ")";
		}
	}
}
