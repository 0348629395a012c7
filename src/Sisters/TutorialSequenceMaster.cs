/*
 * Reads tutorial_sequence_m, where each row is one step of a tutorial identified by tutorial_id
 * and sequence_no. Each step has a message, its position, a command, an optional target value and
 * a waiting time.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class TutorialSequenceMaster
	{
		private const string SELECT_STMT = "SELECT tutorial_id, sequence_no, message, message_position, command, target_value, waiting_time FROM tutorial_sequence_m";

		public readonly int tutorial_id;
		public readonly int sequence_no;
		public readonly string message;
		public readonly TutorialMessagePosition message_position;
		public readonly TutorialCommand command;
		/// <summary>
		/// Null when the step's column is NULL; the other integer columns are not checked.
		/// </summary>
		public readonly int? target_value;
		public readonly int waiting_time;

		public TutorialSequenceMaster(int tutorial_id, int sequence_no, string message, TutorialMessagePosition message_position, TutorialCommand command, int? target_value, int waiting_time)
		{
			this.tutorial_id = tutorial_id;
			this.sequence_no = sequence_no;
			this.message = message;
			this.message_position = message_position;
			this.command = command;
			this.target_value = target_value;
			this.waiting_time = waiting_time;
		}

		/// <summary>
		/// Lazy. No ORDER BY is added, so rows arrive in whatever order the database returns them,
		/// and an empty whereClause loads the steps of every tutorial.
		/// </summary>
		public static IEnumerable<TutorialSequenceMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Columns map by index to the constructor; message_position and command are
					// cast from integers.
					yield return new TutorialSequenceMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetString(2),
						(TutorialMessagePosition)reader.GetInt32(3),
						(TutorialCommand)reader.GetInt32(4),
						reader.IsDBNull(5) ? (int?)null : reader.GetInt32(5),
						reader.GetInt32(6));
				}
			}
		}

		public override string ToString()
		{
			return "TutorialSequenceMaster(tutorial_id=" + tutorial_id + ", sequence_no=" + sequence_no + ", message=" + message + ", message_position=" + message_position + ", command=" + command + ", target_value=" + target_value + ", waiting_time=" + waiting_time + ")";
		}

		/// <summary>
		/// Translates the stored message text on every read.
		/// </summary>
		public string Message { get { return Localizer.Translate(message); } }
	}
}
