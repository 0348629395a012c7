using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Sisters;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's start against the server stand-in on a free 127.0.0.1 port, in folder dir: Open
/// builds the server (with the test's own master rows beside the shipped ones) and loads the
/// Opening scene; OpenMaster taps the splash and the title until the master file is open; ToTerms
/// goes on with the first run's download to the terms screen; Start does both, then makes an account and logs in
/// as the name entry does (Model.CreateAccount), so that G and Model.Instance.D hold the player's
/// services; PastTutorial saves the city tutorial as cleared and logs in again, as the next start
/// after the tutorial. Restart starts the game again on the same data folder and server (as after
/// quitting it; another device on the data folder given). Stop ends the server and
/// deletes dir.
/// </summary>
static class LoginFixture
{
	/// <summary>The server's clock at its start where a test sets none (GAME_SERVER_CLOCK): a fixed day
	/// at noon, far from the game day's change at 05:00 UTC, whatever the time the tests run.</summary>
	public static readonly DateTimeOffset Clock = new DateTimeOffset(2026, 12, 15, 12, 0, 0, TimeSpan.Zero);

	public static GameServer.Server Open(string dir, string masterRows = null)
	{
		if (Environment.GetEnvironmentVariable("GAME_SERVER_CLOCK") == null) Environment.SetEnvironmentVariable("GAME_SERVER_CLOCK", Clock.ToString("o"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dir, "client"));
		EngineHost.Reset();
		typeof(Game).GetProperty("IsOpenedRebootDialog").SetValue(null, false);	// a reboot dialog an earlier test left open (its chat stops at once) is gone in a new process
		DeviceInfo.Destroy();
		UISceneManager.Destroy();
		Jackpot.Network.Config.Clean();
		SocialServiceManager.PlatformGameService = null;	// made anew by each launch
		ApiEndPoint.IsCloudFrontAvailable = true;
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		ApiEndPoint.localhost = "127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		Directory.CreateDirectory(Path.Combine(dir, "server"));
		if (masterRows != null) File.WriteAllText(Path.Combine(dir, "server", "test-rows.sql"), masterRows);
		var server = new GameServer.Server(Path.Combine(dir, "server"));
		server.Start();
		Player.Scenes.Register();
		EngineHost.LoadScene("Opening");
		return server;
	}

	public static void OpenMaster()
	{
		Assert.True(RunUntil(() => Player.Scenes.Screens().Any(s => s is Joga)), "splash shown");
		Assert.True(Player.Scenes.Tap("OnClickScreen"));
		Assert.True(RunUntil(() => Player.Scenes.Screens().Any(s => s is Title)), "title shown");
		Assert.True(Player.Scenes.Tap("OnClickStart"));
		Assert.True(RunUntil(() => DeviceInfo.Instance.MasterVersion > 0), "master file checked and opened");
	}

	public static void ToTerms()
	{
		// The first run's download ends on the terms screen, where the title's start waits (shown on
		// top, so that it takes a tap).
		Assert.True(RunUntil(() => Player.Scenes.Screens().Any(s => s is UICommonDialog)), "download complete");
		Assert.True(Player.Scenes.Tap("OnButton0Click"));
		Assert.True(RunUntil(() => UISceneManager.Instance.Current is TermsCtrl && UISceneManager.Instance.Current.Status == BasicUIState.Active), "terms shown");
	}

	public static GameServer.Server Start(string dir, string masterRows = null)
	{
		GameServer.Server server = Open(dir, masterRows);
		OpenMaster();
		ToTerms();
		bool done = false;
		Model.Instance.CreateAccount("Tester", CivilizationType.BRITONS, LanguageCode.en, null, () => done = true);
		Assert.True(RunUntil(() => done), "account made and logged in");
		return server;
	}

	/// <summary>The city tutorial of the account just made, tapped to its end as the README's first run
	/// taps it (the statue built, placed, selected and its construction shortened in the dialog that
	/// asks), each tap once its step shows and the click lock lets go; its statue is finished.</summary>
	public static void CityTutorial()
	{
		Game.Instance.ChangeScene(SceneName.Home, true);
		foreach (string tap in new[] { "nxStepButton", "nxStepButton", "OnExecuteClick", "OnYesButton", "nxStepButton", "nxStepButton", "OnShortenButtonClicked", "nxStepButton" }) {
			Until(() => tap == "OnShortenButtonClicked" ? UISceneManager.Instance.Current is ShorteningConfirmDialog : TutorialUI.Instance != null && TutorialUI.Instance.isActiveAndEnabled, "the city tutorial before " + tap);
			RunUnpaced(20);
			Assert.True(Player.Scenes.Tap(tap), tap);
		}
		Until(() => UISceneManager.Instance.Current is TutorialClearScreen, "tutorial cleared");
		Assert.Equal(BuildingStatus.AVAILABLE, DataModelImplements.G.city.GetBuildingsByBuildingClassId(2).Single().Status);
	}

	public static void PastTutorial()
	{
		bool done = false;
		DataModelImplements.G.commandQueue.UpdateTutorialProgress(TutorialProgress.city_tutorial_clear);
		DataModelImplements.G.interiorServiceRemote.Save(() => Model.Instance.Login(() => done = true, false));
		Assert.True(RunUntil(() => done), "tutorial saved and logged in again");
		Assert.True(DataModelImplements.G.playerService.IsTutorialClear);
	}

	public static void Restart(string data = null)
	{
		Player.Scenes.Run(20);	// a button's click lock (static) lets go before the engine is reset
		EngineHost.Reset();
		if (data != null) Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);	// only now: what the device left saves in its own folder
		typeof(DeviceInfo.Uuid).GetField("hasCache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);	// a new process reads the device's id from its data folder
		DeviceInfo.Destroy();
		UISceneManager.Destroy();
		Jackpot.Network.Config.Clean();
		SocialServiceManager.PlatformGameService = null;	// made anew by each launch
		Player.Scenes.Register();
		EngineHost.LoadScene("Opening");
	}

	public static void Stop(GameServer.Server server, string dir)
	{
		Player.Scenes.Run(20);	// a button's click lock (static) lets go before the engine is reset
		if (server != null) server.Dispose();
		EngineHost.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	/// <summary>Runs frames as fast as they come (the engine's clock advances a frame's time each).</summary>
	public static void RunUnpaced(int frames)
	{
		for (int i = 0; i < frames; i++) EngineHost.Frame(Player.Scenes.FrameTime);
	}

	/// <summary>Runs frames as fast as they come until done; fails after a minute, telling what was
	/// awaited, the current screen (and a battle's state) and all that shows.</summary>
	public static void Until(Func<bool> done, string what)
	{
		var clock = Stopwatch.StartNew();
		while (!done()) {
			if (clock.Elapsed > TimeSpan.FromSeconds(60)) {
				var screens = new StringWriter();
				Player.Scenes.Print(screens);
				Assert.True(false, what + " (" + UISceneManager.Instance.Current.GetType().Name + (Battle.BattleBaseCtrl.Instance != null ? " " + Battle.BattleBaseCtrl.Instance.CurrentStatus : "") + ")\n" + screens);
			}
			RunUnpaced(1);
		}
	}

	/// <summary>The player leaves the game, whose pause saves the city's commands, once no save is
	/// under way: a save under way takes none of the commands queued after it.</summary>
	public static void Leave()
	{
		Until(() => !DataModelImplements.G.interiorServiceRemote.IsSaving, "no save under way");
		Player.Scenes.Suspend(true);
	}

	/// <summary>A tap once the screens stand still (no screen coming or going).</summary>
	public static void Tap(string name)
	{
		Until(() => UISceneManager.Instance.State == UISceneManager.StateEnum.Idle && UISceneManager.Instance.Current.Status == BasicUIState.Active, "screens still");
		if (!name.StartsWith("On")) RunUnpaced(16);	// a button's click lock (half a second) lets go
		Assert.True(Player.Scenes.Tap(name), name);
	}

	/// <summary>A tap once the screens stand still, then frames until shown.</summary>
	public static void TapUntil(string name, Func<bool> shown)
	{
		Tap(name);
		Until(shown, "after " + name);
	}

	/// <summary>Fails when a label that shows holds a dictionary key (upper-case words joined by
	/// underscores), a word that the rows lack.</summary>
	public static void NoKeyShown(string where)
	{
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
			Assert.False(label.gameObject.activeInHierarchy && System.Text.RegularExpressions.Regex.IsMatch(label.text, @"\b[A-Z][A-Z0-9]*(_[A-Z0-9]+)+\b"), where + " shows " + label.text);
	}

	/// <summary>Runs frames until done (false after a minute).</summary>
	public static bool RunUntil(Func<bool> done)
	{
		var clock = Stopwatch.StartNew();
		while (!done()) {
			if (clock.Elapsed > TimeSpan.FromSeconds(60)) return false;
			Player.Scenes.Run(1);
		}
		return true;
	}
}
