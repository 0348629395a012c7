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
		server = LoginFixture.Start(dir, Campaign + @"
INSERT INTO tier_classes_m VALUES (1, 1, 1, 'TIER', 100, 0, 0, 0, 0, 0, 0, 0);
UPDATE aoe_constant SET constant_value = 50000000 WHERE constant_key = 'BATTLE_REWARD_RESOURCE_RATE';
UPDATE aoe_constant SET constant_value = 1000000 WHERE constant_key IN ('BATTLE_REWARD_FOOD_RATE', 'BATTLE_REWARD_WOOD_RATE');");
		LoginFixture.PastTutorial();
		int rival = server.AddPlayer("Rival");
		WorldMap();
		Assert.Equal(rival, Assert.Single(Assert.Single(G.campaignService.WorldMapRivals).rival_persons).id);
		int foodBefore = G.playerService.Food;
		Await<bool>(done => G.battleSrvc.LoadRivalInfo(rival, () => done(true)));
		Assert.Equal(50, G.battleSrvc.RivalInfo.rival_args.async_resource_reward.food);
		Assert.True(Await<bool>(done => G.battleSrvc.AsyncReportStart(rival, false, 1, new List<int>(), done, null, null)));
		Await<bool>(done => G.battleSrvc.AsyncReportFinish(reason, 100, () => done(true), null));
		Assert.Equal(wins, G.battleSrvc.FinishResponse.async_battle_results.battle_win_count);
		WorldMap();
		Assert.Equal(foodBefore + food, G.playerService.Food);
	}
}
