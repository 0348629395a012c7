using System;
using System.IO;
using System.Linq;
using Xunit;

public class StartTests
{
	// The player's start against the server stand-in on 127.0.0.1 (a free port): the title's tap
	// sets up the master data, which LoadDB downloads, checks and opens.
	[Fact]
	public void TitleTapOpensTheMasterFileOfTheServer()
	{
		string dir = Path.Combine(Path.GetTempPath(), "StartTests-" + Guid.NewGuid().ToString("N"));
		GameServer.Server server = null;
		try {
			server = LoginFixture.Open(dir);
			LoginFixture.OpenMaster();
			Assert.Equal(1, DeviceInfo.Instance.MasterVersion);
			Assert.Equal(1, LoadDB.Instance.Version);
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}

	// Agreeing to the terms starts the first battle tutorial: the battle loads and shows the first
	// step; tapping on through the steps taps the garrison, which opens its hero menu, and sends the
	// hero out, which ends the tutorial: the game goes back to the Opening (keeping its one Game)
	// and on to the name entry.
	[Fact]
	public void AgreeingToTheTermsPlaysTheBattleTutorialOnToTheNameEntry()
	{
		string dir = Path.Combine(Path.GetTempPath(), "StartTests-" + Guid.NewGuid().ToString("N"));
		GameServer.Server server = null;
		try {
			server = LoginFixture.Open(dir);
			LoginFixture.OpenMaster();
			LoginFixture.ToTerms();
			Assert.True(Player.Scenes.Tap("OnAgreeClicked"));
			Assert.True(LoginFixture.RunUntil(() => TutorialUI.Instance != null && TutorialUI.Instance.isActiveAndEnabled), "battle loaded, tutorial shown");
			Assert.Equal(Battle.BattleBaseCtrl.Status.Battle, Battle.BattleBaseCtrl.Instance.CurrentStatus);
			// The goal is read, then the garrison tapped (each tap after the click lock lets go).
			Player.Scenes.Run(20);
			Assert.True(Player.Scenes.Tap("nxStepButton"));
			Player.Scenes.Run(20);
			Assert.True(Player.Scenes.Tap("nxStepButton"));
			Assert.True(LoginFixture.RunUntil(() => Battle.UI.SpawnHeroRingMenu.Menu != null), "hero menu open");
			Player.Scenes.Run(20);	// the buttons' click lock lets go
			Assert.True(Player.Scenes.Tap("nxStepButton"));
			Assert.True(LoginFixture.RunUntil(() => Player.Scenes.Screens().Any(s => s is RegisterUI)), "tutorial ended, name entry shown");
			Assert.Equal("Opening", UnityEngine.Application.loadedLevelName);
			Assert.Equal(TutorialModel.ProgressEnum.InputPlayerInfo, Model.Instance.TutorialModel.Progress);
			Assert.Single(UnityEngine.Object.FindObjectsOfType<Game>());
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}

	// The name entry, where a first run resumes once its battle tutorial is done (the progress the
	// game stores): a name typed and confirmed opens the civilization selection; a civilization
	// chosen and confirmed makes the account with both and goes on to the Home scene and its city
	// tutorial.
	[Fact]
	public void ANameAndACivilizationMakeTheAccountAndGoHome()
	{
		string dir = Path.Combine(Path.GetTempPath(), "StartTests-" + Guid.NewGuid().ToString("N"));
		GameServer.Server server = null;
		try {
			server = LoginFixture.Open(dir);
			PlayerPrefs.SetInt(PrefKey.TUTORIAL_PROGRESS, (int)TutorialModel.ProgressEnum.InputPlayerInfo);
			LoginFixture.OpenMaster();
			Assert.True(Shown<UICommonDialog>(), "download complete");
			Assert.True(Player.Scenes.Tap("OnButton0Click"));
			Assert.True(Shown<RegisterUI>(), "name entry shown");
			Assert.True(Player.Scenes.Type("Tester"));
			Assert.True(Player.Scenes.Tap("OnConfirmClicked"));
			Assert.True(Shown<CivilizationSelectScreen>(), "civilizations shown");
			Assert.True(Player.Scenes.Tap("OnCellClicked"));
			Assert.True(Shown<CivilizationDetail>(), "civilization detail shown");
			Assert.True(Player.Scenes.Tap("OnSelectButtonClicked"));
			Assert.True(Shown<UICommonDialog>(), "choice asked");
			Assert.True(Player.Scenes.Tap("OnButton1Click"));
			Assert.True(LoginFixture.RunUntil(() => UnityEngine.Application.loadedLevelName == "Home" && Home.HomeCtrl.Instance != null), "home loaded");
			Assert.Equal("Tester", Model.Instance.D.PlayerService.Name);
			Assert.Equal(Sisters.CivilizationType.BRITONS, (Sisters.CivilizationType)Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID);
			Player.Scenes.Run(300);
			Assert.Equal(TutorialModel.ProgressEnum.CityTutorial, Model.Instance.TutorialModel.Progress);
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}

	// Runs frames until a screen of type T is the current one and ready for a tap (the buttons'
	// click lock let go).
	static bool Shown<T>() where T : UISceneNode
	{
		bool shown = LoginFixture.RunUntil(() => UISceneManager.Instance.Current is T && UISceneManager.Instance.Current.Status == BasicUIState.Active);
		Player.Scenes.Run(20);
		return shown;
	}
}
