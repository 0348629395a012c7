/*
 * Reads dominance_ranking_reward_m, where each row ties a dominance_id and division_id to an award
 * type, a rank_range_over bound and an optional ranking reward pack id. It is the only master here
 * with a nullable column, and LoadAll checks that column for NULL before reading it.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class DominanceRankingRewardMaster
	{
		private const string SELECT_STMT = "SELECT dominance_id, division_id, award_type, rank_range_over, ranking_reward_pack_id FROM dominance_ranking_reward_m";

		public readonly int dominance_id;
		public readonly int division_id;
		public readonly DominanceRankingAwardType award_type;
		public readonly int rank_range_over;
		/// <summary>
		/// Null when the column is NULL, so callers must test HasValue before using it as a pack
		/// id.
		/// </summary>
		public readonly int? ranking_reward_pack_id;

		public DominanceRankingRewardMaster(int dominance_id, int division_id, DominanceRankingAwardType award_type, int rank_range_over, int? ranking_reward_pack_id)
		{
			this.dominance_id = dominance_id;
			this.division_id = division_id;
			this.award_type = award_type;
			this.rank_range_over = rank_range_over;
			this.ranking_reward_pack_id = ranking_reward_pack_id;
		}

		public static IEnumerable<DominanceRankingRewardMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// For column 4, IsDBNull is checked first: a NULL gives (int?)null, while a
					// value such as 12 becomes 12 wrapped in an int?.
					yield return new DominanceRankingRewardMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						(DominanceRankingAwardType)reader.GetInt32(2),
						reader.GetInt32(3),
						reader.IsDBNull(4) ? (int?)null : reader.GetInt32(4));
				}
			}
		}

		public override string ToString()
		{
			return "DominanceRankingRewardMaster(dominance_id=" + dominance_id + ", division_id=" + division_id + ", award_type=" + award_type + ", rank_range_over=" + rank_range_over + ", ranking_reward_pack_id=" + ranking_reward_pack_id + ")";
		}
	}
}
