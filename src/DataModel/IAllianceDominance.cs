/*
 * Alliance data for the dominance event, combining sortied soldier data with base dominance data.
 * The ranking and rival rank lookups take a callback and deliver their results through it.
 * GetAllianceScore returns the score for an award type directly.
 */
using System;
using System.Collections.Generic;

namespace DataModel
{
	/// <summary>
	/// 部族対抗戦の部族データ
	/// </summary>
	public interface IAllianceDominance : IBattleSortiedSoldiersData, IBaseDominanceData
	{
		void GetMyAllianceRanking(Sisters.DominanceRankingAwardType award_type, Action<IList<Sisters.DominanceAllianceRanking>> onResponse);
		void GetMemberRanking(Sisters.DominanceRankingAwardType award_type, Action<Sisters.DominanceMemberRankingInfo> onResponse);
		int GetAllianceScore(Sisters.DominanceRankingAwardType award_type);
		void GetRivalAllianceTotalRank(int rival_person_id, Action<int> onResponse);
	}
}
