/*
 * Builds where clauses by concatenating numeric ids, enum values cast to int and timestamps, then
 * hands them to each master type's LoadAll. Nothing is cached, so every call queries the
 * connection again. Where an ORDER BY is appended to the where text, it sets the order of the
 * returned rows; otherwise order is whatever the store returns. The two term lookups reduce their
 * results to a single row with FirstOrDefault.
 */
using System.Linq;
using System.Collections.Generic;
using DataStorage;
using Sisters;

namespace DataStorageImplements
{
	public class DominanceMasterRepositorySqlite : IDominanceMasterRepository
	{
		SqliteConnection conn;
		
		public DominanceMasterRepositorySqlite(SqliteConnection conn)
		{
			this.conn = conn;
		}
		
		/// <summary> 査定の設定値を取得する </summary>
		public IEnumerable<DominanceEvaluationAxisMaster> GetDominanceEvaluationAxisMaster(int dominanceId)
		{
			string where = "dominance_id = " + dominanceId;
			return DominanceEvaluationAxisMaster.LoadAll(conn, where);
		}

		/// <summary> 現在開催中の天下統一大戦マスタ情報を取得する </summary>
		public DominanceMaster GetMostRecentTermDominanceMaster(long now)
		{
			// A term counts as current when start <= now < end; if several overlap, the one ending
			// latest wins because rows are sorted by end descending. Example: now = 100 with
			// windows [50,150) and [80,200) returns the second one. No active term gives the
			// default.
			string where = "term_display_start <= " + now + " AND term_display_end > " + now + " ORDER BY term_display_end desc";
			return DominanceMaster.LoadAll(conn, where).FirstOrDefault();
		}

		/// <summary> 次回開催の天下統一大戦マスタ情報を取得する </summary>
		public DominanceMaster GetNextTermDominanceMaster(long now)
		{
			// Picks the earliest term whose display start is strictly after now. Example: now =
			// 100 with starts 120 and 300 gives 120. A term already displaying is excluded.
			string where = "term_display_start > " + now + " ORDER BY term_display_start";
			return DominanceMaster.LoadAll(conn, where).FirstOrDefault();
		}

		/// <summary> 天下統一大戦で使用する階級ごとの詳細情報の config を返す </summary>
		public IEnumerable<DominanceTierDivisionDetailMaster> GetDominanceTierDivisionDetailMasterList(int dominanceId)
		{
			// Rows come back in ascending division_id order.
			string where = "dominance_id = " + dominanceId + " ORDER BY division_id";
			return DominanceTierDivisionDetailMaster.LoadAll(conn, where);
		}
		
		/// <summary> 天下統一大戦ランキング報酬の config を返す </summary>
		public IEnumerable<DominanceRankingRewardMaster> GetDominanceRankingRewardMasterList(int dominanceId, int divisionId, DominanceRankingAwardType awardType)
		{
			// All three filters must match, and rows are ordered by rank_range_over ascending.
			string where = "dominance_id = " + dominanceId + " AND division_id = " + divisionId + " AND award_type = " + (int)awardType + " ORDER BY rank_range_over";
			return DominanceRankingRewardMaster.LoadAll(conn, where);
		}

		/// <summary> 天下統一大戦ランキング報酬のパック情報を取得する </summary>
		public IEnumerable<DominanceRankingRewardPackMaster> GetDominanceRankingRewardPackMasterList(int rewardPackId)
		{
			// Pack contents are ordered by sort_id.
			string where = "reward_pack_id = " + rewardPackId + " ORDER BY sort_id";
			return DominanceRankingRewardPackMaster.LoadAll(conn, where);
		}

		/// <summary> 天下統一大戦デイリー報酬の config を返す </summary>
		public IEnumerable<DominanceDailyRewardMaster> GetDominanceDailyRewardMasterList(int dominanceId, int day)
		{
			// No ORDER BY, so reward rows for the day come back in store order.
			string where = "dominance_id = " + dominanceId + " AND day = " + day + " ";
			return DominanceDailyRewardMaster.LoadAll(conn, where);
		}

		/// <summary> 天下統一大戦デイリー報酬のパック情報を取得する </summary>
		public IEnumerable<DominanceDailyRewardPackMaster> GetDominanceDailyRewardPackMasterList(int rewardPackId)
		{
			string where = "reward_pack_id = " + rewardPackId + " ORDER BY sort_id";
			return DominanceDailyRewardPackMaster.LoadAll(conn, where);
		}
		
		/// <summary> 天下統一大戦地図表示マップ位置座標情報を取得する </summary>
		public IEnumerable<DominanceWorldMapPositionMaster> GetDominanceWorldMapPositionMasterList(int dominanceId)
		{
			string where = "dominance_id = " + dominanceId + " ";
			return DominanceWorldMapPositionMaster.LoadAll(conn, where);
		}

		/// <summary> 天下統一大戦戦場地図情報を取得する </summary>
		public IEnumerable<DominanceBattleMapMaster> GetDominanceBattleMapMasterList(int dominanceId)
		{
			string where = "dominance_id = " + dominanceId + " ";
			return DominanceBattleMapMaster.LoadAll(conn, where);
		}
		
		/// <summary> 査定の設定値を取得する </summary>
		public IEnumerable<DominanceEvaluateCivilizationMaster> GetDominanceEvaluateCivilizationMaster(int dominanceId)
		{
			string where = "dominance_id = " + dominanceId + " ";
			return DominanceEvaluateCivilizationMaster.LoadAll(conn, where);
		}

		/// <summary> 査定の設定値を取得する </summary>
		public IEnumerable<DominanceEvaluateCivilizationHeroMaster> GetDominanceEvaluateCivilizationHeroMaster(int dominanceId)
		{
			string where = "dominance_id = " + dominanceId + " ";
			return DominanceEvaluateCivilizationHeroMaster.LoadAll(conn, where);
		}
		
		/// <summary> 査定の設定値を取得する </summary>
		public IEnumerable<DominanceEvaluateHeroMaster> GetDominanceEvaluateHeroMaster(int dominanceId)
		{
			string where = "dominance_id = " + dominanceId + " ";
			return DominanceEvaluateHeroMaster.LoadAll(conn, where);
		}

		/// <summary> 査定の設定値を取得する </summary>
		public IEnumerable<DominanceScoreCoefficientMaster> GetDominanceScoreCoefficientByTargetAxis(int dominanceId, DominanceEvaluationAxis axis)
		{
			// The axis enum is cast to int to compare with the stored evaluation_axis column.
			string where = "dominance_id = " + dominanceId + " AND evaluation_axis = " + (int)axis + " ";
			return DominanceScoreCoefficientMaster.LoadAll(conn, where);
		}
	}
}
