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
			int me = call.Player.Id;
			Alliance a = AllianceOf(me);
			var none = new List<PersonObjectiveStatistic>();
			if (a == null) {
				Alliance applied = alliances.FirstOrDefault(x => x.Applications.ContainsKey(me));
				var application = applied == null ? null : new AllianceJoinAppWithAllianceInfo(OtherAlliance(applied), applied.Applications[me]);
				return new GetAllianceInfoResponse(null, new List<AllianceMemberWithPersonInfo>(), application, none, new List<AllianceJoinAppWithPersonInfo>(), 0, null).Serialize();
			}
			OtherAlliance o = OtherAlliance(a);
			var alliance = new PrivateAlliance(a.Id, a.Name, o.level, a.MaxMember, o.master_person, 0, 0, 0, 0, a.TotalPoint, a.Comment, a.AutoJoin, null,
				new List<int>(), o.ranking, a.Members.Count, null, o.play_style, o.play_motivation, string.Empty, false);
			var members = a.Members.Select(m => new AllianceMemberWithPersonInfo(Other(players[m.Key]), 0, 0, 0, 0, 0, 0, 0, null, m.Value)).ToList();
			var applications = a.MasterId != me ? new List<AllianceJoinAppWithPersonInfo>()
				: a.Applications.Select(x => new AllianceJoinAppWithPersonInfo(Other(players[x.Key]), x.Value)).ToList();
			return new GetAllianceInfoResponse(alliance, members, null, none, applications, 0, "alliance_" + a.Id).Serialize();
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
