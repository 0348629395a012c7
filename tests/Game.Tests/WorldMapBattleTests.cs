using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using DataModelImplements;
using Sisters;
using UnityEngine;
using Xunit;
using static LoginFixture;

/// <summary>
/// The battles of the world map as a player fights them on the shipped rows, from the Home scene
/// after the start, the login and the city tutorial (whose end fills the town centre with the
/// first soldiers): the world map, the preparation screen, the battle (its conditions tapped
/// away, its auto mode, its frames) and the result screen, tapped as the README's steps tap them.
/// The frames run as fast as they go (the battle's time is the engine's).
/// </summary>
static class WorldMapPlay
{
	public static GameServer.Server Start(string dir)
	{
		GameServer.Server server = LoginFixture.Start(dir);
		LoginFixture.CityTutorial();
		TapShown("OnClick");
		return server;
	}

	public static void Tap(string name)
	{
		Assert.True(Player.Scenes.Tap(name), "nothing to tap named " + name);
	}

	// What the player's `screen` prints.
	public static string Screen()
	{
		var shown = new StringWriter();
		Player.Scenes.Print(shown);
		return shown.ToString();
	}

	// Taps name once it shows, after the click lock of the last tap lets go.
	public static void TapShown(string name)
	{
		LoginFixture.RunUnpaced(20);
		Until(() => Player.Scenes.Tap(name), name + " shown");
	}

	// Taps name (when it shows) every second until done.
	public static void TapUntil(string name, Func<bool> done, string what)
	{
		for (int i = 0; i < 120 && !done(); i++) {
			LoginFixture.RunUnpaced(30);
			Player.Scenes.Tap(name);
		}
		Until(done, what);
	}

	public static UISceneNode Current { get { return UISceneManager.Instance.Current; } }

	public static bool OnWorldMap { get { return Current is WorldMapScreen || Current is AsyncBattleTutorialUI; } }

	public static void WorldMap()
	{
		TapShown("OnClickBattle");
		MapShown();
	}

	// The world map shown, with the async battles' tutorial (which opens over it once, while its
	// display is not cleared) tapped away; after it, the easy tutorial of the battles (the first
	// time), else of the world map (the first time outside the dominance's start effect), closed
	// (the map's scenarios out of reach under it).
	static void MapShown()
	{
		Until(() => OnWorldMap, "the world map");
		if (G.battleSrvc.IsAsyncBattleTutorial && !G.battleSrvc.IsClearAsyncBattleTutorialDisplay) {
			Until(() => Current is AsyncBattleTutorialUI, "the async battles' tutorial");
			TapShown("tapButton");
		} else if (!G.battleSrvc.IsAsyncBattleTutorial && (G.tutorialService.IsNotClearBattle || !G.dominanceService.IsShowStartEffect && G.tutorialService.IsNotClearWorldMap)) {
			Until(() => Current is EasyTutorialUI && Current.Status == BasicUIState.Active, "the world map's easy tutorial");
			Assert.False(Player.Scenes.Tap("OnCellClick"), "the scenarios out of reach under the tutorial");
			TapUntil("OnClickNext", () => Current is WorldMapScreen, "the world map's easy tutorial closed");
		}
		Until(() => Current is WorldMapScreen, "the world map");
	}

	// From the preparation screen to the result's way back to the world map: the start (the
	// warning that the rewards overflow the storage answered with "battle"), the conditions
	// tapped away, the auto mode on (or not), the battle's frames, the result's windows (which
	// lead to the city after an intercept, or where chosen).
	public static void Fight(bool auto, bool city = false)
	{
		Start();
		Finish(auto, city);
	}

	public static void Start()
	{
		Until(() => Current is BattlePreparationScreen, "the preparation screen");
		Battle.BattleBaseCtrl before = Battle.BattleBaseCtrl.Instance;
		Func<bool> started = () => Battle.BattleBaseCtrl.Instance != null && Battle.BattleBaseCtrl.Instance != before;
		TapUntil("OnClickStart", () => Current is UICommonDialog || started(), "the battle");
		// The storage's warning (a win's resources over it): fight, once the click lock lets go.
		if (Current is UICommonDialog) TapUntil("OnButton2Click", started, "the battle scene");
		Until(started, "the battle scene");
	}

	public static void Finish(bool auto, bool city = false)
	{
		TapUntil("OnClick", () => Battle.BattleBaseCtrl.Instance.IsPlayingStatus, "the battle under way");
		if (auto) Tap("OnClickAutoButton");
		Result(city);
	}

	public static void Result(bool city = false)
	{
		Until(() => Current is BattleResult.BattleResultScreen, "the result");
		TapUntil("button", () => Current is UICommonDialog || Current is UIHomeScene, "the result's windows");
		if (Current is UIHomeScene) return;
		Tap(city ? "OnButton0Click" : "OnButton1Click");
		if (city) Until(() => Current is UIHomeScene, "the city");
		else MapShown();
	}

	// The first scenario's difficulty from the world map's list (its cell opens it).
	public static void Campaign(CampaignDifficulty difficulty)
	{
		Until(() => Current is WorldMapScreen, "the world map");
		TapUntil("OnCellClick", () => Current is WorldMapScenarioDetailScreen, "the scenario");
		LoginFixture.NoKeyShown("the scenario");
		TapShown(difficulty == CampaignDifficulty.easy ? "OnEsayClick" : difficulty == CampaignDifficulty.normal ? "OnNormalClick" : "OnHardClick");
	}

	// The first rival pin of the world map: a tap makes it current, another selects it, its
	// battle tag opens the preparation.
	public static void Rival()
	{
		TapShown("pinButton");
		TapShown("pinButton");
		TapShown("FightTag");
	}

	// The game started again on the device of that data folder (under dir).
	public static void Device(string dir, string folder)
	{
		LoginFixture.Restart(Path.Combine(dir, folder));
		LoginFixture.OpenMaster();
	}

	// A player of another device (data folder "keeper"; "Keeper" unless named, past the city tutorial) made; its id.
	public static int Keeper(string dir, string name = "Keeper")
	{
		Device(dir, "keeper");
		LoginFixture.ToTerms();
		ServiceTests.NewAccount(name);
		return G.playerService.ID;
	}

	// The texts of the current screen's labels of that name, in their order.
	public static string[] Label(string name)
	{
		return Current.GetComponentsInChildren<UILabel>().Where(l => l.name == name && l.gameObject.activeInHierarchy).Select(l => l.text).ToArray();
	}
}

public class WorldMapBattleTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "WorldMapBattleTests-" + Guid.NewGuid().ToString("N"));
	readonly GameServer.Server server;

	public WorldMapBattleTests()
	{
		server = WorldMapPlay.Start(dir);
	}

	public void Dispose()
	{
		LoginFixture.Stop(server, dir);
	}

	// The first scenario at the easy difficulty (its preparation, where a raid's surrender is out of reach: its condition detail lists
	// three of each side), held until its time runs out (a hero sent out meanwhile as a finger does it: the footer's building button opens the garrison's ring,
	// whose hero a tap sends out; a worker of the resource building the map places gathers from a
	// resource land and brings it back, no exception thrown meanwhile): a win that clears it (on
	// the client and the server), brings its first-clear rewards of campaign_reward_m (100 wood
	// and food, two boost items 400 and one 401) and leaves a treasure on its category (food, as
	// much as an async win brings), which a tap takes. The normal difficulty, locked before,
	// opens; the hard one stays locked.
	// Then the first rival's pin (an NPC of battle_npc_m: the other players are none),
	// won with the auto mode: the win counted, the async battles' tutorial over (the chronicle
	// refused before it); its result lists its button with its text (not the arena notice's
	// handler); the arena, which that win opens, shows its term's time left from the
	// login before the result on (the login keeps the campaign's state, which the arena reads); the
	// world map back opens the battles' easy tutorial, and the next time its own.
	// The chronicle's first scenario (the second locked), won with two boost items
	// chosen on the preparation screen (the dominance's refused outside its event): the resources'
	// makes its first-clear stone half again (150); both are used up.
	// A replay of the first scenario (its hard difficulty, locked, out of reach) cut off
	// mid-battle (the device left, then the game started again): the next start sends the cut
	// battle's log backed up at the pause, offers the battle back (get_restore_battle) and it is
	// fought to its end (its food after the first clear, 20).
	// A player of another device is the rival of the dominance event, which the server's
	// clock finds on; the second scenario won opens it (its start effect, which keeps the map's
	// scenarios and the header's way back out of reach until a tap closes it, and its tutorial),
	// the rival's pin tapped once shows its battle tag (a second tap opens the profile), the battle
	// won with the auto mode (its finish answered only after the client's time ran out, sent again
	// under its request id, by the other route or from the resend dialog, and shown with that
	// first answer, the battle counted once) scores the rows' base points times the coefficients
	// of its axes and brings the day's first battle's and first win's rewards (40 gold, 60 food);
	// the event's information shows the points and the first rank (and no alliance's member
	// ranking: the event is a player's), and its ranking's top page the player first; the ranking's
	// class dialog opens the rankings of classes B and C; on the next start, the rewards' dialog
	// that of class B.
	[Fact]
	public void CampaignBattleTreasureAndAsyncBattle()
	{
		WorldMapPlay.WorldMap();
		ICampaignLevelCheck(1, CampaignLevelStatus.NOT_CLEARED, CampaignLevelStatus.LOCKED);
		int food = G.playerService.Food, wood = G.playerService.Wood;
		WorldMapPlay.Campaign(CampaignDifficulty.easy);
		Until(() => WorldMapPlay.Current is BattlePreparationScreen, "the preparation screen");
		Assert.False(Player.Scenes.Tap("OnClickSurrender"), "a raid's surrender in reach on a campaign's preparation");
		WorldMapPlay.TapUntil("OnClickConditionDetail", () => UnityEngine.Object.FindObjectsOfType<BattleConditionLabel>().Length == 6, "the conditions' detail, three of each side");
		var exceptions = new List<string>();
		UnityEngine.Application.LogCallback thrown = (text, stack, type) => { if (type == LogType.Exception) exceptions.Add(text + "\n" + stack); };
		UnityEngine.Application.logMessageReceived += thrown;
		WorldMapPlay.Start();
		WorldMapPlay.TapUntil("OnClick", () => Battle.BattleBaseCtrl.Instance.IsPlayingStatus, "the battle under way");
		// A worker's harvest is the battle resource that comes with the header's animation uncoloured.
		int delivered = 0;
		BattleModel.BattleBattalionModel.Get(DataModel.BattleCondition.MyArmy.GroupID).onResourceChanged += (amount, animated, coloured) => { if (animated && !coloured) delivered += amount; };
		WorldMapPlay.TapUntil("changeFocusBuildingButton", () => Battle.UI.SpawnHeroRingMenu.Menu != null, "the garrison's heroes");
		WorldMapPlay.TapShown("OnMenuClick");
		Until(() => BattleModel.BattleBattalionModel.Get(DataModel.BattleCondition.MyArmy.GroupID).HeroSortieCount > 0, "a hero sent out");
		Until(() => BattleModel.BattleResourceLandModel.ResourceLands.Any(l => l.ResourceAmount < G.constant.BATTLE_RESOURCE_AMOUNT), "a worker's harvest");
		Until(() => delivered > 0, "the worker back with its harvest");
		UnityEngine.Application.logMessageReceived -= thrown;
		Assert.Empty(exceptions);
		Until(() => UnityEngine.Object.FindObjectsOfType<BattleUILogObject>().Length > 0, "the battle's log");
		LoginFixture.NoKeyShown("the battle");
		WorldMapPlay.Finish(false);
		Assert.True(G.campaignService.HasCleared(1, CampaignDifficulty.easy));
		Assert.Equal(new[] { food + 100, wood + 100 }, new[] { G.playerService.Food, G.playerService.Wood });
		Assert.Equal(new[] { 2, 1 }, new[] { G.itemService.GetItemById(400).Amount, G.itemService.GetItemById(401).Amount });
		ICampaignLevelCheck(1, CampaignLevelStatus.CLEARED, CampaignLevelStatus.NOT_CLEARED);
		PersonWorldMapTreasure t = Assert.Single(G.campaignService.PersonWorldMapTreasures);
		Assert.Equal(new[] { (int)GameElementType.food, 50 }, new[] { (int)t.game_element_type, t.amount });
		WorldMapPlay.TapShown("WorldMapTreasure");
		Until(() => G.playerService.Food == food + 150, "the treasure's food");

		Assert.True(G.battleSrvc.IsAsyncBattleTutorial);
		Dialog("OnButtonClick");
		WorldMapPlay.Rival();
		Until(() => WorldMapPlay.Current is BattlePreparationScreen, "the NPC's preparation screen");
		LoginFixture.NoKeyShown("the NPC's preparation");
		WorldMapPlay.Start();
		WorldMapPlay.TapUntil("OnClick", () => Battle.BattleBaseCtrl.Instance.IsPlayingStatus, "the battle under way");
		WorldMapPlay.Tap("OnClickAutoButton");
		Until(() => WorldMapPlay.Current is BattleResult.BattleResultScreen, "the result");
		Assert.True(G.arenaBattleService.RemainingTimeSummary > 0, "the arena's time left after the battle's login");
		Until(() => WorldMapPlay.Screen().Contains("button button: 画面をタップ"), "the result's button");
		Assert.Equal("  button button: 画面をタップ", Assert.Single(WorldMapPlay.Screen().Split('\n'), l => l.EndsWith("画面をタップ")));
		Assert.DoesNotContain("OnClickDisplay", WorldMapPlay.Screen());
		WorldMapPlay.Result();
		Assert.Equal(1, G.battleSrvc.BattleWinCount);
		Assert.False(G.battleSrvc.IsAsyncBattleTutorial);
		Assert.Equal(EasyTutorialType.BATTLE, (EasyTutorialType)(G.personDataService.EasyTutorialProgress ?? 0) & EasyTutorialType.BATTLE);

		int stone = G.playerService.Stone;
		WorldMapPlay.TapShown("OnButtonClick");
		Until(() => WorldMapPlay.Current is ChronicleScenarioListScreen, "the chronicle's scenarios");
		Dialog("OnCellClick 長城");
		WorldMapPlay.TapShown("OnCellClick 上陸");
		Until(() => WorldMapPlay.Current is ChronicleScenarioDetailScreen, "the chronicle's scenario");
		WorldMapPlay.TapShown("OnButtonClick");
		Until(() => WorldMapPlay.Current is BattlePreparationScreen, "the preparation screen");
		WorldMapPlay.TapShown("OnClickBoostItemSelect");
		Until(() => WorldMapPlay.Current is BoostItemSelectScreen, "the boost items");
		Dialog("0");
		foreach (string tap in new[] { "x 2", "x 1", "OnSelectedClickOK" }) WorldMapPlay.TapShown(tap);
		WorldMapPlay.Fight(false);
		Assert.Equal(EasyTutorialType.WORLD_MAP, (EasyTutorialType)(G.personDataService.EasyTutorialProgress ?? 0) & EasyTutorialType.WORLD_MAP);
		Assert.Equal(new[] { CampaignLevelStatus.CLEARED, CampaignLevelStatus.NOT_CLEARED }, G.chronicleService.Chronicle.Scenarios.Select(s => s.Status));
		Assert.Equal(new[] { stone + 150, 1, 0 }, new[] { G.playerService.Stone, G.itemService.GetItemById(400).Amount, G.itemService.GetItemById(401).Amount });

		food = G.playerService.Food;
		WorldMapPlay.TapUntil("OnCellClick", () => WorldMapPlay.Current is WorldMapScenarioDetailScreen, "the scenario");
		LoginFixture.RunUnpaced(20);
		Assert.False(Player.Scenes.Tap("OnHardClick"), "the locked hard difficulty in reach");
		WorldMapPlay.Tap("OnEsayClick");
		WorldMapPlay.Start();
		Battle.BattleBaseCtrl cut = Battle.BattleBaseCtrl.Instance;
		WorldMapPlay.TapUntil("OnClick", () => cut.IsPlayingStatus, "the battle under way");
		LoginFixture.Leave();
		var log = new System.Collections.Concurrent.ConcurrentQueue<string>();
		Action<string> print = server.Log;
		server.Log = l => { print(l); log.Enqueue(l); };
		LoginFixture.Restart();
		LoginFixture.OpenMaster();
		Until(() => WorldMapPlay.Current is UICommonDialog, "the battle offered back");
		Assert.Equal(BattleType.campaign, G.battleSrvc.IncompleteBattleType);
		WorldMapPlay.Tap("OnButton0Click");
		Until(() => Battle.BattleBaseCtrl.Instance != null && Battle.BattleBaseCtrl.Instance != cut, "the battle again");
		WorldMapPlay.Finish(false);
		Assert.Equal(food + 20, G.playerService.Food);
		Assert.Single(log, l => l.StartsWith("server: player " + G.playerService.ID + " battle log campaign ") && l.EndsWith(" bytes (backup)"));

		int keeper = WorldMapPlay.Keeper(dir);
		WorldMapPlay.Device(dir, "client");
		WorldMapPlay.WorldMap();
		WorldMapPlay.TapUntil("OnCellClick 丘の砦", () => WorldMapPlay.Current is WorldMapScenarioDetailScreen, "the second scenario");
		WorldMapPlay.TapShown("OnEsayClick");
		WorldMapPlay.Fight(false);
		Until(() => WorldMapPlay.Current is DominanceEffectUI && WorldMapPlay.Current.Status == BasicUIState.Active, "the event's start effect");
		Assert.False(Player.Scenes.Tap("OnCellClick"), "the scenarios out of reach under the start effect");
		Assert.False(Player.Scenes.Tap("windowBack"), "the header's way back out of reach under the start effect");
		WorldMapPlay.TapUntil("tapButton", () => WorldMapPlay.Current is EasyTutorialUI, "the event's tutorial after its start effect");
		LoginFixture.NoKeyShown("the event's tutorial");
		WorldMapPlay.TapShown("OnClickClose");
		int gold = G.playerService.Gold;
		food = G.playerService.Food;
		var resent = new System.Threading.ManualResetEventSlim();
		server.Log = l => {
			print(l);
			log.Enqueue(l);
			if (l == "server: POST /dominance/finish_battle -> ok") resent.Wait(TimeSpan.FromMinutes(1));	// the reply late, until the client sent the finish again
			else if (l.StartsWith("server: POST /dominance/finish_battle ")) resent.Set();
		};
		WorldMapPlay.TapShown("pinButton");
		WorldMapPlay.TapShown("FightTag");
		WorldMapPlay.Start();
		WorldMapPlay.TapUntil("OnClick", () => Battle.BattleBaseCtrl.Instance.IsPlayingStatus, "the battle under way");
		WorldMapPlay.Tap("OnClickAutoButton");
		Until(() => WorldMapPlay.Current is BattleResult.BattleResultScreen || Game.IsOpenedResendDialog, "the result, or the resend dialog");
		if (Game.IsOpenedResendDialog) WorldMapPlay.TapShown("OnButton1Click");
		WorldMapPlay.Result();
		string won = Assert.Single(log, l => l.Contains("dominance battle against player " + keeper + " won: "));
		int points = G.dominanceService.PersonDominance.GetHighScore(DominanceRankingAwardType.total);
		Assert.Contains(": " + points + " points, total " + points + ",", won);
		Assert.Equal(new[] { gold + 40, food + 60 }, new[] { G.playerService.Gold, G.playerService.Food });
		WorldMapPlay.TapShown("OnButtonClick 島々の大戦");
		Until(() => WorldMapPlay.Current is DominanceInformationScreen, "the event's information");
		Assert.Equal(new[] { points.ToString(), "1" }, new[] { WorldMapPlay.Label("totalPointLabel")[0], WorldMapPlay.Label("totalRankLabel")[0] });
		Assert.False(Player.Scenes.Tap("OnClickMemberInfoButton"));
		DominanceRanking top = ServiceTests.Await<IList<DominanceRanking>>(done => G.dominanceService.Dominance.GetRanking(
			G.dominanceService.PersonDominance.DivisionId, DominanceRankingAwardType.total, 1, done)).First();
		Assert.Equal(new[] { G.playerService.ID, 1, points }, new[] { top.person.id, top.rank, top.point });
		WorldMapPlay.TapShown("OnClickRankingButton");
		Until(() => WorldMapPlay.Current is RankingScreen, "the event's ranking");
		WorldMapPlay.TapShown("OnClickSubButton");
		Until(() => WorldMapPlay.Current is UICommonDialog, "the ranking's classes");
		LoginFixture.NoKeyShown("the ranking's classes");
		WorldMapPlay.Tap("OnButton1Click");
		Until(() => Shown("ランキング（第二部）") && WorldMapPlay.Current is RankingScreen, "the ranking of class B");
		WorldMapPlay.TapShown("OnClickSubButton");
		Until(() => WorldMapPlay.Current is UICommonDialog, "the ranking's classes");
		WorldMapPlay.Tap("OnButton2Click");
		Until(() => Shown("ランキング（第三部）") && WorldMapPlay.Current is RankingScreen, "the ranking of class C");
		WorldMapPlay.Device(dir, "client");
		WorldMapPlay.WorldMap();
		WorldMapPlay.TapShown("OnButtonClick 島々の大戦");
		Until(() => WorldMapPlay.Current is DominanceInformationScreen, "the event's information");
		WorldMapPlay.TapShown("OnClickRankingRewardButton");
		Until(() => WorldMapPlay.Current is RewardScreen, "the ranking's rewards");
		WorldMapPlay.TapShown("OnClickSubButton");
		Until(() => WorldMapPlay.Current is UICommonDialog, "the rewards' classes");
		WorldMapPlay.Tap("OnButton1Click");
		Until(() => Shown("ランキング（第二部）") && WorldMapPlay.Current is RewardScreen, "the rewards of class B");
	}

	static bool Shown(string text)
	{
		return UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.gameObject.activeInHierarchy && l.text == text);
	}

	// A tap that a dialog refuses (a chronicle before the async battles' tutorial ends, a locked
	// scenario, an event's boost item outside its event): its OK closes it.
	static void Dialog(string tap)
	{
		WorldMapPlay.TapShown(tap);
		Until(() => WorldMapPlay.Current is UICommonDialog, "the dialog of " + tap);
		WorldMapPlay.Tap("OnButton0Click");
	}

	static void ICampaignLevelCheck(int scenario, CampaignLevelStatus easy, CampaignLevelStatus normal)
	{
		ICampaignScenario s = G.campaignService.GetCampaignScenarioByScenarioId(scenario);
		Assert.Equal(new[] { easy, normal, CampaignLevelStatus.LOCKED }, new[] { s.Easy.Status, s.Normal.Status, s.Hard.Status });
	}
}
