/*
 * Reward calls over G.CallAPI, none of which pass error handlers. The two listing calls post empty
 * parameter sets and wrap the reply for the callback. Retrieve first calls
 * G.interiorServiceRemote.Save and builds and sends its request only inside Save's callback. The
 * reward request therefore waits for the save, and it is never sent if Save does not call back.
 */
using System;
using DataModelImplements;
using DataModelRemote;
using Sisters;
using System.Collections.Generic;

namespace DataModelRemoteImplements
{
	public class RewardServiceRemote : IRewardServiceRemote
	{
		public RewardServiceRemote ()
		{
		}

		public void	NotOpenedList (Action<RewardNotOpenedListResponse> callback)
		{
			var requestParams = new Dictionary<string, string> {
			};
			G.CallAPI ("/reward/not_opened_list", requestParams,
				(Dictionary<string, object> data) => {
					callback (new Sisters.RewardNotOpenedListResponse (data));
				}, null, false, false, true);
		}

		public void	OpenedHistory (Action<RewardOpenedHistoryResponse> callback)
		{
			var requestParams = new Dictionary<string, string> {
			};
			G.CallAPI ("/reward/opened_history", requestParams,
				(Dictionary<string, object> data) => {
					callback (new Sisters.RewardOpenedHistoryResponse (data));
				}, null, false, false, true);
		}

		public void	Retrieve (IList<long> rewardIds, List<int> preAchievedIds, Action<RewardRetrieveResponse> callback)
		{
			// interior-detail への保存が必要
			G.interiorServiceRemote.Save(() => {
				
				// Joins the ids with commas and no spaces, e.g. [5, 12, 7] becomes "5,12,7"; an
				// empty list gives an empty string.
				System.Text.StringBuilder strbuild = new System.Text.StringBuilder();
				for (int i = 0; i < rewardIds.Count; i++){
					if(i != 0){
						strbuild.Append(',');
					}
					strbuild.Append(rewardIds[i].ToString());
				}

				var requestParams = new Dictionary<string, string> {
					{"reward_ids", strbuild.ToString()},
					{"objective_ids", MiniJSON.Json.Serialize (preAchievedIds)},
				};
				G.CallAPI ("/reward/retrieve", requestParams,
					(Dictionary<string, object> data) => {
						callback (new Sisters.RewardRetrieveResponse (data));
					}, null, false, false, true);
			});
		}

	}
}
