using System;
using System.Collections.Generic;
using Sisters;

namespace DataModelRemote
{
	public interface IRewardServiceRemote
	{
		void NotOpenedList(Action<RewardNotOpenedListResponse> callback);
		void OpenedHistory(Action<RewardOpenedHistoryResponse> callback);
		void Retrieve(IList<long> rewardIds, List<int> preAchievedIds, Action<RewardRetrieveResponse> callback);
	}
}
