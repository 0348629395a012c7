/*
 * Loads aoe_parameter_override rows into immutable objects, each holding a parameter_key, a
 * replacement integer value and a start/end pair. The class neither compares start or end with
 * anything nor merges its values with AoeParameter; it only reads and holds them. LoadAll yields
 * one object per row on demand.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class AoeParameterOverride
	{
		private const string SELECT_STMT =
            "SELECT id, parameter_key, parameter_value, start, end" +
			" FROM aoe_parameter_override";

		public readonly int id;
		public readonly string parameter_key;
		public readonly int parameter_value;
		/// <summary>
		/// Plain int; this class does not fix the units of start and end.
		/// </summary>
		public readonly int start;
		public readonly int end;

		public AoeParameterOverride(int id, string parameter_key, int parameter_value, int start, int end)
		{
			this.id = id;
			this.parameter_key = parameter_key;
			this.parameter_value = parameter_value;
			this.start = start;
			this.end = end;
		}

		public static IEnumerable<AoeParameterOverride> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			if(whereClause != string.Empty)
				query = "SELECT id, parameter_key, parameter_value, start, end" +
					" FROM aoe_parameter_override" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Ordinals 0–4 follow the SELECT order id, parameter_key, parameter_value,
					// start, end.
					yield return new AoeParameterOverride(
						id: reader.GetInt32(0),
						parameter_key: reader.GetString(1),
						parameter_value: reader.GetInt32(2),
						start: reader.GetInt32(3),
						end: reader.GetInt32(4)
                        );
				}
			}
		}

		public override string ToString()
		{
			return "AoeParameterOverride(id=" +
				id +
				 ", " + "parameter_key=" +
				parameter_key +
				 ", " + "parameter_value=" +
				parameter_value +
				 ", " + "start=" +
				start +
				 ", " + "end=" +
				end +
				")";
		}
	}
}
