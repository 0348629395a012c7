using System;
using System.IO;
using System.Linq;
using DataModelImplements;
using Xunit;

public class HomeTests
{
	// A returning player (past the tutorial, 1000 of each resource) opens the build list from the
	// home top UI, picks the decoration (building_m 2, the list's first), which the game puts in the
	// middle of the screen, over the town centre the city shows around: dragged six tiles on, off it,
	// and confirmed, the city holds it, and the save carries it to the server's city.
	[Fact]
	public void ReturningPlayerBuildsFromTheHomeUI()
	{
		string dir = Path.Combine(Path.GetTempPath(), "HomeTests-" + Guid.NewGuid().ToString("N"));
		GameServer.Server server = null;
		try {
			server = LoginFixture.Start(dir);
			LoginFixture.PastTutorial();
			Game.Instance.ChangeScene(SceneName.Home, true);
			Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home), "home shown");
			Assert.True(Player.Scenes.Tap("OnClickBuild"));
			Assert.True(LoginFixture.RunUntil(() => Player.Scenes.Screens().FirstOrDefault() is HomeHorizontalListUI), "build list shown");
			Player.Scenes.Run(20);	// the buttons' click lock lets go
			Assert.True(Player.Scenes.Tap("OnExecuteClick"));
			Player.Scenes.Run(20);
			Assert.True(Player.Scenes.Drag(0, 6));
			Assert.True(Player.Scenes.Tap("OnYesButton"));
			DataModel.IBuilding built = G.city.GetBuildingsByBuildingClassId(2).Single();
			Assert.Equal(new DataModel.ResourceSet(900, 950, 1000, 1000), G.city.Resource);
			Assert.Equal(Sisters.CommandCode.city_build, G.commandQueue.GetLastCommand().code);
			bool saved = false;
			G.interiorServiceRemote.Save(() => saved = true);
			Assert.True(LoginFixture.RunUntil(() => saved), "the server took the commands");
			Sisters.PersonBuilding held = server.BuildingsOf(DeviceInfo.Instance.PersonId).Single(b => b.building_m_id == 2);
			Assert.Equal(new[] { built.X, built.Y }, new[] { held.x, held.y });
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}
	// A new account resumes in the Home scene with its city tutorial (the progress stored): the
	// player taps on through its steps (the build list opened, the decoration built and placed), and
	// its end clears the tutorial on the client and the server.
	[Fact]
	public void NewPlayerPlaysTheCityTutorialToItsEnd()
	{
		string dir = Path.Combine(Path.GetTempPath(), "HomeTests-" + Guid.NewGuid().ToString("N"));
		GameServer.Server server = null;
		try {
			server = LoginFixture.Start(dir);
			Assert.Equal(TutorialModel.ProgressEnum.CityTutorial, Model.Instance.TutorialModel.Progress);
			Game.Instance.ChangeScene(SceneName.Home, true);
			foreach (string tap in new[] { "nxStepButton", "nxStepButton", "OnExecuteClick", "OnYesButton", "nxStepButton" }) {
				Assert.True(LoginFixture.RunUntil(() => TutorialUI.Instance != null && TutorialUI.Instance.isActiveAndEnabled), "tutorial shown before " + tap);
				Player.Scenes.Run(20);
				Assert.True(Player.Scenes.Tap(tap), tap);
			}
			Assert.True(LoginFixture.RunUntil(() => Model.Instance.TutorialModel.Progress == TutorialModel.ProgressEnum.Finished), "tutorial ended");
			Assert.Single(G.city.GetBuildingsByBuildingClassId(2));
			Assert.Single(server.BuildingsOf(DeviceInfo.Instance.PersonId), b => b.building_m_id == 2);
			Assert.Equal(Sisters.TutorialProgress.city_tutorial_clear, G.playerService.TutorialProgress);
			// The server's: the next login's answer.
			bool done = false;
			Model.Instance.Login(() => done = true, false);
			Assert.True(LoginFixture.RunUntil(() => done), "logged in again");
			Assert.Equal(Sisters.TutorialProgress.city_tutorial_clear, G.playerService.TutorialProgress);
			Assert.Single(G.city.GetBuildingsByBuildingClassId(2));
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}
}
