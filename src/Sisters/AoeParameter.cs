/*
 * Turns each row of aoe_parameter into an immutable key/value object with a string parameter_key
 * and an int parameter_value. LoadAll builds the two-column query, adds the caller's WHERE text
 * when it is non-empty, and streams objects as the reader advances.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class AoeParameter
	{
		private const string SELECT_STMT =
            "SELECT parameter_key, parameter_value" +
			" FROM aoe_parameter";

		public readonly string parameter_key;
		public readonly int parameter_value;

		public AoeParameter(string parameter_key, int parameter_value)
		{
			this.parameter_key = parameter_key;
			this.parameter_value = parameter_value;
		}

		/// <summary>
		/// Enumerating the result twice runs the query twice, because the method body re-executes
		/// for each new enumerator.
		/// </summary>
		public static IEnumerable<AoeParameter> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			if(whereClause != string.Empty)
				query = "SELECT parameter_key, parameter_value" +
					" FROM aoe_parameter" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new AoeParameter(
						parameter_key: reader.GetString(0),
						parameter_value: reader.GetInt32(1)
                        );
				}
			}
		}

		public override string ToString()
		{
			return "AoeParameter(parameter_key=" +
				parameter_key +
				 ", " + "parameter_value=" +
				parameter_value +
				")";
		}
	}
}
