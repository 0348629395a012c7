/*
 * Loads sync_daily_reward_m rows into immutable records. Each holds a reward id, a
 * SyncDailyRewardType, a daily id, a name, an integer criterion and a daily_reward_pack_id.
 * LoadAll runs the query lazily and maps the six columns by position, in the order of SELECT_STMT.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class SyncDailyRewardMaster
	{
		private const string SELECT_STMT = "SELECT sync_reward_id, daily_reward_type, daily_id, name, criterion, daily_reward_pack_id FROM sync_daily_reward_m";

		public readonly int sync_reward_id;
		public readonly SyncDailyRewardType daily_reward_type;
		public readonly int daily_id;
		/// <summary>
		/// Stored exactly as read; this class has no Localizer.Translate property for it.
		/// </summary>
		public readonly string name;
		public readonly int criterion;
		/// <summary>
		/// Non-nullable here, so LoadAll reads this column without an IsDBNull check and never
		/// turns it into null.
		/// </summary>
		public readonly int daily_reward_pack_id;

		public SyncDailyRewardMaster(int sync_reward_id, SyncDailyRewardType daily_reward_type, int daily_id, string name, int criterion, int daily_reward_pack_id)
		{
			this.sync_reward_id = sync_reward_id;
			this.daily_reward_type = daily_reward_type;
			this.daily_id = daily_id;
			this.name = name;
			this.criterion = criterion;
			this.daily_reward_pack_id = daily_reward_pack_id;
		}

		public static IEnumerable<SyncDailyRewardMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new SyncDailyRewardMaster(
						reader.GetInt32(0),
						(SyncDailyRewardType)reader.GetInt32(1),
						reader.GetInt32(2),
						reader.GetString(3),
						reader.GetInt32(4),
						reader.GetInt32(5));
				}
			}
		}

		public override string ToString()
		{
			return "SyncDailyRewardMaster(sync_reward_id=" + sync_reward_id + ", daily_reward_type=" + daily_reward_type + ", daily_id=" + daily_id + ", name=" + name + ", criterion=" + criterion + ", daily_reward_pack_id=" + daily_reward_pack_id + ")";
		}
	}
}
