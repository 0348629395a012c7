/*
 * Loads dominance_daily_reward_m, where each row defines, for a dominance_id and day, one daily_id
 * with its reward type, its name and description keys, a criterion number and the
 * daily_reward_pack_id it points to. Rows are not changed after loading. Resolving
 * daily_reward_pack_id into pack contents happens outside this class, using the rows of the pack
 * master.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class DominanceDailyRewardMaster
	{
		/// <summary>
		/// Eight columns, whose order the reader indices 0 to 7 mirror; columns 4 and 5 are text
		/// and the rest are integers.
		/// </summary>
		private const string SELECT_STMT = "SELECT dominance_id, day, daily_id, daily_reward_type, name, description, criterion, daily_reward_pack_id FROM dominance_daily_reward_m";

		public readonly int dominance_id;
		public readonly int day;
		public readonly int daily_id;
		public readonly DominanceDailyRewardType daily_reward_type;
		public readonly string name;
		public readonly string description;
		public readonly int criterion;
		public readonly int daily_reward_pack_id;

		public DominanceDailyRewardMaster(int dominance_id, int day, int daily_id, DominanceDailyRewardType daily_reward_type, string name, string description, int criterion, int daily_reward_pack_id)
		{
			this.dominance_id = dominance_id;
			this.day = day;
			this.daily_id = daily_id;
			this.daily_reward_type = daily_reward_type;
			this.name = name;
			this.description = description;
			this.criterion = criterion;
			this.daily_reward_pack_id = daily_reward_pack_id;
		}

		public static IEnumerable<DominanceDailyRewardMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// daily_reward_type is cast from column 3 without a range check; name and
					// description are stored raw, and this class has no translating property for
					// them.
					yield return new DominanceDailyRewardMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetInt32(2),
						(DominanceDailyRewardType)reader.GetInt32(3),
						reader.GetString(4),
						reader.GetString(5),
						reader.GetInt32(6),
						reader.GetInt32(7));
				}
			}
		}

		public override string ToString()
		{
			return "DominanceDailyRewardMaster(dominance_id=" + dominance_id + ", day=" + day + ", daily_id=" + daily_id + ", daily_reward_type=" + daily_reward_type + ", name=" + name + ", description=" + description + ", criterion=" + criterion + ", daily_reward_pack_id=" + daily_reward_pack_id + ")";
		}
	}
}
