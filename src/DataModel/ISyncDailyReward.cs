/*
 * A daily sync reward: its ID, name, reward type, a numeric criterion and the rewards it grants.
 */
using Sisters;
using System.Collections.Generic;

namespace DataModel{
	public interface ISyncDailyReward {
		int DailyId { get; }
		string Name { get; }
		SyncDailyRewardType DailyRewardType { get; }
		int Criterion { get; }
		IList<ISyncReward> Rewards{ get; }
	}
}
