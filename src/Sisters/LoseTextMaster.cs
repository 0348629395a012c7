/*
 * Loads lose_text_m rows as graphic and key pairs through a lazily run query. The dic_key field
 * keeps the raw key, while DicKey returns its Localizer.Translate result each time it is read.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class LoseTextMaster
	{
		private const string SELECT_STMT = "SELECT graphic, dic_key FROM lose_text_m";

		public readonly string graphic;
		public readonly string dic_key;

		public LoseTextMaster(string graphic, string dic_key)
		{
			this.graphic = graphic;
			this.dic_key = dic_key;
		}

		public static IEnumerable<LoseTextMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			// The reader stays open while the caller iterates. It is disposed when the loop
			// finishes or a foreach is abandoned.
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new LoseTextMaster(
						reader.GetString(0),
						reader.GetString(1));
				}
			}
		}

		public override string ToString()
		{
			return "LoseTextMaster(graphic=" + graphic + ", dic_key=" + dic_key + ")";
		}

		public string DicKey { get { return Localizer.Translate(dic_key); } }
	}
}
