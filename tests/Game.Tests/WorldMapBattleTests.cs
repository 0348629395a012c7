using System;
using System.IO;
using System.Linq;
using DataModel;
using DataModelImplements;
using Sisters;
using Xunit;

/// <summary>
/// The battles of the world map as a player fights them, from the Home scene after the start, the
/// login and the city tutorial (whose end fills the town centre with the first soldiers), on the
/// shipped rows: each test taps through the world map, the preparation screen, the battle (its
/// conditions' taps, its frames) and the result screen, as the README's steps do.
/// </summary>
public class WorldMapBattleTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "WorldMapBattleTests-" + Guid.NewGuid().ToString("N"));
	readonly GameServer.Server server;

	public WorldMapBattleTests()
	{
		server = LoginFixture.Start(dir);
		Game.Instance.ChangeScene(SceneName.Home, true);
		foreach (string tap in new[] { "nxStepButton", "nxStepButton", "OnExecuteClick", "OnYesButton", "nxStepButton" }) {
			Until(() => TutorialUI.Instance != null && TutorialUI.Instance.isActiveAndEnabled, "the city tutorial before " + tap);
			Player.Scenes.Run(20);
			Tap(tap);
		}
		Until(() => Model.Instance.TutorialModel.Progress == TutorialModel.ProgressEnum.Finished, "the tutorial's end");
		TapShown("OnClick");
	}

	public void Dispose()
	{
		LoginFixture.Stop(server, dir);
	}

	static void Until(Func<bool> done, string what)
	{
		Assert.True(LoginFixture.RunUntil(done), what);
	}

	static void Tap(string name)
	{
		Assert.True(Player.Scenes.Tap(name), "nothing to tap named " + name);
	}

	// Taps name once it shows, after the click lock of the last tap lets go.
	static void TapShown(string name)
	{
		Player.Scenes.Run(20);
		Until(() => Player.Scenes.Tap(name), name + " shown");
	}

	// Taps name (when it shows) every second until done.
	static void TapUntil(string name, Func<bool> done, string what)
	{
		for (int i = 0; i < 60 && !done(); i++) {
			Player.Scenes.Run(30);
			Player.Scenes.Tap(name);
		}
		Assert.True(done(), what);
	}

	static UISceneNode Current { get { return UISceneManager.Instance.Current; } }

	static void WorldMap()
	{
		TapShown("OnClickBattle");
		Until(() => Current is WorldMapScreen || Current is AsyncBattleTutorialUI, "the world map");
	}

	// From the preparation screen to the result's way back to the world map: the start (the
	// warning that the rewards overflow the storage answered with "battle"), the conditions
	// tapped away, the battle's frames, the result's windows.
	static void Fight()
	{
		Until(() => Current is BattlePreparationScreen, "the preparation screen");
		TapUntil("OnClickStart", () => Current is UICommonDialog || Battle.BattleBaseCtrl.Instance != null, "the battle");
		if (Current is UICommonDialog) Tap("OnButton2Click");
		Until(() => Battle.BattleBaseCtrl.Instance != null, "the battle scene");
		TapUntil("OnClick", () => Battle.BattleBaseCtrl.Instance.IsPlayingStatus, "the battle under way");
		Until(() => Current is BattleResult.BattleResultScreen, "the result");
		TapUntil("button", () => Current is UICommonDialog, "the result's windows");
		Tap("OnButton1Click");
		Until(() => Current is WorldMapScreen || Current is AsyncBattleTutorialUI, "the world map after the battle");
	}

	// Job 20: the first scenario at the easy difficulty, held until its time runs out: a win that
	// clears it (on the client and the server), brings its first-clear rewards of
	// campaign_reward_m (100 wood and food, two boost items 400 and one 401) and leaves a
	// treasure on its category (food, as much as an async win brings), which a tap takes. The
	// normal difficulty, locked before, opens; the hard one stays locked.
	[Fact]
	public void CampaignBattleAndTreasure()
	{
		WorldMap();
		ICampaignLevelCheck(1, CampaignLevelStatus.NOT_CLEARED, CampaignLevelStatus.LOCKED);
		int food = G.playerService.Food, wood = G.playerService.Wood;
		TapShown("OnCellClick");
		TapShown("OnEsayClick");
		Fight();
		Assert.True(G.campaignService.HasCleared(1, CampaignDifficulty.easy));
		Assert.Equal(new[] { food + 100, wood + 100 }, new[] { G.playerService.Food, G.playerService.Wood });
		Assert.Equal(new[] { 2, 1 }, new[] { G.itemService.GetItemById(400).Amount, G.itemService.GetItemById(401).Amount });
		ICampaignLevelCheck(1, CampaignLevelStatus.CLEARED, CampaignLevelStatus.NOT_CLEARED);
		IWorldMapTreasureCheck(GameElementType.food, 50);

		if (Current is AsyncBattleTutorialUI) TapShown("tapButton");
		TapShown("WorldMapTreasure");
		Until(() => G.playerService.Food == food + 150, "the treasure's food");
	}

	static void ICampaignLevelCheck(int scenario, CampaignLevelStatus easy, CampaignLevelStatus normal)
	{
		ICampaignScenario s = G.campaignService.GetCampaignScenarioByScenarioId(scenario);
		Assert.Equal(new[] { easy, normal, CampaignLevelStatus.LOCKED }, new[] { s.Easy.Status, s.Normal.Status, s.Hard.Status });
	}

	static void IWorldMapTreasureCheck(GameElementType type, int amount)
	{
		PersonWorldMapTreasure t = Assert.Single(G.campaignService.PersonWorldMapTreasures);
		Assert.Equal(new[] { (int)type, amount }, new[] { (int)t.game_element_type, t.amount });
	}
}
