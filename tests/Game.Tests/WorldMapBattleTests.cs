using System;
using System.Collections.Generic;
using System.IO;
using DataModel;
using DataModelImplements;
using Sisters;
using Xunit;

/// <summary>
/// The world map's battles through the game's own services, after its start and login against the
/// server stand-in (a category of two campaign scenarios on the shipped map).
/// </summary>
public class WorldMapBattleTests : IDisposable
{
	const string Campaign = @"
INSERT INTO world_map_campaign_category_m VALUES (1, 'AREA', 0, 0, '');
INSERT INTO world_map_campaign_scenario_m VALUES (1, 1, 'S1', '', 0, 0, 1), (2, 1, 'S2', '', 0, 0, 1);
INSERT INTO campaign_level_m VALUES (1, 1, 1, 0, 0, 2, 1, 2, 2, 0, 180, 0, 0, NULL, 0, 0, 0, 0, 0), (2, 1, 1, 0, 0, 2, 1, 2, 2, 0, 180, 0, 0, NULL, 0, 0, 0, 0, 0);
INSERT INTO campaign_reward_m VALUES (1, 1, 1, 1, 3, 0, 100, 0), (2, 1, 1, 0, 3, 0, 10, 0);
";
	readonly string dir = Path.Combine(Path.GetTempPath(), "WorldMapBattleTests-" + Guid.NewGuid().ToString("N"));
	GameServer.Server server;

	void Start(string rows)
	{
		server = LoginFixture.Start(dir, rows);
		LoginFixture.PastTutorial();
		WorldMap();
	}

	public void Dispose()
	{
		LoginFixture.Stop(server, dir);
	}

	const string Rewards = @"
INSERT INTO tier_classes_m VALUES (1, 1, 1, 'TIER', 100, 0, 0, 0, 0, 0, 0, 0);
INSERT INTO battle_rob_reward_m VALUES (1, 2, 0, 20);
INSERT INTO world_map_treasure_m VALUES (3);
UPDATE aoe_constant SET constant_value = 50000000 WHERE constant_key = 'BATTLE_REWARD_RESOURCE_RATE';
UPDATE aoe_constant SET constant_value = 1000000 WHERE constant_key IN ('BATTLE_REWARD_FOOD_RATE', 'BATTLE_REWARD_WOOD_RATE');";

	static void Login()
	{
		bool done = false;
		Model.Instance.Login(() => done = true, false);
		Assert.True(LoginFixture.RunUntil(() => done), "logged in again");
	}

	// An async battle against rival, from its info to its result.
	static void AsyncBattle(int rival, BattleFinishReason reason)
	{
		Await<bool>(done => G.battleSrvc.LoadRivalInfo(rival, () => done(true)));
		Assert.True(Await<bool>(done => G.battleSrvc.AsyncReportStart(rival, false, 1, new List<int>(), done, null, null)));
		Await<bool>(done => G.battleSrvc.AsyncReportFinish(reason, 100, () => done(true), null));
	}

	static void WorldMap()
	{
		bool done = false;
		G.battleSrvc.WorldMap(false, () => done = true, null);
		Assert.True(LoginFixture.RunUntil(() => done), "world map");
	}

	static T Await<T>(Action<Action<T>> call)
	{
		T answer = default(T);
		bool done = false;
		call(a => { answer = a; done = true; });
		Assert.True(LoginFixture.RunUntil(() => done), "no answer");
		return answer;
	}

	// A campaign battle from the world map: a win clears its level (with the first-clear reward)
	// and opens the next scenario, on the client and on the server's world map; a loss changes
	// nothing.
	[Theory]
	[InlineData(true, CampaignLevelStatus.CLEARED, CampaignLevelStatus.NOT_CLEARED, 100)]
	[InlineData(false, CampaignLevelStatus.NOT_CLEARED, CampaignLevelStatus.LOCKED, 0)]
	public void CampaignBattleResult(bool win, CampaignLevelStatus first, CampaignLevelStatus second, int wood)
	{
		Start(Campaign);
		int woodBefore = G.playerService.Wood;
		var level = (CampaignLevel)G.campaignService.GetCampaignScenarioByScenarioId(1).GetCampaignLevel(CampaignDifficulty.easy);
		Assert.Equal(CampaignLevelStatus.NOT_CLEARED, level.Status);
		Assert.True(Await<bool>(done => G.campaignService.BattleStart(level, false, new List<int>(), done, null, null, null)));
		List<CampaignStatus> statuses = Await<List<CampaignStatus>>(done => Assert.True(G.campaignService.ReportBattleFinish(win, (r, s) => done(s))));
		Assert.Equal(win ? 1 : 0, statuses.Count);
		WorldMap();
		Assert.Equal(win, G.campaignService.HasCleared(1, CampaignDifficulty.easy));
		Assert.Equal(first, G.campaignService.CampaignCategories[0].CampaignScenarios[0].GetCampaignLevel(CampaignDifficulty.easy).Status);
		Assert.Equal(second, G.campaignService.CampaignCategories[0].CampaignScenarios[1].GetCampaignLevel(CampaignDifficulty.easy).Status);
		Assert.Equal(woodBefore + wood, G.playerService.Wood);
	}

	// An async battle against another player from the world map's rivals: a win brings the reward
	// that the rival's info shows (the battle reward rates) and counts as a won battle; a loss
	// brings nothing.
	[Theory]
	[InlineData(BattleFinishReason.WIN_BUILD, 1, 50)]
	[InlineData(BattleFinishReason.LOSE_TIME, 0, 0)]
	public void AsyncBattleResult(BattleFinishReason reason, int wins, int food)
	{
		Start(Campaign + Rewards);
		int rival = server.AddPlayer("Rival");
		WorldMap();
		Assert.Equal(rival, Assert.Single(Assert.Single(G.campaignService.WorldMapRivals).rival_persons).id);
		int foodBefore = G.playerService.Food;
		AsyncBattle(rival, reason);
		Assert.Equal(50, G.battleSrvc.RivalInfo.rival_args.async_resource_reward.food);
		Assert.Equal(wins, G.battleSrvc.FinishResponse.async_battle_results.battle_win_count);
		WorldMap();
		Assert.Equal(foodBefore + food, G.playerService.Food);
	}

	// A treasure on the world map goes to the possession once, and leaves the map.
	[Fact]
	public void TreasureGoesToThePossession()
	{
		Start(Campaign + Rewards);
		long id = server.PlaceTreasure(G.playerService.ID, 1, GameElementType.wood, 30);
		WorldMap();
		Assert.Equal(id, Assert.Single(G.campaignService.PersonWorldMapTreasures).id);
		int wood = G.playerService.Wood;
		Await<bool>(done => G.battleSrvc.worldMapTreasureReceive(id, () => done(true)));
		Assert.Equal(wood + 30, G.playerService.Wood);
		WorldMap();
		Assert.Empty(G.campaignService.PersonWorldMapTreasures);
		Assert.Equal(wood + 30, G.playerService.Wood);
	}

	// A campaign battle left unfinished is the next login's battle to restore; once finished
	// (given up) there is none.
	[Fact]
	public void UnfinishedBattleIsRestoredOnce()
	{
		Start(Campaign);
		var level = (CampaignLevel)G.campaignService.GetCampaignScenarioByScenarioId(1).GetCampaignLevel(CampaignDifficulty.easy);
		Assert.True(Await<bool>(done => G.campaignService.BattleStart(level, false, new List<int>(), done, null, null, null)));
		Login();
		Assert.True(Await<bool>(done => G.battleSrvc.CallRestoreBattle(done)));
		Assert.Equal(1, G.battleSrvc.RestoreResponse.campaign_scenario_args.campaign_scenario_id);
		Await<bool>(done => G.battleSrvc.CallRestoreBattleFinish(() => done(true)));
		Login();
		Assert.False(G.battleSrvc.IsExistRestartBattle());
	}

	// A raid on the city after a won battle: an intercept won brings battle_rob_reward_m's rewards
	// of the player's tier; one lost lets the raid take its loot (the battle reward rates). The
	// raid is over either way.
	[Theory]
	[InlineData(BattleFinishReason.WIN_SOLDIER, 20, 0)]
	[InlineData(BattleFinishReason.LOSE_SOLDIER, 0, 50)]
	public void InterceptedRaidResult(BattleFinishReason reason, int gold, int food)
	{
		Start(Campaign + Rewards);
		AsyncBattle(server.AddPlayer("Rival"), BattleFinishReason.WIN_BUILD);
		Login();
		long rob = server.Rob(G.playerService.ID, server.AddPlayer("Robber"), 600);
		Await<bool>(done => G.battleRobService.LoadBattleRobInfo(true, () => done(true)));
		Assert.Equal(rob, G.battleRobService.BattleRobInfo.battle_rob_info.rob_id);
		Assert.True(G.battleRobService.CanBattleRob());
		int[] before = { G.playerService.Gold, G.playerService.Food };
		G.battleRobService.LoadRivalInfo();
		Assert.True(Await<bool>(done => G.battleRobService.BattleRobReportStart(1, new List<int>(), done, () => done(false), null, null)));
		Await<bool>(done => G.battleRobService.BattleRobReportFinish(reason, 100, () => done(true), null));
		Assert.Equal(food > 0, G.battleRobService.HasBattleRobLooted());
		WorldMap();
		Assert.Equal(new[] { before[0] + gold, before[1] - food }, new[] { G.playerService.Gold, G.playerService.Food });
		Await<bool>(done => G.battleRobService.LoadBattleRobInfo(true, () => done(true)));
		Assert.False(G.battleRobService.HasBattleRob());
	}

	// A battle of the dominance event on: its points are the base point times the coefficients of
	// the axes it scored on (clear time only in a win; a loss at the lose rate); the first battle
	// of the day brings the daily reward; the player is first of the ranking with them.
	[Theory]
	[InlineData(BattleFinishReason.WIN_BUILD, 300)]
	[InlineData(BattleFinishReason.LOSE_BUILD, 75)]
	public void DominanceBattlePoints(BattleFinishReason reason, int points)
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Start(Rewards + string.Format(@"
INSERT INTO dominance_m VALUES (1, 1, 'DOM', '', '', '', 0, {0}, {0}, {1}, {1});
INSERT INTO dominance_tier_division_detail_m VALUES (1, 1, 'DIV');
INSERT INTO dominance_evaluation_axis_m VALUES (1, 1000, 0), (1, 1, 1);
INSERT INTO dominance_score_coefficient_m VALUES (1, 1000, 1500000), (1, 1, 2000000);
INSERT INTO dominance_daily_reward_m VALUES (1, 1, 1, 1, 'D', '', 1, 1);
INSERT INTO dominance_daily_reward_pack_m VALUES (1, 1, 2, 0, 40);
UPDATE aoe_constant SET constant_value = 100 WHERE constant_key = 'DOMINANCE_EVALUATION_BASE_POINT';
UPDATE aoe_constant SET constant_value = 500000 WHERE constant_key = 'DOMINANCE_LOSE_EVALUATION_RATE';", now - 60, now + 3600));
		int rival = server.AddPlayer("Rival"), gold = G.playerService.Gold;
		Await<bool>(done => G.dominanceService.RefreshDominanceData(() => done(true)));
		IPersonDominance dominance = G.dominanceService.PersonDominance;
		Await<bool>(done => dominance.BattlePreload(rival, () => done(true)));
		Assert.True(Await<bool>(done => dominance.BattleStart(rival, 1, new List<int>(), 0, done, null, null, null, null, null, null)));
		var axes = new Dictionary<DominanceEvaluationAxis, int> { { DominanceEvaluationAxis.hero, 2 }, { DominanceEvaluationAxis.clear_time, 90 } };
		Await<bool>(done => dominance.BattleFinish(reason, 100, axes, () => done(true), null));
		Assert.Equal(points, dominance.FinishResponse.dominance_battle_result.gained_point.after);
		Assert.Equal(points, dominance.GetHighScore(DominanceRankingAwardType.total));
		DominanceRanking mine = Assert.Single(Await<IList<DominanceRanking>>(done => G.dominanceService.PersonDominance.GetMyRanking(DominanceRankingAwardType.total, done)));
		Assert.Equal(new[] { G.playerService.ID, 1, points }, new[] { mine.person.id, mine.rank, mine.point });
		WorldMap();
		Assert.Equal(gold + 40, G.playerService.Gold);
	}
}
