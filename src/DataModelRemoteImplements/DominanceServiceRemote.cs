/*
 * Wraps the server's dominance endpoints. Each Call method builds a string-to-string parameter
 * map, with lists and dictionaries turned into JSON text and enums sent as their integer values.
 * It then hands that map to G.CallAPI with the same three trailing flags (false, false, true) and
 * forwards errorCallback unchanged. When the success handler runs, the raw response dictionary is
 * wrapped in the matching response type and passed to onResponse if one was given. The class has
 * no fields, so nothing is shared between calls.
 */
using System;
using System.Collections.Generic;
using DataModelRemote;
using Sisters;
using MiniJSON;
using DataModelImplements;

namespace DataModelRemoteImplements
{
	public class DominanceServiceRemote : IDominanceServiceRemote
	{
		public DominanceServiceRemote()
		{
		}

		public void CallGetDominanceInfo(Action<DominanceGetDominanceInfoResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
		{
			var path = "/dominance/get_dominance_info";
			// The map is empty because this endpoint takes no arguments, but it is still passed to
			// CallAPI.
			var param = new Dictionary<string, string>();
			G.CallAPI(
				path,
				param,
				(Dictionary<string, object> data) =>
				{
					// onResponse may be null; in that case the response object is never built.
					if (onResponse != null) 
					{
						onResponse(new DominanceGetDominanceInfoResponse(data));
					}
				},
				errorCallback,
				false,
				false,
				true
			);
		}

		public void CallReadTutorial(Action onResponse, Dictionary<ErrorCode, Action> errorCallback)
		{
			var path = "/dominance/read_tutorial";
			var param = new Dictionary<string, string>();
			G.CallAPI(
				path,
				param,
				(Dictionary<string, object> data) =>
				{
					// The response data is ignored; onResponse only signals that the success
					// handler ran.
					if (onResponse != null) 
					{
						onResponse();
					}
				},
				errorCallback,
				false,
				false,
				true
			);
		}

		public void CallStartBattle(Int64 rivalPersonId, Int32 map_id, IList<Int32> used_items, List<Int32> preAchievedIds, long revengeId, Action<DominanceStartBattleResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
		{
			var path = "/dominance/start_battle";
			// The rival id is 64-bit while map_id is 32-bit. used_items and preAchievedIds go out
			// as JSON arrays such as [3,5], and preAchievedIds uses the key objective_ids, the
			// same key CallFinishBattle uses. revengeId is always sent, even when it is zero.
			var param = new Dictionary<string, string>(){
				{"rival_person_id", rivalPersonId.ToString()},
				{"map_id", map_id.ToString()},
				{"used_items", Json.Serialize(used_items)},
				{"objective_ids", Json.Serialize (preAchievedIds)},
				{"revenge_id", revengeId.ToString()},
			};
			G.CallAPI(
				path,
				param,
				(Dictionary<string, object> data) =>
				{
					if (onResponse != null) 
					{
						onResponse(new DominanceStartBattleResponse(data));
					}
				},
				errorCallback,
				false,
				false,
				true
			);
		}

		public void CallFinishBattle(BattleFinishReason finishedReason, Int64 damageRatio, IDictionary<DominanceEvaluationAxis, Int32> evaluationParams, IList<SortieSoldier> sortieSoldiers, List<Int32> preAchievedIds, Action<DominanceFinishBattleResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback )
		{
			var path = "/dominance/finish_battle";
			var sorties = new List<string>();
			// sortieSoldiers must be non-null, or the foreach throws. Each soldier becomes a JSON
			// string here, and that list of strings is serialized again below. As a result,
			// sortie_soldiers is a JSON array of strings that each hold an object, not an array of
			// objects.
			foreach (SortieSoldier ss in sortieSoldiers)
			{
				sorties.Add(Json.Serialize(ss.Serialize()));
			}
			// finishedReason goes out as its underlying integer and damageRatio as a 64-bit
			// decimal string. The whole evaluationParams dictionary is passed to Json.Serialize in
			// one step.
			var param = new Dictionary<string, string>(){
				{"finished_reason", ((Int32)finishedReason).ToString()},
				{"damage_ratio", damageRatio.ToString()},
				{"evaluation_params", Json.Serialize(evaluationParams)},
				{"sortie_soldiers", Json.Serialize (sorties)},
				{"objective_ids", Json.Serialize (preAchievedIds)},
			};

			G.CallAPI(
				path,
				param,
				(Dictionary<string, object> data) =>
				{
					if (onResponse != null) 
					{
						onResponse(new DominanceFinishBattleResponse(data));
					}
				},
				errorCallback,
				false,
				false,
				true
			);
		}

		public void CallMyRanking(DominanceRankingAwardType awardType, Action<DominanceMyRankingListResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
		{
			var path = "/dominance/my_ranking";
			// Only the award type is sent, as its integer value; no person or alliance id is
			// passed.
			var param = new Dictionary<string, string>()
			{
				{"award_type", ((Int32)awardType).ToString()},
			};

			G.CallAPI(
				path,
				param,
				(Dictionary<string, object> data) =>
				{
					if (onResponse != null)
					{
						onResponse(new DominanceMyRankingListResponse(data));
					}
				},
				errorCallback,
				false,
				false,
				true
			);
		}

		public void CallMyAllianceRanking(DominanceRankingAwardType awardType, Action<DominanceMyAllianceRankingListResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
		{
			var path = "/dominance/my_alliance_ranking";
			var param = new Dictionary<string, string>()
			{
				{"award_type", ((Int32)awardType).ToString()},
			};

			G.CallAPI(
				path,
				param,
				(Dictionary<string, object> data) =>
				{
					if (onResponse != null)
					{
						onResponse(new DominanceMyAllianceRankingListResponse(data));
					}
				},
				errorCallback,
				false,
				false,
				true
			);
		}

		public void CallRanking(Int32 divisionId, DominanceRankingAwardType awardType, Int32 offset, Action<DominanceRankingListResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback )
		{
			var path = "/dominance/ranking";
			// divisionId and offset are passed through unchecked, so a negative offset reaches the
			// server as it is.
			var param = new Dictionary<string, string>(){
				{"division_id", divisionId.ToString()},
				{"award_type", ((Int32)awardType).ToString()},
				{"offset", offset.ToString()},
			};

			G.CallAPI(
				path,
				param,
				(Dictionary<string, object> data) =>
				{
					if (onResponse != null) 
					{
						onResponse(new DominanceRankingListResponse(data));
					}
				},
				errorCallback,
				false,
				false,
				true
			);
		}

		public void CallAllianceRanking(DominanceRankingAwardType awardType, Int32 offset, Action<DominanceAllianceRankingListResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
		{
			var path = "/dominance/alliance_ranking";
			// The parameters are the same as in CallRanking, minus the division id.
			var param = new Dictionary<string, string>(){
				{"award_type", ((Int32)awardType).ToString()},
				{"offset", offset.ToString()},
			};

			G.CallAPI(
				path,
				param,
				(Dictionary<string, object> data) =>
				{
					if (onResponse != null)
					{
						onResponse(new DominanceAllianceRankingListResponse(data));
					}
				},
				errorCallback,
				false,
				false,
				true
			);
		}

		public void CallMemberRanking(DominanceRankingAwardType awardType, Action<DominanceMemberRankingInfoResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
		{
			var path = "/dominance/member_ranking";
			var param = new Dictionary<string, string>()
			{
				{"award_type", ((Int32)awardType).ToString()},
			};

			G.CallAPI(
				path,
				param,
				(Dictionary<string, object> data) =>
				{
					if (onResponse != null)
					{
						onResponse(new DominanceMemberRankingInfoResponse(data));
					}
				},
				errorCallback,
				false,
				false,
				true
			);
		}

		/// <summary>
		/// Builds a JSON array with one object per dictionary entry, without any network call. For
		/// example, {3: 10} becomes [{"battle_soldier_m_id":3,"decreased_amount":10}], and an empty
		/// dictionary gives []. Entries follow the dictionary's enumeration order. Nothing in this
		/// class calls it.
		/// </summary>
		public string DecreasedSoldierJson(Dictionary<Int32, Int32> dic)
		{
			var jsonList = new List<Dictionary<string, Int32>>();
			foreach(KeyValuePair <Int32, Int32> kvp in dic)
			{
				jsonList.Add(new Dictionary<string, Int32>() {
					{"battle_soldier_m_id", kvp.Key},
					{"decreased_amount", kvp.Value},
				});					
			}
			return Json.Serialize(jsonList);
		}

		public void CallRivalAllianceTotalRank(Int32 rival_person_id, Action<DominanceRivalAllianceTotalRankResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback )
		{
			var path = "/dominance/rival_alliance_total_rank";
			// Unlike CallStartBattle, the rival id here is 32-bit.
			var param = new Dictionary<string, string>(){
				{"rival_person_id", rival_person_id.ToString()},
			};

			G.CallAPI(
				path,
				param,
				(Dictionary<string, object> data) =>
				{
					if (onResponse != null) 
					{
						onResponse(new DominanceRivalAllianceTotalRankResponse(data));
					}
				},
				errorCallback,
				false,
				false,
				true
			);
		}
	}
}
