// Stand-in for the game's API server: an alliance's revenges (a rival whose async battle beat a
// member, whom any member may fight within ALLIANCE_REVENGE_TIME_LIMIT, one at a time, the loot
// going to the winner), each reply computed from the request and the alliances' state (Alliance.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	public sealed partial class Server
	{
		sealed class Revenge
		{
			public long Id, CreatedAt;
			public int PersonId, RivalId;
			public int? Challenger;
			public readonly HashSet<int> Challengers = new HashSet<int>();
			public RevengeStatus Status = RevengeStatus.available;
			public ResourceSet Loot;
		}

		long lastRevengeId;

		void AllianceRevengePaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("alliance/get_revenge_list", call => {
				Alliance a = MemberOf(call.Player);
				int limit = Constant("ALLIANCE_REVENGE_LIST_LIMIT");
				IEnumerable<Revenge> list = a.Revenges.OrderByDescending(r => r.Id);
				return new GetAllianceRevengeListResponse((limit > 0 ? list.Take(limit) : list).Select(r => new AllianceRevengeListInfo(RevengeOf(r), RivalPerson(players[r.RivalId]),
					OtherAllianceOf(players[r.RivalId]), r.Challenger.HasValue ? Other(players[r.Challenger.Value]) : null)).ToList()).Serialize();
			});
			api.Add("alliance/revenge_info", call => new AllianceRevengeInfoResponse(RevengeOf(RevengeIn(MemberOf(call.Player), call))).Serialize());
			api.Add("alliance/revenge_start", RevengeStart);
			api.Add("alliance/revenge_finish", RevengeFinish);
		}

		// A rival's win against a member of an alliance: a revenge for its alliance, the loot what
		// the rival won.
		void Avenge(Player member, Player rival, ResourceSet loot)
		{
			Alliance a = AllianceOf(member.Id);
			if (a == null) return;
			a.Revenges.Add(new Revenge { Id = ++lastRevengeId, CreatedAt = Now, PersonId = member.Id, RivalId = rival.Id, Loot = loot });
			Changed(member, "beaten by player {0}: revenge {1} for alliance {2}", rival.Id, lastRevengeId, a.Id);
			Activity(a, member.Id, AllianceActivity.revenge_occurrence);
		}

		Revenge RevengeIn(Alliance a, Call call)
		{
			long id;
			Revenge r = long.TryParse(call["revenge_id"], out id) ? a.Revenges.FirstOrDefault(x => x.Id == id) : null;
			if (r == null) throw new ApiError(ErrorCode.INVALID_ARGS, "no revenge " + call["revenge_id"]);
			return r;
		}

		// The rival as the revenge shows it: the first deck, the heroes, the technologies, the soldiers it holds.
		AllianceRevenge RevengeOf(Revenge r)
		{
			Player o = players[r.RivalId];
			return new AllianceRevenge(r.Id, r.CreatedAt, r.PersonId, r.RivalId, r.Challenger,
				DeckDetailsOf(o),
				new BattleHeroes(o.Heroes.Select(h => new BattleHero(h.hero_m_id, h.level)).ToList()), new BattleTechnologies(ActiveTechnologies(o)),
				HeldSoldiers(o), RivalPerson(o), r.Loot, r.Status);
		}

		// A member fights a revenge that no one else fights and no one has won, within its time, on a
		// map of battle_map_m; ALLIANCE_PERSON_REVENGE_LIMIT members at most fight one revenge.
		Dictionary<string, object> RevengeStart(Call call)
		{
			Player p = call.Player;
			Revenge r = RevengeIn(MemberOf(p), call);
			int map = call.Int("map_id");
			if (r.Status == RevengeStatus.win || (r.Status == RevengeStatus.in_battle && r.Challenger != p.Id)) throw new ApiError(ErrorCode.ALLIANCE_REVENGE_NOT_AVAILABLE, "revenge " + r.Id + " is " + r.Status);
			if (r.CreatedAt + Constant("ALLIANCE_REVENGE_TIME_LIMIT") < Now) throw new ApiError(ErrorCode.ALLIANCE_REVENGE_TIME_OUT, "revenge " + r.Id + " made at " + r.CreatedAt);
			if (!r.Challengers.Contains(p.Id) && r.Challengers.Count >= Constant("ALLIANCE_PERSON_REVENGE_LIMIT")) throw new ApiError(ErrorCode.ALLIANCE_REVENGE_NOT_AVAILABLE, "revenge " + r.Id + " fought by " + r.Challengers.Count);
			if (!Masters(c => BattleMapMaster.LoadAll(c, string.Empty)).Any(m => m.id == map)) throw new ApiError(ErrorCode.INVALID_ARGS, "no map " + map);
			List<int> used = UseItems(p, call["used_items"]);
			r.Status = RevengeStatus.in_battle;
			r.Challenger = p.Id;
			r.Challengers.Add(p.Id);
			Changed(p, "fights revenge {0}", r.Id);
			return new AllianceRevengeStartResponse(++lastBattleId, new List<BattleDecreaseSoldier>(), used).Serialize();
		}

		// A win takes the loot back for the winner; otherwise the revenge is open again.
		Dictionary<string, object> RevengeFinish(Call call)
		{
			Player p = call.Player;
			Alliance a = MemberOf(p);
			Revenge r = RevengeIn(a, call);
			if (r.Status != RevengeStatus.in_battle || r.Challenger != p.Id) throw new ApiError(ErrorCode.ALLIANCE_REVENGE_NOT_AVAILABLE, "revenge " + r.Id + " is not the player's battle");
			var reason = (BattleFinishReason)call.Int("finished_reason");
			PersonPossession s = p.Possession;
			BattleResultRewards result = Unchanged(p);
			if (reason >= BattleFinishReason.WIN_BUILD && reason <= BattleFinishReason.WIN_GIVE_UP) {
				r.Status = RevengeStatus.win;
				s.food += r.Loot.food; s.wood += r.Loot.wood; s.stone += r.Loot.stone; s.gold += r.Loot.gold;
				result.food.after = s.food; result.gold.after = s.gold; result.wood.after = s.wood; result.stone.after = s.stone;
				Activity(a, p.Id, AllianceActivity.revenge_success);
			} else {
				r.Status = RevengeStatus.available;
				r.Challenger = null;
			}
			Changed(p, "ended revenge {0}: {1}", r.Id, r.Status);
			return new AllianceRevengeFinishResponse(result).Serialize();
		}
	}
}
