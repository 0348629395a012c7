// Stand-in for the game's API server: alliances, their members and join applications, each reply
// computed from the request and the players' state.
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	public sealed partial class Server
	{
		sealed class Alliance
		{
			public long Id;
			public string Name, Comment = string.Empty;
			public int MasterId, MaxMember;
			public bool AutoJoin;
			public int TotalPoint;
			public readonly Dictionary<int, long> Members = new Dictionary<int, long>(), Applications = new Dictionary<int, long>();
		}

		readonly List<Alliance> alliances = new List<Alliance>();

		void AlliancePaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("alliance/get_alliance_info", AllianceInfo);
			api.Add("alliance/send_join_application", SendJoinApplication);
			// The player's visitors, and the members of the player's alliance (none outside one).
			api.Add("alliance/get_visitor_list", call => new GetVisitorListResponse(MembersOf(AllianceOf(call.Player.Id)), new PersonVisitorsInfo(call.Player.Visitors)).Serialize());
		}

		/// <summary>An alliance that player masterId founds (for a test's own call); its id.</summary>
		public long AddAlliance(int masterId, string name, bool autoJoin, int maxMember)
		{
			lock (gate) {
				if (!players.ContainsKey(masterId) || AllianceOf(masterId) != null) throw new ArgumentException("no player outside any alliance: " + masterId);
				var a = new Alliance { Id = alliances.Count + 1, Name = name, MasterId = masterId, AutoJoin = autoJoin, MaxMember = maxMember };
				a.Members[masterId] = Now;
				alliances.Add(a);
				return a.Id;
			}
		}

		Alliance AllianceOf(int personId)
		{
			return alliances.FirstOrDefault(a => a.Members.ContainsKey(personId));
		}

		// The player's alliance with its members (and, for its master, the applications to it);
		// outside any alliance, the application the player has sent, if any.
		Dictionary<string, object> AllianceInfo(Call call)
		{
			PrivateAlliance alliance;
			List<AllianceMemberWithPersonInfo> members;
			AllianceJoinAppWithAllianceInfo application;
			Alliance a = AllianceState(call.Player, out alliance, out members, out application);
			var applications = a == null || a.MasterId != call.Player.Id ? new List<AllianceJoinAppWithPersonInfo>()
				: a.Applications.Select(x => new AllianceJoinAppWithPersonInfo(Other(players[x.Key]), x.Value)).ToList();
			return new GetAllianceInfoResponse(alliance, members, application, new List<PersonObjectiveStatistic>(), applications, 0,
				a == null ? null : "alliance_" + a.Id).Serialize();
		}

		// The alliance of player p as the player sees it and its members, or (outside any) the
		// application p has sent; the alliance itself, or null.
		Alliance AllianceState(Player p, out PrivateAlliance alliance, out List<AllianceMemberWithPersonInfo> members, out AllianceJoinAppWithAllianceInfo application)
		{
			Alliance a = AllianceOf(p.Id);
			alliance = null;
			members = MembersOf(a);
			application = null;
			if (a == null) {
				Alliance applied = alliances.FirstOrDefault(x => x.Applications.ContainsKey(p.Id));
				if (applied != null) application = new AllianceJoinAppWithAllianceInfo(OtherAlliance(applied), applied.Applications[p.Id]);
				return null;
			}
			OtherAlliance o = OtherAlliance(a);
			alliance = new PrivateAlliance(a.Id, a.Name, o.level, a.MaxMember, o.master_person, 0, 0, 0, 0, a.TotalPoint, a.Comment, a.AutoJoin, null,
				new List<int>(), o.ranking, a.Members.Count, null, o.play_style, o.play_motivation, string.Empty, false);
			return a;
		}

		List<AllianceMemberWithPersonInfo> MembersOf(Alliance a)
		{
			return a == null ? new List<AllianceMemberWithPersonInfo>()
				: a.Members.Select(m => new AllianceMemberWithPersonInfo(Other(players[m.Key]), 0, 0, 0, 0, 0, 0, 0, null, m.Value)).ToList();
		}

		// An auto-join alliance with room takes the player in at once (no application comes back);
		// another keeps the application, which replaces any earlier one of the player.
		Dictionary<string, object> SendJoinApplication(Call call)
		{
			long id;
			if (!long.TryParse(call["to_alliance_id"], out id)) throw new ApiError(ErrorCode.INVALID_ARGS, "not a number: to_alliance_id");
			Alliance a = alliances.FirstOrDefault(x => x.Id == id);
			int me = call.Player.Id;
			if (a == null) throw new ApiError(ErrorCode.ALLIANCE_NOT_FOUND, "no alliance " + id);
			if (AllianceOf(me) != null) throw new ApiError(ErrorCode.ALLIANCE_HAVE_JOINED, "already in an alliance");
			if (a.Members.Count >= a.MaxMember) throw new ApiError(ErrorCode.ALLIANCE_MAX_MEMBER, "alliance " + id + " is full");
			foreach (Alliance other in alliances) other.Applications.Remove(me);
			if (a.AutoJoin) {
				a.Members[me] = Now;
				return new SendJoinApplicationResponse((AllianceJoinAppWithAllianceInfo)null).Serialize();
			}
			a.Applications[me] = Now;
			return new SendJoinApplicationResponse(new AllianceJoinAppWithAllianceInfo(OtherAlliance(a), Now)).Serialize();
		}

		OtherAlliance OtherAllianceOf(Player p)
		{
			Alliance a = AllianceOf(p.Id);
			return a == null ? null : OtherAlliance(a);
		}

		// Ranked by total alliance points.
		OtherAlliance OtherAlliance(Alliance a)
		{
			var rank = new AllianceRank(a.Id, 1 + alliances.Count(x => x.TotalPoint > a.TotalPoint), 0, a.TotalPoint);
			return new OtherAlliance(a.Id, a.Name, 1, a.MaxMember, Other(players[a.MasterId]), 0, 0, a.TotalPoint, a.Comment, a.AutoJoin, rank, a.Members.Count,
				AlliancePlayStyle.active, AlliancePlayMotivation.high_ranking, string.Empty, false);
		}
	}
}
