/*
 * Reads country_m into objects that pair a country id with its symbol_graphic string; LoadAll
 * streams them lazily, optionally filtered by a raw WHERE condition, and ToString prints both
 * fields.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class CountryMaster
	{
		private const string SELECT_STMT = "SELECT id, symbol_graphic FROM country_m";

		public readonly int id;
		public readonly string symbol_graphic;

		public CountryMaster(int id, string symbol_graphic)
		{
			this.id = id;
			this.symbol_graphic = symbol_graphic;
		}

		public static IEnumerable<CountryMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Column 1 is read as text and stored as it is.
					yield return new CountryMaster(
						reader.GetInt32(0),
						reader.GetString(1));
				}
			}
		}

		public override string ToString()
		{
			return "CountryMaster(id=" + id + ", symbol_graphic=" + symbol_graphic + ")";
		}
	}
}
