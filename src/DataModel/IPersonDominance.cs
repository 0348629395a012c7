/*
 * Adds a ranking request by award type on top of combined sortie and dominance data.
 */
using System.Collections.Generic;
using Sisters;

namespace DataModel
{
    public interface IPersonDominance : IBattleSortiedSoldiersData, IBaseDominanceData
    {
        void GetMyRanking(DominanceRankingAwardType award_type, System.Action<IList<DominanceRanking>> onResponse);
    }
}
