/*
 * Reads battle_log_m into immutable records, each with a UI key, an optional situation, a priority
 * and an argument count. LoadAll streams rows on demand, and ToString prints them.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleLogMaster
	{
		const string SELECT_STMT = "SELECT ui_key, situation, priority, args_count FROM battle_log_m";
		public readonly string ui_key;
		/// <summary>
		/// Nullable, so a NULL situation column stays distinguishable from any enum member,
		/// including the one with value 0.
		/// </summary>
		public readonly BattleLogSituation? situation;
		public readonly int priority;
		public readonly int args_count;

		public BattleLogMaster(string ui_key, BattleLogSituation? situation, int priority, int args_count)
		{
			this.ui_key = ui_key;
			this.situation = situation;
			this.priority = priority;
			this.args_count = args_count;
		}

		public static IEnumerable<BattleLogMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query;
			// The default empty whereClause returns every log row; other text is appended after
			// WHERE.
			if (whereClause != string.Empty)
			{
				query = "SELECT ui_key, situation, priority, args_count FROM battle_log_m WHERE " + whereClause;
			}
			else
			{
				query = SELECT_STMT;
			}
			using (var reader = conn.ExecuteQuery(query))
			{
				while (reader.Read())
				{
					// A NULL situation yields null. A non-NULL integer is cast to
					// BattleLogSituation without any range check, so undefined values are kept
					// numerically.
					yield return new BattleLogMaster(
						reader.GetString(0),
						reader.IsDBNull(1) ? (BattleLogSituation?)null : (BattleLogSituation)reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetInt32(3)
					);
				}
			}
		}

		public override string ToString()
		{
			// A null situation concatenates as empty text, giving "situation=," in the output.
			return "BattleLogMaster(ui_key=" + ui_key + ", situation=" + situation + ", priority=" + priority + ", args_count=" + args_count + ")";
		}
	}
}
