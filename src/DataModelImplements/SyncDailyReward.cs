/*
 * Wraps one daily reward master for display, passing its fields through and loading its reward
 * pack as SyncReward objects.
 */
using System.Collections;
using System.Collections.Generic;
using Sisters;
using DataModel;

namespace DataModelImplements
{
	public class SyncDailyReward : ISyncDailyReward
	{
		private SyncDailyRewardMaster syncDailyRewardMaster;

		public SyncDailyReward(SyncDailyRewardMaster syncDailyRewardMaster)
		{
			this.syncDailyRewardMaster = syncDailyRewardMaster;
		}

		//ID
		public int DailyId { get { return syncDailyRewardMaster.daily_id; } }
		//名前
		public string Name { get { return syncDailyRewardMaster.name; } }
		//区分
		public SyncDailyRewardType DailyRewardType { get { return syncDailyRewardMaster.daily_reward_type; } }
		//基準値
		public int Criterion { get { return syncDailyRewardMaster.criterion; } }
		//報酬
		public IList<ISyncReward> Rewards
		{
			get
			{
				// Each read queries the repository again and returns a new list, so DailyRewards
				// gets fresh objects on every call.
				IList<ISyncReward> syncRewards = new List<ISyncReward>();
				
				var rewardMaster = G.syncMRepos.GetSyncDailyRewardPackMasterList(syncDailyRewardMaster.daily_reward_pack_id);
				foreach(var rewardItem in rewardMaster)
				{
					syncRewards.Add(new SyncReward(rewardItem));
				}

				return syncRewards;
			}
		}
	}
}
