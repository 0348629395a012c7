// Stand-in for the game's API server: chronicle battles (start and finish of the scenarios of the
// chronicle event on now, as chronicle_m and chronicle_scenario_m of the master file give them),
// each reply computed from the request and the player's state; a win brings chronicle_reward_m's
// rewards (resources at the rate of the resource boost items used).
using System;
using System.Collections.Generic;
using System.Linq;
using DataStorageImplements;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		public readonly HashSet<int> ChronicleCleared = new HashSet<int>();
		public long ChronicleBattleId;
		public int ChronicleScenarioId;
		public List<int> ChronicleItems;
	}

	public sealed partial class Server
	{
		long lastBattleId;

		void ChroniclePaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("chronicle/start", ChronicleStart);
			api.Add("chronicle/finish", ChronicleFinish);
			api.Add("chronicle/get_cleared_scenario", call => new GetClearedScenarioResponse(call.Player.ChronicleCleared.Select(id => new ChronicleScenarioStatus(id)).ToList()).Serialize());
		}

		// The chronicle whose event runs now, or the error that it is over (or not begun).
		ChronicleMaster RunningChronicle()
		{
			ChronicleMaster c = Masters(conn => new[] { new ChronicleMasterRepositorySqlite(conn).GetMostRecentTermChronicleMaster(Now) })[0];
			if (c == null || Now < c.term_start || c.term_end <= Now) throw new ApiError(ErrorCode.BATTLE_EVENT_FINISHED, "no chronicle event now");
			return c;
		}

		// A scenario of the running chronicle that is open to the player: its first one, or one
		// after a cleared one; the battle items used are the player's and used up.
		Dictionary<string, object> ChronicleStart(Call call)
		{
			Player p = call.Player;
			int scenarioId = call.Int("scenario_id");
			List<int> used = HeldItems(p, call["used_items"]);
			ChronicleMaster c = RunningChronicle();
			List<int> order = Masters(conn => new ChronicleMasterRepositorySqlite(conn).GetChronicleScenarioMasterList(c.chronicle_id)).Select(s => s.chronicle_scenario_id).ToList();
			int i = order.IndexOf(scenarioId);
			if (i < 0) throw new ApiError(ErrorCode.INVALID_ARGS, "no scenario " + scenarioId + " in chronicle " + c.chronicle_id);
			if (i > 0 && !p.ChronicleCleared.Contains(order[i - 1])) throw new ApiError(ErrorCode.INVALID_ARGS, "scenario " + scenarioId + " is locked");
			p.ChronicleBattleId = ++lastBattleId;
			p.ChronicleScenarioId = scenarioId;
			p.ChronicleItems = used;
			foreach (int id in used) AddItem(p, id, -1);
			return new ChronicleScenarioStartResponse(p.ChronicleBattleId, new List<BattleDecreaseSoldier>(), used).Serialize();
		}

		// The player's battle ends; a win clears its scenario and brings its rewards: the first-clear
		// rows the first time, the others after (resources at the boost's rate). The reply lists every scenario the player has cleared.
		Dictionary<string, object> ChronicleFinish(Call call)
		{
			Player p = call.Player;
			if (p.ChronicleBattleId == 0 || p.ChronicleBattleId.ToString() != call["battle_id"])
				throw new ApiError(ErrorCode.INVALID_ARGS, "no battle " + call["battle_id"] + " of the player");
			var reason = (BattleFinishReason)call.Int("finished_reason");
			p.ChronicleBattleId = 0;
			ChronicleMaster c = RunningChronicle();
			PersonPossession s = p.Possession;
			BattleResultRewards result = Unchanged(p);
			if (reason >= BattleFinishReason.WIN_BUILD && reason <= BattleFinishReason.WIN_GIVE_UP) {
				bool first = p.ChronicleCleared.Add(p.ChronicleScenarioId);
				foreach (ChronicleRewardMaster r in Masters(conn => new ChronicleMasterRepositorySqlite(conn).GetRewardMasterList(c.chronicle_id, p.ChronicleScenarioId, first)))
					GrantBoosted(p, r.game_element_type, r.element_m_id, r.amount, p.ChronicleItems);
				result.food.after = s.food; result.gold.after = s.gold; result.wood.after = s.wood; result.stone.after = s.stone; result.money.after = s.money;
			}
			return new ChronicleScenarioFinishResponse(result, p.ChronicleCleared.Select(id => new ChronicleScenarioStatus(id)).ToList()).Serialize();
		}

		// A battle's result that changes nothing yet: the player's possession, alliance (level -1:
		// none) and each hero's level and exp as they are (the result screen shows every hero of
		// the deck).
		BattleResultRewards Unchanged(Player p)
		{
			PersonPossession s = p.Possession;
			Alliance a = AllianceOf(p.Id);
			Func<int, ChangesExt> ext = v => new ChangesExt(v, v, 0, 0, 0, 0);
			Func<int, Changes> same = v => new Changes(v, v);
			return new BattleResultRewards(same(1), ext(0), ext(1), ext(0), same(a == null ? -1 : LevelOf(a.Exp).level), same(a == null ? 0 : a.Exp),
				p.Heroes.Select(h => new HeroChanges(h.id, h.level, h.level)).ToList(), p.Heroes.Select(h => new HeroChanges(h.id, h.exp, h.exp)).ToList(),
				ext(s.food), ext(s.gold), ext(s.wood), ext(s.stone), same(s.money), same(s.social_point), 0, same(0), same(0), new List<int>(),
				new List<LimitBreakResult>(), new List<int>(), new List<BattleRewardItem>(), new List<PersonReward>(), new List<PersonResourceBonus>(),
				0, 0, 0, 0, new List<PersonObjectiveStatistic>(), new List<BattleDecreaseSoldier>(), 0, 0, new List<int>(), new List<int>(), false);
		}
	}
}
