// Stand-in for the game's API server: other players as others see them, and friends and friend
// requests between players, each reply computed from the request and the players' state.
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

		void SocialPaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("friend/get_friend_list", call => new FriendListResponse(friendships.Where(f => f.From == call.Player.Id || f.To == call.Player.Id)
				.Select(f => players[f.From == call.Player.Id ? f.To : f.From])
				.Select(p => new FriendWithPersonInfo(Other(p), string.Empty, OtherAllianceOf(p), 0, 0, p.CreatedAt)).ToList()).Serialize());
			api.Add("friend/get_friend_request_list_from_me", call => new FriendRequestListFromMeResponse(friendRequests.Where(r => r.From == call.Player.Id)
				.Select(r => RequestWith(r, players[r.To])).ToList()).Serialize());
			api.Add("friend/get_friend_request_list_to_me", call => new FriendRequestListToMeResponse(friendRequests.Where(r => r.To == call.Player.Id)
				.Select(r => RequestWith(r, players[r.From])).ToList()).Serialize());
			api.Add("friend/send_friend_request", SendFriendRequest);
		}

		/// <summary>Another player, made by the server as a sign-up would (for a test's own call).</summary>
		public int AddPlayer(string name)
		{
			lock (gate) {
				var p = new Player { Id = players.Count + 1, Name = name, CivilizationId = master.Civilizations.Min(), CreatedAt = Now, LastLoginAt = Now };
				players[p.Id] = p;
				return p.Id;
			}
		}

		// One request to a player who is neither the sender nor a friend yet; a second request to
		// the same player gives the first one back.
		Dictionary<string, object> SendFriendRequest(Call call)
		{
			int to = call.Int("to_person_id");
			Player target;
			if (to == call.Player.Id || !players.TryGetValue(to, out target)) throw new ApiError(ErrorCode.PERSON_ID_NOT_FOUND, "no player " + to);
			if (friendships.Any(f => (f.From == to && f.To == call.Player.Id) || (f.From == call.Player.Id && f.To == to)))
				throw new ApiError(ErrorCode.ALREADY_FRIENDS, "already friends with " + to);
			FriendRequest request = friendRequests.FirstOrDefault(r => r.From == call.Player.Id && r.To == to);
			if (request == null) {
				request = new FriendRequest { Id = friendRequests.Count + friendships.Count + 1, From = call.Player.Id, To = to, At = Now };
				friendRequests.Add(request);
			}
			return new SendFriendRequestResponse(RequestWith(request, target)).Serialize();
		}

		FriendRequestWithPersonInfo RequestWith(FriendRequest r, Player other)
		{
			return new FriendRequestWithPersonInfo(r.Id, Other(other), r.At, OtherAllianceOf(other));
		}

		static OtherPerson Other(Player p)
		{
			return new OtherPerson(p.Id, p.Name, 1, 0, p.CivilizationId, 1, 1, p.LastLoginAt, SnsType.no_sns, p.Heroes.Select(h => h.hero_m_id).FirstOrDefault(), 0, 0);
		}
	}
}
