// Stand-in for the game's API server: the world map's battles (campaign battles by the levels of
// campaign_level_m and the rewards of campaign_reward_m), each reply computed from the request and
// the player's state: the difficulty cleared of each scenario, the battle on, the possession.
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
		public bool CampaignEvent;
	}

	public sealed partial class Server
	{
		void BattlePaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api["battle/world_map"] = BattleWorldMap;
			api.Add("battle/campaign_start", CampaignStart);
			api.Add("battle/campaign_finish", CampaignFinish);
		}

		List<CampaignStatus> CampaignStatuses(Player p)
		{
			return p.Campaign.Select(c => new CampaignStatus(c.Key, c.Value)).ToList();
		}

		// The player's campaign progress and possession.
		Dictionary<string, object> BattleWorldMap(Call call)
		{
			Player p = call.Player;
			return new WorldMapResponse(CampaignStatuses(p), new List<WorldMapRival>(), 0, 0, p.Possession,
				new List<PersonWorldMapTreasure>(), p.ChronicleCleared.Select(id => new ChronicleScenarioStatus(id)).ToList(), null, new List<DominanceRival>()).Serialize();
		}

		// The override of a parameter that holds now, if any.
		AoeParameterOverride OverrideNow(string key)
		{
			return Masters(c => AoeParameterOverride.LoadAll(c, string.Empty)).FirstOrDefault(o => o.parameter_key == key && o.start <= Now && Now <= o.end);
		}

		// Used battle items must be the player's; they are used up.
		List<int> UseItems(Player p, string json)
		{
			var list = MiniJSON.Json.Deserialize(json) as List<object>;
			if (list == null) throw new ApiError(ErrorCode.INVALID_ARGS, "used_items is no list");
			List<int> used = list.Select(Convert.ToInt32).ToList();
			if (used.GroupBy(id => id).Any(g => p.Items.Where(x => x.item_m_id == g.Key).Sum(x => x.amount) < g.Count()))
				throw new ApiError(ErrorCode.INVALID_ARGS, "items short: " + json);
			foreach (int id in used) AddItem(p, id, -1);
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
			p.CampaignEvent = isEvent;
			return new CampaignStartResponse(p.CampaignBattleId, new List<BattleDecreaseSoldier>(), used).Serialize();
		}

		// The player's battle ends; a win clears its level and brings the level's rewards: the
		// first-clear rows the first time, the others after (resources at the event's rate).
		Dictionary<string, object> CampaignFinish(Call call)
		{
			Player p = call.Player;
			if (p.CampaignBattleId == 0 || p.CampaignBattleId.ToString() != call["campaign_battle_id"])
				throw new ApiError(ErrorCode.INVALID_ARGS, "no campaign battle " + call["campaign_battle_id"] + " of the player");
			p.CampaignBattleId = 0;
			CampaignBattle b = p.CampaignOn;
			PersonPossession s = p.Possession;
			BattleResultRewards result = Unchanged(s);
			if (call["is_win"] == "1") {
				CampaignDifficulty cleared;
				bool first = !p.Campaign.TryGetValue(b.campaign_scenario_id, out cleared) || cleared < b.difficulty;
				if (first) p.Campaign[b.campaign_scenario_id] = b.difficulty;
				AoeParameterOverride o = p.CampaignEvent ? OverrideNow("CAMP_REWARD_AMOUNT_RATE") : null;
				foreach (CampaignRewardMaster r in Masters(c => new CampaignMasterRepositorySqlite(c).GetCampaignRewardMasterList(b.campaign_scenario_id, b.difficulty, first))) {
					bool resource = r.game_element_type >= GameElementType.food && r.game_element_type <= GameElementType.stone;
					int amount = o != null && resource && !first ? (int)Math.Ceiling(r.amount * DataModel.Permillion.ToRate(o.parameter_value)) : r.amount;
					Grant(p, new PersonReward(0, r.game_element_type, r.element_m_id, amount, 0, string.Empty, Now, null, null));
				}
				result.food.after = s.food; result.gold.after = s.gold; result.wood.after = s.wood; result.stone.after = s.stone; result.money.after = s.money;
			}
			return new CampaignFinishResponse(result, CampaignStatuses(p)).Serialize();
		}
	}
}
