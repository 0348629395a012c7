/*
 * Implements the synchronized-battle calls as posts through G.CallAPI. Each method turns its
 * arguments into string parameters, with enums as their integer values, and wraps the reply
 * dictionary in the matching response. Every reply callback is checked for null first, so callers
 * may pass a null onResponse. Error handler dictionaries are forwarded as given, and methods
 * without one pass null. None of these calls wait on an interior save. DecreasedSoldierJson makes
 * no call and only formats a JSON string.
 */
using System;
using DataModelImplements;
using DataModelRemote;
using Sisters;
using System.Collections.Generic;
using DataModel;

namespace DataModelRemoteImplements
{
	public class SyncBattleServiceRemote : ISyncBattleServiceRemote
	{
		public SyncBattleServiceRemote ()
		{
		}
		/// <summary>
		/// Posts no parameters; with a null onResponse the request is still sent and the reply is
		/// dropped.
		/// </summary>
		public void CallGetSyncInfo (Action<Sisters.SyncGetSyncInfoResponse> onResponse)
		{
			var requestParams = new Dictionary<string, string> {
			};
			G.CallAPI ("/sync/get_sync_info", requestParams,
				(Dictionary<string, object> data) => {
					if (onResponse != null) {
						onResponse (new Sisters.SyncGetSyncInfoResponse (data));
					}
				}, null, false, false, true);
		}
		public void CallGetArenaInfo (Action<Sisters.SyncGetArenaInfoResponse> onResponse)
		{
			var requestParams = new Dictionary<string, string> {
			};
			G.CallAPI ("/sync/get_arena_info", requestParams,
				(Dictionary<string, object> data) => {
					if (onResponse != null) {
						onResponse (new Sisters.SyncGetArenaInfoResponse (data));
					}
				}, null, false, false, true);
		}

		/// <summary>
		/// offset is the only parameter, sent as a decimal string, e.g. 20 becomes "20".
		/// </summary>
		public void CallArenaRanking (int offset, Action<Sisters.ArenaRankingListResponse> onResponse,
			Dictionary<ErrorCode, Action> errorCallback)
		{
			var requestParams = new Dictionary<string, string> {
				{ "offset", offset.ToString () }
			};
			G.CallAPI ("/sync/arena_ranking", requestParams,
				(Dictionary<string, object> data) => {
					if (onResponse != null) {
						onResponse (new Sisters.ArenaRankingListResponse (data));
					}
				}, errorCallback, false, false, true);
		}

		public void CallArenaMyRanking (Action<Sisters.ArenaMyRankingListResponse> onResponse,
			Dictionary<ErrorCode, Action> errorCallback)
		{
			var requestParams = new Dictionary<string, string> {
			};
			G.CallAPI ("/sync/arena_my_ranking", requestParams,
				(Dictionary<string, object> data) => {
					if (onResponse != null) {
						onResponse (new Sisters.ArenaMyRankingListResponse (data));
					}
				}, errorCallback, false, false, true);
		}

		/// <summary>
		/// Host and guest starts post to the same /sync/start_battle endpoint. The host request has
		/// no sync_battle_id parameter, while CallGuestStart adds one.
		/// </summary>
		public void CallHostStart (BattleType battleType, int rivalPersonId, int mapId, ArenaClassType arenaClassType,
			Action<Sisters.SyncStartBattleResponse> onResponse,	Dictionary<ErrorCode, Action> errorCallback)
		{
			// The enums are cast to int before formatting, so numbers go out rather than enum
			// names.
			var requestParams = new Dictionary<string, string> {
				{ "battle_type", ((int)battleType).ToString() },
				{ "rival_person_id", rivalPersonId.ToString() },
				{ "map_id", mapId.ToString() },
				{ "arena_class_type", ((int)arenaClassType).ToString() }
			};
			G.CallAPI ("/sync/start_battle", requestParams,
				(Dictionary<string, object> data) => {
					if (onResponse != null) {
						onResponse (new Sisters.SyncStartBattleResponse (data));
					}
				}, errorCallback, false, false, true);
		}

		/// <summary>
		/// Posts the same parameters as CallHostStart plus sync_battle_id, and answers with the
		/// same response type.
		/// </summary>
		public void CallGuestStart(BattleType battleType, long syncBattleId, int rivalPersonId,
		    int mapId, ArenaClassType arenaClassType, Action<Sisters.SyncStartBattleResponse> onResponse,
			Dictionary<ErrorCode, Action> errorCallback)
		{
			var requestParams = new Dictionary<string, string> {
				{ "battle_type", ((int)battleType).ToString() },
				{ "sync_battle_id", syncBattleId.ToString() },
				{ "rival_person_id", rivalPersonId.ToString() },
				{ "map_id", mapId.ToString() },
				{ "arena_class_type", ((int)arenaClassType).ToString() }
			};
			G.CallAPI ("/sync/start_battle", requestParams,
				(Dictionary<string, object> data) => {
					if (onResponse != null) {
						onResponse (new Sisters.SyncStartBattleResponse (data));
					}
				}, errorCallback, false, false, true);
		}

		/// <summary>
		/// Sends battle type, battle id and rival person id; failures are routed to the given
		/// errorCallback.
		/// </summary>
		public void CallGetRivalInfo(BattleType battleType, long syncBattleId, int rivalPersonId,
			Action<Sisters.SyncGetRivalInfoResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
		{
			var requestParams = new Dictionary<string, string> {
				{ "battle_type", ((int)battleType).ToString() },
				{ "sync_battle_id", syncBattleId.ToString() },
				{ "rival_person_id", rivalPersonId.ToString() }
			};
			G.CallAPI ("/sync/get_rival_info", requestParams,
				(Dictionary<string, object> data) => {
					if (onResponse != null) {
						onResponse (new Sisters.SyncGetRivalInfoResponse (data));
					}
				}, errorCallback, false, false, true);
		}
		/// <summary>
		/// Fire-and-forget: an empty lambda discards the reply and no error handlers are given, so
		/// the caller learns nothing of the outcome.
		/// </summary>
		public void CallArenaFinishByDisconnect (long syncBattleId)
		{
			var requestParams = new Dictionary<string, string> {
				{ "sync_battle_id", syncBattleId.ToString() }
			};
			G.CallAPI ("/sync/arena_finish_battle_by_disconnect", requestParams,
				(Dictionary<string, object> data) => {}, null, false, false, true);
		}
		/// <summary>
		/// Unlike CallArenaFinishByDisconnect, this tells the caller when the server has answered,
		/// through a parameterless onResponse.
		/// </summary>
		public void CallArenaFinishByMyDisconnect (long syncBattleId, Action onResponse)
		{
			var requestParams = new Dictionary<string, string> {
				{"sync_battle_id", syncBattleId.ToString()}
			};
			G.CallAPI ("/sync/arena_finish_battle_by_my_disconnect", requestParams,
				(Dictionary<string, object> data) => {
					if (onResponse != null) {
						onResponse ();
					}
				}, null, false, false, true);
		}

		public void CallArenaFinish (long syncBattleId, BattleFinishReason finishType, IList<SortieSoldier> sortieSoldiers,
		    List<int> preAchievedIds, Action<ArenaFinishBattleResponse> onResponse, Dictionary<ErrorCode, Action> errorCallback)
		{
			// Each soldier is serialized to its own JSON string first, and the list of those
			// strings is serialized again. sortie_soldiers is therefore a JSON array of strings,
			// e.g. two soldiers give ["{...}","{...}"], not an array of objects.
			List<string> contents = new List<string> {};
			foreach(var soldier in sortieSoldiers) {
				contents.Add(MiniJSON.Json.Serialize(soldier.Serialize()));
			}

			// finished_reason carries the BattleFinishReason as an integer, and preAchievedIds go
			// out as a JSON array under objective_ids.
			var requestParams = new Dictionary<string, string> {
				{ "sync_battle_id", syncBattleId.ToString() },
				{ "finished_reason", ((int)finishType).ToString() },
				{ "sortie_soldiers", MiniJSON.Json.Serialize(contents) },
				{ "objective_ids", MiniJSON.Json.Serialize(preAchievedIds) }
			};
			G.CallAPI ("/sync/arena_finish_battle", requestParams,
				(Dictionary<string, object> data) => {
					if (onResponse != null) {
						onResponse (new ArenaFinishBattleResponse (data));
					}
				}, errorCallback, false, false, true);
		}
		/// <summary>
		/// Friend counterpart of CallArenaFinishByDisconnect, likewise with no reply handling or
		/// error handling.
		/// </summary>
		public void CallFriendFinishByDisconnect (long syncBattleId)
		{
			var requestParams = new Dictionary<string, string> {
				{ "sync_battle_id", syncBattleId.ToString() }
			};
			G.CallAPI ("/sync/friend_finish_battle_by_disconnect", requestParams,
				(Dictionary<string, object> data) => {}, null, false, false, true);
		}
		public void CallFriendFinishByMyDisconnect (long syncBattleId, Action onResponse)
		{
			var requestParams = new Dictionary<string, string> {
				{"sync_battle_id", syncBattleId.ToString()}
			};
			G.CallAPI ("/sync/friend_finish_battle_by_my_disconnect", requestParams,
				(Dictionary<string, object> data) => {
					if (onResponse != null) {
						onResponse ();
					}
				}, null, false, false, true);
		}
		/// <summary>
		/// Unlike the arena finish, sends only the battle id and finish reason, with no soldiers or
		/// objective ids.
		/// </summary>
		public void CallFriendFinish (long syncBattleId, BattleFinishReason finishType, Action<FriendFinishBattleResponse> onResponse,
			Dictionary<ErrorCode, Action> errorCallback)
		{
			var requestParams = new Dictionary<string, string> {
				{ "sync_battle_id", syncBattleId.ToString() },
				{ "finished_reason", ((int)finishType).ToString() }
			};
			G.CallAPI ("/sync/friend_finish_battle", requestParams,
				(Dictionary<string, object> data) => {
					if (onResponse != null) {
						onResponse (new FriendFinishBattleResponse (data));
					}
				}, errorCallback, false, false, true);
		}
		/// <summary>
		/// Posts the room name and message to /friend_battle/send_invitation; a successful reply
		/// calls onResponse with no data.
		/// </summary>
		public void CallSendFriendBattleInvitation(string roomName, string inviteMessage, Action onResponse,
			Dictionary<ErrorCode, Action> errorCallback)
		{
			var requestParams = new Dictionary<string, string> {
				{ "room_name", roomName },
				{ "invite_message", inviteMessage }
			};
			G.CallAPI ("/friend_battle/send_invitation", requestParams,
				(Dictionary<string, object> data) => {
					if (onResponse != null) {
						onResponse ();
					}
				}, errorCallback, false, false, true);
		}
		/// <summary>
		/// Sends personId and invitedTime as decimal strings, with no error handlers.
		/// </summary>
		public void CallCancelFriendBattleInvitation(int personId, long invitedTime, Action onResponse)
		{
			var requestParams = new Dictionary<string, string> {
				{ "person_id", personId.ToString() },
				{ "invited_time", invitedTime.ToString()}
			};
			G.CallAPI ("/friend_battle/cancel_invitation", requestParams,
				(Dictionary<string, object> data) => {
					if (onResponse != null) {
						onResponse ();
					}
				}, null, false, false, true);
		}
		/// <summary>
		/// battle_type is the only parameter, sent as the enum's integer value.
		/// </summary>
		public void CallGetResultInfo(BattleType battleType, Action<SyncGetResultInfoResponse> onResponse)
		{
			var requestParams = new Dictionary<string, string> {
				{ "battle_type", ((int)battleType).ToString() }
			};
			G.CallAPI ("/sync/get_result_info", requestParams,
				(Dictionary<string, object> data) => {
					if (onResponse != null) {
						onResponse (new SyncGetResultInfoResponse (data));
					}
				}, null, false, false, true);
		}

		/// <summary>
		/// Keys become battle_soldier_m_id and values become decreased_amount, in the dictionary's
		/// enumeration order. For example, {101: 3, 205: 1} gives
		/// [{"battle_soldier_m_id":101,"decreased_amount":3},{"battle_soldier_m_id":205,"decreased_amount":1}],
		/// and an empty map gives [].
		/// </summary>
		public string DecreasedSoldierJson (Dictionary<int, int> dic)
		{
			List<Dictionary<string, int>> list = new List<Dictionary<string, int>> {};

			foreach (KeyValuePair<int, int> pair in dic) {
				list.Add (new Dictionary<string, int> {
					{"battle_soldier_m_id", pair.Key},
					{"decreased_amount", pair.Value}
				});
			}

			return MiniJSON.Json.Serialize (list);
		}
	}
}
