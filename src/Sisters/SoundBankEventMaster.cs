/*
 * Loads sound_bank_event_m rows as immutable records, each giving a platform integer, an event
 * name and a bank path. The platform stays a plain int with no enum check. Passing a whereClause
 * such as "platform = 1" narrows the rows to one value.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class SoundBankEventMaster
	{
		private const string SELECT_STMT = "SELECT platform, event_name, bank_path FROM sound_bank_event_m";

		public readonly int platform;
		public readonly string event_name;
		public readonly string bank_path;

		public SoundBankEventMaster(int platform, string event_name, string bank_path)
		{
			this.platform = platform;
			this.event_name = event_name;
			this.bank_path = bank_path;
		}

		public static IEnumerable<SoundBankEventMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new SoundBankEventMaster(
						reader.GetInt32(0),
						reader.GetString(1),
						reader.GetString(2));
				}
			}
		}

		public override string ToString()
		{
			return "SoundBankEventMaster(platform=" + platform + ", event_name=" + event_name + ", bank_path=" + bank_path + ")";
		}
	}
}
