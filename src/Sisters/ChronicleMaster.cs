using System.Collections.Generic;

namespace Sisters
{
	public class ChronicleMaster
	{
		private const string SELECT_STMT = "SELECT chronicle_id, term_display_start, term_display_end FROM chronicle_m";

		public readonly int chronicle_id;
		public readonly int term_display_start;
		public readonly int term_display_end;

		public ChronicleMaster(int chronicle_id, int term_display_start, int term_display_end)
		{
			this.chronicle_id = chronicle_id;
			this.term_display_start = term_display_start;
			this.term_display_end = term_display_end;
		}

		public static IEnumerable<ChronicleMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new ChronicleMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2));
				}
			}
		}

		public override string ToString()
		{
			return "ChronicleMaster(chronicle_id=" + chronicle_id + ", term_display_start=" + term_display_start + ", term_display_end=" + term_display_end + ")";
		}
	}
}
