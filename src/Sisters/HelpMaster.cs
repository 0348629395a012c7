/*
 * Loads help_m rows, each made of a big category, a small category, a description and an image
 * name, all stored as text, into immutable objects. LoadAll yields them one by one from the reader
 * and can narrow them with a caller's condition.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class HelpMaster
	{
		private const string SELECT_STMT = "SELECT help_big_category, help_small_category, description, image FROM help_m";

		public readonly string help_big_category;
		public readonly string help_small_category;
		public readonly string description;
		public readonly string image;

		public HelpMaster(string help_big_category, string help_small_category, string description, string image)
		{
			this.help_big_category = help_big_category;
			this.help_small_category = help_small_category;
			this.description = description;
			this.image = image;
		}

		public static IEnumerable<HelpMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// An empty whereClause gives the full table. Any other text becomes the WHERE
			// condition unchanged.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// All four columns are read as strings at ordinals 0 to 3, matching the order
					// of SELECT_STMT. The description is kept as stored, with no translation.
					yield return new HelpMaster(
						reader.GetString(0),
						reader.GetString(1),
						reader.GetString(2),
						reader.GetString(3));
				}
			}
		}

		public override string ToString()
		{
			return "HelpMaster(help_big_category=" + help_big_category + ", help_small_category=" + help_small_category + ", description=" + description + ", image=" + image + ")";
		}
	}
}
