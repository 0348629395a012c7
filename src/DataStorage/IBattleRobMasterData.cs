/*
 * Declares a lookup of rob battle reward rows for one tier class id.
 */
using Sisters;
using System.Collections.Generic;

namespace DataStorage
{
	public interface IBattleRobMasterData
	{
		IEnumerable<BattleRobRewardMaster> GetBattleRobRewardMasterTierClassMId(int tierClassMId);
	}
}
