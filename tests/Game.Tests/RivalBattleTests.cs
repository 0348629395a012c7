using System;
using System.IO;
using System.Linq;
using DataModel;
using DataModelImplements;
using Sisters;
using UnityEngine;
using Xunit;

/// <summary>
/// Async battles between two players of one server, each on a device of its own (a data folder of
/// its own, the game started again on it): a rival's win against the player makes a raid on the
/// player's city, which the player intercepts from Home or lets run out; the winner's honor
/// ranking. The server's clock stands after the dominance event of the shipped rows, as a
/// player-against-player event holds back the skirmishes while it runs
/// (BattlePreparationScreen.CheckDominanceOpenState).
/// </summary>
public class RivalBattleTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "RivalBattleTests-" + Guid.NewGuid().ToString("N"));
	GameServer.Server server;

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_CLOCK", null);
		LoginFixture.Stop(server, dir);
	}

	// With no raid, Home's raid button is hidden. The honor ranking, tapped in the menu
	// before the player's first async win, is not open yet. The player ("Tester", through the city
	// tutorial) plays the campaign's first scenario and wins the async battles' tutorial (an NPC).
	// A player of another device makes its account and beats "Tester" in an async battle (as its
	// preparation and its battle's end report it). The first device, started again, is at
	// Home when the raid of that win comes: its cut-in (the raid's countdown, counting from it, hidden
	// with its button), then its button with the countdown; its intercept (the raider leading the soldiers it holds), fought and won, brings battle_rob_reward_m's rewards of the player's class
	// and ends the raid. The world map's rivals, changed once (free in the bronze class),
	// are the other players; changed twice more, each time the new rival's pin opens its battle
	// tag, and the map's back button leads Home; the first, fought and won, moves the honor
	// points up; the menu's honor ranking (its easy tutorial closed on the first visit)
	// lists both players; then the arena, opened from Home, shows its easy tutorial the first time,
	// closed to the arena's screen and recorded as read. The other player beats "Tester"
	// again; its raid, not intercepted, counts down on Home and its time-up shows the loss with
	// the loot taken; a third, surrendered from the intercept's preparation, likewise, once (the
	// preparation's surrender out of reach under the loss), and its button goes from Home.
	[Fact]
	public void RaidInterceptRivalsWinAndHonorRanking()
	{
		StartAtHome();
		Assert.False(Player.Scenes.Tap("OnClickBattleRob"), "no raid: its button hidden");
		WorldMapPlay.TapShown("menuButton");
		WorldMapPlay.TapShown("OnRankingClick");
		LoginFixture.Until(() => WorldMapPlay.Current is UICommonDialog, "the ranking not open yet");
		WorldMapPlay.Tap("OnButton0Click");
		WorldMapPlay.TapShown("menuButton");
		WorldMapPlay.WorldMap();
		WorldMapPlay.Campaign(CampaignDifficulty.easy);
		WorldMapPlay.Fight(false);
		WorldMapPlay.Rival();
		WorldMapPlay.Fight(true);
		int tester = G.playerService.ID;
		var log = new System.Collections.Concurrent.ConcurrentQueue<string>();
		Action<string> print = server.Log;
		server.Log = l => { print(l); log.Enqueue(l); };
		WorldMapPlay.TapShown("OnReflushClick");
		WorldMapPlay.TapShown("okButton");
		LoginFixture.Until(() => log.Any(l => l.EndsWith("rivals changed (1) for 0 of each resource")), "the rivals changed");

		int keeper = WorldMapPlay.Keeper(dir);
		ServiceTests.EndTutorial();	// its soldiers' pool filled
		Win(tester);

		WorldMapPlay.Device(dir, "client");
		LoginFixture.Until(() => Player.Scenes.Screens().Any(s => s is BattleRobCutin) && G.battleRobService.CanBattleRob(), "the raid's cut-in on Home");
		Assert.DoesNotContain("battleRobButton", WorldMapPlay.Screen());
		LoginFixture.Until(() => WorldMapPlay.Screen().Contains("button battleRobButton: 残り"), "the raid's button and countdown");
		int gold = G.playerService.Gold, boosts = G.itemService.GetItemById(400).Amount;
		WorldMapPlay.TapShown("OnClickBattleRob");
		Expected();
		WorldMapPlay.Start();
		Assert.Contains(Enumerable.Range(0, BattleCondition.EnemyArmy.Length), i => BattleCondition.EnemyArmy[i].s_num > 0);
		WorldMapPlay.Finish(true);
		Assert.False(G.battleRobService.HasBattleRob());
		Assert.Equal(new[] { gold + 50, boosts + 1 }, new[] { G.playerService.Gold, G.itemService.GetItemById(400).Amount });

		WorldMapPlay.WorldMap();
		int honor = G.playerService.HonorPoints;
		for (int i = 2; i <= 3; i++) {
			WorldMapPlay.TapShown("OnReflushClick");
			WorldMapPlay.TapShown("okButton");
			LoginFixture.Until(() => log.Any(l => l.EndsWith("rivals changed (" + i + ") for 0 of each resource")) && GameObject.Find("FightTag") == null, "the rivals changed");
			WorldMapPlay.TapUntil("pinButton", () => GameObject.Find("FightTag") != null, "the new rival's tag");
		}
		WorldMapPlay.TapUntil("windowBack", () => WorldMapPlay.Current is UIHomeScene, "the map's way back");
		WorldMapPlay.WorldMap();
		WorldMapPlay.TapShown("pinButton");
		WorldMapPlay.TapShown("FightTag");
		WorldMapPlay.Fight(true, true);
		Assert.Equal(2, G.battleSrvc.BattleWinCount);
		Assert.True(G.playerService.HonorPoints > honor);
		Assert.Contains(log, l => l.EndsWith("async battle against player " + keeper + ": won"));
		LoginFixture.Until(() => Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home, "the city's start");
		WorldMapPlay.TapShown("menuButton");
		WorldMapPlay.TapShown("OnRankingClick");
		LoginFixture.Until(() => WorldMapPlay.Current is EasyTutorialUI, "the honor ranking's easy tutorial");
		WorldMapPlay.TapUntil("OnClickNext", () => WorldMapPlay.Current is HonorRankingUI, "the honor ranking");
		LoginFixture.Until(() => WorldMapPlay.Label("gradePoint").Length == 2, "the ranking's rows");
		Assert.Equal(new[] { "Tester", "Keeper" }, WorldMapPlay.Label("playerName"));
		Assert.True(int.Parse(WorldMapPlay.Label("gradePoint")[0]) > int.Parse(WorldMapPlay.Label("gradePoint")[1]));
		WorldMapPlay.TapShown("OnButtonBackClicked");
		LoginFixture.Until(() => Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home && WorldMapPlay.Current is UIHomeScene, "Home");
		WorldMapPlay.TapShown("OnClickArenaInfo");
		LoginFixture.Until(() => WorldMapPlay.Current is EasyTutorialUI, "the arena's easy tutorial");
		WorldMapPlay.TapUntil("OnClickNext", () => WorldMapPlay.Current is ArenaInfoScreen, "the arena");
		Assert.Equal(EasyTutorialType.ARENA, (EasyTutorialType)(G.personDataService.EasyTutorialProgress ?? 0) & EasyTutorialType.ARENA);
		Action beat = () => {
			ServiceTests.Device(dir, "keeper", keeper);
			Win(tester);
			WorldMapPlay.Device(dir, "client");
		};
		beat();
		LoginFixture.Until(() => G.battleRobService.CanBattleRob(), "the second raid's countdown");
		DataModel.ResourceSet loot = G.battleRobService.GetLootResourceSet();
		LoginFixture.Until(() => G.battleRobService.RemainingTime() < 300, "half the raid's countdown");
		LoginFixture.Until(() => WorldMapPlay.Current is BattleResult.BattleRobLoseResultScreen, "the raid's time-up: its loss");
		Assert.Equal(new[] { "-" + loot.Food, "-" + loot.Gold }, WorldMapPlay.Label("foodLabel").Concat(WorldMapPlay.Label("goldLabel")));
		beat();
		WorldMapPlay.TapShown("OnClickBattleRob");
		Expected();
		WorldMapPlay.TapUntil("OnClickSurrender", () => WorldMapPlay.Current is UICommonDialog, "the surrender's question");
		loot = G.battleRobService.GetLootResourceSet();
		int food = G.playerService.Food;
		gold = G.playerService.Gold;
		WorldMapPlay.Tap("OnButton1Click");
		LoginFixture.Until(() => WorldMapPlay.Current is BattleResult.BattleRobLoseResultScreen && WorldMapPlay.Current.Status == BasicUIState.Active, "the surrender's loss");
		Assert.False(Player.Scenes.Tap("OnClickSurrender"), "the preparation's surrender under the loss");
		Assert.Equal(new[] { "-" + loot.Food, "-" + loot.Gold }, WorldMapPlay.Label("foodLabel").Concat(WorldMapPlay.Label("goldLabel")));
		Assert.Equal(new[] { food - loot.Food, gold - loot.Gold }, new[] { G.playerService.Food, G.playerService.Gold });
		WorldMapPlay.TapUntil("tapButton", () => WorldMapPlay.Current is UIHomeScene, "Home after the surrender's loss");
		Assert.False(Player.Scenes.Tap("OnClickBattleRob"), "the surrendered raid's button");
	}

	// A raid let run out on its intercept's preparation: its time-up's word shows there and
	// leads to the loss; back at Home the city's events go on (a mill built clears the guide
	// objective, with its effect).
	[Fact]
	public void RaidRunOutOnItsPreparationLeavesTheCityEventsGoing()
	{
		StartAtHome();
		WorldMapPlay.WorldMap();
		WorldMapPlay.Campaign(CampaignDifficulty.easy);
		WorldMapPlay.Fight(false);
		WorldMapPlay.Rival();
		WorldMapPlay.Fight(true);
		int tester = G.playerService.ID;
		WorldMapPlay.Keeper(dir);
		ServiceTests.EndTutorial();
		Win(tester);
		WorldMapPlay.Device(dir, "client");
		LoginFixture.Until(() => WorldMapPlay.Screen().Contains("button battleRobButton: 残り"), "the raid's button and countdown");
		WorldMapPlay.TapShown("OnClickBattleRob");
		Expected();
		LoginFixture.Until(() => G.battleRobService.RemainingTime() < 300, "half the raid's countdown");
		LoginFixture.Until(() => WorldMapPlay.Current is UICommonDialog, "the raid's time-up on its preparation");
		WorldMapPlay.TapUntil("OnButton2Click", () => WorldMapPlay.Current is BattleResult.BattleRobLoseResultScreen, "its loss");
		WorldMapPlay.TapUntil("tapButton", () => WorldMapPlay.Current is UIHomeScene, "Home after the loss");
		G.city.Build(3, 2, 6);
		LoginFixture.Until(() => WorldMapPlay.Screen().Contains("bar obj002_prefab"), "the guide objective cleared");
	}

	// "Tester" at Home after the city tutorial, its graphics' word closed, the server's clock after
	// the dominance event.
	void StartAtHome()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_CLOCK", "2029-06-01T00:00:00Z");
		server = WorldMapPlay.Start(dir);
		LoginFixture.Until(() => WorldMapPlay.Current is UICommonDialog, "the graphics' word");
		WorldMapPlay.TapShown("OnButton0Click");
	}

	// The device's player beats the player tester in an async battle, as its preparation and its
	// battle's end report it.
	static void Win(int tester)
	{
		ServiceTests.Await<bool>(done => G.battleSrvc.LoadRivalInfo(tester, () => done(true)));
		Assert.True(ServiceTests.Await<bool>(done => G.battleSrvc.AsyncReportStart(tester, false, 41, new System.Collections.Generic.List<int>(), done, null, null)));
		ServiceTests.Await<bool>(done => G.battleSrvc.AsyncReportFinish(BattleFinishReason.WIN_BUILD, 100, () => done(true), null));
	}

	// The raid's expected loss, which the intercept's preparation shows over it the first time,
	// keeps the preparation out of reach until a tap closes it.
	static void Expected()
	{
		LoginFixture.Until(() => WorldMapPlay.Current is BattleRobExpectUI && WorldMapPlay.Current.Status == BasicUIState.Active, "the raid's expected loss");
		Assert.False(Player.Scenes.Tap("OnClickStart"), "the preparation under the expected loss");
		WorldMapPlay.TapUntil("tapButton", () => WorldMapPlay.Current is BattlePreparationScreen, "the intercept's preparation");
	}
}
