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
	/// Every method here builds a string-to-string payload from its arguments and passes it, with
	/// an endpoint path, to G.CallAPI. The success lambda either wraps the returned data in a typed
	/// response object or calls a plain callback. When the method takes an error dictionary, that
	/// dictionary is passed on unchanged. Booleans are sent as "1" or "0", enums as their integer
	/// value, and lists as JSON text produced by MiniJSON.
	/// </summary>
	public class AllianceServiceRemote : IAllianceServiceRemote {

		public void GetAllianceInfo(
					List<int> preAchievedIds,
					Action<GetAllianceInfoResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			// AllianceRevengeReadId is read from G.personDataService when this method runs, so the
			// request carries whatever value that service holds at that moment. The achieved
			// objective ids are sent together as one JSON array string rather than as separate
			// keys.
			var payload = new Dictionary<string, string> {
				{ "objective_ids", Json.Serialize (preAchievedIds) },
				{ "alliance_read_revenge_id", G.personDataService.AllianceRevengeReadId.ToString() },
			};
			// The lambda only turns the raw data into a GetAllianceInfoResponse. Any handling of
			// failures is left to G.CallAPI through errorCallback.
			G.CallAPI ("/alliance/get_alliance_info", payload,
					(data) => {
						callback(new GetAllianceInfoResponse(data));
					},
					errorCallback);
		}

		public void GetVisitorsInfo(
					Action<GetVisitorListResponse> callback) {
			var payload = new Dictionary<string, string> {
			};
			// No error dictionary is passed here, so this uses the CallAPI form that takes only a
			// success handler. TreasureRequest and ReceiveTreasure below do the same.
			G.CallAPI ("/alliance/get_visitor_list", payload,
					(data) => {
						callback(new GetVisitorListResponse(data));
					});
		}

		public void TreasureRequest(
					int target_person_id,
					Action<TreasureRequestRequestResponse> callback) {
			var payload = new Dictionary<string, string> {
				{ "target_person_id", target_person_id.ToString()},
			};
			// target_person_id is sent as a decimal string, for example 42 becomes "42". The same
			// endpoint shape is repeated for ReceiveTreasure.
			G.CallAPI ("/alliance/treasure_request", payload,
					(data) => {
						callback(new TreasureRequestRequestResponse (data));
					});
		}

		public void ReceiveTreasure(
					int target_person_id,
					Action<ReceiveTreasureRequestResponse> callback) {
			var payload = new Dictionary<string, string> {
				{ "target_person_id", target_person_id.ToString()},
			};
			G.CallAPI ("/alliance/receive_treasure", payload,
					(data) => {
						callback(new ReceiveTreasureRequestResponse (data));
					});
		}

		public void GetOtherAllianceInfo(
					long id,
					Action<GetOtherAllianceInfoResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
				{ "target_alliance_id", id.ToString()},
			};
			G.CallAPI ("/alliance/get_other_alliance_info", payload,
					(data) => {
						callback(new GetOtherAllianceInfoResponse(data));
					},
					errorCallback);
		}

		public void GetOtherAllianceMemberInfo(
					long id,
					Action<GetOtherAllianceMemberResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
				{ "target_alliance_id", id.ToString()},
			};
			G.CallAPI ("/alliance/get_other_alliance_member", payload,
					(data) => {
						callback(new GetOtherAllianceMemberResponse(data));
					},
					errorCallback);
		}

		public void EstablishAlliance(
					string alliance_name,
					bool auto_join,
					bool is_scouting,
					AlliancePlayStyle play_style,
					AlliancePlayMotivation play_motivation,
					string public_comment,
					string scout_comment,
					int country_m_id,
					List<int> preAchievedIds,
					Action<EstablishAllianceResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			// Building the payload and sending the request both happen inside the callback given
			// to G.interiorServiceRemote.Save. Nothing is sent to /alliance/establish_alliance
			// unless Save invokes that callback, and the captured arguments are read only at that
			// point.
			G.interiorServiceRemote.Save (()=>{
				var payload = new Dictionary<string, string> {
					{ "alliance_name", alliance_name},
					{ "auto_join", (auto_join ? 1 : 0).ToString()},
					{ "is_scouting", (is_scouting ? 1 : 0).ToString()},
					{ "play_style", ((int)play_style).ToString()},
					{ "play_motivation", ((int)play_motivation).ToString()},
				};
				// An empty public comment leaves the key out entirely instead of sending an empty
				// value. scout_comment below follows the same rule.
				if (public_comment.Length > 0) {
					payload["public_comment"] = public_comment;
				}

				if (scout_comment.Length > 0) {
					payload["scout_comment"] = scout_comment;
				}
				// country_m_id and objective_ids are always sent. They are added after the
				// optional comments, and Add cannot hit a duplicate key here because neither key
				// was set earlier.
				payload.Add("country_m_id", country_m_id.ToString());
				payload.Add("objective_ids", Json.Serialize (preAchievedIds));

				G.CallAPI ("/alliance/establish_alliance", payload,
						(data) => {
							callback(new EstablishAllianceResponse(data));
						},
						errorCallback);

			});
		}

		public void DissolveAlliance(
					Action callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
			};
			// The success handler ignores the returned data, so callback only signals that the
			// request succeeded. The other parameterless-callback methods in this class behave the
			// same way.
			G.CallAPI ("/alliance/dissolve_alliance", payload,
					(data) => {
						callback();
					},
					errorCallback);
		}

		public void AllianceConfiguration(
					bool? auto_join,
					string alliance_name,
					string public_comment,
					int? alliance_emblem_m_id,
					int? country_m_id,
					Action callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
			};
			// Each setting is optional, and a null argument leaves its key out, so only the fields
			// being changed are sent. For example, auto_join = false and country_m_id = 5 with
			// every other argument null gives {"auto_join":"0","country_m_id":"5"}.
			if (auto_join != null) {
				payload.Add("auto_join", (auto_join.Value ? 1 : 0).ToString());
			}
			if (alliance_name != null) {
				payload.Add("alliance_name", alliance_name);
			}
			if (public_comment != null) {
				payload.Add("public_comment", public_comment);
			}
			if (alliance_emblem_m_id != null) {
				payload.Add("alliance_emblem_m_id", alliance_emblem_m_id.ToString());
			}
			if (country_m_id != null) {
				payload.Add("country_m_id", country_m_id.ToString());
			}

			// If every argument was null, the payload is empty and no request is made.
			if (payload.Count > 0) {
				G.CallAPI ("/alliance/alliance_configuration", payload,
						(data) => {
							callback();
						},
						errorCallback);
			} else {
				// With nothing to send, callback runs at once, before this method returns, rather
				// than after a server reply. Callers must not rely on it arriving later.
				callback();
			}
		}

		public void SendInvite(
					int to_person_id,
					Action callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
				{ "person_id", to_person_id.ToString()},
			};
			G.CallAPI ("/alliance/invite", payload,
					(data) => {
						callback();
					},
					errorCallback);
		}

		public void SendJoinApplication(
					long to_alliance_id,
					Action<SendJoinApplicationResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			// As in EstablishAlliance, the application request is built and sent only from inside
			// the Save callback.
			G.interiorServiceRemote.Save (()=>{
				var payload = new Dictionary<string, string> {
					{ "to_alliance_id", to_alliance_id.ToString()},
				};
				G.CallAPI ("/alliance/send_join_application", payload,
						(data) => {
							callback(new SendJoinApplicationResponse(data));
						},
						errorCallback);
			});
		}

		public void AcceptJoinApplication(
					int applicant_id,
					Action<AcceptJoinApplicationResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
				{ "applicant_id", applicant_id.ToString()},
			};
			G.CallAPI ("/alliance/accept_join_application", payload,
					(data) => {
						callback(new AcceptJoinApplicationResponse(data));
					},
					errorCallback);
		}

		public void RejectJoinApplication(
					int applicant_id,
					Action callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
				{ "applicant_id", applicant_id.ToString()},
			};
			// Accepting returns a typed response, but rejecting only calls a plain callback and
			// discards any returned data.
			G.CallAPI ("/alliance/reject_join_application", payload,
					(data) => {
						callback();
					},
					errorCallback);
		}

		public void WithdrawJoinApplication(
					Action callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
			};
			G.CallAPI ("/alliance/withdraw_join_application", payload,
					(data) => {
						callback();
					},
					errorCallback);
		}

		public void LeaveAlliance(
					Action callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
			};
			G.CallAPI ("/alliance/leave_alliance", payload,
					(data) => {
						callback();
					},
					errorCallback);
		}

		public void ExpelAllianceMember(
					int target_person_id,
					Action callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
				{ "target_person_id", target_person_id.ToString()},
			};
			G.CallAPI ("/alliance/expel_alliance_member", payload,
					(data) => {
						callback();
					},
					errorCallback);
		}

		public void GetAllianceJoinApplicationList(
					Action<GetAllianceJoinApplicationListResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
			};
			G.CallAPI ("/alliance/get_alliance_join_application_list", payload,
					(data) => {
						callback(new GetAllianceJoinApplicationListResponse(data));
					},
					errorCallback);
		}

		public void TransferLeadership(
					int target_person_id,
					Action<TransferLeadershipResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			// The success handler wraps the returned data, so the caller gets a
			// TransferLeadershipResponse rather than a bare success signal.
			var payload = new Dictionary<string, string> {
				{ "target_person_id", target_person_id.ToString()},
			};
			G.CallAPI ("/alliance/transfer_leadership", payload,
					(data) => {
						callback(new TransferLeadershipResponse(data));
					},
					errorCallback);
		}

		public void ContributeToAlliance(
					int food,
					int wood,
					int gold,
					int stone,
					List<int> preAchievedIds,
					Action<ContributeToAllianceResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
			};
			// Only positive amounts are sent, so a resource of zero or below is left out rather
			// than sent as "0". For example, food = 100, wood = 0, gold = 0 and stone = 25 produce
			// only the keys food, stone and objective_ids.
			if (food > 0) {
				payload.Add("food", food.ToString());
			}
			if (wood > 0) {
				payload.Add("wood", wood.ToString());
			}
			if (gold > 0) {
				payload.Add("gold", gold.ToString());
			}
			if (stone > 0) {
				payload.Add("stone", stone.ToString());
			}
			// objective_ids is always added, so this payload is never empty even when every
			// resource amount is zero.
			payload.Add("objective_ids", Json.Serialize (preAchievedIds));

			// Unlike EstablishAlliance, this payload is built before Save is called. The Save
			// callback only sends it, so the amounts are fixed when this method runs.
			G.interiorServiceRemote.Save (()=>{
				G.CallAPI ("/alliance/contribute_to_alliance", payload,
						(data) => {
							callback(new ContributeToAllianceResponse(data));
						},
						errorCallback);
			});
		}

		public void AllianceScoutConfiguration(
					bool is_scouting,
					AlliancePlayStyle? play_style,
					AlliancePlayMotivation? play_motivation,
					string scout_comment,
					Action callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			// is_scouting is always sent, while the other three keys are added only for non-null
			// arguments.
			var payload = new Dictionary<string, string> {
				{ "is_scouting", (is_scouting ? 1 : 0).ToString()},
			};
			if (play_style != null) {
				payload.Add("play_style", ((int)play_style).ToString());
			}
			if (play_motivation != null) {
				payload.Add("play_motivation", ((int)play_motivation).ToString());
			}
			if (scout_comment != null) {
				payload.Add("scout_comment", scout_comment);
			}
			G.CallAPI ("/alliance/alliance_scout_configuration", payload,
					(data) => {
						callback();
					},
					errorCallback);
		}

		public void GetNextAllianceScoutBoard(
					long scout_id,
					AlliancePlayStyle? play_style,
					AlliancePlayMotivation? play_motivation,
					bool? auto_join,
					Action<GetNextAllianceScoutBoardResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
			};
			// A scout_id of zero or below is not sent. The three filters after it are also sent
			// only when non-null, with auto_join encoded as "1" or "0".
			if (scout_id > 0) {
				payload.Add("scout_id", scout_id.ToString());
			}
			if (play_style != null) {
				payload.Add("play_style", ((int)play_style).ToString());
			}
			if (play_motivation != null) {
				payload.Add("play_motivation", ((int)play_motivation).ToString());
			}
			if (auto_join != null) {
				payload.Add("auto_join", (auto_join.Value ? 1 : 0).ToString());
			}
			G.CallAPI ("/alliance/get_next_alliance_scout_board", payload,
					(data) => {
						callback(new GetNextAllianceScoutBoardResponse(data));
					},
					errorCallback);
		}

		public void GetAllianceScoutByAllianceName(
					long scout_id,
					string alliance_name,
					Action<GetAllianceScoutByAllianceNameResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			// alliance_name is always sent, even when it is empty. scout_id follows the same
			// positive-only rule as in GetNextAllianceScoutBoard.
			var payload = new Dictionary<string, string> {
				{ "alliance_name", alliance_name},
			};
			if (scout_id > 0) {
				payload.Add("scout_id", scout_id.ToString());
			}
			G.CallAPI ("/alliance/get_alliance_scout_by_alliance_name", payload,
					(data) => {
						callback(new GetAllianceScoutByAllianceNameResponse(data));
					},
					errorCallback);
		}

		public void GetNextBbsMessageList(
					long message_id,
					Action<GetNextBbsMessageListResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
			};
			// message_id is sent only when it is positive, so a value of 0 produces an empty
			// payload. GetNextActivityList below uses the same rule.
			if (message_id > 0) {
				payload.Add("message_id", message_id.ToString());
			}
			G.CallAPI ("/alliance/get_next_bbs_message_list", payload,
					(data) => {
						callback(new GetNextBbsMessageListResponse(data));
					},
					errorCallback);
		}

		public void GetNextActivityList(
					long message_id,
					Action<GetNextActivityListResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
			};
			if (message_id > 0) {
				payload.Add("message_id", message_id.ToString());
			}
			G.CallAPI ("/alliance/get_next_activity_list", payload,
					(data) => {
						callback(new GetNextActivityListResponse(data));
					},
					errorCallback);
		}

		public void SendBbsMessage(
					string message,
					AllianceActivity activity_id,
					GameElementType? resource,
					int amount,
					List<int> preAchievedIds,
					Action<SendBbsMessageResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
				{ "message", message},
				{ "activity_id", ((int)activity_id).ToString()},
			};
			// amount is sent only when positive, while message, activity_id and objective_ids are
			// always present.
			if (amount > 0) {
				payload.Add("amount", amount.ToString());
			}
			payload.Add("objective_ids", Json.Serialize (preAchievedIds));

			// The resource argument goes out under the key game_element_type, as its integer
			// value, and only when it is non-null.
			if (resource != null) {
				payload.Add("game_element_type", ((int)resource).ToString());
			}
			G.CallAPI ("/alliance/send_bbs_message", payload,
					(data) => {
						callback(new SendBbsMessageResponse(data));
					},
					errorCallback);
		}

		public void DeleteBbsMessage(
					long message_id,
					Action<DeleteBbsMessageResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
				{ "message_id", message_id.ToString()},
			};
			G.CallAPI ("/alliance/delete_bbs_message", payload,
					(data) => {
						callback(new DeleteBbsMessageResponse(data));
					},
					errorCallback);
		}

		public void AssistAllianceMember(
					long message_id,
					List<int> preAchievedIds,
					Action<AssistAllianceMemberResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			// The request is built inside the Save callback, so message_id and the objective list
			// are serialized when Save invokes it.
			G.interiorServiceRemote.Save (()=>{
				var payload = new Dictionary<string, string> {
					{ "message_id", message_id.ToString()},
					{ "objective_ids", Json.Serialize (preAchievedIds)},
				};
				G.CallAPI ("/alliance/assist_alliance_member", payload,
					(data) => {
						callback(new AssistAllianceMemberResponse(data));
					},
					errorCallback);
			});
		}

		public void GetAllianceRankingList(
					int start,
					int page_count,
					Action<GetAllianceRankingListResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			// start and page_count are passed as given, with no range check in this method.
			var payload = new Dictionary<string, string> {
				{ "start", start.ToString()},
				{ "page_count", page_count.ToString()},
			};
			G.CallAPI ("/alliance/get_alliance_ranking_list", payload,
					(data) => {
						callback(new GetAllianceRankingListResponse(data));
					},
					errorCallback);
		}

		public void GetMyAllianceRankingList(
					int page_count,
					int padding_page,
					Action<GetMyAllianceRankingListResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			// page_count and padding_page are sent as given. Unlike GetAllianceRankingList, no
			// start offset is sent.
			var payload = new Dictionary<string, string> {
				{ "page_count", page_count.ToString()},
				{ "padding_page", padding_page.ToString()},
			};
			G.CallAPI ("/alliance/get_my_alliance_ranking_list", payload,
					(data) => {
						callback(new GetMyAllianceRankingListResponse(data));
					},
					errorCallback);
		}

		public void GetRevengeList(
					Action<GetAllianceRevengeListResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			var payload = new Dictionary<string, string> {
			};
			G.CallAPI ("/alliance/get_revenge_list", payload,
					(data) => {
						callback(new GetAllianceRevengeListResponse(data));
					},
					errorCallback);
		}

		public void CallRevengeInfo(
					long revenge_id,
					Action<AllianceRevengeInfoResponse> callback) {
			var payload = new Dictionary<string, string> {
				{ "revenge_id", revenge_id.ToString()},
			};
			// null is passed explicitly as the error dictionary. Because of ?.Invoke, a null
			// callback is allowed, and in that case the response object is not built, since ?.
			// skips evaluating the argument.
			G.CallAPI ("/alliance/revenge_info", payload,
					(data) => {
						callback?.Invoke(new AllianceRevengeInfoResponse(data));
					},
					null);
		}

		public void CallRevengeStart(
					long revenge_id,
					int map_id,
					IList<int> used_items,
					Action<AllianceRevengeStartResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			// All three keys are always sent, and used_items becomes a JSON array string.
			var payload = new Dictionary<string, string> {
				{ "revenge_id", revenge_id.ToString()},
				{ "map_id", map_id.ToString()},
				{ "used_items", Json.Serialize (used_items)},
			};
			G.CallAPI ("/alliance/revenge_start", payload,
					(data) => {
						callback?.Invoke(new AllianceRevengeStartResponse(data));
					},
					errorCallback);
		}

		public void CallRevengeFinish(
					long revenge_id,
					BattleFinishReason finishReason,
					long damageRatio,
					IList<SortieSoldier> sortieSoldiers,
					List<int> preAchievedIds,
					Action<AllianceRevengeFinishResponse> callback,
					Dictionary<ErrorCode, Action> errorCallback) {
			// Each soldier is first turned into its own JSON string, and the list of those strings
			// is then serialized again. The result is that sortie_soldiers holds a JSON array
			// whose elements are strings, not nested objects; two soldiers give something like
			// ["{...}","{...}"].
			var sortieSoldiersPayload = new List<string>();
			foreach (var sortieSoldier in sortieSoldiers) {
				sortieSoldiersPayload.Add(Json.Serialize(sortieSoldier.Serialize()));
			}
			// finishReason is sent under the key finished_reason as its integer value, and
			// damageRatio as a decimal string.
			var payload = new Dictionary<string, string> {
				{ "revenge_id", revenge_id.ToString()},
				{ "finished_reason", ((int)finishReason).ToString()},
				{ "damage_ratio", damageRatio.ToString()},
				{ "sortie_soldiers", Json.Serialize(sortieSoldiersPayload) },
				{ "objective_ids", Json.Serialize(preAchievedIds) },
			};
			G.CallAPI ("/alliance/revenge_finish", payload,
					(data) => {
						// Unlike CallRevengeInfo and CallRevengeStart, this callback is invoked
						// without a null check, so it must be non-null when the response arrives.
						callback(new AllianceRevengeFinishResponse(data));
					},
					errorCallback);
		}
	}
}
