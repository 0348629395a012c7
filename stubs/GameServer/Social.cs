// Stand-in for the game's API server: other players as others see them, friends and friend
// requests between players (sent, accepted, rejected, withdrawn, removed) and the footprints of the
// players who visited the city, each reply computed from the request and the players' state.
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	public sealed partial class Server
	{
		sealed class FriendRequest
		{
			public long Id, At;
			public int From, To;
		}

		readonly List<FriendRequest> friendRequests = new List<FriendRequest>();
		readonly List<FriendRequest> friendships = new List<FriendRequest>();
		long lastFriendRequestId;

		void SocialPaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("friend/get_friend_list", call => new FriendListResponse(friendships.Where(f => f.From == call.Player.Id || f.To == call.Player.Id)
				.Select(f => FriendWith(players[f.From == call.Player.Id ? f.To : f.From], f)).ToList()).Serialize());
			api.Add("friend/get_friend_request_list_from_me", call => new FriendRequestListFromMeResponse(friendRequests.Where(r => r.From == call.Player.Id)
				.Select(r => RequestWith(r, players[r.To])).ToList()).Serialize());
			api.Add("friend/get_friend_request_list_to_me", call => new FriendRequestListToMeResponse(friendRequests.Where(r => r.To == call.Player.Id)
				.Select(r => RequestWith(r, players[r.From])).ToList()).Serialize());
			api.Add("friend/send_friend_request", SendFriendRequest);
			api.Add("friend/accept_friend_request", AcceptFriendRequest);
			api.Add("friend/reject_friend_request", call => DropRequests(call, false));
			api.Add("friend/withdraw_friend_request", call => DropRequests(call, true));
			api.Add("friend/remove_friend", call => {
				int other = call.Int("target_friend_id");
				if (friendships.RemoveAll(f => IsPair(f, call.Player.Id, other)) == 0) throw new ApiError(ErrorCode.INVALID_ARGS, "not friends with " + other);
				return new Dictionary<string, object>();
			});
			api.Add("friend/get_visitor_footprint", call => new VisitorFootprintResponse(call.Player.Footprints.OrderByDescending(v => v.Value)
				.Select(v => new VisitorFootprintWithPersonInfo(Other(players[v.Key]), friendships.Any(f => IsPair(f, call.Player.Id, v.Key)), v.Value,
					OtherAllianceOf(players[v.Key]))).ToList()).Serialize());
		}

		// One request to a player who is neither the sender nor a friend yet; a second request to
		// the same player gives the first one back.
		Dictionary<string, object> SendFriendRequest(Call call)
		{
			int to = call.Int("to_person_id");
			return new SendFriendRequestResponse(RequestWith(Request(call.Player, to), players[to])).Serialize();
		}

		FriendRequest Request(Player from, int to)
		{
			if (to == from.Id || !players.ContainsKey(to)) throw new ApiError(ErrorCode.PERSON_ID_NOT_FOUND, "no player " + to);
			if (friendships.Any(f => IsPair(f, from.Id, to))) throw new ApiError(ErrorCode.ALREADY_FRIENDS, "already friends with " + to);
			FriendRequest request = friendRequests.FirstOrDefault(r => r.From == from.Id && r.To == to);
			if (request == null) {
				request = new FriendRequest { Id = ++lastFriendRequestId, From = from.Id, To = to, At = Now };
				friendRequests.Add(request);
			}
			return request;
		}

		// A request to the player makes both friends; a request the player had sent the sender goes too.
		Dictionary<string, object> AcceptFriendRequest(Call call)
		{
			long id;
			if (!long.TryParse(call["friend_request_id"], out id)) throw new ApiError(ErrorCode.INVALID_ARGS, "not a request id");
			FriendRequest request = friendRequests.FirstOrDefault(r => r.Id == id && r.To == call.Player.Id);
			if (request == null) throw new ApiError(ErrorCode.INVALID_ARGS, "no friend request " + id + " to " + call.Player.Id);
			FriendRequest mine = friendRequests.FirstOrDefault(r => r.From == call.Player.Id && r.To == request.From);
			friendRequests.RemoveAll(r => r == request || r == mine);
			var friendship = new FriendRequest { Id = request.Id, From = request.From, To = call.Player.Id, At = Now };
			friendships.Add(friendship);
			return new AcceptFriendRequestResponse(FriendWith(players[request.From], friendship), mine == null ? (long?)null : mine.Id).Serialize();
		}

		// Requests to the player (rejected) or from the player (withdrawn), named by a JSON list of ids.
		Dictionary<string, object> DropRequests(Call call, bool fromMe)
		{
			var ids = MiniJSON.Json.Deserialize(call["friend_request_ids"]) as List<object>;
			if (ids == null) throw new ApiError(ErrorCode.INVALID_ARGS, "friend_request_ids is no list");
			var dropped = new List<FriendRequest>();
			foreach (object o in ids) {
				long id = Convert.ToInt64(o);
				FriendRequest r = friendRequests.FirstOrDefault(x => x.Id == id && (fromMe ? x.From : x.To) == call.Player.Id);
				if (r == null) throw new ApiError(ErrorCode.INVALID_ARGS, "no friend request " + id + (fromMe ? " from " : " to ") + call.Player.Id);
				dropped.Add(r);
			}
			friendRequests.RemoveAll(dropped.Contains);
			return new Dictionary<string, object>();
		}

		static bool IsPair(FriendRequest f, int a, int b)
		{
			return (f.From == a && f.To == b) || (f.From == b && f.To == a);
		}

		FriendWithPersonInfo FriendWith(Player p, FriendRequest friendship)
		{
			return new FriendWithPersonInfo(Other(p), p.SnsId ?? string.Empty, OtherAllianceOf(p), 0, 0, friendship.At);
		}

		FriendRequestWithPersonInfo RequestWith(FriendRequest r, Player other)
		{
			return new FriendRequestWithPersonInfo(r.Id, Other(other), r.At, OtherAllianceOf(other));
		}

		OtherPerson Other(Player p)
		{
			PersonCivilization civ = Played(p, p.CivilizationId);
			return new OtherPerson(p.Id, p.Name, p.Level, p.TitleId, p.CivilizationId, civ.age, civ.level, p.LastLoginAt, p.Sns,
				p.Icon, p.HonorPoints, TierIdOf(p));
		}
	}
}
