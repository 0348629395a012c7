/*
 * Sends friend-list and friend-request calls through G.CallAPI, each with a fixed endpoint path
 * and ids converted to strings or JSON arrays. Success handlers either wrap the response in the
 * matching type or just signal completion. Every handler calls the callback without a null check,
 * so callers must always pass one. Only SendFriendRequest forwards an error-callback map; the
 * other methods pass only path, parameters and handler.
 */
using System;
using System.Collections.Generic;
using DataModelRemote;
using Sisters;
using MiniJSON;
using DataModelImplements;

namespace DataModelRemoteImplements
{
	public class FriendServiceRemote : IFriendServiceRemote
	{

		public FriendServiceRemote()
		{
		}

		public void GetFriendList( Action<FriendListResponse> callback )
		{
			var param = new Dictionary<string, string>();

			G.CallAPI(
				"/friend/get_friend_list",
				param,
				(Dictionary<string, object> data) =>
				{
					callback(new FriendListResponse(data));
				}
			);
		}

		public void GetFriendRequestFromMe( Action<FriendRequestListFromMeResponse> callback )
		{
			var param = new Dictionary<string, string>();

			G.CallAPI(
				"/friend/get_friend_request_list_from_me",
				param,
				(Dictionary<string, object> data) =>
				{
					callback(new FriendRequestListFromMeResponse(data));
				}
			);
		}

		public void GetFriendRequestToMe( Action<FriendRequestListToMeResponse> callback )
		{
			var param = new Dictionary<string, string>();

			G.CallAPI(
				"/friend/get_friend_request_list_to_me",
				param,
				(Dictionary<string, object> data) =>
				{
					callback(new FriendRequestListToMeResponse(data));
				}
			);
		}

		public void GetVisitorFootprint( Action<VisitorFootprintResponse> callback )
		{
			var param = new Dictionary<string, string>();

			G.CallAPI(
				"/friend/get_visitor_footprint",
				param,
				(Dictionary<string, object> data) =>
				{
					callback(new VisitorFootprintResponse(data));
				}
			);
		}

		/// <summary>
		/// The target is a 32-bit person id, and errorCallback is handed to CallAPI as its fourth
		/// argument.
		/// </summary>
		public void SendFriendRequest(Int32 to_person_id, Action<SendFriendRequestResponse> callback, Dictionary<ErrorCode, Action> errorCallback )
		{
			var param = new Dictionary<string, string>(){
				{"to_person_id", to_person_id.ToString()}
			};

			G.CallAPI(
				"/friend/send_friend_request",
				param,
				(Dictionary<string, object> data) =>
				{
					callback(new SendFriendRequestResponse( data ));
				},
				errorCallback
			);
		}

		/// <summary>
		/// The request id is 64-bit, unlike the 32-bit person ids used by SendFriendRequest and
		/// RemoveFriend.
		/// </summary>
		public void AcceptFriendRequest(Int64 friend_request_id, Action<AcceptFriendRequestResponse> callback)
		{
			var param = new Dictionary<string, string>(){
				{"friend_request_id", friend_request_id.ToString()}
			};

			G.CallAPI(
				"/friend/accept_friend_request",
				param,
				(Dictionary<string, object> data) =>
				{
					callback(new AcceptFriendRequestResponse( data ));
				}
			);
		}

		public void RejectFriendRequest(IList<Int64> target_friend_ids, Action callback )
		{
			// Several requests are rejected in one call: ids 12 and 15 go out as the JSON text
			// [12,15] under friend_request_ids.
			var param = new Dictionary<string, string>(){
				{"friend_request_ids", Json.Serialize(target_friend_ids)},
			};

			G.CallAPI(
				"/friend/reject_friend_request",
				param,
				(Dictionary<string, object> data) =>
				{
					callback();
				}
			);
		}

		public void WithdrawFriendRequest( IList<Int64> target_friend_ids, Action callback )
		{
			// Uses the same parameter shape as RejectFriendRequest, sent to a different endpoint.
			var param = new Dictionary<string, string>(){
				{"friend_request_ids", Json.Serialize(target_friend_ids)},
			};

			G.CallAPI(
				"/friend/withdraw_friend_request",
				param,
				(Dictionary<string, object> data) =>
				{
					callback();
				}
			);
		}

		public void RemoveFriend(Int32 target_friend_id, Action callback )
		{
			// Removes a friend by a single 32-bit friend id, not by a request id.
			var param = new Dictionary<string, string>(){
				{"target_friend_id", target_friend_id.ToString()},
			};

			G.CallAPI(
				"/friend/remove_friend",
				param,
				(Dictionary<string, object> data) =>
				{
					callback();
				}
			);
		}

	}
}
