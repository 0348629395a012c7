using System;
using System.IO;
using System.Linq;
using DataModelImplements;
using Xunit;

/// <summary>
/// The day's jobs on the server's clock set (GAME_SERVER_CLOCK) 30 seconds before a game day
/// ends (05:00 UTC) in the week of the shipped maintenance of 16 January 2030, as play sets it.
/// </summary>
public class DailyTests
{
	// A tap once the screens stand still (no screen coming or going) and the one asked for is on top.
	static void TapOn<T>(string name)
	{
		Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.State == UISceneManager.StateEnum.Idle && UISceneManager.Instance.Current is T
			&& UISceneManager.Instance.Current.Status == BasicUIState.Active), typeof(T).Name + " shown");
		if (!name.StartsWith("On")) Player.Scenes.Run(16);	// a button's click lock (half a second) lets go
		Assert.True(Player.Scenes.Tap(name), name);
	}

	// A player past the tutorial at home on the day the account was made (no login bonus yet): the
	// maintenance of the next day is noticed, the login news lists the data file's three, each one's
	// time at its foot and the maintenance's term (the mill's opens its detail over the news screen,
	// and a management notice's detail then shows none of it, the top bar out of reach under it; the
	// mill's detail, opened again from the news tab, links back to the city); when the day ends the game asks to restart, and the
	// restart's login brings the next day's bonus (two days in a row), whose chest opened sends its
	// box to the present box. A player at home when the maintenance of the next day begins: its
	// notice shows over the city, whose buttons it keeps out of reach; a new device's title then
	// reads the master version, and the account that its name entry makes is refused: the
	// maintenance's notice shows, with its end.
	[Fact]
	public void TheNextGameDayBringsItsLoginBonus()
	{
		string dir = Path.Combine(Path.GetTempPath(), "DailyTests-" + Guid.NewGuid().ToString("N"));
		GameServer.Server server = null;
		try {
			Environment.SetEnvironmentVariable("GAME_SERVER_CLOCK", "2030-01-15T04:59:30Z");
			server = LoginFixture.Start(dir);
			LoginFixture.PastTutorial();
			Assert.Null(G.loginBonusService.fetchedBonus);
			Game.Instance.ChangeScene(SceneName.Home, true);
			Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is MaintenanceDialog), "maintenance noticed");
			Assert.Contains("label startUtcTimeLabel: 01/16/2030 04:00（UTC）", WorldMapPlay.Screen());
			TapOn<MaintenanceDialog>("OnClickOkButton");
			Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is LoginNewsDialog), "login news shown");
			Player.Scenes.Run(10);
			Assert.Contains("1月16日のメンテナンス", WorldMapPlay.Screen());
			Assert.Contains("製粉所を建てよう", WorldMapPlay.Screen());
			foreach (NewsCell cell in UnityEngine.Object.FindObjectsOfType<NewsCell>()) {
				UILabel[] labels = cell.GetComponentsInChildren<UILabel>();
				Assert.True(labels.Single(l => l.name == "timeStamp").transform.position.y < labels.Single(l => l.name == "body").transform.position.y, "a news item's time at its foot");
				Assert.Equal(labels.Any(l => l.name == "startTime"), labels.Any(l => l.text == "1月16日のメンテナンス"));	// the maintenance's term alone
			}
			TapOn<LoginNewsDialog>("OnClicked 製粉所を建てよう");
			Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is InformationDetail && WorldMapPlay.Screen().Contains("label newsTitle: 製粉所を建てよう")), "its detail shown");
			TapOn<InformationDetail>("windowBack");
			TapOn<InformationTop>("managementTab");
			TapOn<InformationTop>("OnClickCell");
			Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is InformationDetail && WorldMapPlay.Screen().Contains("label infoDescription: ")), "a notice's detail shown");
			Assert.DoesNotContain("newsTitle", WorldMapPlay.Screen());
			Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current.Status == BasicUIState.Active), "the detail shown");
			Assert.False(Player.Scenes.Tap("OnClickInfoButton"), "the top bar out of reach under the detail");
			TapOn<InformationDetail>("windowBack");
			TapOn<InformationTop>("newsTab");
			TapOn<InformationTop>("OnClicked 製粉所を建てよう");
			TapOn<InformationDetail>("OnNewsButtonClicked");
			Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is UIHomeScene), "the mill's link back to the city");
			TapOn<UICommonDialog>("OnButton0Click");
			Assert.Contains("日付が変わりました。ゲームを再起動します。", WorldMapPlay.Screen());
			TapOn<Joga>("OnClickScreen");
			TapOn<Title>("OnClickStart");
			TapOn<LoginNewsDialog>("OnOkButtonClicked");
			Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is Startup.LoginBonus.View.LoginBonusScreen), "login bonus shown");
			Assert.Contains("label consecutiveDays: 2", WorldMapPlay.Screen());
			TapOn<Startup.LoginBonus.View.LoginBonusScreen>("chests1");
			TapOn<Startup.LoginBonus.View.LoginBonusScreen>("OnCloseButtonClicked");
			G.rewardService.ClearRewardListCache();
			DataModel.IRewardElement bonus = ServiceTests.Await<System.Collections.Generic.List<DataModel.IRewardElement>>(done => G.rewardService.GetNotOpenedList(done)).Single();
			Assert.Equal("ログインボーナス", bonus.Description);

			server.Dispose();
			Environment.SetEnvironmentVariable("GAME_SERVER_CLOCK", "2030-01-16T03:59:20Z");
			server = LoginFixture.Start(Path.Combine(dir, "maintenance"));
			LoginFixture.PastTutorial();
			Game.Instance.ChangeScene(SceneName.Home, true);
			Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is MaintenanceDialog), "maintenance noticed");
			Assert.True(LoginFixture.RunUntil(() => RuntimeClock.Instance.Now >= new DateTimeOffset(2030, 1, 16, 4, 0, 0, TimeSpan.Zero).ToUnixTimeSeconds()), "maintenance begun");
			TapOn<MaintenanceDialog>("OnClickOkButton");
			Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is NotificationScreen && UISceneManager.Instance.Current.Status == BasicUIState.Active), "maintenance shown at home");
			Assert.False(Player.Scenes.Tap("OnClickBuild"), "the city's buttons out of reach under the notice");
			LoginFixture.Restart(Path.Combine(dir, "maintenance", "newcomer"));
			LoginFixture.OpenMaster();
			LoginFixture.ToTerms();
			Model.Instance.CreateAccount("Newcomer", Sisters.CivilizationType.BRITONS, Sisters.LanguageCode.en, null, () => { });
			Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is NotificationScreen), "maintenance shown");
			Assert.Contains("label mainText: Server maintenance", WorldMapPlay.Screen());
			Assert.Contains("終了予定時刻：01/16/2030 06:00 UTC", WorldMapPlay.Screen());
		} finally {
			Environment.SetEnvironmentVariable("GAME_SERVER_CLOCK", null);
			LoginFixture.Stop(server, dir);
		}
	}
}
