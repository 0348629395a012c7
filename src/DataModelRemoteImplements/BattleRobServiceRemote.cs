//////////////////////////////////////////////////////
//
//
// THIS IS AUTO GENERATED CODE
//		All modification will be lost!
//
//
//////////////////////////////////////////////////////

using System;
using System.Collections.Generic;
using DataModelRemote;
using Sisters;
using MiniJSON;
using DataModelImplements;

namespace DataModelRemoteImplements {
	/// <summary>
	/// Each method sends one request to a /battle_rob endpoint through G.CallAPI and hands the
	/// result to onResponse with ?.Invoke. A null onResponse is therefore allowed, and in that case
	/// no response object is built.
	/// </summary>
	public class BattleRobServiceRemote : IBattleRobServiceRemote {

		public void CallBattleRobInfo(Action<BattleRobInfoResponse> onResponse) {
			var payload = new Dictionary<string, string> {
			};
			G.CallAPI ("/battle_rob/battle_rob_info", payload,
				(data) => {
					onResponse?.Invoke( new BattleRobInfoResponse(data) );
				});
		}

		public void CallBattleRobShowed(
					long robId,
					Action<BattleRobInfoResponse> onResponse) {
			var payload = new Dictionary<string, string> {
				{ "rob_id", robId.ToString()},
			};
			// This reuses BattleRobInfoResponse for the reply, so the caller handles it the same
			// way as CallBattleRobInfo.
			G.CallAPI ("/battle_rob/showed_battle_rob_info", payload,
					(data) => {
						onResponse?.Invoke(new BattleRobInfoResponse(data));
					});
		}

		public void CallBattleRobStart(
					int map_id,
					IList<int> used_items,
					Action<BattleRobStartResponse> onResponse,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
				{ "map_id", map_id.ToString() },
				{ "used_items", Json.Serialize (used_items) }
			};
			G.CallAPI ("/battle_rob/start_intercept", payload,
					(data) => {
						onResponse?.Invoke(new BattleRobStartResponse(data));
					}, errorCallback);
		}

		public void CallBattleRobReStart(
					long robId,
					int map_id,
					IList<int> used_items,
					Action<BattleRobReStartResponse> onResponse,
					Dictionary<ErrorCode, Action> errorCallback) {
			// The restart payload matches the start payload, with rob_id added, and it goes to
			// restart_intercept instead of start_intercept.
			var payload = new Dictionary<string, string> {
				{ "rob_id", robId.ToString()},
				{ "map_id", map_id.ToString() },
				{ "used_items", Json.Serialize (used_items) }
			};
			G.CallAPI ("/battle_rob/restart_intercept", payload,
					(data) => {
						onResponse?.Invoke(new BattleRobReStartResponse(data));
					}, errorCallback);
		}

		public void CallBattleRobFinish(
					BattleFinishReason finishType,
					long damageRatio,
					IList<SortieSoldier> sortieSoldiers,
					List<int> preAchievedIds,
					Action<BattleRobFinishResponse> onResponse,
					Dictionary<ErrorCode, Action> errorCallback) {
			// As in the alliance revenge finish, each soldier is serialized to a JSON string, and
			// the list of those strings is serialized again.
			var sortieSoldiersPayload = new List<string>();
			foreach (var sortieSoldier in sortieSoldiers) {
				sortieSoldiersPayload.Add(Json.Serialize(sortieSoldier.Serialize()));
			}
			// The finish payload carries no rob id. It sends the finish reason as an integer under
			// finished_reason, along with the damage ratio, the soldiers and the objective ids.
			var payload = new Dictionary<string, string> {
				{ "finished_reason", ((int)finishType).ToString() },
				{ "damage_ratio", damageRatio.ToString() },
				{ "sortie_soldiers", Json.Serialize(sortieSoldiersPayload) },
				{ "objective_ids", Json.Serialize(preAchievedIds) },
			};

			G.CallAPI("/battle_rob/finish", payload,
					(data) => {
						onResponse?.Invoke(new BattleRobFinishResponse(data));
					}, errorCallback);
			}
		}
	}
