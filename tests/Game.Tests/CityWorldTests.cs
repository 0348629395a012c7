using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Xunit;

public class CityWorldTests
{
	// A new player builds the statue in the city tutorial; the graphics notice that follows keeps the
	// city's buttons out of reach until its OK; a mill from the build list (the top bar's chat off
	// while it is placed), dragged off the statue where it is picked up, is built. The player
	// touches the statue by name (its menu opens) and moves it (the city's buttons, off meanwhile,
	// take no tap), putting it down where it stood: a change in the city, which leaving the game
	// (pause) saves, as the server applies the move.
	// While the mill is placed, its yes button stands beside it at the button's own height.
	// Started again on the same data, the header's menu button opens the menu.
	[Fact]
	public void PauseSavesAChangeAndTheMenuOpensAfterARestart()
	{
		string dir = Path.Combine(Path.GetTempPath(), "CityWorldTests-" + Guid.NewGuid().ToString("N"));
		GameServer.Server server = null;
		try {
			server = LoginFixture.Start(dir);
			LoginFixture.CityTutorial();
			Player.Scenes.Run(20);
			Assert.True(Player.Scenes.Tap("OnClick"));
			Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is UICommonDialog), "graphics described");
			Player.Scenes.Run(20);
			Assert.False(Player.Scenes.Tap("OnClickBuild"), "the build list's button is out of reach under the notice's backdrop");
			Assert.True(Player.Scenes.Tap("OnButton0Click"));
			Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is UIHomeScene), "city shown");
			LoginFixture.TapUntil("OnClickBuild", () => UISceneManager.Instance.Current is HomeHorizontalListUI && UISceneManager.Instance.State == UISceneManager.StateEnum.Idle);
			LoginFixture.TapUntil("OnExecuteClick 製粉所", () => Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.MoveBuilding);
			Player.Scenes.Run(20);
			Assert.False(Player.Scenes.Tap("OnClickChatButton"), "the top bar's buttons are off while a building is placed");
			UnityEngine.Transform yes = UnityEngine.Object.FindObjectOfType<YesNoUI>().transform.Find("yesButton");
			Assert.Equal(new UnityEngine.Vector3(80, 0, 0), yes.localPosition);
			Assert.True(Player.Scenes.Drag(-4, 0), "the mill dragged off the statue, where it was picked up");
			Player.Scenes.Run(20);
			Assert.True(Player.Scenes.Tap("OnYesButton"));
			Assert.True(LoginFixture.RunUntil(() => DataModelImplements.G.city.GetBuildingsByBuildingClassId(3).Count == 1 && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home), "the mill built");
			Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is UIHomeScene && UISceneManager.Instance.State == UISceneManager.StateEnum.Idle), "city shown again");
			Assert.True(Player.Scenes.Tap(DataModelImplements.G.city.GetBuildingsByBuildingClassId(2).Single().Name));
			Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is HomeBuildMenuUI), "statue's menu shown");
			Player.Scenes.Run(20);
			Assert.True(Player.Scenes.Tap("OnMoveClick"));
			Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.MoveBuilding), "statue picked up");
			Assert.False(Player.Scenes.Tap("OnClickBuild"), "the build list's button is off while a building is moved");
			Player.Scenes.Run(20);
			Assert.True(Player.Scenes.Tap("OnYesButton"));
			var log = new ConcurrentQueue<string>();
			server.Log = log.Enqueue;
			LoginFixture.Leave();
			Assert.True(LoginFixture.RunUntil(() => log.Any(l => l.Contains("building_move applied"))), "the move saved");
			Player.Scenes.Suspend(false);

			LoginFixture.Restart();
			LoginFixture.OpenMaster();
			Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home), "home shown again");
			Player.Scenes.Run(20);
			Assert.True(Player.Scenes.Tap("menuButton"));
			Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is HomeMenuDialog), "menu shown");
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}
}
