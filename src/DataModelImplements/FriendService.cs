/*
 * Keeps local copies of the friend list and of friend requests to and from the player. The Get
 * calls fill them from server responses, and they are then edited in place when a request is sent,
 * accepted, rejected or withdrawn, or a friend is removed. Each cached list stays null until its
 * first fetch, and the edit callbacks only touch lists already fetched, so an unfetched list is
 * never half-built. The social network friend list is cached separately, and MarkSnsFriends
 * cross-marks both lists whenever either changes. Methods taking a person id turn it into request
 * ids through WithRequestIds, fetching the request list first when needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using DataModelRemote;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// In-game friends, friend requests both ways and the footprints of visitors, kept as the
    /// server last reported them and changed in place by the calls that change them on the server;
    /// and the friends of the player's social network account.
    /// </summary>
    public class FriendService : IFriendService
    {
        /// <summary>
        /// Null until GetFriendList has run once; AcceptFriendRequest and RemoveFriend change it
        /// only after that.
        /// </summary>
        private List<FriendWithPersonInfo> friends;
        /// <summary>
        /// Both request caches stay null until their Get call has run; GetFriendType and
        /// WithRequestIds read null as "fetch first".
        /// </summary>
        private List<FriendRequestWithPersonInfo> requestsToMe;
        private List<FriendRequestWithPersonInfo> requestsFromMe;
        /// <summary>
        /// Set only when GetSnsFriendList finishes; MarkSnsFriends does nothing while it is null.
        /// </summary>
        private List<SnsFriend> snsFriends;

        public FriendService()
        {
        }

        public void GetFriendList(Action<IList<FriendWithPersonInfo>> callback)
        {
            G.friendServiceRemote.GetFriendList(res =>
            {
                // A missing list from the server becomes an empty list, so later Any and Add calls
                // on the cache never hit null.
                friends = res.friend_list ?? new List<FriendWithPersonInfo>();
                // The friend objects are new instances from this response, so their social network
                // marks must be set again.
                MarkSnsFriends();
                callback(friends);
            });
        }

        /// <summary>
        /// Friends of the social network the player signed in with (none without one); those who
        /// play get their profile, and those who are also friends in the game are marked.
        /// </summary>
        public void GetSnsFriendList(Action<IList<SnsFriend>> callback)
        {
            var snsType = G.playerService.SnsType;
            // Only a facebook sign-in is looked up; every other SnsType gets an empty list without
            // a server call, and snsFriends is left as it was.
            ISnsApiRemote remote = snsType == SnsType.facebook ? G.facebookApiRemote : null;
            if (remote == null)
            {
                callback(new List<SnsFriend>());
                return;
            }
            remote.GetFriends(json =>
            {
                var list = new List<SnsFriend>();
                // The response is parsed as a JSON array of objects; a body that is not an array
                // yields no friends, and entries that are not objects are skipped.
                var entries = MiniJSON.Json.Deserialize(json) as List<object>;
                foreach (var entry in entries ?? new List<object>())
                {
                    var dict = entry as Dictionary<string, object>;
                    if (dict == null)
                    {
                        continue;
                    }
                    // Each friend keeps the uid, name, pic_square and is_app_user values of its
                    // entry, plus the SnsType used for the lookup.
                    list.Add(new SnsFriend(IDLiteBase.ParseString(IDLiteBase.GetItem(dict, "uid")), IDLiteBase.ParseString(IDLiteBase.GetItem(dict, "name")),
                        IDLiteBase.ParseString(IDLiteBase.GetItem(dict, "pic_square")), IDLiteBase.ParseBool(IDLiteBase.GetItem(dict, "is_app_user")), snsType));
                }
                // Only friends flagged as app users are looked up as players; for example, 5
                // entries with 2 app users send 2 uids.
                var appUserIds = list.Where(f => f.IsAppUser).Select(f => f.UID).ToList();
                // finish is the one place where the cache is replaced and the callback runs,
                // shared by the paths with and without a player lookup.
                Action finish = () =>
                {
                    snsFriends = list;
                    MarkSnsFriends();
                    callback(list);
                };
                // When no friend plays, the player lookup call is skipped.
                if (appUserIds.Count == 0)
                {
                    finish();
                    return;
                }
                G.playerService.GetPersonsBySnsList(snsType, appUserIds, persons =>
                {
                    foreach (var person in persons ?? new List<SnsPerson>())
                    {
                        // Matches by sns id; if two entries share a uid, only the first one gets
                        // the profile.
                        var friend = list.FirstOrDefault(f => f.UID == person.sns_id);
                        if (friend != null)
                        {
                            friend.Profile = person.person;
                        }
                    }
                    // Someone who plays but has no profile cannot be shown as a player.
                    list.RemoveAll(f => f.IsAppUser && f.Profile == null);
                    finish();
                });
            });
        }

        public void GetFriendRequestsToMe(Action<IList<FriendRequestWithPersonInfo>> callback)
        {
            G.friendServiceRemote.GetFriendRequestToMe(res =>
            {
                // A missing list becomes empty, so GetFriendType and WithRequestIds can query the
                // cache safely afterwards.
                requestsToMe = res.friend_request_list ?? new List<FriendRequestWithPersonInfo>();
                callback(requestsToMe);
            });
        }

        public void GetFriendRequestsFromMe(Action<IList<FriendRequestWithPersonInfo>> callback)
        {
            G.friendServiceRemote.GetFriendRequestFromMe(res =>
            {
                // A missing list becomes empty here too, and this list is what SendFriendRequest
                // appends to.
                requestsFromMe = res.friend_request_list ?? new List<FriendRequestWithPersonInfo>();
                callback(requestsFromMe);
            });
        }

        public void GetFootprintList(Action<IList<VisitorFootprintWithPersonInfo>> callback)
        {
            // Footprints are not cached; each call goes to the server, and a missing list becomes
            // empty.
            G.friendServiceRemote.GetVisitorFootprint(res => callback(res.visitor_footprint ?? new List<VisitorFootprintWithPersonInfo>()));
        }

        public void SendFriendRequest(int to_person_id, Action<FriendRequestWithPersonInfo> callback, Action onTargetFriendRequestListFull, Action onAlreadyFriends)
        {
            // The two listed error codes call their own handlers instead of the success callback.
            G.friendServiceRemote.SendFriendRequest(to_person_id, res =>
            {
                // The new request is added only when the list was already fetched and the server
                // returned one; the callback still gets res.friend_request even when it is null.
                if (requestsFromMe != null && res.friend_request != null)
                {
                    requestsFromMe.Add(res.friend_request);
                }
                callback(res.friend_request);
            }, new Dictionary<ErrorCode, Action> {
                { ErrorCode.TARGET_FRIEND_REQUEST_LIST_FULL, onTargetFriendRequestListFull },
                { ErrorCode.ALREADY_FRIENDS, onAlreadyFriends },
            });
        }

        /// <summary>
        /// Accepts the request the person sent; the requests to the player are fetched first when
        /// they are not known yet.
        /// </summary>
        public void AcceptFriendRequest(int friend_id, Action<FriendWithPersonInfo> callback)
        {
            // Looks only in the requests sent to the player; the person id becomes every request
            // id from that person.
            WithRequestIds(true, new List<int> { friend_id }, ids =>
            {
                // Without a request from the person there is no one to accept.
                if (ids.Count > 0)
                {
                    // Only the first matching request is accepted; ids[0] is a long, so this calls
                    // the overload taking a request id, not this method again.
                    AcceptFriendRequest(ids[0], callback);
                }
                else
                {
                    callback(null);
                }
            });
        }

        public void AcceptFriendRequest(long friend_request_id, Action<FriendWithPersonInfo> callback)
        {
            G.friendServiceRemote.AcceptFriendRequest(friend_request_id, res =>
            {
                if (requestsToMe != null)
                {
                    requestsToMe.RemoveAll(r => r.friend_request_id == friend_request_id);
                }
                // A request the player had sent the same person is settled by the acceptance too.
                if (requestsFromMe != null && res.request_id_from_me.HasValue)
                {
                    requestsFromMe.RemoveAll(r => r.friend_request_id == res.request_id_from_me.Value);
                }
                // The new friend is added only to a list already fetched; MarkSnsFriends then sets
                // its social network mark.
                if (friends != null && res.new_friend != null)
                {
                    friends.Add(res.new_friend);
                    MarkSnsFriends();
                }
                callback(res.new_friend);
            });
        }

        public void RejectFriendRequest(int friend_id, Action callback)
        {
            // All requests from that person are rejected through the list overload; if none are
            // found, the callback runs without a server call.
            WithRequestIds(true, new List<int> { friend_id }, ids => RejectFriendRequest(ids, callback));
        }

        public void RejectFriendRequest(IList<long> friend_request_ids, Action callback)
        {
            // An empty list ends at once with the callback, so the server is never called with no
            // ids.
            if (friend_request_ids.Count == 0)
            {
                callback();
                return;
            }
            G.friendServiceRemote.RejectFriendRequest(friend_request_ids, () =>
            {
                if (requestsToMe != null)
                {
                    // Removes every rejected id from the cache; ids not in it are ignored.
                    requestsToMe.RemoveAll(r => friend_request_ids.Contains(r.friend_request_id));
                }
                callback();
            });
        }

        public void WithdrawFriendRequest(int friend_id, Action callback)
        {
            // Looks in the requests the player sent, since toMe is false.
            WithRequestIds(false, new List<int> { friend_id }, ids => WithdrawFriendRequest(ids, callback));
        }

        public void WithdrawFriendRequest(IList<long> friend_request_ids, Action callback)
        {
            if (friend_request_ids.Count == 0)
            {
                callback();
                return;
            }
            G.friendServiceRemote.WithdrawFriendRequest(friend_request_ids, () =>
            {
                if (requestsFromMe != null)
                {
                    // The cache is changed only after the server confirms the withdrawal.
                    requestsFromMe.RemoveAll(r => friend_request_ids.Contains(r.friend_request_id));
                }
                callback();
            });
        }

        public void RemoveFriend(int target_friend_id, Action callback)
        {
            G.friendServiceRemote.RemoveFriend(target_friend_id, () =>
            {
                if (friends != null)
                {
                    // Removes every entry for that person once the server has confirmed.
                    friends.RemoveAll(f => f.person.id == target_friend_id);
                }
                callback();
            });
        }

        /// <summary>
        /// How the person stands to the player; the lists not known yet are fetched first.
        /// </summary>
        public void GetFriendType(int personId, Action<FriendType> callback)
        {
            // The player's own id answers ME without touching or fetching any cache.
            if (personId == G.playerService.ID)
            {
                callback(FriendType.ME);
                return;
            }
            // The checks run in a fixed order, so a person who is a friend and also has a pending
            // request counts as FRIEND, and one in both request lists counts as REQUESTED.
            Action answer = () =>
            {
                if (friends.Any(f => f.person.id == personId))
                {
                    callback(FriendType.FRIEND);
                }
                else if (requestsFromMe.Any(r => r.person.id == personId))
                {
                    callback(FriendType.REQUESTED);
                }
                else if (requestsToMe.Any(r => r.person.id == personId))
                {
                    callback(FriendType.APPROVAL);
                }
                else
                {
                    callback(FriendType.OTHER);
                }
            };
            // The lists are made ready one after another, friends, then requests from the player,
            // then requests to the player, each fetched only if still null; answer runs last, once
            // all three are known.
            Action withToMe = () => { if (requestsToMe == null) GetFriendRequestsToMe(_ => answer()); else answer(); };
            Action withFromMe = () => { if (requestsFromMe == null) GetFriendRequestsFromMe(_ => withToMe()); else withToMe(); };
            if (friends == null)
            {
                GetFriendList(_ => withFromMe());
            }
            else
            {
                withFromMe();
            }
        }

        /// <summary>
        /// The ids of the requests to (toMe) or from the player that concern the given persons.
        /// </summary>
        private void WithRequestIds(bool toMe, IList<int> personIds, Action<IList<long>> action)
        {
            // known is null when that list was never fetched; pick then runs on the fetched list,
            // and the Get call also fills the cache.
            var known = toMe ? requestsToMe : requestsFromMe;
            Action<IList<FriendRequestWithPersonInfo>> pick = list =>
                action(list.Where(r => personIds.Contains(r.person.id)).Select(r => r.friend_request_id).ToList());
            if (known != null)
            {
                pick(known);
            }
            else if (toMe)
            {
                GetFriendRequestsToMe(pick);
            }
            else
            {
                GetFriendRequestsFromMe(pick);
            }
        }

        private void MarkSnsFriends()
        {
            // Both lists must be known; until then the existing marks are left as they are.
            if (friends == null || snsFriends == null)
            {
                return;
            }
            foreach (var friend in friends)
            {
                // An empty sns id never counts as a match, so friends and social network entries
                // without an id are marked false in both loops.
                friend.SetIsSnsFriend(!string.IsNullOrEmpty(friend.sns_id) && snsFriends.Any(s => s.UID == friend.sns_id));
            }
            foreach (var snsFriend in snsFriends)
            {
                snsFriend.IsGameFriend = !string.IsNullOrEmpty(snsFriend.UID) && friends.Any(f => f.sns_id == snsFriend.UID);
            }
        }
    }
}
