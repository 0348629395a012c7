// Stand-in for the game's API server: objectives (/objective/achieve_objectives) and news
// (/information/read, /information/get_next_page, /information/maintenance_news_read,
// /login_news/get_all), each reply computed from the request, the master file (objective_m,
// objective_group_unlock_m, objective_reward_pack_m, limited_objective_m and its terms) and the
// player's state. The objectives' statistics are counted by the client from its city, so what the
// stand-in checks of a report is the master's order: a known objective, once, its group unlocked,
// a limited one in its running term. News comes from a test's own calls, for what operators write.
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		public readonly List<PersonAchievedObjective> Achieved = new List<PersonAchievedObjective>();
		public readonly List<PersonAchievedLimitedObjective> AchievedLimited = new List<PersonAchievedLimitedObjective>();
		public readonly HashSet<string> MaintenanceNewsRead = new HashSet<string>();
	}

	public sealed partial class Server
	{
		const int NewsPage = 20;
		long lastNewsId;
		readonly List<SpecialNews> loginNews = new List<SpecialNews>();

		void ObjectivePaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("objective/achieve_objectives", AchieveObjectives);
			api.Add("information/read", InformationRead);
			api.Add("information/get_next_page", InformationNextPage);
			api.Add("information/maintenance_news_read", call => {
				long id;
				if (!long.TryParse(call["operation_news_id"], out id) || !Enum.IsDefined(typeof(OperationMaintenanceNewsType), call.Int("news_type")))
					throw new ApiError(ErrorCode.INVALID_ARGS, "no maintenance news");
				call.Player.MaintenanceNewsRead.Add(id + ":" + call["news_type"]);
				return new Dictionary<string, object>();
			});
			api.Add("login_news/get_all", call => new LoginNewsGetAllResponse(loginNews.Where(n => n.display_start <= Now && Now < n.display_end).ToList()).Serialize());
		}

		/// <summary>An unread news item for the player (a test's own call, for what operators and alliances write); its id.</summary>
		public long AddNews(int personId, InformationCategory category, string title, string details)
		{
			lock (gate) {
				Player p = players[personId];
				var news = new Information(++lastNewsId, title, details, category,
					category == InformationCategory.alliance ? InformationType.alliance_establish : InformationType.operation_news, Now, true, null);
				(category == InformationCategory.alliance ? p.AllianceNews : p.News).Insert(0, news);
				return news.id;
			}
		}

		/// <summary>A news of the login screen shown from now for the given seconds (a test's own call).</summary>
		public void AddLoginNews(SpecialNewsLinkType link, string title, string message, int seconds)
		{
			lock (gate) loginNews.Add(new SpecialNews(loginNews.Count + 1, link, string.Empty, string.Empty, null, null, (int)Now, (int)Now + seconds, message, title));
		}

		static List<Information> NewsOf(Player p, int category)
		{
			if (category == (int)InformationCategory.operation_news) return p.News;
			if (category == (int)InformationCategory.alliance) return p.AllianceNews;
			throw new ApiError(ErrorCode.INVALID_ARGS, "no news category " + category);
		}

		// Operation news are read by the ids named; alliance news up to (and older than) the id given.
		Dictionary<string, object> InformationRead(Call call)
		{
			List<Information> news = NewsOf(call.Player, call.Int("information_category"));
			string ids, from;
			if (call.Form.TryGetValue("operation_news_ids", out ids)) {
				var list = MiniJSON.Json.Deserialize(ids) as List<object>;
				if (list == null) throw new ApiError(ErrorCode.INVALID_ARGS, "operation_news_ids is no list");
				foreach (long id in list.Select(Convert.ToInt64))
					foreach (Information n in news.Where(x => x.id == id)) n.is_new = false;
			}
			if (call.Form.TryGetValue("information_from_id", out from)) {
				long id;
				if (!long.TryParse(from, out id)) throw new ApiError(ErrorCode.INVALID_ARGS, "not a number: information_from_id");
				foreach (Information n in news.Where(x => x.id <= id)) n.is_new = false;
			}
			return new Dictionary<string, object>();
		}

		// The page of news older than the id given, newest first, and the count still unread.
		Dictionary<string, object> InformationNextPage(Call call)
		{
			List<Information> news = NewsOf(call.Player, call.Int("information_category"));
			long from;
			if (!long.TryParse(call["information_from_id"], out from)) throw new ApiError(ErrorCode.INVALID_ARGS, "not a number: information_from_id");
			List<Information> page = news.Where(n => n.id < from).OrderByDescending(n => n.id).Take(NewsPage).ToList();
			return new InformationGetNextPageResponse(page, news.Count(n => n.is_new)).Serialize();
		}

		// The objectives reported achieved (in the client's order, so one may unlock the next group)
		// that the master knows, not achieved before and not locked; each puts its reward pack in the
		// present box. The reply names the ones achieved now.
		Dictionary<string, object> AchieveObjectives(Call call)
		{
			Player p = call.Player;
			var ids = MiniJSON.Json.Deserialize(call["objective_ids"]) as List<object>;
			var limitedIds = MiniJSON.Json.Deserialize(call["limited_objective_ids"]) as List<object>;
			if (ids == null || limitedIds == null) throw new ApiError(ErrorCode.INVALID_ARGS, "objective ids are no lists");
			List<ObjectiveMaster> objectives = Masters(conn => ObjectiveMaster.LoadAll(conn, string.Empty));
			List<ObjectiveGroupUnlockMaster> unlocks = Masters(conn => ObjectiveGroupUnlockMaster.LoadAll(conn, string.Empty));
			List<ObjectiveRewardPackMaster> packs = Masters(conn => ObjectiveRewardPackMaster.LoadAll(conn, string.Empty));
			long now = Now;
			var achieved = new List<PersonAchievedObjective>();
			foreach (int id in ids.Select(Convert.ToInt32)) {
				ObjectiveMaster o = objectives.FirstOrDefault(m => m.id == id);
				if (o == null) throw new ApiError(ErrorCode.INVALID_ARGS, "no objective " + id);
				if (p.Achieved.Any(a => a.objective_id == id)) continue;
				ObjectiveGroupUnlockMaster unlock = unlocks.FirstOrDefault(u => u.id == o.objective_group);
				if (unlock != null && !p.Achieved.Any(a => a.objective_id == unlock.requires_objective_id)) continue;
				var a1 = new PersonAchievedObjective(id, now);
				p.Achieved.Add(a1);
				achieved.Add(a1);
				GiveRewardPack(p, packs, o.reward_pack_id, o.name);
				GiveTitle(p, o.title_id, o.name);
			}
			List<LimitedObjectiveMaster> limited = Masters(conn => LimitedObjectiveMaster.LoadAll(conn, string.Empty));
			List<LimitedObjectiveTermMaster> terms = Masters(conn => LimitedObjectiveTermMaster.LoadAll(conn, string.Empty));
			var achievedLimited = new List<PersonAchievedLimitedObjective>();
			foreach (Dictionary<string, object> pair in limitedIds.OfType<Dictionary<string, object>>()) {
				int id = Convert.ToInt32(pair["id"]);
				long term = Convert.ToInt64(pair["term"]);
				LimitedObjectiveMaster o = limited.FirstOrDefault(m => m.id == id);
				if (o == null) throw new ApiError(ErrorCode.INVALID_ARGS, "no limited objective " + id);
				LimitedObjectiveTermMaster t = terms.FirstOrDefault(m => m.id == o.limited_objective_term_m_id);
				if (t == null || now < t.start || now >= t.end || term != (t.is_daily ? TimeUtil.Get0OClockAtAoeTime(now) : 0)) continue;
				if (p.AchievedLimited.Any(a => a.limited_objective_m_id == id && a.term == term)) continue;
				var a1 = new PersonAchievedLimitedObjective(id, term, now);
				p.AchievedLimited.Add(a1);
				achievedLimited.Add(a1);
				GiveRewardPack(p, packs, o.reward_pack_id, o.name);
				GiveTitle(p, o.title_id, o.name);
			}
			return new AchieveObjectivesResponse(achieved, achievedLimited, p.Rewards).Serialize();
		}

		// An objective's title comes to the present box beside its reward pack.
		void GiveTitle(Player p, int? titleId, string name)
		{
			if (titleId.HasValue) p.Rewards.Insert(0, new PersonReward(++lastRewardId, GameElementType.person_title, titleId.Value, 1, 0, name, Now, null, null));
		}

		void GiveRewardPack(Player p, List<ObjectiveRewardPackMaster> packs, int? packId, string title)
		{
			foreach (ObjectiveRewardPackMaster r in packs.Where(x => x.reward_pack_id == packId).OrderBy(x => x.sort_id))
				p.Rewards.Insert(0, new PersonReward(++lastRewardId, r.game_element_type, r.element_m_id, r.amount, 0, title, Now + r.show_delay, null, null));
		}
	}
}
