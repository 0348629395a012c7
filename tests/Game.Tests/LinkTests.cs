using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using DataModelImplements;
using Xunit;

public class LinkTests
{
	static void Tap(string name, Func<bool> done)
	{
		Player.Scenes.Run(20);	// the buttons' click lock lets go
		Assert.True(Player.Scenes.Tap(name), name);
		Assert.True(LoginFixture.RunUntil(done), "after " + name);
	}

	// Device 1's options switch, signed in to no platform account, stays off and asks nothing; signed
	// in, it links the player and the link reports the Britons' first age to the platform. Device 2,
	// a second data folder on the same server signed in to the same account, agrees to the terms and
	// takes the player over: it reaches Home as that player, linked.
	[Fact]
	public void SecondDeviceTakesTheLinkedPlayerOver()
	{
		string dir = Path.Combine(Path.GetTempPath(), "LinkTests-" + Guid.NewGuid().ToString("N"));
		GameServer.Server server = null;
		Environment.SetEnvironmentVariable("PLAY_GAMES_DIR", Path.Combine(dir, "platform"));
		try {
			server = LoginFixture.Start(dir);
			LoginFixture.PastTutorial();
			int personId = DeviceInfo.Instance.PersonId;
			var log = new ConcurrentQueue<string>();
			server.Log = log.Enqueue;
			Game.Instance.ChangeScene(SceneName.Home, true);
			Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home), "home shown");
			Player.Scenes.Run(60);
			if (UISceneManager.Instance.Current is UICommonDialog) Tap("OnButton0Click", () => !(UISceneManager.Instance.Current is UICommonDialog));
			Tap("menuButton", () => UISceneManager.Instance.Current is HomeMenuDialog);
			Tap("OnOptionClick", () => UISceneManager.Instance.Current is OptionBase && UISceneManager.Instance.Current.Status == BasicUIState.Active);
			Tap("googlePlayToggle", () => !SocialServiceManager.PlatformGameService.IsSignedIn);
			Player.Scenes.Run(30);
			Assert.False(SocialServiceManager.PlatformGameService.IsPersonDataLinked);
			Assert.DoesNotContain(log, l => l.Contains("/data_link/"));
			Environment.SetEnvironmentVariable("PLAY_GAMES_ACCOUNT", "player-" + Guid.NewGuid().ToString("N"));
			Tap("googlePlayToggle", () => log.Any(l => l.Contains("/data_link/achievement_reported -> ok")));
			Assert.Contains(log, l => l.Contains("/data_link/link -> ok"));
			Assert.True(SocialServiceManager.PlatformGameService.IsPersonDataLinked);

			LoginFixture.Restart(Path.Combine(dir, "device2"));
			LoginFixture.OpenMaster();
			LoginFixture.ToTerms();
			Tap("OnAgreeClicked", () => Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home);
			Assert.Contains(log, l => l.Contains("/account/transfer -> ok"));
			Assert.Equal(personId, DeviceInfo.Instance.PersonId);
			Assert.Equal("Tester", G.playerService.Name);
			Assert.True(SocialServiceManager.PlatformGameService.IsPersonDataLinked);
		} finally {
			Environment.SetEnvironmentVariable("PLAY_GAMES_ACCOUNT", null);
			Environment.SetEnvironmentVariable("PLAY_GAMES_DIR", null);
			LoginFixture.Stop(server, dir);
		}
	}
}
