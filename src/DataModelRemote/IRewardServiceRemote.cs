/*
 * Contract for reward calls: listing unopened rewards, reading the opened history, and retrieving
 * rewards by id. Each call answers through a callback rather than a return value.
 */
using DataModel;
using Sisters;
using System;
using System.Collections.Generic;

namespace DataModelRemote
{
	public interface IRewardServiceRemote
	{
		void NotOpenedList(Action<RewardNotOpenedListResponse> callback);
		void OpenedHistory(Action<RewardOpenedHistoryResponse> callback);
		void Retrieve(IList<long> rewardIds, List<int> preAchievedIds, Action<RewardRetrieveResponse> callback);
	}
}
