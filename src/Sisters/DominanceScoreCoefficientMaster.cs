/*
 * Reads dominance_score_coefficient_m rows into immutable objects that pair a dominance id and an
 * evaluation axis with an integer coefficient. LoadAll streams the rows lazily, with an optional
 * WHERE condition. ToString prints all three fields.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class DominanceScoreCoefficientMaster
	{
		private const string SELECT_STMT = "SELECT dominance_id, evaluation_axis, coefficient FROM dominance_score_coefficient_m";

		public readonly int dominance_id;
		public readonly DominanceEvaluationAxis evaluation_axis;
		public readonly int coefficient;

		public DominanceScoreCoefficientMaster(int dominance_id, DominanceEvaluationAxis evaluation_axis, int coefficient)
		{
			this.dominance_id = dominance_id;
			this.evaluation_axis = evaluation_axis;
			this.coefficient = coefficient;
		}

		public static IEnumerable<DominanceScoreCoefficientMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// With the default empty whereClause every row is returned. Any other text follows "
			// WHERE " unchanged, for example "dominance_id = 2".
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Column 1 is cast to DominanceEvaluationAxis without validation, so a number
					// that is not a defined member is kept as it is, and ToString then prints it
					// as a number.
					yield return new DominanceScoreCoefficientMaster(
						reader.GetInt32(0),
						(DominanceEvaluationAxis)reader.GetInt32(1),
						reader.GetInt32(2));
				}
			}
		}

		public override string ToString()
		{
			return "DominanceScoreCoefficientMaster(dominance_id=" + dominance_id + ", evaluation_axis=" + evaluation_axis + ", coefficient=" + coefficient + ")";
		}
	}
}
