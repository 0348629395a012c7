// Stand-in for the game's API server: the real-time (sync) battles, the arena and friend battles,
// each reply computed from the request and the players' state. The sync event is always on; the
// arena is the last arena_m row, in a term of a week from the server's start; a player's class,
// points and class change matches follow arena_class_m (a win gains fluctuation_point, a loss
// loses it, at masters times masters_lose_point_coefficient / 1000000; upper_point reached opens a
// rank-up match, 0 points and a loss above beginner a rank-down one); the battles played each day
// bring sync_daily_reward_m's rewards (SYNC_BATTLE_DAILY_REWARD_ID). Friend battle invitations go
// into the sender's chat user info, as the chat reads them. The Photon AppID is the server's own,
// sent encrypted as the client decrypts it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		public ArenaClassType ArenaClass = ArenaClassType.beginner;
		public ArenaBattleType ArenaMatch;
		public int ArenaPoints, ArenaMatchLeft, ArenaMatchWins, ArenaBattles, DailyDay, DailyPlays, DailyArenaPlays;
		public bool GrandMaster;
		public FriendBattleInvitation Invitation;
		public readonly HashSet<int> DailyAchieved = new HashSet<int>();
	}

	public sealed partial class Server
	{
		/// <summary>A sync battle: its host and guest, and each side's result once reported (true a win, false a loss, null a draw).</summary>
		sealed class SyncBattle
		{
			public long Id;
			public BattleType Type;
			public int Host, Guest, Map;
			public bool Joined;
			public long FinishedAt;
			public readonly Dictionary<int, bool?> Result = new Dictionary<int, bool?>();
		}

		const long ArenaTermSeconds = 7 * 24 * 3600;
		readonly long arenaStart = Now;
		readonly List<SyncBattle> syncBattles = new List<SyncBattle>();
		readonly string photonAppId = Guid.NewGuid().ToString();

		void SyncPaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("sync/get_sync_info", call => new SyncGetSyncInfoResponse(SyncConfig()).Serialize());
			api.Add("sync/get_arena_info", call => new SyncGetArenaInfoResponse(ArenaInfoOf(call.Player)).Serialize());
			api.Add("sync/start_battle", SyncStart);
			api.Add("sync/get_rival_info", RivalInfo);
			api.Add("sync/arena_finish_battle", call => SyncFinish(call, BattleType.sync_arena, Outcome(call.Int("finished_reason"))));
			api.Add("sync/arena_finish_battle_by_disconnect", call => SyncFinish(call, BattleType.sync_arena, true));
			api.Add("sync/arena_finish_battle_by_my_disconnect", call => SyncFinish(call, BattleType.sync_arena, false));
			api.Add("sync/friend_finish_battle", call => SyncFinish(call, BattleType.sync_friend, Outcome(call.Int("finished_reason"))));
			api.Add("sync/friend_finish_battle_by_disconnect", call => SyncFinish(call, BattleType.sync_friend, true));
			api.Add("sync/friend_finish_battle_by_my_disconnect", call => SyncFinish(call, BattleType.sync_friend, false));
			api.Add("sync/get_result_info", ResultInfo);
			api.Add("sync/arena_ranking", call => new ArenaRankingListResponse(Page(ArenaRanking(), call.Int("offset"), "ARENA_RANKING_SCROLL_NUMBER")).Serialize());
			api.Add("sync/arena_my_ranking", MyArenaRanking);
			api.Add("friend_battle/send_invitation", SendInvitation);
			api.Add("friend_battle/cancel_invitation", CancelInvitation);
			LinkPaths(api);	// the chat and the data link (Links.cs)
		}

		// The event has no end; the AppID goes AES-256-CBC encrypted with APIConfig.photonAppIDKey.
		SyncBattleConfig SyncConfig()
		{
			using (var aes = Aes.Create()) {
				aes.Key = Encoding.UTF8.GetBytes(APIConfig.photonAppIDKey);
				aes.GenerateIV();
				byte[] plain = Encoding.UTF8.GetBytes(photonAppId);
				byte[] pid = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
				int seconds;
				bool near = MaintenanceNear(out seconds);
				return new SyncBattleConfig(Convert.ToBase64String(pid), Convert.ToBase64String(aes.IV), "local_", true, 0, 0, near, seconds,
					1000, 30, 100, false, 5, 3, 10, 3);
			}
		}

		ArenaMaster Arena()
		{
			return Masters(c => ArenaMaster.LoadAll(c, string.Empty)).OrderBy(a => a.id).LastOrDefault();
		}

		ArenaClassMaster ClassOf(int arenaId, ArenaClassType type)
		{
			return Masters(c => ArenaClassMaster.LoadAll(c, string.Empty)).FirstOrDefault(m => m.arena_m_id == arenaId && m.arena_class_type == type);
		}

		bool ArenaRunning { get { return Now < arenaStart + ArenaTermSeconds; } }

		// The players who have played in the arena: the higher class first, then the more points.
		List<Player> ArenaRanked()
		{
			return players.Values.Where(p => p.ArenaBattles > 0).OrderByDescending(p => (int)p.ArenaClass).ThenByDescending(p => p.ArenaPoints).ThenBy(p => p.Id).ToList();
		}

		ArenaSummaryInfo SummaryOf(Player p)
		{
			return new ArenaSummaryInfo(p.ArenaClass, p.ArenaMatch, p.ArenaPoints, ArenaRanked().IndexOf(p) + 1, p.ArenaMatchLeft, p.ArenaMatchWins, p.GrandMaster);
		}

		// No arena in the master file: none; else its term and the player's summary.
		Sisters.ArenaInfo ArenaInfoOf(Player p)
		{
			ArenaMaster a = Arena();
			if (a == null) return null;
			return new Sisters.ArenaInfo(SyncConfig(), new ArenaTermInfo(a.id, (int)arenaStart, (int)(arenaStart + ArenaTermSeconds), a.id), SummaryOf(p));
		}

		List<ArenaRanking> ArenaRanking()
		{
			if (Arena() == null || !ArenaRunning) throw new ApiError(ErrorCode.OUT_OF_PERIOD, "no arena term now");
			return ArenaRanked().Select((p, i) => new ArenaRanking(RivalPerson(p), i + 1, p.ArenaPoints, i)).ToList();
		}

		// Only a grand master has a place of their own: the page around it.
		Dictionary<string, object> MyArenaRanking(Call call)
		{
			if (!call.Player.GrandMaster) throw new ApiError(ErrorCode.BAD_REQUEST, "not a grand master");
			List<ArenaRanking> ranking = ArenaRanking();
			int i = ranking.FindIndex(r => r.person.id == call.Player.Id);
			return new ArenaMyRankingListResponse(Page(ranking, i + 1 - Page(ranking, 1, "ARENA_RANKING_SCROLL_NUMBER").Count / 2, "ARENA_RANKING_SCROLL_NUMBER")).Serialize();
		}

		static bool InBattle(SyncBattle b, Player p)
		{
			return b.Host == p.Id || b.Guest == p.Id && b.Joined;
		}

		SyncBattle Unfinished(Player p)
		{
			return syncBattles.FirstOrDefault(b => InBattle(b, p) && !b.Result.ContainsKey(p.Id));
		}

		// The host opens a battle against its rival on a map of sync_battle_map_m; the guest joins the
		// battle that its host opened against it. An arena battle is in the player's class while the
		// term runs. A player in a battle not reported starts none.
		Dictionary<string, object> SyncStart(Call call)
		{
			Player p = call.Player;
			var type = (BattleType)call.Int("battle_type");
			int rival = call.Int("rival_person_id"), map = call.Int("map_id");
			if (type != BattleType.sync_arena && type != BattleType.sync_friend) throw new ApiError(ErrorCode.INVALID_ARGS, "no sync battle type " + type);
			Rival(p, rival);
			if (!Masters(c => SyncBattleMapMaster.LoadAll(c, string.Empty)).Any(m => m.battle_map_id == map)) throw new ApiError(ErrorCode.INVALID_ARGS, "no sync map " + map);
			if (type == BattleType.sync_arena) {
				if (Arena() == null || !ArenaRunning) throw new ApiError(ErrorCode.BATTLE_EVENT_FINISHED, "no arena term now");
				if ((ArenaClassType)call.Int("arena_class_type") != p.ArenaClass) throw new ApiError(ErrorCode.INVALID_ARGS, "not the player's class");
			}
			if (Unfinished(p) != null)
				throw new ApiError(ErrorCode.RESTRICTED_BATTLE, "a battle not finished");
			SyncBattle b;
			if (!call.Form.ContainsKey("sync_battle_id")) {
				b = new SyncBattle { Id = ++lastBattleId, Type = type, Host = p.Id, Guest = rival, Map = map };
				syncBattles.Add(b);
			} else {
				b = syncBattles.FirstOrDefault(x => x.Id.ToString() == call["sync_battle_id"]);
				if (b == null || b.Joined || b.Guest != p.Id || b.Host != rival || b.Type != type || b.Map != map)
					throw new ApiError(ErrorCode.INVALID_ARGS, "no battle " + call["sync_battle_id"] + " to join");
				b.Joined = true;
			}
			return new SyncStartBattleResponse(b.Id).Serialize();
		}

		SyncBattle BattleOf(Call call, Player p, ErrorCode error)
		{
			SyncBattle b = syncBattles.FirstOrDefault(x => x.Id.ToString() == call["sync_battle_id"] && InBattle(x, p));
			if (b == null) throw new ApiError(error, "no battle " + call["sync_battle_id"] + " of the player");
			return b;
		}

		// The rival of the battle: its favourite deck and heroes, its technologies, and the soldiers it
		// holds, which its heroes lead out in deck order.
		Dictionary<string, object> RivalInfo(Call call)
		{
			Player p = call.Player;
			SyncBattle b = BattleOf(call, p, ErrorCode.BAD_REQUEST);
			int rival = call.Int("rival_person_id");
			if (rival != (b.Host == p.Id ? b.Guest : b.Host) || (int)b.Type != call.Int("battle_type")) throw new ApiError(ErrorCode.BAD_REQUEST, "not the rival of battle " + b.Id);
			Player o = players[rival];
			List<PersonHero> heroes = DeckHeroes(o);
			var details = DecksOf(o).First(d => d.is_favorite).hero_list.Where(d => o.Heroes.Any(h => h.id == d.hero_id))
				.Select(d => new BattleDeckDetail(o.Heroes.First(h => h.id == d.hero_id).hero_m_id, d.soldier_id, d.order_id)).ToList();
			return new SyncGetRivalInfoResponse(RivalPerson(o), ArenaInfoOf(o) ?? new Sisters.ArenaInfo(SyncConfig(), null, null), new BattleDeckDetails(details),
				new BattleHeroes(heroes.Select(h => new BattleHero(h.hero_m_id, h.level)).ToList()), new BattleTechnologies(ActiveTechnologies(o)),
				HeldSoldiers(o)).Serialize();
		}

		// The soldiers a rival holds, as its army takes them into a battle.
		static BattleDecreaseSoldiers HeldSoldiers(Player o)
		{
			return new BattleDecreaseSoldiers(o.Soldiers.Select(s => new BattleDecreaseSoldier(s.Key, s.Value)).ToList());
		}

		List<PersonHero> DeckHeroes(Player o)
		{
			return DecksOf(o).First(d => d.is_favorite).hero_list.Select(d => o.Heroes.FirstOrDefault(h => h.id == d.hero_id)).Where(h => h != null).ToList();
		}

		static bool? Outcome(int reason)
		{
			var r = (BattleFinishReason)reason;
			if (r >= BattleFinishReason.WIN_BUILD && r <= BattleFinishReason.WIN_GIVE_UP || r == BattleFinishReason.WIN_CONNECTION_ERROR) return true;
			if (r >= BattleFinishReason.LOSE_BUILD && r <= BattleFinishReason.RETIRED || r == BattleFinishReason.LOSE_CONNECTION_ERROR) return false;
			if (r == BattleFinishReason.DRAW) return null;
			throw new ApiError(ErrorCode.INVALID_ARGS, "no finish reason " + reason);
		}

		// A side reports the end of its battle once; a disconnect of the rival is a win, one's own a
		// loss. An arena battle moves the player's points and class; the day's battles may bring a
		// daily reward.
		Dictionary<string, object> SyncFinish(Call call, BattleType type, bool? won)
		{
			Player p = call.Player;
			SyncBattle b = BattleOf(call, p, ErrorCode.INVALID_ARGS);
			if (b.Type != type || b.Result.ContainsKey(p.Id)) throw new ApiError(ErrorCode.INVALID_ARGS, "battle " + b.Id + " is no " + type + " to finish");
			b.Result[p.Id] = won;
			b.FinishedAt = Now;
			if (p.DailyDay != (int)(Now / 86400)) { p.DailyDay = (int)(Now / 86400); p.DailyPlays = p.DailyArenaPlays = 0; p.DailyAchieved.Clear(); }
			p.DailyPlays++;
			Log(string.Format("server: player {0} {1} battle {2} against {3}: {4}", p.Id, type, b.Id, b.Host == p.Id ? b.Guest : b.Host, won == null ? "draw" : won == true ? "won" : "lost"));
			if (type == BattleType.sync_friend) return new FriendFinishBattleResponse(SyncConfig()).Serialize();
			p.DailyArenaPlays++;
			BattleResultRewards rewards = Unchanged(p);
			int points = p.ArenaPoints, rank = SummaryOf(p).arena_rank;
			ArenaClassType before = p.ArenaClass;
			bool inMatch = p.ArenaMatch != ArenaBattleType.normal;
			ArenaMatchStep(p, won, Arena());
			var result = new ArenaBattleResult(p.ArenaPoints - points, new Changes(points, p.ArenaPoints), new Changes(rank, SummaryOf(p).arena_rank),
				!inMatch && p.ArenaMatch != ArenaBattleType.normal, p.ArenaClass > before, p.ArenaClass < before, SummaryOf(p), DailyReward(p, rewards));
			Log(string.Format("server: player {0} arena points {1} -> {2} ({3}), rank {4}, daily rewards of the day: {5}", p.Id, points, p.ArenaPoints, p.ArenaClass, SummaryOf(p).arena_rank, string.Join(", ", p.DailyAchieved)));
			return new ArenaFinishBattleResponse(rewards, result).Serialize();
		}

		int MatchLength(Player p, ArenaMaster a)
		{
			ArenaClassMaster m = ClassOf(a.id, p.ArenaClass);
			return m == null ? 0 : p.ArenaMatch == ArenaBattleType.rank_up ? m.rank_up_battle_count : m.rank_down_battle_count;
		}

		// One arena battle's step by arena_class_m's rules.
		void ArenaMatchStep(Player p, bool? won, ArenaMaster a)
		{
			p.ArenaBattles++;
			ArenaClassMaster m = ClassOf(a.id, p.ArenaClass);
			if (m == null || won == null) return;
			if (p.ArenaMatch != ArenaBattleType.normal) {
				p.ArenaMatchLeft--;
				if (won == true) p.ArenaMatchWins++;
				int losses = MatchLength(p, a) - p.ArenaMatchLeft - p.ArenaMatchWins;
				bool up = p.ArenaMatch == ArenaBattleType.rank_up;
				if (up && p.ArenaMatchWins >= m.rank_up_win_count) Move(p, a, 1);
				else if (!up && losses >= m.rank_down_lose_count) Move(p, a, -1);
				else if (p.ArenaMatchLeft <= 0) {
					p.ArenaMatch = ArenaBattleType.normal;
					p.ArenaPoints = up ? Math.Max(0, m.upper_point - m.fluctuation_point) : m.fluctuation_point;
				}
				return;
			}
			if (won == true) {
				p.ArenaPoints = Math.Min(m.upper_point, p.ArenaPoints + m.fluctuation_point);
				if (p.ArenaPoints >= m.upper_point && ClassOf(a.id, p.ArenaClass + 1) != null) StartMatch(p, ArenaBattleType.rank_up, m.rank_up_battle_count);
			} else {
				if (p.ArenaPoints == 0 && ClassOf(a.id, p.ArenaClass - 1) != null) { StartMatch(p, ArenaBattleType.rank_down, m.rank_down_battle_count); return; }
				long loss = p.ArenaClass == ArenaClassType.masters ? (long)m.fluctuation_point * a.masters_lose_point_coefficient / DataModel.Permillion.MILLION : m.fluctuation_point;
				p.ArenaPoints = (int)Math.Max(0, p.ArenaPoints - loss);
			}
		}

		static void StartMatch(Player p, ArenaBattleType type, int battles)
		{
			p.ArenaMatch = type;
			p.ArenaMatchLeft = battles;
			p.ArenaMatchWins = 0;
		}

		void Move(Player p, ArenaMaster a, int step)
		{
			p.ArenaClass += step;
			p.ArenaMatch = ArenaBattleType.normal;
			p.ArenaMatchLeft = p.ArenaMatchWins = 0;
			p.ArenaPoints = 0;
			if (p.ArenaClass == ArenaClassType.masters) p.GrandMaster = true;
		}

		// The daily reward rows of SYNC_BATTLE_DAILY_REWARD_ID whose criterion the day's battles (of
		// all sync battles, or the arena's) have reached, once a day: their packs go to the possession.
		SyncDailyReward DailyReward(Player p, BattleResultRewards rewards)
		{
			AoeParameterOverride o = OverrideNow("SYNC_BATTLE_DAILY_REWARD_ID");
			int id = o != null ? o.parameter_value : Masters(c => AoeParameter.LoadAll(c, string.Empty)).First(x => x.parameter_key == "SYNC_BATTLE_DAILY_REWARD_ID").parameter_value;
			List<SyncDailyRewardMaster> rows = Masters(c => SyncDailyRewardMaster.LoadAll(c, string.Empty)).Where(r => r.sync_reward_id == id).ToList();
			if (rows.Count == 0) return null;
			Func<SyncDailyRewardType, int> plays = t => t == SyncDailyRewardType.battle_play ? p.DailyPlays : p.DailyArenaPlays;
			var achieved = new List<SyncDailyRewardAchieved>();
			foreach (SyncDailyRewardMaster r in rows.Where(r => r.criterion <= plays(r.daily_reward_type) && p.DailyAchieved.Add(r.daily_id)).ToList()) {
				achieved.Add(new SyncDailyRewardAchieved(p.DailyDay, r.daily_id, r.sync_reward_id));
				foreach (SyncDailyRewardPackMaster pack in Masters(c => SyncDailyRewardPackMaster.LoadAll(c, string.Empty)).Where(x => x.reward_pack_id == r.daily_reward_pack_id))
					Grant(p, new PersonReward(0, pack.game_element_type, pack.element_m_id, pack.amount, 0, r.name, Now, null, null));
			}
			PersonPossession s = p.Possession;
			rewards.food.after = s.food; rewards.gold.after = s.gold; rewards.wood.after = s.wood; rewards.stone.after = s.stone; rewards.money.after = s.money;
			return new SyncDailyReward(new SyncDailyRewardStatus(p.DailyDay, rows[0].daily_reward_type, plays(rows[0].daily_reward_type)), achieved);
		}

		// The player's finished battles of the type, the latest first: each side's result as it
		// reported it (one that has not reported won if the other side lost) and its deck.
		Dictionary<string, object> ResultInfo(Call call)
		{
			Player p = call.Player;
			var type = (BattleType)call.Int("battle_type");
			Func<SyncBattle, int, SyncBattleResultPersonInfo> side = (b, id) => {
				Player o = players[id];
				bool? r, other;
				bool won = b.Result.TryGetValue(id, out r) ? r == true : b.Result.TryGetValue(id == b.Host ? b.Guest : b.Host, out other) && other == false;
				PersonCivilization civ = Played(o, o.CivilizationId);
				return new SyncBattleResultPersonInfo(won, new SyncBattlePerson(o.Id, o.Name, o.Level, o.CivilizationId, civ.age, civ.level, o.TitleId,
					o.Heroes.Select(h => h.hero_m_id).FirstOrDefault(), o.GrandMaster),
					DeckHeroes(o).Select((h, i) => new SyncBattleDeckDetail(i, h.hero_m_id, h.level, 0, 0)).ToList());
			};
			return new SyncGetResultInfoResponse(syncBattles.Where(b => b.Type == type && b.FinishedAt > 0 && InBattle(b, p)).OrderByDescending(b => b.Id)
				.Select(b => new SyncBattleResultInfo((int)b.FinishedAt, side(b, b.Host), side(b, b.Guest))).ToList()).Serialize();
		}

		// An invitation to a friend battle in a Photon room, with a message of one to a hundred
		// characters; the sender's chat user info carries it until it is cancelled.
		Dictionary<string, object> SendInvitation(Call call)
		{
			Player p = call.Player;
			string room = call["room_name"], message = call["invite_message"];
			if (message.Trim().Length == 0 || message.Length > 100) throw new ApiError(ErrorCode.FRIEND_BATTLE_INVALID_INVITE_MESSAGE, "invite message of " + message.Length + " characters");
			if (room.Length == 0 || p.Invitation != null) throw new ApiError(ErrorCode.FRIEND_BATTLE_INVITE_FAILED, "no room, or an invitation out");
			PersonCivilization civ = Played(p, p.CivilizationId);
			p.Invitation = new FriendBattleInvitation(p.Level, (CivilizationType)p.CivilizationId, civ.level, civ.age, p.Heroes.Select(h => h.hero_m_id).FirstOrDefault(), Now, room, message);
			ChatInfo(p);
			return new Dictionary<string, object>();
		}

		// The sender's invitation ends (0 for the time: whatever its time).
		Dictionary<string, object> CancelInvitation(Call call)
		{
			Player o;
			if (!players.TryGetValue(call.Int("person_id"), out o)) throw new ApiError(ErrorCode.PERSON_ID_NOT_FOUND, "no player " + call["person_id"]);
			long time;
			if (!long.TryParse(call["invited_time"], out time)) throw new ApiError(ErrorCode.INVALID_ARGS, "not a time: " + call["invited_time"]);
			if (o.Invitation != null && (time == 0 || time == o.Invitation.time)) {
				o.Invitation = null;
				ChatInfo(o);
			}
			return new Dictionary<string, object>();
		}

		void ChatInfo(Player p)
		{
			var info = new ChatUserInfo(1).Serialize();
			if (p.Invitation != null) info["friend_battle_invitation"] = p.Invitation.Serialize();
			SetChatUser(p.Id.ToString(), p.Name, MiniJSON.Json.Serialize(info));
		}
	}
}
