/*
 * One daily mission entry: ID, text, reward type, an int criterion and the rewards it grants.
 */
using System.Collections.Generic;

namespace DataModel
{
    // 列強戦の、デイリーミッション報酬情報
    public interface IDominanceDailyReward
    {
        int DailyId { get; }
        string Name { get; }
        string Description { get; }
        Sisters.DominanceDailyRewardType DailyRewardType { get; }
        int Criterion { get; }

        IList<IDominanceReward> Rewards { get; }
    }
}
