/*
 * Reads direct_help_m, mapping each DirectHelpType to a big and a small help category string.
 * LoadAll returns one object per row lazily, and if several rows share a help_type, all of them
 * are returned, because nothing here removes duplicates.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class DirectHelpMaster
	{
		private const string SELECT_STMT = "SELECT help_type, help_big_category, help_small_category FROM direct_help_m";

		public readonly DirectHelpType help_type;
		public readonly string help_big_category;
		public readonly string help_small_category;

		public DirectHelpMaster(DirectHelpType help_type, string help_big_category, string help_small_category)
		{
			this.help_type = help_type;
			this.help_big_category = help_big_category;
			this.help_small_category = help_small_category;
		}

		public static IEnumerable<DirectHelpMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Column 0 is cast to DirectHelpType without validation, and the two category
					// strings are kept untranslated.
					yield return new DirectHelpMaster(
						(DirectHelpType)reader.GetInt32(0),
						reader.GetString(1),
						reader.GetString(2));
				}
			}
		}

		public override string ToString()
		{
			return "DirectHelpMaster(help_type=" + help_type + ", help_big_category=" + help_big_category + ", help_small_category=" + help_small_category + ")";
		}
	}
}
