// Stand-in for the game's API server: the world map and its battles, each reply computed from the
// request and the player's state: campaign battles by the levels of campaign_level_m and the
// rewards of campaign_reward_m (the difficulty cleared of each scenario kept), a win leaving a
// treasure of world_map_treasure_m's kinds on its category's places; async battles against the
// other players (the world map's rivals) or battle_npc_m's NPCs, won for the battle reward rates of
// aoe_constant, moving the honor points through tier_classes_m's classes; a boost item used for
// resources multiplies those of a win; a rival's win against a player makes a raid on the
// player's city, and its intercept brings battle_rob_reward_m's rewards, or the raid its loot; the
// battle not finished, which a login reports and restore_battle gives back or ends.
using System;
using System.Collections.Generic;
using System.Linq;
using DataStorageImplements;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		public readonly SortedDictionary<int, CampaignDifficulty> Campaign = new SortedDictionary<int, CampaignDifficulty>();
		public long CampaignBattleId;
		public CampaignBattle CampaignOn;
		public List<int> CampaignItems;
		public int TreasuresPlaced, RivalChanges, RobDay, RobsToday;
		public bool CampaignEvent;
		public long AsyncBattleId;
		public int AsyncRival, AsyncNpc, AsyncMap, BattleCount, BattleWinCount;
		public List<int> AsyncItems;
		public ResourceSet AsyncReward;
		public List<PersonWorldMapTreasure> Treasures = new List<PersonWorldMapTreasure>();
		public long RobId, RobBattleId, RobDue;
		/// <summary>The logs of the player's battles, by battle type and id (a backup sent again replaces its log).</summary>
		public readonly Dictionary<string, byte[]> BattleLogs = new Dictionary<string, byte[]>();
		public int Robber;
		public ResourceSet RobLoot;
	}

	public sealed partial class Server
	{
		void BattlePaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("battle/world_map", BattleWorldMap);
			DominancePaths(api);
			api.Add("battle/campaign_start", CampaignStart);
			api.Add("battle/campaign_finish", CampaignFinish);
			api.Add("battle/rival_info", call => new RivalInfoResponse(RivalArgsOf(call.Player, Rival(call.Player, call.Int("person_id")))).Serialize());
			api.Add("battle/restricted_check", call => {
				int seconds;
				return new RestrictedCheckResponse(MaintenanceNear(out seconds), seconds).Serialize();
			});
			api.Add("battle/async_start", AsyncStart);
			api.Add("battle/async_finish", AsyncFinish);
			api.Add("battle/get_restore_battle", RestoreBattle);
			api.Add("battle/finish_restore_battle", FinishRestoreBattle);
			api.Add("battle/world_map_treasure_receive", TreasureReceive);
			api.Add("battle_rob/battle_rob_info", call => new BattleRobInfoResponse(RobInfo(call.Player)).Serialize());
			api.Add("battle_rob/showed_battle_rob_info", RobShowed);
			api.Add("battle_rob/start_intercept", call => InterceptStart(call, false));
			api.Add("battle_rob/restart_intercept", call => InterceptStart(call, true));
			api.Add("battle_rob/finish", InterceptFinish);
			api.Add("battle/send_log", SendLog);
		}

		// A battle's log, as the client writes it, kept with the player.
		Dictionary<string, object> SendLog(Call call)
		{
			var type = Defined<BattleType>(call.Int("battle_type"));
			long id;
			if (call.Body == null || call.Body.Length == 0 || !long.TryParse(call["battle_id"], out id)) throw new ApiError(ErrorCode.INVALID_ARGS, "no log of a battle");
			call.Player.BattleLogs[type + "/" + id] = call.Body;
			Log(string.Format("server: player {0} battle log {1} {2}: {3} bytes{4}", call.Player.Id, type, id, call.Body.Length, call["is_backup"] == "1" ? " (backup)" : string.Empty));
			return new Dictionary<string, object>();
		}

		List<CampaignStatus> CampaignStatuses(Player p)
		{
			return p.Campaign.Select(c => new CampaignStatus(c.Key, c.Value)).ToList();
		}

		// The price of the player's next change of rivals, in each of the four resources: none in a
		// bronze class, else the number of that change squared times ASYNC_CHANGE_BASE_COST.
		int RivalChangeCost(Player p)
		{
			return TierOf(p).tier_type == TierType.bronze ? 0 : (p.RivalChanges + 1) * (p.RivalChanges + 1) * Constant("ASYNC_CHANGE_BASE_COST");
		}

		// The player's campaign progress and possession, and its rivals on the newest category: the
		// other players, the list turned by one at each change of rivals (change_flag), paid for.
		Dictionary<string, object> BattleWorldMap(Call call)
		{
			Player p = call.Player;
			if (call["change_flag"] == "1") {
				int cost = RivalChangeCost(p);
				PersonPossession s = p.Possession;
				if (Math.Min(Math.Min(s.food, s.wood), Math.Min(s.stone, s.gold)) < cost) throw new ApiError(ErrorCode.INVALID_ARGS, "resources short for a change of rivals");
				s.food -= cost; s.wood -= cost; s.stone -= cost; s.gold -= cost;
				p.RivalChanges++;
				Changed(p, "rivals changed ({0}) for {1} of each resource", p.RivalChanges, cost);
			}
			int category = Masters(c => WorldMapCampaignScenarioMaster.LoadAll(c, string.Empty)).Where(m => m.campaign_scenario_id <= (p.Campaign.Count == 0 ? 0 : p.Campaign.Keys.Max()) + 1)
				.Select(m => m.campaign_category_id).DefaultIfEmpty(0).Max();
			List<OtherPerson> rivals = players.Values.Where(o => o != p).Select(o => RivalPerson(o)).ToList();
			rivals = rivals.Skip(p.RivalChanges % Math.Max(1, rivals.Count)).Concat(rivals.Take(p.RivalChanges % Math.Max(1, rivals.Count))).ToList();
			var worldRivals = category == 0 || rivals.Count == 0 ? new List<WorldMapRival>() : new List<WorldMapRival> { new WorldMapRival(category, rivals) };
			Dictionary<string, object> reply = new WorldMapResponse(CampaignStatuses(p), worldRivals, RivalChangeCost(p), 0, p.Possession,
				p.Treasures, p.ChronicleCleared.Select(id => new ChronicleScenarioStatus(id)).ToList(), null, new List<DominanceRival>()).Serialize();
			if (call["event_flag"] == "1") DominanceWorldMap(p, reply);
			return reply;
		}

		// The override of a parameter that holds now, if any.
		AoeParameterOverride OverrideNow(string key)
		{
			return Masters(c => AoeParameterOverride.LoadAll(c, string.Empty)).FirstOrDefault(o => o.parameter_key == key && o.start <= Now && Now <= o.end);
		}

		// Used battle items must be the player's; they are used up.
		List<int> UseItems(Player p, string json)
		{
			List<int> used = HeldItems(p, json);
			foreach (int id in used) AddItem(p, id, -1);
			return used;
		}

		// The battle items of the JSON list, each one the player holds (logged).
		List<int> HeldItems(Player p, string json)
		{
			var list = MiniJSON.Json.Deserialize(json) as List<object>;
			if (list == null) throw new ApiError(ErrorCode.INVALID_ARGS, "used_items is no list");
			List<int> used = list.Select(Convert.ToInt32).ToList();
			if (used.GroupBy(id => id).Any(g => p.Items.Where(x => x.item_m_id == g.Key).Sum(x => x.amount) < g.Count()))
				throw new ApiError(ErrorCode.INVALID_ARGS, "items short: " + json);
			if (used.Count > 0) Log(string.Format("server: player {0} battle items used: {1}", p.Id, string.Join(", ", used)));
			return used;
		}

		// A level of campaign_level_m open to the player: the scenario is at most one past the last
		// one cleared, the difficulty at most one above the one cleared there. An event battle
		// needs the campaign event (the override of CAMP_REWARD_AMOUNT_RATE) on now.
		Dictionary<string, object> CampaignStart(Call call)
		{
			Player p = call.Player;
			int scenario = call.Int("campaign_scenario_id");
			var difficulty = (CampaignDifficulty)call.Int("difficulty");
			if (Masters(c => new[] { new CampaignMasterRepositorySqlite(c).GetCampaignLevelMaster(scenario, difficulty) })[0] == null)
				throw new ApiError(ErrorCode.INVALID_ARGS, "no campaign level " + scenario + "/" + difficulty);
			CampaignDifficulty cleared;
			p.Campaign.TryGetValue(scenario, out cleared);
			if (scenario > (p.Campaign.Count == 0 ? 0 : p.Campaign.Keys.Max()) + 1 || (int)difficulty > (int)cleared + 1)
				throw new ApiError(ErrorCode.INVALID_ARGS, "campaign level " + scenario + "/" + difficulty + " is locked");
			bool isEvent = call["is_event"] == "1";
			if (isEvent && OverrideNow("CAMP_REWARD_AMOUNT_RATE") == null) throw new ApiError(ErrorCode.BATTLE_EVENT_FINISHED, "no campaign event now");
			List<int> used = UseItems(p, call["used_items"]);
			p.CampaignBattleId = ++lastBattleId;
			p.CampaignOn = new CampaignBattle(scenario, difficulty);
			p.CampaignItems = used;
			p.CampaignEvent = isEvent;
			return new CampaignStartResponse(p.CampaignBattleId, new List<BattleDecreaseSoldier>(), used).Serialize();
		}

		// The player's battle ends; a win clears its level and brings the level's rewards: the
		// first-clear rows the first time, the others after (resources at the event's rate and the
		// boost's), and leaves a treasure on the scenario's category.
		Dictionary<string, object> CampaignFinish(Call call)
		{
			Player p = call.Player;
			if (p.CampaignBattleId == 0 || p.CampaignBattleId.ToString() != call["campaign_battle_id"])
				throw new ApiError(ErrorCode.INVALID_ARGS, "no campaign battle " + call["campaign_battle_id"] + " of the player");
			p.CampaignBattleId = 0;
			CampaignBattle b = p.CampaignOn;
			PersonPossession s = p.Possession;
			BattleResultRewards result = Unchanged(p);
			if (call["is_win"] == "1") {
				CampaignDifficulty cleared;
				bool first = !p.Campaign.TryGetValue(b.campaign_scenario_id, out cleared) || cleared < b.difficulty;
				if (first) p.Campaign[b.campaign_scenario_id] = b.difficulty;
				AoeParameterOverride o = p.CampaignEvent ? OverrideNow("CAMP_REWARD_AMOUNT_RATE") : null;
				foreach (CampaignRewardMaster r in Masters(c => new CampaignMasterRepositorySqlite(c).GetCampaignRewardMasterList(b.campaign_scenario_id, b.difficulty, first))) {
					bool resource = r.game_element_type >= GameElementType.food && r.game_element_type <= GameElementType.stone;
					int amount = o != null && resource && !first ? (int)Math.Ceiling(r.amount * DataModel.Permillion.ToRate(o.parameter_value)) : r.amount;
					GrantBoosted(p, r.game_element_type, r.element_m_id, amount, p.CampaignItems);
				}
				PlaceTreasure(p, Masters(c => new[] { new CampaignMasterRepositorySqlite(c).GetWorldMapCampaignScenarioMaster(b.campaign_scenario_id) })[0].campaign_category_id);
				result.food.after = s.food; result.gold.after = s.gold; result.wood.after = s.wood; result.stone.after = s.stone; result.money.after = s.money;
			}
			return new CampaignFinishResponse(result, CampaignStatuses(p)).Serialize();
		}

		// A reward of a win, its resources at the rate of the resource boost items used.
		void GrantBoosted(Player p, GameElementType type, int elementId, int amount, List<int> used)
		{
			bool resource = type >= GameElementType.food && type <= GameElementType.stone;
			Grant(p, new PersonReward(0, type, elementId, resource ? (int)Math.Round(amount * ResourceBoost(used)) : amount, 0, string.Empty, Now, null, null));
		}

		// The rate of the resources of a win: that of the resource boost items used.
		double ResourceBoost(List<int> used)
		{
			List<ItemMaster> items = Masters(c => ItemMaster.LoadAll(c, string.Empty));
			return used.Select(id => items.First(i => i.item_m_id == id)).Where(i => i.effect_type == ItemEffectType.battle_resource_rate_up)
				.Aggregate(1.0, (rate, i) => rate * DataModel.Permillion.ToRate(i.effect_value));
		}

		// Async battles: every other player is a rival; the reward of a win is the battle reward
		// rates of aoe_constant (of an NPC, plus the player's tier bonus, as the preparation screen
		// shows it). A player's class is the last of tier_classes_m (by id) whose demotion point
		// its honor points reach; a win brings the points of one of TIRE_GOLD_WIN_CONSECUTIVE_AMOUNT
		// steps from the class's demotion to its promotion point, a loss takes them.
		TierClassesMaster TierOf(Player p)
		{
			List<TierClassesMaster> tiers = Masters(c => TierClassesMaster.LoadAll(c, string.Empty)).OrderBy(t => t.id).ToList();
			return tiers.LastOrDefault(t => t.demotion_point <= p.HonorPoints) ?? tiers.FirstOrDefault();
		}

		int TierIdOf(Player p)
		{
			TierClassesMaster tier = TierOf(p);
			return tier == null ? 0 : tier.id;
		}

		Changes Honor(Player p, bool win)
		{
			int before = p.HonorPoints;
			TierClassesMaster tier = TierOf(p);
			int step = (tier.promotion_point - tier.demotion_point) / Constant("TIRE_GOLD_WIN_CONSECUTIVE_AMOUNT");
			p.HonorPoints = Math.Max(0, p.HonorPoints + (win ? step : -step));
			return new Changes(before, p.HonorPoints);
		}

		OtherPerson RivalPerson(Player o)
		{
			return Other(o);
		}

		Player Rival(Player p, int id)
		{
			Player o;
			if (id == p.Id || !players.TryGetValue(id, out o)) throw new ApiError(ErrorCode.PERSON_ID_NOT_FOUND, "no rival " + id);
			return o;
		}

		RivalArgs RivalArgsOf(Player p, Player o)
		{
			return new RivalArgs(RivalPerson(o), o.Heroes, DecksOf(o), ActiveTechnologies(o), AsyncReward(0), null);
		}

		ResourceSet AsyncReward(int bonus)
		{
			Dictionary<string, int> k = Masters(c => AoeConstant.LoadAll(c, string.Empty)).ToDictionary(x => x.constant_key, x => x.constant_value);
			Func<string, int> r = key => (int)Math.Round((double)k["BATTLE_REWARD_RESOURCE_RATE"] / DataModel.Permillion.MILLION * k[key] / DataModel.Permillion.MILLION) + bonus;
			return new ResourceSet(r("BATTLE_REWARD_FOOD_RATE"), r("BATTLE_REWARD_WOOD_RATE"), r("BATTLE_REWARD_STONE_RATE"), r("BATTLE_REWARD_GOLD_RATE"));
		}

		// A battle against another player or an NPC of battle_npc_m, on a map of battle_map_m.
		Dictionary<string, object> AsyncStart(Call call)
		{
			Player p = call.Player;
			int rival = call.Int("person_id"), npc = 0, map = call.Int("map_id");
			if (rival == 0) {
				npc = call.Int("battle_npc_id");
				if (!Masters(c => BattleNPCMaster.LoadAll(c, string.Empty)).Any(n => n.battle_npc_id == npc)) throw new ApiError(ErrorCode.INVALID_ARGS, "no npc " + npc);
			} else Rival(p, rival);
			if (!Masters(c => BattleMapMaster.LoadAll(c, string.Empty)).Any(m => m.id == map)) throw new ApiError(ErrorCode.INVALID_ARGS, "no map " + map);
			p.AsyncReward = AsyncReward(npc != 0 ? TierOf(p).resources_bonus : 0);
			p.AsyncItems = UseItems(p, call["used_items"]);
			p.AsyncBattleId = ++lastBattleId;
			p.AsyncRival = rival; p.AsyncNpc = npc; p.AsyncMap = map;
			return new AsyncStartResponse(p.AsyncBattleId, new List<BattleDecreaseSoldier>(), p.AsyncItems).Serialize();
		}

		// The player's async battle ends; a win brings its reward (at the boost's rate), and one
		// against another player is that player's defeat; either moves the honor points.
		Dictionary<string, object> AsyncFinish(Call call)
		{
			Player p = call.Player;
			if (p.AsyncBattleId == 0) throw new ApiError(ErrorCode.INVALID_ARGS, "no async battle of the player");
			var reason = (BattleFinishReason)call.Int("finished_reason");
			bool win = reason >= BattleFinishReason.WIN_BUILD && reason <= BattleFinishReason.WIN_GIVE_UP;
			Log(string.Format("server: player {0} async battle against {1} {2}: {3}", p.Id, p.AsyncRival != 0 ? "player" : "npc", p.AsyncRival != 0 ? p.AsyncRival : p.AsyncNpc, win ? "won" : "lost"));
			p.AsyncBattleId = 0;
			PersonPossession s = p.Possession;
			BattleResultRewards result = Unchanged(p);
			p.BattleCount++;
			int tier = TierIdOf(p);
			Changes honor = Honor(p, win);
			if (win) {
				p.BattleWinCount++;
				double boost = ResourceBoost(p.AsyncItems);
				Func<int, int> boosted = v => (int)Math.Round(v * boost);
				s.food += boosted(p.AsyncReward.food); s.wood += boosted(p.AsyncReward.wood); s.stone += boosted(p.AsyncReward.stone); s.gold += boosted(p.AsyncReward.gold);
				result.food.after = s.food; result.gold.after = s.gold; result.wood.after = s.wood; result.stone.after = s.stone;
				if (p.AsyncRival != 0) Defeated(players[p.AsyncRival], p, p.AsyncReward);
				if (p.AsyncRival != 0) Avenge(players[p.AsyncRival], p, p.AsyncReward);
			}
			return new AsyncFinishResponse(result, new AsyncBattleResults(new Changes(tier, TierIdOf(p)), honor, new Changes(0, 0), p.BattleCount, p.BattleWinCount)).Serialize();
		}

		// The player's battle not finished (a campaign or an async one) named by its type and id.
		Dictionary<string, object> RestoreBattle(Call call)
		{
			Player p = call.Player;
			var type = (BattleType)call.Int("incomplete_battle_type");
			string id = call["incomplete_battle_id"];
			if (type == BattleType.campaign && p.CampaignBattleId != 0 && p.CampaignBattleId.ToString() == id)
				return new RestoreBattleResponse(p.CampaignOn, null, 0, null, 0, new List<int>(), null, new List<BattleDecreaseSoldier>()).Serialize();
			if (type == BattleType.@async && p.AsyncBattleId != 0 && p.AsyncBattleId.ToString() == id)
				return new RestoreBattleResponse(null, null, p.AsyncNpc, p.AsyncRival == 0 ? null : RivalArgsOf(p, players[p.AsyncRival]), p.AsyncMap, p.AsyncItems, null, new List<BattleDecreaseSoldier>()).Serialize();
			if (type == BattleType.rob && p.RobBattleId != 0 && p.RobBattleId.ToString() == id)
				return new RestoreBattleResponse(null, null, 0, null, 0, new List<int>(), RobInfo(p), new List<BattleDecreaseSoldier>()).Serialize();
			throw new ApiError(ErrorCode.INVALID_ARGS, "no battle " + type + " " + id + " to restore");
		}

		// The battle not finished is given up: it ends as lost.
		Dictionary<string, object> FinishRestoreBattle(Call call)
		{
			RestoreBattle(call);
			var type = (BattleType)call.Int("incomplete_battle_type");
			if (type == BattleType.campaign) call.Player.CampaignBattleId = 0;
			else if (type == BattleType.rob) Loot(call.Player);
			else { call.Player.AsyncBattleId = 0; call.Player.BattleCount++; }
			return new Dictionary<string, object>();
		}

		long lastTreasureId;

		// A campaign win leaves a treasure on its category while a treasure place of
		// world_map_campaign_category_position_m is free there: of world_map_treasure_m's kinds in
		// turn, as much as a won async battle brings of that resource.
		void PlaceTreasure(Player p, int category)
		{
			List<WorldMapTreasureMaster> kinds = Masters(c => WorldMapTreasureMaster.LoadAll(c, string.Empty));
			int places = Masters(c => new CampaignMasterRepositorySqlite(c).GetWorldMapCampaignCategoryPositionMasterList(category, WorldMapPositionType.treasure)).Count;
			if (kinds.Count == 0 || p.Treasures.Count(t => t.campaign_category_id == category) >= places) return;
			GameElementType type = kinds[p.TreasuresPlaced++ % kinds.Count].game_element_type;
			ResourceSet r = AsyncReward(0);
			int amount = type == GameElementType.food ? r.food : type == GameElementType.wood ? r.wood : type == GameElementType.stone ? r.stone : r.gold;
			p.Treasures.Add(new PersonWorldMapTreasure(++lastTreasureId, p.Id, category, type, amount));
			Log(string.Format("server: player {0} treasure {1} placed on category {2}: {3} {4}", p.Id, lastTreasureId, category, amount, type));
		}

		// A treasure on the player's map goes to the possession.
		Dictionary<string, object> TreasureReceive(Call call)
		{
			Player p = call.Player;
			PersonWorldMapTreasure t = p.Treasures.FirstOrDefault(x => x.id.ToString() == call["world_map_treasure_id"]);
			if (t == null) throw new ApiError(ErrorCode.INVALID_ARGS, "no treasure " + call["world_map_treasure_id"]);
			p.Treasures.Remove(t);
			Grant(p, new PersonReward(t.id, t.game_element_type, 0, t.amount, 0, string.Empty, Now, null, null));
			Log(string.Format("server: player {0} treasure {1} received: {2} {3}, now {4} food, {5} wood", p.Id, t.id, t.amount, t.game_element_type, p.Possession.food, p.Possession.wood));
			return new WorldMapTreasureReceiveResponse(p.Possession).Serialize();
		}

		long lastRobId;

		// A rival's win against a player: a raid of the rival on the player's city, when the
		// player's class is one that raids reach (from BATTLE_ROB_START_TIER), the player has won
		// a battle itself, has no raid open and has had fewer than BATTLE_ROB_LIMIT_DAY today; its
		// loot what the rival won, its countdown not started until the game shows it (RobShowed).
		void Defeated(Player p, Player rival, ResourceSet loot)
		{
			int today = TimeUtil.TotalDaysInAoeTime(Now);
			if (p.RobDay != today) { p.RobDay = today; p.RobsToday = 0; }
			if (TierIdOf(p) < Constant("BATTLE_ROB_START_TIER") || p.BattleWinCount == 0 || p.RobId != 0 || p.RobsToday >= Constant("BATTLE_ROB_LIMIT_DAY")) return;
			p.RobsToday++;
			p.RobId = ++lastRobId;
			p.Robber = rival.Id;
			p.RobDue = 0;
			p.RobLoot = loot;
			Changed(p, "beaten by player {0}: raid {1}, its loot {2} food, {3} wood, {4} stone, {5} gold", rival.Id, p.RobId, loot.food, loot.wood, loot.stone, loot.gold);
		}

		// The player's raid while it is open, with no time left until it is shown or once it is
		// due; a raid due stays open until the game reports its time-up (InterceptFinish).
		BattleRobInformation RobInfo(Player p)
		{
			if (p.RobId == 0) return null;
			Player o = players[p.Robber];
			return new BattleRobInformation(p.RobId, RivalPerson(o), DeckDetailsOf(o),
				new BattleHeroes(o.Heroes.Select(h => new BattleHero(h.hero_m_id, h.level)).ToList()), new BattleTechnologies(ActiveTechnologies(o)),
				HeldSoldiers(o), new BattleRobLootFullSet(p.RobLoot), (int)Math.Max(0, p.RobDue - Now));
		}

		// The heroes of the player's first deck and their soldiers (its empty places left out).
		BattleDeckDetails DeckDetailsOf(Player o)
		{
			return new BattleDeckDetails(DecksOf(o)[0].hero_list.Where(d => d.hero_id != 0).Select(d => new BattleDeckDetail(o.Heroes.First(h => h.id == d.hero_id).hero_m_id, d.soldier_id, d.order_id)).ToList());
		}

		// The raid's loot leaves the possession (as much as there is); the raid ends.
		BattleRobLootedResult Loot(Player p)
		{
			PersonPossession s = p.Possession;
			Func<int, int, Changes> take = (have, loot) => new Changes(have, Math.Max(0, have - loot));
			var looted = new BattleRobLootedResult(take(s.food, p.RobLoot.food), take(s.gold, p.RobLoot.gold), take(s.wood, p.RobLoot.wood), take(s.stone, p.RobLoot.stone), RivalPerson(players[p.Robber]));
			s.food = looted.food.after; s.gold = looted.gold.after; s.wood = looted.wood.after; s.stone = looted.stone.after;
			p.RobId = 0; p.RobBattleId = 0;
			return looted;
		}

		// The raid shown (its cut-in): the first showing starts its countdown, due in
		// BATTLE_ROB_INTERVAL_MAX minutes unless intercepted.
		Dictionary<string, object> RobShowed(Call call)
		{
			Player p = call.Player;
			BattleRobInformation info = RobInfo(p);
			if (info == null || info.rob_id.ToString() != call["rob_id"]) throw new ApiError(ErrorCode.INVALID_ARGS, "no raid " + call["rob_id"]);
			if (p.RobDue == 0) {
				p.RobDue = Now + Constant("BATTLE_ROB_INTERVAL_MAX") * 60;
				Changed(p, "raid {0} shown: due in {1} s", p.RobId, p.RobDue - Now);
			}
			return new BattleRobInfoResponse(RobInfo(p)).Serialize();
		}

		// An intercept of the open raid before it is due, on a map of battle_map_m; a restart
		// names the raid whose intercept is on.
		Dictionary<string, object> InterceptStart(Call call, bool restart)
		{
			Player p = call.Player;
			int map = call.Int("map_id");
			if (restart ? p.RobBattleId == 0 || p.RobId.ToString() != call["rob_id"] : RobInfo(p) == null || p.RobDue <= Now)
				throw new ApiError(ErrorCode.BATTLE_ROB_EXPIRED, "no raid to intercept");
			if (map != 0 && !Masters(c => BattleMapMaster.LoadAll(c, string.Empty)).Any(m => m.id == map)) throw new ApiError(ErrorCode.INVALID_ARGS, "no map " + map);
			List<int> used = UseItems(p, call["used_items"]);
			p.RobBattleId = ++lastBattleId;
			return restart ? new BattleRobReStartResponse(p.RobBattleId, new List<BattleDecreaseSoldier>(), used).Serialize()
				: new BattleRobStartResponse(p.RobBattleId, new List<BattleDecreaseSoldier>(), used).Serialize();
		}

		// The intercept ends the raid, and so do the raid's time-up (EXPIRED) and a surrender
		// (RETIRED) with none: a win brings battle_rob_reward_m's rewards of the player's tier, a
		// loss, the time-up or the surrender lets the raid take its loot.
		Dictionary<string, object> InterceptFinish(Call call)
		{
			Player p = call.Player;
			var reason = (BattleFinishReason)call.Int("finished_reason");
			if (p.RobBattleId == 0 && (p.RobId == 0 || reason != BattleFinishReason.EXPIRED && reason != BattleFinishReason.RETIRED)) throw new ApiError(ErrorCode.INVALID_ARGS, "no intercept of the player");
			BattleResultRewards result = Unchanged(p);
			BattleRobLootedResult looted = null;
			if (p.RobBattleId != 0) p.Raids++;
			if (reason >= BattleFinishReason.WIN_BUILD && reason <= BattleFinishReason.WIN_GIVE_UP) {
				int tier = TierIdOf(p);
				foreach (BattleRobRewardMaster r in Masters(c => BattleRobRewardMaster.LoadAll(c, string.Empty)).Where(r => r.tier_class_m_id == tier))
					Grant(p, new PersonReward(0, r.game_element_type, r.element_m_id, r.amount, 0, string.Empty, Now, null, null));
				p.RobId = 0; p.RobBattleId = 0;
				PersonPossession s = p.Possession;
				result.food.after = s.food; result.gold.after = s.gold; result.wood.after = s.wood; result.stone.after = s.stone; result.money.after = s.money;
			} else looted = Loot(p);
			Changed(p, "intercept {0}: {1}, {2} food, {3} wood, {4} stone, {5} gold, {6} gems", looted == null ? "won" : "lost", reason, p.Possession.food, p.Possession.wood, p.Possession.stone, p.Possession.gold, p.Possession.money);
			return new BattleRobFinishResponse(looted, result).Serialize();
		}
	}
}
