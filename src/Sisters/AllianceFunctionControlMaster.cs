/*
 * Represents rows of alliance_function_control_m, each pairing a start/end integer pair with five
 * boolean permissions and an error message key. LoadAll issues the nine-column SELECT, optionally
 * with caller WHERE text, and maps each row by position, reading columns 3 through 7 with
 * GetBoolean. ErrorMessageKey returns the translated text of error_message_key rather than the key
 * itself.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class AllianceFunctionControlMaster
	{
		private const string SELECT_STMT =
            "SELECT id, start, end, can_establish, can_leave, can_join, can_dissolve, can_kick, error_message_key" +
			" FROM alliance_function_control_m";

		public readonly int id;
		/// <summary>
		/// Stored as read; this class applies no ordering rule between start and end.
		/// </summary>
		public readonly int start;
		public readonly int end;
		public readonly bool can_establish;
		public readonly bool can_leave;
		public readonly bool can_join;
		public readonly bool can_dissolve;
		public readonly bool can_kick;
		public readonly string error_message_key;

		public AllianceFunctionControlMaster(int id, int start, int end, bool can_establish, bool can_leave, bool can_join, bool can_dissolve, bool can_kick, string error_message_key)
		{
			this.id = id;
			this.start = start;
			this.end = end;
			this.can_establish = can_establish;
			this.can_leave = can_leave;
			this.can_join = can_join;
			this.can_dissolve = can_dissolve;
			this.can_kick = can_kick;
			this.error_message_key = error_message_key;
		}

		public static IEnumerable<AllianceFunctionControlMaster> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			if(whereClause != string.Empty)
				query = "SELECT id, start, end, can_establish, can_leave, can_join, can_dissolve, can_kick, error_message_key" +
					" FROM alliance_function_control_m" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// The arguments are named, but the ordinals 0–8 must still follow the column
					// order of the SELECT text, and columns 3–7 must hold values GetBoolean
					// accepts.
					yield return new AllianceFunctionControlMaster(
						id: reader.GetInt32(0),
						start: reader.GetInt32(1),
						end: reader.GetInt32(2),
						can_establish: reader.GetBoolean(3),
						can_leave: reader.GetBoolean(4),
						can_join: reader.GetBoolean(5),
						can_dissolve: reader.GetBoolean(6),
						can_kick: reader.GetBoolean(7),
						error_message_key: reader.GetString(8)
                        );
				}
			}
		}

		public override string ToString()
		{
			return "AllianceFunctionControlMaster(id=" +
				id +
				 ", " + "start=" +
				start +
				 ", " + "end=" +
				end +
				 ", " + "can_establish=" +
				can_establish +
				 ", " + "can_leave=" +
				can_leave +
				 ", " + "can_join=" +
				can_join +
				 ", " + "can_dissolve=" +
				can_dissolve +
				 ", " + "can_kick=" +
				can_kick +
				 ", " + "error_message_key=" +
				error_message_key +
				")";
		}

		/// <summary>
		/// Returns Localizer.Translate(error_message_key) afresh on each get; use the field for the
		/// raw key.
		/// </summary>
		public string ErrorMessageKey
		{
			get { return Localizer.Translate(error_message_key); }
		}
	}
}
