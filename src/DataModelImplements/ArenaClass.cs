/*
 * Wraps an arena class master for display, exposing its name and type and building its optional
 * reward pack into a new list of SyncReward objects on each call.
 */
using System.Collections;
using System.Collections.Generic;
using Sisters;
using DataModel;

namespace DataModelImplements
{
	public class ArenaClass : IArenaClass
	{
		private ArenaClassMaster master;

		public ArenaClass(ArenaClassMaster master)
		{
			this.master = master;
		}

		public string Name { get { return master.Name; } }
		public ArenaClassType ClassType { get { return master.arena_class_type; } }

		public IList<ISyncReward> GetRewards()
		{
			// Returns null, not an empty list, when there is no pack id and also when the pack is
			// not found.
			if(master.arena_reward_pack_id == null)
				return null;

			var rewardMaster = G.syncMRepos.GetArenaRewardPack((int)master.arena_reward_pack_id);
			if(rewardMaster == null)
				return null;

			var rewards = new List<ISyncReward>();
			foreach(var rewardItem in rewardMaster)
				rewards.Add(new SyncReward(rewardItem));

			return rewards;
		}
	}
}
