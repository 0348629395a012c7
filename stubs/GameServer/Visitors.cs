// Stand-in for the game's API server: the visitors of a player's city (the players who visited it,
// interior/get_other_city_data) and the treasure they look for (/alliance/treasure_request,
// /alliance/receive_treasure), each reply computed from the request and the players' state. The
// rules are those of the client's code and aoe_constant: at most min(MAX_EXPLORE_AMOUNT,
// EXPLORE_AMOUNT_RATE x the civilization's age) visitors explore at a time; one comes back with a
// treasure at EXPLORE_BASE_RATE (a friend at EXPLORE_BE_FRIEND_AT_RATE, per million), else with
// social points only (the success and failure dialogs); then the visitor leaves. What no master row
// holds is the stand-in's own, here: how long an exploration takes and what it brings.
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		/// <summary>The players who visited the city, by id: when their exploration ends, or null while they only visit.</summary>
		public readonly Dictionary<int, long?> Visitors = new Dictionary<int, long?>();
	}

	public sealed partial class Server
	{
		const int ExploreSeconds = 10, ExploreSocialPoints = 10, ExploreTreasure = 100;
		static readonly GameElementType[] exploreTreasures = { GameElementType.food, GameElementType.wood, GameElementType.stone, GameElementType.gold };

		void VisitorPaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			// The player's visitors, and the members of the player's alliance (none outside one).
			api.Add("alliance/get_visitor_list", call => new GetVisitorListResponse(MembersOf(AllianceOf(call.Player.Id)), VisitorsOf(call.Player)).Serialize());
			api.Add("alliance/treasure_request", TreasureRequest);
			api.Add("alliance/receive_treasure", ReceiveTreasure);
		}

		// A visit to another player's city leaves a footprint there, and the visitor stays in it.
		void Visited(Player host, Player visitor)
		{
			if (host == visitor) return;
			host.Footprints[visitor.Id] = Now;
			if (!host.Visitors.ContainsKey(visitor.Id)) host.Visitors[visitor.Id] = null;
			Changed(visitor, "visited player {0}'s city ({1} visitors)", host.Id, host.Visitors.Count);
		}

		PersonVisitorsInfo VisitorsOf(Player p)
		{
			return new PersonVisitorsInfo(p.Visitors.Select(v => new PersonVisitor(v.Value, Other(players[v.Key]))).ToList());
		}

		Player VisitorOf(Call call)
		{
			int id = call.Int("target_person_id");
			if (!call.Player.Visitors.ContainsKey(id)) throw new ApiError(ErrorCode.INVALID_ARGS, "no visitor " + id);
			return players[id];
		}

		// A visitor not exploring yet sets out, while fewer than the player's limit explore.
		Dictionary<string, object> TreasureRequest(Call call)
		{
			Player p = call.Player, visitor = VisitorOf(call);
			if (p.Visitors[visitor.Id].HasValue) throw new ApiError(ErrorCode.INVALID_ARGS, visitor.Id + " explores already");
			if (p.Visitors.Values.Count(v => v.HasValue) >= Math.Min(Constant("MAX_EXPLORE_AMOUNT"), Constant("EXPLORE_AMOUNT_RATE") * Played(p, p.CivilizationId).age))
				throw new ApiError(ErrorCode.INVALID_ARGS, "explorations at their limit");
			p.Visitors[visitor.Id] = Now + ExploreSeconds;
			Changed(p, "sent visitor {0} exploring until {1}", visitor.Id, p.Visitors[visitor.Id]);
			return new TreasureRequestRequestResponse(VisitorsOf(p), new List<PersonLimitedObjectiveStatistic>()).Serialize();
		}

		// A visitor back from exploring brings social points and, if it found one, a treasure, to
		// the present box; then it leaves the city.
		Dictionary<string, object> ReceiveTreasure(Call call)
		{
			Player p = call.Player, visitor = VisitorOf(call);
			long? end = p.Visitors[visitor.Id];
			if (!end.HasValue || end.Value > Now) throw new ApiError(ErrorCode.INVALID_ARGS, visitor.Id + " is not back from exploring");
			bool friend = friendships.Any(f => IsPair(f, p.Id, visitor.Id));
			double roll;
			lock (dice) roll = dice.NextDouble();
			bool found = roll < DataModel.Permillion.ToRate(Constant(friend ? "EXPLORE_BE_FRIEND_AT_RATE" : "EXPLORE_BASE_RATE"));
			var rewards = new List<PersonReward> { new PersonReward(++lastRewardId, GameElementType.social_point, 0, ExploreSocialPoints, 0, visitor.Name, Now, null, null) };
			if (found) {
				GameElementType treasure;
				lock (dice) treasure = exploreTreasures[dice.Next(exploreTreasures.Length)];
				rewards.Add(new PersonReward(++lastRewardId, treasure, 0, ExploreTreasure, 0, visitor.Name, Now, null, null));
			}
			p.Rewards.InsertRange(0, rewards);
			p.Visitors.Remove(visitor.Id);
			Changed(p, "received visitor {0}'s finds: {1}", visitor.Id, string.Join(", ", rewards.Select(r => r.amount + " " + r.game_element_type)));
			return new ReceiveTreasureRequestResponse(VisitorsOf(p), rewards, Other(visitor), found).Serialize();
		}
	}
}
