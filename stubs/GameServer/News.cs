// Stand-in for the game's API server: what its operators announce, from the news data file beside
// the master rows (MasterData/news.json): the news of the information screen (/information/get_all,
// /information/get_next_page, /information/read), each given to every player from its time on, and
// the login news (/account/login, /login_news/get_all) shown in their display terms; their texts in
// the player's language (else English). The alliances' news are the players' own (Alliance.cs). Each
// reply computed from the request, the data file and the player's state (the news read).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		public readonly HashSet<long> NewsRead = new HashSet<long>();
		public readonly HashSet<string> MaintenanceNewsRead = new HashSet<string>();
	}

	public sealed partial class Server
	{
		const int NewsPage = 20;
		long lastNewsId;
		Dictionary<string, object> newsFile;

		void NewsPaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("information/get_all", call => new InformationGetAllResponse(OperationNews(call.Player), OperationNews(call.Player).Count(n => n.is_new),
				call.Player.AllianceNews, call.Player.AllianceNews.Count(n => n.is_new)).Serialize());
			api.Add("information/read", InformationRead);
			api.Add("information/get_next_page", InformationNextPage);
			api.Add("information/maintenance_news_read", call => {
				long id;
				if (!long.TryParse(call["operation_news_id"], out id) || !Enum.IsDefined(typeof(OperationMaintenanceNewsType), call.Int("news_type")))
					throw new ApiError(ErrorCode.INVALID_ARGS, "no maintenance news");
				call.Player.MaintenanceNewsRead.Add(id + ":" + call["news_type"]);
				return new Dictionary<string, object>();
			});
			api.Add("login_news/get_all", call => new LoginNewsGetAllResponse(LoginNews(call.Player)).Serialize());
		}

		/// <summary>The entries of a list of the news data file.</summary>
		List<Dictionary<string, object>> NewsFile(string list)
		{
			if (newsFile == null) newsFile = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "MasterData", "news.json")));
			return ((List<object>)newsFile[list]).Cast<Dictionary<string, object>>().ToList();
		}

		static string Text(Player p, Dictionary<string, object> entry, string key)
		{
			var texts = (Dictionary<string, object>)entry[key];
			object text;
			return (string)(texts.TryGetValue(p.Language.ToString(), out text) ? text : texts["en"]);
		}

		// The news given out by now, the latest first; those the player has not read are new.
		List<Information> OperationNews(Player p)
		{
			return NewsFile("news").Where(n => (long)n["at"] <= Now).OrderByDescending(n => (long)n["at"])
				.Select(n => new Information((long)n["id"], Text(p, n, "title"), Text(p, n, "details"), InformationCategory.operation_news, InformationType.operation_news,
					(long)n["at"], !p.NewsRead.Contains((long)n["id"]), null)).ToList();
		}

		// The login news in their display term now.
		List<SpecialNews> LoginNews(Player p)
		{
			return NewsFile("login_news").Where(n => (long)n["display_start"] <= Now && Now < (long)n["display_end"])
				.Select(n => new SpecialNews((int)(long)n["id"], (SpecialNewsLinkType)(long)n["link"], (string)n["url"], string.Empty, (long?)n["term_start"], (long?)n["term_end"],
					(int)(long)n["display_start"], (int)(long)n["display_end"], Text(p, n, "message"), Text(p, n, "title"))).ToList();
		}

		List<Information> NewsOf(Player p, int category)
		{
			if (category == (int)InformationCategory.operation_news) return OperationNews(p);
			if (category == (int)InformationCategory.alliance) return p.AllianceNews;
			throw new ApiError(ErrorCode.INVALID_ARGS, "no news category " + category);
		}

		// Operation news are read by the ids named; alliance news up to (and older than) the id given.
		Dictionary<string, object> InformationRead(Call call)
		{
			int category = call.Int("information_category");
			List<Information> news = NewsOf(call.Player, category);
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
			if (category == (int)InformationCategory.operation_news) call.Player.NewsRead.UnionWith(news.Where(n => !n.is_new).Select(n => n.id));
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
	}
}
