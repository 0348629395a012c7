/*
 * Declares friend calls that list friends, outgoing and incoming requests and visitor footprints,
 * and that send, accept, reject and withdraw requests or remove a friend.
 */
using Sisters;
using System;
using System.Collections.Generic;

namespace DataModelRemote
{
    public interface IFriendServiceRemote
    {
        void GetFriendList(Action<FriendListResponse> callback);
        void GetFriendRequestFromMe(Action<FriendRequestListFromMeResponse> callback);
        void GetFriendRequestToMe(Action<FriendRequestListToMeResponse> callback);
        void GetVisitorFootprint(Action<VisitorFootprintResponse> callback);
        /// <summary>
        /// SendFriendRequest is the only call here with an error dictionary.
        /// </summary>
        void SendFriendRequest(int to_person_id, Action<SendFriendRequestResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        /// <summary>
        /// Requests are identified by long ids, one for accept and a list for reject and withdraw,
        /// while RemoveFriend takes an int friend id.
        /// </summary>
        void AcceptFriendRequest(long friend_request_id, Action<AcceptFriendRequestResponse> callback);
        void RejectFriendRequest(IList<long> target_friend_ids, Action callback);
        void WithdrawFriendRequest(IList<long> target_friend_ids, Action callback);
        void RemoveFriend(int target_friend_id, Action callback);
    }
}
