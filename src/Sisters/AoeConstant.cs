/*
 * Reads key/value pairs from aoe_constant, each a string key with an integer value, into immutable
 * AoeConstant objects. LoadAll yields them lazily. The class does no lookup by key, so duplicate
 * keys in the table would all be returned.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class AoeConstant
	{
		private const string SELECT_STMT =
            "SELECT constant_key, constant_value" +
			" FROM aoe_constant";

		public readonly string constant_key;
		/// <summary>
		/// Read with GetInt32, so the column must hold values that fit a 32-bit integer.
		/// </summary>
		public readonly int constant_value;

		public AoeConstant(string constant_key, int constant_value)
		{
			this.constant_key = constant_key;
			this.constant_value = constant_value;
		}

		public static IEnumerable<AoeConstant> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			if(whereClause != string.Empty)
				query = "SELECT constant_key, constant_value" +
					" FROM aoe_constant" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new AoeConstant(
						constant_key: reader.GetString(0),
						constant_value: reader.GetInt32(1)
                        );
				}
			}
		}

		public override string ToString()
		{
			return "AoeConstant(constant_key=" +
				constant_key +
				 ", " + "constant_value=" +
				constant_value +
				")";
		}
	}
}
