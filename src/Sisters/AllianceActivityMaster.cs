/*
 * Maps rows of alliance_activity_m to immutable objects pairing an AllianceActivity code with a
 * message key. LoadAll runs the fixed two-column SELECT, or the same SELECT with the caller's
 * WHERE text appended, and yields one object per row. ActivityMessage passes the stored key
 * through Localizer.Translate on every read.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class AllianceActivityMaster
	{
		private const string SELECT_STMT =
            "SELECT activity_id, activity_message" +
			" FROM alliance_activity_m";

		/// <summary>
		/// Stored as an integer and cast unchecked, so values outside AllianceActivity still load.
		/// </summary>
		public readonly AllianceActivity activity_id;
		public readonly string activity_message;

		public AllianceActivityMaster(AllianceActivity activity_id, string activity_message)
		{
			this.activity_id = activity_id;
			this.activity_message = activity_message;
		}

		public static IEnumerable<AllianceActivityMaster> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			if(whereClause != string.Empty)
				query = "SELECT activity_id, activity_message" +
					" FROM alliance_activity_m" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new AllianceActivityMaster(
						activity_id: (AllianceActivity)reader.GetInt32(0),
						activity_message: reader.GetString(1)
                        );
				}
			}
		}

		public override string ToString()
		{
			return "AllianceActivityMaster(activity_id=" +
				activity_id +
				 ", " + "activity_message=" +
				activity_message +
				")";
		}

		public string ActivityMessage
		{
			get { return Localizer.Translate(activity_message); }
		}
	}
}
