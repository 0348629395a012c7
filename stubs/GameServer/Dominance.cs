// Stand-in for the game's API server: the dominance event (dominance_m's event on now), its battles
// against other players, their points and daily rewards, and the rankings of players (by the
// division of dominance_tier_division_detail_m) and of alliances, each reply computed from the
// request and the players' state. A battle's points are DOMINANCE_EVALUATION_BASE_POINT times the
// largest coefficient (per million) of dominance_score_coefficient_m of each evaluation axis the
// battle scored on (an axis that counts only for a win only in a win), a loss at
// DOMINANCE_LOSE_EVALUATION_RATE; the total is the sum of the battles', the high score the best,
// the time the shortest clear time of a win. An alliance's score is its members'.
using System;
using System.Collections.Generic;
using System.Linq;
using DataStorageImplements;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		public int DominanceId, DominanceRival;
		public bool DominanceTutorialRead;
		public long DominanceBattleId;
		public Dictionary<DominanceRankingAwardType, int> DominanceScores = new Dictionary<DominanceRankingAwardType, int>();
		public List<DominanceDailyRewardStatus> DominanceDaily = new List<DominanceDailyRewardStatus>();
		public List<DominanceDailyRewardAchieved> DominanceAchieved = new List<DominanceDailyRewardAchieved>();
	}

	public sealed partial class Server
	{
		static readonly DominanceRankingAwardType[] awardTypes = { DominanceRankingAwardType.total, DominanceRankingAwardType.high_score, DominanceRankingAwardType.time };

		void DominancePaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("dominance/get_dominance_info", call => {
				DominanceMaster d = DominanceShown();
				return new DominanceGetDominanceInfoResponse(d == null ? null : DominanceInfoOf(call.Player, d)).Serialize();
			});
			api.Add("dominance/read_tutorial", call => {
				DominanceMaster d = DominanceShown();
				if (d == null) throw new ApiError(ErrorCode.BATTLE_EVENT_FINISHED, "no dominance event");
				DominanceOf(call.Player, d).DominanceTutorialRead = true;
				return new Dictionary<string, object>();
			});
			api.Add("dominance/start_battle", DominanceStart);
			api.Add("dominance/finish_battle", DominanceFinish);
			api.Add("dominance/my_ranking", call => {
				List<DominanceRanking> ranking = PlayerRanking(call.Player, (DominanceRankingAwardType)call.Int("award_type"));
				return new DominanceMyRankingListResponse(MyPage(ranking, ranking.FindIndex(r => r.person.id == call.Player.Id))).Serialize();
			});
			api.Add("dominance/ranking", call => new DominanceRankingListResponse(Page(PlayerRanking(call.Int("division_id"), (DominanceRankingAwardType)call.Int("award_type")), call.Int("offset"), DominancePage)).Serialize());
			api.Add("dominance/my_alliance_ranking", call => {
				Alliance a = AllianceOf(call.Player.Id);
				List<DominanceAllianceRanking> ranking = AllianceRanking((DominanceRankingAwardType)call.Int("award_type"));
				return new DominanceMyAllianceRankingListResponse(MyPage(ranking, a == null ? -1 : ranking.FindIndex(r => r.alliance.id == a.Id))).Serialize();
			});
			api.Add("dominance/alliance_ranking", call => new DominanceAllianceRankingListResponse(Page(AllianceRanking((DominanceRankingAwardType)call.Int("award_type")), call.Int("offset"), DominancePage)).Serialize());
			api.Add("dominance/member_ranking", MemberRanking);
			api.Add("dominance/rival_alliance_total_rank", call => {
				Alliance a = AllianceOf(Rival(call.Player, call.Int("rival_person_id")).Id);
				DominanceAllianceRanking r = a == null ? null : AllianceRanking(DominanceRankingAwardType.total).FirstOrDefault(x => x.alliance.id == a.Id);
				return new DominanceRivalAllianceTotalRankResponse(r == null ? 0 : r.rank).Serialize();
			});
		}

		// The dominance shown now (announced, on or with its results), or null.
		DominanceMaster DominanceShown()
		{
			DominanceMaster d = Masters(c => new[] { new DominanceMasterRepositorySqlite(c).GetMostRecentTermDominanceMaster(Now) })[0];
			return d == null || Now < d.term_display_start || d.term_display_end < Now ? null : d;
		}

		DominanceMaster DominanceOpen()
		{
			DominanceMaster d = DominanceShown();
			if (d == null || Now < d.term_event_start || d.term_event_end <= Now) throw new ApiError(ErrorCode.BATTLE_EVENT_FINISHED, "no dominance battles now");
			return d;
		}

		// The player's state of dominance d (a new one for a new event).
		static Player DominanceOf(Player p, DominanceMaster d)
		{
			if (p.DominanceId != d.dominance_id) {
				p.DominanceId = d.dominance_id;
				p.DominanceTutorialRead = false;
				p.DominanceBattleId = 0;
				p.DominanceScores.Clear(); p.DominanceDaily.Clear(); p.DominanceAchieved.Clear();
			}
			return p;
		}

		// The players' division: the event's first (the others, which the ranking's classes show, rank
		// no one).
		int DivisionOf(DominanceMaster d)
		{
			return Masters(c => new DominanceMasterRepositorySqlite(c).GetDominanceTierDivisionDetailMasterList(d.dominance_id)).Select(x => x.division_id).DefaultIfEmpty(0).Min();
		}

		int Score(Player p, DominanceRankingAwardType type)
		{
			int v;
			DominanceMaster d = DominanceShown();
			return d != null && p.DominanceId == d.dominance_id && p.DominanceScores.TryGetValue(type, out v) ? v : 0;
		}

		// Ranked by score (the time the shortest first), those with none left out.
		static List<T> Ranked<T>(IEnumerable<KeyValuePair<T, int>> scores, DominanceRankingAwardType type)
		{
			return scores.Where(s => s.Value > 0).OrderBy(s => type == DominanceRankingAwardType.time ? s.Value : -s.Value).Select(s => s.Key).ToList();
		}

		List<DominanceRanking> PlayerRanking(int division, DominanceRankingAwardType type)
		{
			DominanceMaster d = DominanceShown();
			if (d == null || division != DivisionOf(d)) return new List<DominanceRanking>();
			List<Player> ranked = Ranked(players.Values.Select(p => new KeyValuePair<Player, int>(p, Score(p, type))), type);
			return ranked.Select((p, i) => new DominanceRanking(RivalPerson(p), type, i + 1, Score(p, type), i)).ToList();
		}

		List<DominanceRanking> PlayerRanking(Player p, DominanceRankingAwardType type)
		{
			DominanceMaster d = DominanceShown();
			return d == null ? new List<DominanceRanking>() : PlayerRanking(DivisionOf(d), type);
		}

		int AllianceScore(Alliance a, DominanceRankingAwardType type)
		{
			return a.Members.Keys.Sum(id => Score(players[id], type));
		}

		List<DominanceAllianceRanking> AllianceRanking(DominanceRankingAwardType type)
		{
			List<Alliance> ranked = Ranked(alliances.Select(a => new KeyValuePair<Alliance, int>(a, AllianceScore(a, type))), type);
			return ranked.Select((a, i) => new DominanceAllianceRanking(OtherAlliance(a), type, i + 1, AllianceScore(a, type), i)).ToList();
		}

		// A page of as many entries as the constant named size (all of them when it is 0) from the rank
		// offset (the ranking screens ask for their first page at 1).
		List<T> Page<T>(List<T> ranking, int offset, string size)
		{
			int n = Constant(size);
			return ranking.Skip(Math.Max(0, offset - 1)).Take(n > 0 ? n : ranking.Count).ToList();
		}

		// The page around the entry at index i (none when it is not ranked).
		List<T> MyPage<T>(List<T> ranking, int i)
		{
			return i < 0 ? new List<T>() : Page(ranking, i + 1 - Page(ranking, 1, DominancePage).Count / 2, DominancePage);
		}

		const string DominancePage = "DOMINANCE_RANKING_SCROLL_NUMBER";

		int RankOf(Player p, DominanceMaster d, DominanceRankingAwardType type)
		{
			if (d.dominance_type == DominanceType.alliance) {
				Alliance a = AllianceOf(p.Id);
				DominanceAllianceRanking r = a == null ? null : AllianceRanking(type).FirstOrDefault(x => x.alliance.id == a.Id);
				return r == null ? 0 : r.rank;
			}
			DominanceRanking mine = PlayerRanking(p, type).FirstOrDefault(x => x.person.id == p.Id);
			return mine == null ? 0 : mine.rank;
		}

		DominanceInfo DominanceInfoOf(Player p, DominanceMaster d)
		{
			DominanceOf(p, d);
			Alliance a = AllianceOf(p.Id);
			return new DominanceInfo(d.dominance_id, d.dominance_type, new DominanceStatus(DivisionOf(d), p.DominanceTutorialRead),
				p.DominanceScores.Select(s => new DominanceScore(s.Key, s.Value)).ToList(),
				a == null ? new List<DominanceAllianceScore>() : awardTypes.Select(t => new DominanceAllianceScore(t, AllianceScore(a, t))).ToList(),
				awardTypes.Select(t => new DominanceRank(t, RankOf(p, d, t))).Where(r => r.rank > 0).ToList(), p.DominanceDaily, p.DominanceAchieved);
		}

		// The world map's dominance: the player's info and the other players as rivals, while the
		// event is on.
		void DominanceWorldMap(Player p, Dictionary<string, object> reply)
		{
			DominanceMaster d = DominanceShown();
			if (d == null || Now < d.term_event_start || d.term_event_end <= Now) return;
			reply["dominance_info"] = DominanceInfoOf(p, d).Serialize();
			reply["dominance_rivals"] = players.Values.Where(o => o != p)
				.Select(o => new DominanceRival(RivalPerson(o), awardTypes.Select(t => new DominanceRank(t, RankOf(o, d, t))).Where(r => r.rank > 0).ToList()).Serialize()).ToList();
		}

		// A battle of the event on against another player, on a map of the event (or any map if it
		// names none); an alliance event needs an alliance. The stand-in keeps no revenges.
		Dictionary<string, object> DominanceStart(Call call)
		{
			Player p = call.Player;
			DominanceMaster d = DominanceOpen();
			Player rival = Rival(p, call.Int("rival_person_id"));
			if (call["revenge_id"] != "0") throw new ApiError(ErrorCode.ALLIANCE_REVENGE_NOT_AVAILABLE, "no revenge " + call["revenge_id"]);
			if (d.dominance_type == DominanceType.alliance && AllianceOf(p.Id) == null) throw new ApiError(ErrorCode.NOT_IN_ALLIANCE, "no alliance");
			int map = call.Int("map_id");
			List<int> maps = Masters(c => new DominanceMasterRepositorySqlite(c).GetDominanceBattleMapMasterList(d.dominance_id)).Select(m => m.battle_map_id).ToList();
			if (maps.Count == 0) maps = Masters(c => BattleMapMaster.LoadAll(c, string.Empty)).Select(m => m.id).ToList();
			if (!maps.Contains(map)) throw new ApiError(ErrorCode.INVALID_ARGS, "no map " + map + " of the event");
			List<int> used = UseItems(p, call["used_items"]);
			DominanceOf(p, d).DominanceBattleId = ++lastBattleId;
			p.DominanceRival = rival.Id;
			return new DominanceStartBattleResponse(p.DominanceBattleId, new List<BattleDecreaseSoldier>(), used).Serialize();
		}

		// The player's battle ends: its points (see the head of the file), the daily counts of the
		// day of the event and the daily rewards they reach (dominance_daily_reward_m's packs).
		Dictionary<string, object> DominanceFinish(Call call)
		{
			Player p = call.Player;
			if (p.DominanceBattleId == 0) throw new ApiError(ErrorCode.INVALID_ARGS, "no dominance battle of the player");
			p.DominanceBattleId = 0;
			DominanceMaster d = DominanceOpen();
			var reason = (BattleFinishReason)call.Int("finished_reason");
			bool win = reason >= BattleFinishReason.WIN_BUILD && reason <= BattleFinishReason.WIN_GIVE_UP;
			var sent = MiniJSON.Json.Deserialize(call["evaluation_params"]) as Dictionary<string, object>;
			if (sent == null) throw new ApiError(ErrorCode.INVALID_ARGS, "evaluation_params is no object");
			var values = new Dictionary<DominanceEvaluationAxis, int>();
			foreach (var kv in sent) {
				DominanceEvaluationAxis axis;
				if (!Enum.TryParse(kv.Key, out axis)) throw new ApiError(ErrorCode.INVALID_ARGS, "no axis " + kv.Key);
				values[axis] = Convert.ToInt32(kv.Value);
			}
			Dictionary<string, int> k = Masters(c => AoeConstant.LoadAll(c, string.Empty)).ToDictionary(x => x.constant_key, x => x.constant_value);
			var coefficients = new Dictionary<DominanceEvaluationAxis, int>();
			double rate = win ? 1 : DataModel.Permillion.ToRate(k["DOMINANCE_LOSE_EVALUATION_RATE"]);
			foreach (DominanceEvaluationAxisMaster axis in Masters(c => new DominanceMasterRepositorySqlite(c).GetDominanceEvaluationAxisMaster(d.dominance_id))) {
				int v;
				if ((axis.is_only_win && !win) || !values.TryGetValue(axis.evaluation_axis, out v) || v <= 0) continue;
				coefficients[axis.evaluation_axis] = Masters(c => new DominanceMasterRepositorySqlite(c).GetDominanceScoreCoefficientByTargetAxis(d.dominance_id, axis.evaluation_axis))
					.Select(x => x.coefficient).DefaultIfEmpty(DataModel.Permillion.MILLION).Max();
				rate *= DataModel.Permillion.ToRate(coefficients[axis.evaluation_axis]);
			}
			int basePoint = k["DOMINANCE_EVALUATION_BASE_POINT"], gained = (int)Math.Round(basePoint * rate);
			int[] ranksBefore = awardTypes.Select(t => RankOf(p, d, t)).ToArray();
			Alliance a = AllianceOf(p.Id);
			int[] allianceBefore = a == null ? new int[2] : new[] { AllianceScore(a, DominanceRankingAwardType.total), AllianceScore(a, DominanceRankingAwardType.high_score) };
			int highBefore = Score(p, DominanceRankingAwardType.high_score), time;
			p.DominanceScores[DominanceRankingAwardType.total] = Score(p, DominanceRankingAwardType.total) + gained;
			p.DominanceScores[DominanceRankingAwardType.high_score] = Math.Max(highBefore, gained);
			if (win && values.TryGetValue(DominanceEvaluationAxis.clear_time, out time) && time > 0 && (Score(p, DominanceRankingAwardType.time) == 0 || time < Score(p, DominanceRankingAwardType.time)))
				p.DominanceScores[DominanceRankingAwardType.time] = time;

			int day = TimeUtil.TotalDaysInAoeTime(Now) - TimeUtil.TotalDaysInAoeTime(d.term_event_start) + 1;
			var achieved = new List<DominanceDailyRewardAchieved>();
			foreach (DominanceDailyRewardType type in new[] { DominanceDailyRewardType.battle_play, DominanceDailyRewardType.battle_win_count }) {
				if (type == DominanceDailyRewardType.battle_win_count && !win) continue;
				DominanceDailyRewardStatus s = p.DominanceDaily.FirstOrDefault(x => x.day == day && x.daily_reward_type == type);
				if (s == null) p.DominanceDaily.Add(s = new DominanceDailyRewardStatus(day, type, 0));
				s.total_value++;
				foreach (DominanceDailyRewardMaster r in Masters(c => new DominanceMasterRepositorySqlite(c).GetDominanceDailyRewardMasterList(d.dominance_id, day))
					.Where(r => r.daily_reward_type == type && r.criterion <= s.total_value && !p.DominanceAchieved.Any(x => x.day == day && x.daily_id == r.daily_id))) {
					achieved.Add(new DominanceDailyRewardAchieved(day, r.daily_id));
					foreach (DominanceDailyRewardPackMaster item in Masters(c => new DominanceMasterRepositorySqlite(c).GetDominanceDailyRewardPackMasterList(r.daily_reward_pack_id))) {
						Grant(p, new PersonReward(0, item.game_element_type, item.element_m_id, item.amount, 0, string.Empty, Now, null, null));
						Changed(p, "dominance daily reward {0} of day {1}: {2} {3}", r.daily_id, day, item.amount, item.game_element_type);
					}
				}
			}
			p.DominanceAchieved.AddRange(achieved);
			Changed(p, "dominance battle against player {0} {1}: {2} points, total {3}, high score {4}, rank {5}", p.DominanceRival, win ? "won" : "lost", gained,
				Score(p, DominanceRankingAwardType.total), Score(p, DominanceRankingAwardType.high_score), RankOf(p, d, DominanceRankingAwardType.total));

			BattleResultRewards result = Unchanged(p);
			PersonPossession possession = p.Possession;
			result.food.after = possession.food; result.gold.after = possession.gold; result.wood.after = possession.wood; result.stone.after = possession.stone; result.money.after = possession.money;
			Func<DominanceEvaluationAxis, IntEvaluate> num = x => new IntEvaluate(values.ContainsKey(x) ? values[x] : 0, coefficients.ContainsKey(x) ? coefficients[x] : 0, 0, 0);
			Func<DominanceEvaluationAxis, BoolEvaluate> flag = x => new BoolEvaluate(values.ContainsKey(x) && values[x] > 0, coefficients.ContainsKey(x) ? coefficients[x] : 0);
			var axes = new EvaluationAxes(num(DominanceEvaluationAxis.clear_time), num(DominanceEvaluationAxis.open_view), flag(DominanceEvaluationAxis.attack_weak_point),
				num(DominanceEvaluationAxis.damage_player_garrison), num(DominanceEvaluationAxis.rate_attack_weak_point), num(DominanceEvaluationAxis.rate_battle_resource),
				num(DominanceEvaluationAxis.re_sortie_count), num(DominanceEvaluationAxis.total_damage_player), num(DominanceEvaluationAxis.total_damage_enemy),
				num(DominanceEvaluationAxis.compatible_soldier), flag(DominanceEvaluationAxis.civilization), num(DominanceEvaluationAxis.civilization_hero), num(DominanceEvaluationAxis.hero));
			var battle = new DominanceBattleResult(new ChangesExt(highBefore, gained, 0, 0, 0, 0), basePoint, (int)Math.Round(rate * DataModel.Permillion.MILLION), axes,
				new Changes(ranksBefore[0], RankOf(p, d, DominanceRankingAwardType.total)), new Changes(ranksBefore[1], RankOf(p, d, DominanceRankingAwardType.high_score)),
				new Changes(ranksBefore[2], RankOf(p, d, DominanceRankingAwardType.time)), achieved,
				new Changes(allianceBefore[0], a == null ? 0 : AllianceScore(a, DominanceRankingAwardType.total)), new Changes(allianceBefore[1], a == null ? 0 : AllianceScore(a, DominanceRankingAwardType.high_score)));
			return new DominanceFinishBattleResponse(result, DominanceInfoOf(p, d), battle).Serialize();
		}

		// The player's alliance members ranked by their scores; all count in full.
		Dictionary<string, object> MemberRanking(Call call)
		{
			var type = (DominanceRankingAwardType)call.Int("award_type");
			Alliance a = AllianceOf(call.Player.Id);
			if (a == null) throw new ApiError(ErrorCode.NOT_IN_ALLIANCE, "no alliance");
			List<Player> ranked = Ranked(a.Members.Keys.Select(id => new KeyValuePair<Player, int>(players[id], Score(players[id], type))), type);
			List<DominanceMemberRanking> main = ranked.Select((p, i) => new DominanceMemberRanking(RivalPerson(p), i + 1, Score(p, type), Score(p, type))).ToList();
			return new DominanceMemberRankingInfoResponse(new DominanceMemberRankingInfo(main, new List<DominanceMemberRanking>(), type, AllianceScore(a, type), a.Members.Count, 0)).Serialize();
		}
	}
}
