// Stand-in for the game's API server: alliances, their members, join applications and invitations,
// and an alliance's life (founding, settings, leadership, leaving, expelling, dissolving), each reply
// computed from the request and the players' state; rules from the master data (alliance_level_m,
// alliance_function_control_m, alliance_emblem_m, aoe_constant). The board, contributions and
// rankings: AllianceBoard.cs; revenges: AllianceRevenge.cs; the city's visitors: Visitors.cs.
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
			public long Id, ScoutId, ScoutAt;
			public string Name, Comment = string.Empty, ScoutComment = string.Empty;
			public int MasterId, MaxMember, Emblem, Country, Exp, Point, TotalPoint;
			public bool AutoJoin, IsScouting;
			public long? NameChangedAt, ScoutClosedAt;
			public AlliancePlayStyle PlayStyle = AlliancePlayStyle.active;
			public AlliancePlayMotivation Motivation = AlliancePlayMotivation.high_ranking;
			public readonly Dictionary<int, Member> Members = new Dictionary<int, Member>();
			public readonly Dictionary<int, long> Applications = new Dictionary<int, long>();
			public readonly HashSet<int> Invited = new HashSet<int>();
			public readonly List<Post> Posts = new List<Post>();
			public readonly List<Revenge> Revenges = new List<Revenge>();
		}

		sealed class Member
		{
			public long JoinedAt;
			public int Food, Stone, Wood, Gold, Point, Assists, Assisted;
			public long? AssistRequestedAt;
		}

		readonly List<Alliance> alliances = new List<Alliance>();
		readonly Dictionary<int, long> leftAllianceAt = new Dictionary<int, long>();
		long lastAllianceId, lastScoutId;
		List<AllianceLevelMaster> allianceLevels;

		void AlliancePaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("alliance/get_alliance_info", AllianceInfo);
			api.Add("alliance/send_join_application", SendJoinApplication);
			api.Add("alliance/establish_alliance", EstablishAlliance);
			api.Add("alliance/alliance_configuration", AllianceConfiguration);
			api.Add("alliance/get_alliance_join_application_list", call => new GetAllianceJoinApplicationListResponse(ApplicationsTo(MasteredBy(call.Player))).Serialize());
			api.Add("alliance/accept_join_application", AcceptJoinApplication);
			api.Add("alliance/reject_join_application", call => {
				ApplicationOf(MasteredBy(call.Player), call.Int("applicant_id"), true);
				Changed(call.Player, "rejected the application of player {0}", call["applicant_id"]);
				return new Dictionary<string, object>();
			});
			api.Add("alliance/withdraw_join_application", call => {
				Alliance a = alliances.FirstOrDefault(x => x.Applications.Remove(call.Player.Id));
				if (a == null) throw new ApiError(ErrorCode.ALLIANCE_APPLICATION_NOT_FOUND, "no application");
				Changed(call.Player, "withdrew the application to alliance {0}", a.Id);
				return new Dictionary<string, object>();
			});
			api.Add("alliance/invite", Invite);
			api.Add("alliance/expel_alliance_member", ExpelAllianceMember);
			api.Add("alliance/transfer_leadership", TransferLeadership);
			api.Add("alliance/leave_alliance", LeaveAlliance);
			api.Add("alliance/dissolve_alliance", DissolveAlliance);
			api.Add("alliance/get_other_alliance_info", call => new GetOtherAllianceInfoResponse(OtherAlliance(Target(call))).Serialize());
			api.Add("alliance/get_other_alliance_member", call => new GetOtherAllianceMemberResponse(MembersOf(Target(call))).Serialize());
			AllianceBoardPaths(api);
			AllianceRevengePaths(api);
			VisitorPaths(api);
		}

		// The state a request changed, in the server's log.
		void Changed(Player p, string what, params object[] args)
		{
			Log(string.Format("server: player {0} {1}", p.Id, string.Format(what, args)));
		}

		Alliance AllianceOf(int personId)
		{
			return alliances.FirstOrDefault(a => a.Members.ContainsKey(personId));
		}

		Alliance MemberOf(Player p)
		{
			Alliance a = AllianceOf(p.Id);
			if (a == null) throw new ApiError(ErrorCode.NOT_IN_ALLIANCE, "not in an alliance");
			return a;
		}

		// Only the master may change the alliance and its membership.
		Alliance MasteredBy(Player p)
		{
			Alliance a = MemberOf(p);
			if (a.MasterId != p.Id) throw new ApiError(ErrorCode.NOT_MASTER_OF_ALLIANCE, "not the master");
			return a;
		}

		Alliance Target(Call call)
		{
			long id;
			Alliance a = long.TryParse(call["target_alliance_id"], out id) ? alliances.FirstOrDefault(x => x.Id == id) : null;
			if (a == null) throw new ApiError(ErrorCode.ALLIANCE_NOT_FOUND, "no alliance " + call["target_alliance_id"]);
			return a;
		}

		// The control row running now (start inclusive, end exclusive) may lock a function.
		void Unlocked(Func<AllianceFunctionControlMaster, bool> can)
		{
			long now = Now;
			AllianceFunctionControlMaster c = Masters(conn => AllianceFunctionControlMaster.LoadAll(conn, string.Empty)).FirstOrDefault(m => m.start <= now && m.end > now);
			if (c != null && !can(c)) throw new ApiError(ErrorCode.ALLIANCE_FUNCTION_LOCK, c.error_message_key);
		}

		// The highest level whose experience the alliance has.
		AllianceLevelMaster LevelOf(int exp)
		{
			if (allianceLevels == null) allianceLevels = Masters(conn => AllianceLevelMaster.LoadAll(conn, string.Empty)).OrderBy(l => l.level).ToList();
			AllianceLevelMaster level = allianceLevels.LastOrDefault(l => l.need_exp <= exp);
			if (level == null) throw new ApiError(ErrorCode.INVALID_MASTERDATA, "no alliance level for " + exp + " exp");
			return level;
		}

		// The emblems of alliance_emblem_m that the alliance's level gives, the lowest level's first.
		List<int> Emblems(Alliance a)
		{
			int level = LevelOf(a.Exp).level;
			return Masters(conn => AllianceEmblemMaster.LoadAll(conn, string.Empty)).Where(e => e.obtain_type == AllianceEmblemObtainType.level && e.alliance_level <= level)
				.OrderBy(e => e.alliance_level).ThenBy(e => e.id).Select(e => e.id).ToList();
		}

		// The player's alliance with its members (and, for its master, the applications to it);
		// outside any alliance, the application the player has sent, if any.
		Dictionary<string, object> AllianceInfo(Call call)
		{
			PrivateAlliance alliance;
			List<AllianceMemberWithPersonInfo> members;
			AllianceJoinAppWithAllianceInfo application;
			Alliance a = AllianceState(call.Player, out alliance, out members, out application);
			var applications = a == null || a.MasterId != call.Player.Id ? new List<AllianceJoinAppWithPersonInfo>() : ApplicationsTo(a);
			long read;
			long.TryParse(call.Form.ContainsKey("alliance_read_revenge_id") ? call["alliance_read_revenge_id"] : "0", out read);
			return new GetAllianceInfoResponse(alliance, members, application, new List<PersonObjectiveStatistic>(), applications, a == null ? 0 : a.Revenges.Count(r => r.Id > read),
				a == null ? null : "alliance_" + a.Id).Serialize();
		}

		List<AllianceJoinAppWithPersonInfo> ApplicationsTo(Alliance a)
		{
			return a.Applications.Select(x => new AllianceJoinAppWithPersonInfo(Other(players[x.Key]), x.Value)).ToList();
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
			alliance = PrivateAllianceOf(a);
			return a;
		}

		PrivateAlliance PrivateAllianceOf(Alliance a)
		{
			OtherAlliance o = OtherAlliance(a);
			return new PrivateAlliance(a.Id, a.Name, o.level, a.MaxMember, o.master_person, a.Emblem, a.Country, a.Exp, a.Point, a.TotalPoint, a.Comment, a.AutoJoin,
				a.NameChangedAt, Emblems(a), o.ranking, a.Members.Count, a.ScoutClosedAt, a.PlayStyle, a.Motivation, a.ScoutComment, a.IsScouting);
		}

		List<AllianceMemberWithPersonInfo> MembersOf(Alliance a)
		{
			return a == null ? new List<AllianceMemberWithPersonInfo>() : a.Members.Select(m => MemberInfo(m.Key, m.Value)).ToList();
		}

		AllianceMemberWithPersonInfo MemberInfo(int id, Member m)
		{
			return new AllianceMemberWithPersonInfo(Other(players[id]), m.Food, m.Stone, m.Wood, m.Gold, m.Point, m.Assists, m.Assisted, m.AssistRequestedAt, m.JoinedAt);
		}

		Dictionary<string, object> SendJoinApplication(Call call)
		{
			long id;
			if (!long.TryParse(call["to_alliance_id"], out id)) throw new ApiError(ErrorCode.INVALID_ARGS, "not a number: to_alliance_id");
			Unlocked(c => c.can_join);
			return new SendJoinApplicationResponse(Apply(call.Player, id)).Serialize();
		}

		// An auto-join alliance with room, or one that invited the player, takes the player in at
		// once (no application comes back); another keeps the application, which replaces any
		// earlier one of the player. A player who left waits ALLIANCE_TRANSFER_LOCK_INTERVAL.
		AllianceJoinAppWithAllianceInfo Apply(Player p, long id)
		{
			Alliance a = alliances.FirstOrDefault(x => x.Id == id);
			if (a == null) throw new ApiError(ErrorCode.ALLIANCE_NOT_FOUND, "no alliance " + id);
			if (AllianceOf(p.Id) != null) throw new ApiError(ErrorCode.ALLIANCE_HAVE_JOINED, "already in an alliance");
			if (a.Members.Count >= a.MaxMember) throw new ApiError(ErrorCode.ALLIANCE_MAX_MEMBER, "alliance " + id + " is full");
			long left;
			if (leftAllianceAt.TryGetValue(p.Id, out left) && Now < left + Constant("ALLIANCE_TRANSFER_LOCK_INTERVAL"))
				throw new ApiError(ErrorCode.ALLIANCE_TRANSFER_COOLING_DOWN, "left an alliance at " + left);
			foreach (Alliance other in alliances) other.Applications.Remove(p.Id);
			if (a.AutoJoin || a.Invited.Contains(p.Id)) {
				Join(a, p.Id);
				return null;
			}
			a.Applications[p.Id] = Now;
			Changed(p, "applied to alliance {0}", a.Id);
			return new AllianceJoinAppWithAllianceInfo(OtherAlliance(a), Now);
		}

		void Join(Alliance a, int id)
		{
			foreach (Alliance other in alliances) { other.Applications.Remove(id); other.Invited.Remove(id); }
			a.Members[id] = new Member { JoinedAt = Now };
			Activity(a, id, AllianceActivity.join);
			Changed(players[id], "joined alliance {0} ({1} members)", a.Id, a.Members.Count);
		}

		// The application of applicantId to the master's alliance, taken off the list.
		long ApplicationOf(Alliance a, int applicantId, bool remove)
		{
			long at;
			if (!a.Applications.TryGetValue(applicantId, out at)) throw new ApiError(ErrorCode.ALLIANCE_APPLICATION_NOT_FOUND, "no application of " + applicantId);
			if (remove) a.Applications.Remove(applicantId);
			return at;
		}

		// The applicant becomes a member while there is room; one who joined another alliance
		// meanwhile has no application left.
		Dictionary<string, object> AcceptJoinApplication(Call call)
		{
			Alliance a = MasteredBy(call.Player);
			int applicant = call.Int("applicant_id");
			Unlocked(c => c.can_join);
			ApplicationOf(a, applicant, false);
			if (AllianceOf(applicant) != null) {
				a.Applications.Remove(applicant);
				throw new ApiError(ErrorCode.ALLIANCE_APPLICATION_NOT_FOUND, applicant + " is in an alliance");
			}
			if (a.Members.Count >= a.MaxMember) throw new ApiError(ErrorCode.ALLIANCE_MAX_MEMBER, "alliance " + a.Id + " is full");
			Join(a, applicant);
			return new AcceptJoinApplicationResponse(MemberInfo(applicant, a.Members[applicant])).Serialize();
		}

		// A member invites a player outside any alliance: the player gets an alliance news that
		// names the alliance, and an application of that player is taken in at once.
		Dictionary<string, object> Invite(Call call)
		{
			Alliance a = MemberOf(call.Player);
			Player to;
			if (!players.TryGetValue(call.Int("person_id"), out to)) throw new ApiError(ErrorCode.PERSON_ID_NOT_FOUND, "no player " + call["person_id"]);
			if (AllianceOf(to.Id) != null) throw new ApiError(ErrorCode.ALLIANCE_HAVE_JOINED, to.Id + " is in an alliance");
			if (a.Members.Count >= a.MaxMember) throw new ApiError(ErrorCode.ALLIANCE_MAX_MEMBER, "alliance " + a.Id + " is full");
			if (a.Invited.Add(to.Id)) {
				to.AllianceNews.Insert(0, new Information(++lastNewsId, a.Name, call.Player.Name, InformationCategory.alliance, InformationType.alliance_invite, Now, true, a.Id));
				Activity(a, call.Player.Id, AllianceActivity.invite);
				Changed(call.Player, "invited player {0} to alliance {1}", to.Id, a.Id);
			}
			return new Dictionary<string, object>();
		}

		// A new alliance at the first level with its first emblem, its founder the master; the
		// founder's applications end.
		Dictionary<string, object> EstablishAlliance(Call call)
		{
			Player p = call.Player;
			if (AllianceOf(p.Id) != null) throw new ApiError(ErrorCode.ALLIANCE_HAVE_JOINED, "already in an alliance");
			Unlocked(c => c.can_establish);
			string name = call["alliance_name"].Trim();
			if (name.Length == 0 || alliances.Any(x => x.Name == name)) throw new ApiError(ErrorCode.INVALID_ARGS, "name empty or taken: " + name);
			string comment;
			var a = new Alliance {
				Id = ++lastAllianceId, Name = name, MasterId = p.Id, AutoJoin = call.Int("auto_join") != 0, MaxMember = LevelOf(0).max_member,
				PlayStyle = (AlliancePlayStyle)call.Int("play_style"), Motivation = (AlliancePlayMotivation)call.Int("play_motivation"), Country = call.Int("country_m_id"),
				Comment = call.Form.TryGetValue("public_comment", out comment) ? comment : string.Empty,
				ScoutComment = call.Form.TryGetValue("scout_comment", out comment) ? comment : string.Empty,
			};
			a.Emblem = Emblems(a).FirstOrDefault();
			alliances.Add(a);
			foreach (Alliance other in alliances) other.Applications.Remove(p.Id);
			a.Members[p.Id] = new Member { JoinedAt = Now };
			Activity(a, p.Id, AllianceActivity.establish);
			if (call.Int("is_scouting") != 0) OpenScout(a);
			Changed(p, "founded alliance {0} '{1}' (country {2}, emblem {3}, auto join {4}, recruiting {5})", a.Id, a.Name, a.Country, a.Emblem, a.AutoJoin, a.IsScouting);
			return new EstablishAllianceResponse(PrivateAllianceOf(a), MembersOf(a), new ChatConnectionInfo(0, "world_" + p.Language + "_1", "alliance_" + a.Id),
				new List<PersonObjectiveStatistic>()).Serialize();
		}

		// The master changes the settings sent; a new name waits ALLIANCE_NAME_CHANGE_INTERVAL
		// after the last one.
		Dictionary<string, object> AllianceConfiguration(Call call)
		{
			Alliance a = MasteredBy(call.Player);
			var f = call.Form;
			int me = call.Player.Id;
			if (f.ContainsKey("alliance_name")) {
				string name = call["alliance_name"].Trim();
				if (a.NameChangedAt.HasValue && Now < a.NameChangedAt.Value + Constant("ALLIANCE_NAME_CHANGE_INTERVAL"))
					throw new ApiError(ErrorCode.ALLIANCE_NAME_COOLING_DOWN, "renamed at " + a.NameChangedAt);
				if (name.Length == 0 || alliances.Any(x => x != a && x.Name == name)) throw new ApiError(ErrorCode.INVALID_ARGS, "name empty or taken: " + name);
				if (name != a.Name) { a.Name = name; a.NameChangedAt = Now; Activity(a, me, AllianceActivity.alliance_name_change); }
			}
			if (f.ContainsKey("public_comment")) a.Comment = call["public_comment"];
			if (f.ContainsKey("auto_join")) a.AutoJoin = call.Int("auto_join") != 0;
			if (f.ContainsKey("alliance_emblem_m_id")) { a.Emblem = call.Int("alliance_emblem_m_id"); Activity(a, me, AllianceActivity.alliance_emblem_change); }
			if (f.ContainsKey("country_m_id")) { a.Country = call.Int("country_m_id"); Activity(a, me, AllianceActivity.alliance_country_change); }
			Changed(call.Player, "set alliance {0}: '{1}', comment '{2}', auto join {3}, emblem {4}, country {5}", a.Id, a.Name, a.Comment, a.AutoJoin, a.Emblem, a.Country);
			return new Dictionary<string, object>();
		}

		// The master puts another member out; the member hears of it in the alliance news.
		Dictionary<string, object> ExpelAllianceMember(Call call)
		{
			Alliance a = MasteredBy(call.Player);
			int target = call.Int("target_person_id");
			Unlocked(c => c.can_kick);
			if (target == a.MasterId) throw new ApiError(ErrorCode.INVALID_ARGS, "the master cannot expel himself");
			if (!a.Members.Remove(target)) throw new ApiError(ErrorCode.ALLIANCE_MEMBER_EXPEL, target + " is no member");
			leftAllianceAt[target] = Now;
			Tell(players[target], a, InformationType.alliance_member_expel);
			Changed(call.Player, "expelled player {0} from alliance {1}", target, a.Id);
			return new Dictionary<string, object>();
		}

		Dictionary<string, object> TransferLeadership(Call call)
		{
			Alliance a = MasteredBy(call.Player);
			int target = call.Int("target_person_id");
			if (!players.ContainsKey(target)) throw new ApiError(ErrorCode.PERSON_ID_NOT_FOUND, "no player " + target);
			if (target == a.MasterId || !a.Members.ContainsKey(target)) throw new ApiError(ErrorCode.NOT_MASTER_TRANSFER_CANDIDATE, target + " is no other member");
			a.MasterId = target;
			Activity(a, target, AllianceActivity.leader_transfer);
			Changed(call.Player, "handed alliance {0} to player {1}", a.Id, target);
			foreach (int id in a.Members.Keys) Tell(players[id], a, InformationType.alliance_leader_change);
			return new TransferLeadershipResponse(Other(players[target])).Serialize();
		}

		// A member (not the master) leaves ALLIANCE_TRANSFER_LOCK_INTERVAL after joining.
		Dictionary<string, object> LeaveAlliance(Call call)
		{
			Alliance a = MemberOf(call.Player);
			int me = call.Player.Id;
			Unlocked(c => c.can_leave);
			if (a.MasterId == me) throw new ApiError(ErrorCode.ALLIANCE_MASTER_LEAVE, "the master leaves by transfer or dissolution");
			if (Now < a.Members[me].JoinedAt + Constant("ALLIANCE_TRANSFER_LOCK_INTERVAL")) throw new ApiError(ErrorCode.ALLIANCE_TRANSFER_COOLING_DOWN, "joined at " + a.Members[me].JoinedAt);
			a.Members.Remove(me);
			leftAllianceAt[me] = Now;
			Changed(call.Player, "left alliance {0}", a.Id);
			foreach (int id in a.Members.Keys) Tell(players[id], a, InformationType.alliance_quit);
			return new Dictionary<string, object>();
		}

		// The master ends the alliance; its members hear of it.
		Dictionary<string, object> DissolveAlliance(Call call)
		{
			Alliance a = MasteredBy(call.Player);
			Unlocked(c => c.can_dissolve);
			alliances.Remove(a);
			foreach (int id in a.Members.Keys.Where(id => id != a.MasterId)) Tell(players[id], a, InformationType.alliance_disperse);
			Changed(call.Player, "dissolved alliance {0}", a.Id);
			return new Dictionary<string, object>();
		}

		void Tell(Player p, Alliance a, InformationType type)
		{
			p.AllianceNews.Insert(0, new Information(++lastNewsId, a.Name, type.ToString(), InformationCategory.alliance, type, Now, true, null));
		}

		OtherAlliance OtherAllianceOf(Player p)
		{
			Alliance a = AllianceOf(p.Id);
			return a == null ? null : OtherAlliance(a);
		}

		// Ranked by total alliance points (offset: the place in that order).
		OtherAlliance OtherAlliance(Alliance a)
		{
			int above = alliances.Count(x => x.TotalPoint > a.TotalPoint);
			var rank = new AllianceRank(a.Id, 1 + above, Ranked().IndexOf(a), a.TotalPoint);
			return new OtherAlliance(a.Id, a.Name, LevelOf(a.Exp).level, a.MaxMember, Other(players[a.MasterId]), a.Emblem, a.Country, a.TotalPoint, a.Comment, a.AutoJoin, rank,
				a.Members.Count, a.PlayStyle, a.Motivation, a.ScoutComment, a.IsScouting);
		}

		List<Alliance> Ranked()
		{
			return alliances.OrderByDescending(x => x.TotalPoint).ThenBy(x => x.Id).ToList();
		}
	}
}
