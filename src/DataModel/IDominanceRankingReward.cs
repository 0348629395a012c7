/*
 * Rewards for one rank range, bounded by TargetRankStart and TargetRankEnd.
 */
using System.Collections.Generic;

namespace DataModel
{
    // 列強戦の、順位ごとのランキング報酬情報
    public interface IDominanceRankingReward
    {
        int TargetRankStart { get; }
        int TargetRankEnd { get; }

        IList<IDominanceReward> Rewards { get; }
    }
}
