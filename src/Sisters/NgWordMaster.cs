/*
 * Loads every word of ng_word_m, or only those matching an optional WHERE condition, as
 * single-field immutable records. The query runs lazily, and no case folding or trimming is
 * applied to the words.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class NgWordMaster
	{
		private const string SELECT_STMT = "SELECT word FROM ng_word_m";

		public readonly string word;

		public NgWordMaster(string word)
		{
			this.word = word;
		}

		public static IEnumerable<NgWordMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new NgWordMaster(
						reader.GetString(0));
				}
			}
		}

		public override string ToString()
		{
			return "NgWordMaster(word=" + word + ")";
		}
	}
}
