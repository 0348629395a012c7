// Stand-in for the game's API server: an alliance's board (messages and resource requests with the
// members' assistance), its activity log, contributions, the scout board and the alliance ranking,
// each reply computed from the request and the alliances' state (Alliance.cs); page sizes, intervals
// and point rates from aoe_constant (a size or rate of 0: no paging, no points).
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	public sealed partial class Server
	{
		/// <summary>A board post (a message or a resource request) or an activity log entry.</summary>
		sealed class Post
		{
			public long Id, SentAt, UpdatedAt;
			public int PersonId;
			public string Message;
			public AllianceActivity Activity;
			public GameElementType? Resource;
			public int? Amount, AssistedBy;
			public bool OnBoard { get { return Activity == AllianceActivity.message || Activity == AllianceActivity.assist_request; } }
		}

		long lastPostId;

		void AllianceBoardPaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("alliance/get_next_bbs_message_list", call => {
				List<AllianceBbsWithPersonInfo> page;
				return new GetNextBbsMessageListResponse(page = Page(MemberOf(call.Player), true, call), AssistsOf(MemberOf(call.Player), page)).Serialize();
			});
			// A player in no alliance has an empty activity log: the alliance screen's loading asks for
			// it whatever the alliance info said, and its menu entry then offers to find or found one.
			api.Add("alliance/get_next_activity_list", call => {
				Alliance a = AllianceOf(call.Player.Id);
				if (a == null) return new GetNextActivityListResponse(new List<AllianceBbsWithPersonInfo>(), new List<AllianceBbsAssistInfo>()).Serialize();
				List<AllianceBbsWithPersonInfo> page;
				return new GetNextActivityListResponse(page = Page(a, false, call), AssistsOf(a, page)).Serialize();
			});
			api.Add("alliance/send_bbs_message", SendBbsMessage);
			api.Add("alliance/delete_bbs_message", DeleteBbsMessage);
			api.Add("alliance/assist_alliance_member", AssistAllianceMember);
			api.Add("alliance/contribute_to_alliance", ContributeToAlliance);
			api.Add("alliance/alliance_scout_configuration", AllianceScoutConfiguration);
			api.Add("alliance/get_next_alliance_scout_board", call => new GetNextAllianceScoutBoardResponse(ScoutPage(call, a =>
				(!call.Form.ContainsKey("play_style") || (int)a.PlayStyle == call.Int("play_style")) && (!call.Form.ContainsKey("play_motivation") || (int)a.Motivation == call.Int("play_motivation"))
				&& (!call.Form.ContainsKey("auto_join") || a.AutoJoin == (call.Int("auto_join") != 0)))).Serialize());
			api.Add("alliance/get_alliance_scout_by_alliance_name", call => {
				int max = Constant("ALLIANCE_SCOUT_MAX_NUMBER");
				List<AllianceScoutBoardWithAllianceInfo> page = ScoutPage(call, a => a.Name.IndexOf(call["alliance_name"], StringComparison.OrdinalIgnoreCase) >= 0);
				return new GetAllianceScoutByAllianceNameResponse(max > 0 ? page.Take(max).ToList() : page).Serialize();
			});
			api.Add("alliance/get_alliance_ranking_list", call => {
				int start = call.Int("start"), count = call.Int("page_count");
				if (start < 0 || count < 0) throw new ApiError(ErrorCode.INVALID_ARGS, "negative start or count");
				return new GetAllianceRankingListResponse(Ranked().Skip(start).Take(count).Select(OtherAlliance).ToList(), alliances.Count).Serialize();
			});
			api.Add("alliance/get_my_alliance_ranking_list", MyAllianceRanking);
		}

		Post Activity(Alliance a, int personId, AllianceActivity activity, string message = "")
		{
			var post = new Post { Id = ++lastPostId, PersonId = personId, Activity = activity, Message = message, SentAt = Now, UpdatedAt = Now };
			a.Posts.Add(post);
			Changed(players[personId], "in alliance {0}: {1} {2} '{3}'", a.Id, activity, post.Id, message);
			return post;
		}

		// The board (or the activity log), newest first, from before the message_id sent; MESSAGE_PER_PAGE a page.
		List<AllianceBbsWithPersonInfo> Page(Alliance a, bool board, Call call)
		{
			return Page(a, board, call.Form.ContainsKey("message_id") ? call.Int("message_id") : long.MaxValue, call.Player.Language);
		}

		// An entry of the activity log tells of it in the text of alliance_activity_m's dictionary
		// key, in the reader's language, {0} the member's name.
		List<AllianceBbsWithPersonInfo> Page(Alliance a, bool board, long before, LanguageCode language)
		{
			int size = Constant("MESSAGE_PER_PAGE");
			IEnumerable<Post> posts = a.Posts.Where(p => p.OnBoard == board && p.Id < before).OrderByDescending(p => p.Id);
			Dictionary<AllianceActivity, string> texts = board ? null : ActivityTexts(language);
			return (size > 0 ? posts.Take(size) : posts).Select(p => new AllianceBbsWithPersonInfo(p.Id, Other(players[p.PersonId]),
				board ? p.Message : string.Format(texts.ContainsKey(p.Activity) ? texts[p.Activity] : p.Activity.ToString(), players[p.PersonId].Name), p.Activity, p.SentAt, p.UpdatedAt)).ToList();
		}

		Dictionary<AllianceActivity, string> ActivityTexts(LanguageCode language)
		{
			var dic = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> text in Masters(conn => {
				var texts = new List<KeyValuePair<string, string>>();
				using (SqliteReader reader = conn.ExecuteQuery("SELECT dic_key, " + language + " FROM dic_m WHERE " + language + " IS NOT NULL"))
					while (reader.Read()) texts.Add(new KeyValuePair<string, string>(reader.GetString(0), reader.GetString(1)));
				return texts;
			})) dic[text.Key] = text.Value;
			return Masters(conn => AllianceActivityMaster.LoadAll(conn, string.Empty)).ToDictionary(m => m.activity_id, m => dic.ContainsKey(m.activity_message) ? dic[m.activity_message] : m.activity_message);
		}

		List<AllianceBbsAssistInfo> AssistsOf(Alliance a, List<AllianceBbsWithPersonInfo> page)
		{
			return a.Posts.Where(p => p.Resource.HasValue && page.Any(m => m.id == p.Id))
				.Select(p => new AllianceBbsAssistInfo(p.Id, p.Resource.Value, p.Amount, p.AssistedBy.HasValue ? Other(players[p.AssistedBy.Value]) : null)).ToList();
		}

		Dictionary<string, object> BoardReply(Alliance a, Func<List<AllianceBbsWithPersonInfo>, List<AllianceBbsAssistInfo>, Dictionary<string, object>> reply)
		{
			List<AllianceBbsWithPersonInfo> page = Page(a, true, long.MaxValue, LanguageCode.Undefined);
			return reply(page, AssistsOf(a, page));
		}

		// A message, or a request for a resource (ALLIANCE_MEMBER_ASSIST_INTERVAL after the last one).
		Dictionary<string, object> SendBbsMessage(Call call)
		{
			Alliance a = MemberOf(call.Player);
			var activity = (AllianceActivity)call.Int("activity_id");
			Member me = a.Members[call.Player.Id];
			if (activity == AllianceActivity.message) {
				if (call["message"].Trim().Length == 0) throw new ApiError(ErrorCode.INVALID_ARGS, "empty message");
				Activity(a, call.Player.Id, activity, call["message"]);
			} else if (activity == AllianceActivity.assist_request) {
				if (me.AssistRequestedAt.HasValue && Now < me.AssistRequestedAt.Value + Constant("ALLIANCE_MEMBER_ASSIST_INTERVAL"))
					throw new ApiError(ErrorCode.ALLIANCE_ASSIST_REQUEST_COOLING_DOWN, "asked at " + me.AssistRequestedAt);
				var type = (GameElementType)call.Int("game_element_type");
				if (type != GameElementType.food && type != GameElementType.wood && type != GameElementType.stone && type != GameElementType.gold)
					throw new ApiError(ErrorCode.INVALID_ARGS, "no resource: " + type);
				Post post = Activity(a, call.Player.Id, activity, call["message"]);
				post.Resource = type;
				post.Amount = call.Form.ContainsKey("amount") ? call.Int("amount") : Constant("ALLIANCE_MEMBER_ASSIST_RESOURCE");
				me.AssistRequestedAt = Now;
			} else {
				throw new ApiError(ErrorCode.INVALID_ARGS, "no board activity: " + activity);
			}
			return BoardReply(a, (m, s) => new SendBbsMessageResponse(m, s, new List<PersonObjectiveStatistic>()).Serialize());
		}

		Post BoardPost(Alliance a, Call call)
		{
			long id = call.Int("message_id");
			Post post = a.Posts.FirstOrDefault(p => p.Id == id && p.OnBoard);
			if (post == null) throw new ApiError(ErrorCode.ALLIANCE_BBS_NOT_FOUND, "no post " + id);
			return post;
		}

		// Its writer or the master takes a post off the board.
		Dictionary<string, object> DeleteBbsMessage(Call call)
		{
			Alliance a = MemberOf(call.Player);
			Post post = BoardPost(a, call);
			if (post.PersonId != call.Player.Id && a.MasterId != call.Player.Id) throw new ApiError(ErrorCode.NOT_MASTER_OF_ALLIANCE, "another member's post");
			a.Posts.Remove(post);
			Changed(call.Player, "deleted post {0} of alliance {1}", post.Id, a.Id);
			return BoardReply(a, (m, s) => new DeleteBbsMessageResponse(m, s).Serialize());
		}

		// One other member answers an open request of a member: the resource goes to the asker's
		// present box.
		Dictionary<string, object> AssistAllianceMember(Call call)
		{
			Alliance a = MemberOf(call.Player);
			Post post = BoardPost(a, call);
			int me = call.Player.Id;
			if (!post.Resource.HasValue || post.PersonId == me) throw new ApiError(ErrorCode.INVALID_ARGS, "no request of another member");
			if (!a.Members.ContainsKey(post.PersonId)) throw new ApiError(ErrorCode.NOT_ALLIANCE_MEMBER, post.PersonId + " left");
			if (post.AssistedBy.HasValue) throw new ApiError(ErrorCode.ALLIANCE_MEMBER_ASSISTED, "assisted by " + post.AssistedBy);
			if (post.SentAt + Constant("ALLIANCE_MEMBER_ASSIST_INTERVAL") < Now) throw new ApiError(ErrorCode.ALLIANCE_ASSIST_REQUEST_EXPIRED, "asked at " + post.SentAt);
			post.AssistedBy = me;
			post.UpdatedAt = Now;
			a.Members[me].Assists++;
			a.Members[post.PersonId].Assisted++;
			Activity(a, me, AllianceActivity.assist_reply);
			players[post.PersonId].Rewards.Insert(0, new PersonReward(++lastRewardId, post.Resource.Value, 0, post.Amount ?? 0, 0, call.Player.Name, Now, null, null));
			Changed(call.Player, "sent {0} {1} to player {2}'s present box", post.Amount, post.Resource, post.PersonId);
			return BoardReply(a, (m, s) => new AssistAllianceMemberResponse(m, s, post.Id, new List<PersonObjectiveStatistic>()).Serialize());
		}

		// One point for every RESOURCE_CONTRIBUTION_*_PROPORTION of a resource, to the member and to
		// the alliance, whose experience raises its level (and member limit).
		Dictionary<string, object> ContributeToAlliance(Call call)
		{
			Alliance a = MemberOf(call.Player);
			Func<string, int> amount = key => call.Form.ContainsKey(key) ? call.Int(key) : 0;
			int food = amount("food"), wood = amount("wood"), gold = amount("gold"), stone = amount("stone");
			if (food < 0 || wood < 0 || gold < 0 || stone < 0 || food + wood + gold + stone == 0) throw new ApiError(ErrorCode.INVALID_ARGS, "nothing given");
			Func<int, string, int> points = (n, key) => Constant("RESOURCE_CONTRIBUTION_" + key + "_PROPORTION") > 0 ? n / Constant("RESOURCE_CONTRIBUTION_" + key + "_PROPORTION") : 0;
			int total = points(food, "FOOD") + points(wood, "WOOD") + points(gold, "GOLD") + points(stone, "STONE");
			Member m = a.Members[call.Player.Id];
			m.Food += food; m.Wood += wood; m.Gold += gold; m.Stone += stone; m.Point += total;
			int level = LevelOf(a.Exp).level;
			a.Exp += total; a.Point += total; a.TotalPoint += total;
			Activity(a, call.Player.Id, AllianceActivity.contribute);
			if (LevelOf(a.Exp).level > level) {
				a.MaxMember = Math.Max(a.MaxMember, LevelOf(a.Exp).max_member);
				Activity(a, a.MasterId, AllianceActivity.level_up);
			}
			Changed(call.Player, "gave alliance {0} food {1}, wood {2}, stone {3}, gold {4}: {5} points (alliance exp {6}, level {7})", a.Id, food, wood, stone, gold, total, a.Exp, LevelOf(a.Exp).level);
			return new ContributeToAllianceResponse(PrivateAllianceOf(a), MembersOf(a), new List<PersonObjectiveStatistic>()).Serialize();
		}

		// The master opens or closes the alliance's scout post; it opens again ALLIANCE_SCOUT_OPEN_INTERVAL
		// after it closed, as a new post.
		Dictionary<string, object> AllianceScoutConfiguration(Call call)
		{
			Alliance a = MasteredBy(call.Player);
			bool open = call.Int("is_scouting") != 0;
			if (open && !a.IsScouting && a.ScoutClosedAt.HasValue && Now < a.ScoutClosedAt.Value + Constant("ALLIANCE_SCOUT_OPEN_INTERVAL"))
				throw new ApiError(ErrorCode.ALLIANCE_SCOUT_COOLING_DOWN, "closed at " + a.ScoutClosedAt);
			if (call.Form.ContainsKey("play_style")) a.PlayStyle = (AlliancePlayStyle)call.Int("play_style");
			if (call.Form.ContainsKey("play_motivation")) a.Motivation = (AlliancePlayMotivation)call.Int("play_motivation");
			if (call.Form.ContainsKey("scout_comment")) a.ScoutComment = call["scout_comment"];
			if (open && !a.IsScouting) OpenScout(a);
			if (!open && a.IsScouting) a.ScoutClosedAt = Now;
			a.IsScouting = open;
			return new Dictionary<string, object>();
		}

		void OpenScout(Alliance a)
		{
			a.IsScouting = true;
			a.ScoutId = ++lastScoutId;
			a.ScoutAt = Now;
		}

		// The open scout posts that match, newest first, from before the scout_id sent; ALLIANCE_SCOUT_PER_PAGE a page.
		List<AllianceScoutBoardWithAllianceInfo> ScoutPage(Call call, Func<Alliance, bool> match)
		{
			long before = call.Form.ContainsKey("scout_id") ? call.Int("scout_id") : long.MaxValue;
			int size = Constant("ALLIANCE_SCOUT_PER_PAGE");
			IEnumerable<Alliance> open = alliances.Where(a => a.IsScouting && a.ScoutId < before && match(a)).OrderByDescending(a => a.ScoutId);
			return (size > 0 ? open.Take(size) : open).Select(a => new AllianceScoutBoardWithAllianceInfo(a.ScoutId, OtherAlliance(a), a.ScoutAt)).ToList();
		}

		// The pages around the player's alliance (padding_page pages on each side), or the top page
		// outside any alliance.
		Dictionary<string, object> MyAllianceRanking(Call call)
		{
			int count = call.Int("page_count"), padding = call.Int("padding_page");
			if (count <= 0 || padding < 0) throw new ApiError(ErrorCode.INVALID_ARGS, "no page");
			PrivateAlliance alliance;
			List<AllianceMemberWithPersonInfo> members;
			AllianceJoinAppWithAllianceInfo application;
			Alliance a = AllianceState(call.Player, out alliance, out members, out application);
			List<Alliance> ranked = Ranked();
			int start = a == null ? 0 : Math.Max(0, (ranked.IndexOf(a) / count - padding) * count);
			List<OtherAlliance> list = ranked.Skip(start).Take(count * (1 + 2 * padding)).Select(OtherAlliance).ToList();
			return new GetMyAllianceRankingListResponse(alliance, members, application, list, ranked.Count).Serialize();
		}
	}
}
