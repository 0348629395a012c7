/*
 * Lookups for arena class, arena reward pack, sync daily reward, sync battle map and battle
 * comment master data, mostly returned as sequences.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sisters;

namespace DataStorage
{
	public interface ISyncMasterRepository
	{
		IEnumerable<ArenaClassMaster> GetArenaClassList(int arenaId);

		ArenaClassMaster GetArenaClass(int arenaId, ArenaClassType classType);

		IEnumerable<ArenaRewardPackMaster> GetArenaRewardPack(int arenaRewardPackId);

		IEnumerable<SyncDailyRewardMaster> GetSyncDailyRewardMasterList(int syncRewardId, SyncDailyRewardType rewardType);

		IEnumerable<SyncDailyRewardPackMaster> GetSyncDailyRewardPackMasterList(int rewardPackId);

		/// <summary>
		/// This is the only member returning an IList, so callers get indexed access and a count.
		/// </summary>
		IList<SyncBattleMapMaster> GetSyncBattleMaps();

		IEnumerable<SyncBattleCommentMaster> GetComments(SyncBattleCommentSituation situation);

		SyncBattleCommentMaster GetComment(int id);
	}

}
