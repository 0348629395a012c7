using System;
using System.IO;
using System.Linq;
using DataModelImplements;
using Xunit;

public class ArmyTests
{
	static string NewDir() { return Path.Combine(Path.GetTempPath(), "ArmyTests-" + Guid.NewGuid().ToString("N")); }

	// A tap once the screens stand still (no screen coming or going).
	static void Tap(string name)
	{
		Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.State == UISceneManager.StateEnum.Idle && UISceneManager.Instance.Current.Status == BasicUIState.Active), "screens still");
		Player.Scenes.Run(16);	// a button's click lock (half a second) lets go
		Assert.True(Player.Scenes.Tap(name), name);
	}

	static void TapUntil(string name, Func<bool> shown)
	{
		Tap(name);
		Assert.True(LoginFixture.RunUntil(shown), "after " + name);
	}

	static DataModel.IProduceSoldierBuilding Barracks()
	{
		return G.city.GetProduceSoldierBuilding(G.city.GetBuildingsByBuildingClassId(20).Single().BuildingId);
	}

	static bool Current<T>() { return UISceneManager.Instance.Current is T; }

	// A touch on a building of the city, as a finger's tap reaches it; one elsewhere first lets go of
	// the building picked before.
	static void Touch(int buildingClassId)
	{
		Home.HomeCtrl.Instance.ReleaseBuliding();
		Home.HomeCtrl.Instance.ObjManager.GetBuildingObjectList(buildingClassId)[0].OnSimpleTap();
	}

	// A returning player (1000 of each resource, 50 gems) who has built a barracks and an army
	// house (5 seconds each) and is at home once they stand, having touched both for the civilization
	// exp their completion gives (civilization level 2).
	static GameServer.Server Built(string dir)
	{
		GameServer.Server server = LoginFixture.Start(dir);
		LoginFixture.PastTutorial();
		G.city.Build(20, 2, 2);
		G.city.Build(21, 6, 2);
		Game.Instance.ChangeScene(SceneName.Home, true);
		Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home), "home shown");
		Assert.True(LoginFixture.RunUntil(() => G.city.GetBuildingsByBuildingClassId(21).All(b => b.Status == Sisters.BuildingStatus.AVAILABLE)), "built");
		if (Current<UICommonDialog>()) Tap("OnButton0Click");
		Touch(20);
		Touch(21);
		Assert.Equal(2, G.playerCivilization.CurrentCivilization.Level);
		return server;
	}

	// The barracks' menu trains one militia (30 food, 10 wood, 10 seconds) through the soldier
	// list and the count spinner, and speeds it up for a gem; the army house trains the deck's
	// soldiers at once (three heroes of 10: 30, whose 900 food and 300 wood the barracks takes),
	// and asked again it finds no room for another set; the soldier detail stops that training
	// and gives its cost back. The server keeps the soldier and the resources.
	[Fact]
	public void SoldiersAreTrainedStoppedAndSpedUp()
	{
		string dir = NewDir();
		GameServer.Server server = null;
		try {
			server = Built(dir);
			Touch(20);
			TapUntil("OnTrainClick", Current<HomeHorizontalListUI>);
			TapUntil("OnExecuteClick", Current<NodeSpinner>);
			foreach (string tap in new[] { "minus10Button", "minus10Button", "minus10Button", "OnButtonClick" }) Tap(tap);
			TapUntil("OnButton1Click", () => Barracks().NumberNotReady == 1);
			Assert.Equal(new DataModel.ResourceSet(970, 810, 980, 1000), G.city.Resource);
			Touch(20);
			TapUntil("OnShortenClick", Current<ShorteningConfirmDialog>);
			TapUntil("OnShortenButtonClicked", () => G.city.GetSoldierCount(21) == 1);
			Assert.Equal(49, G.playerService.VirtualMoney);

			Touch(21);
			TapUntil("OnBatchTrainingClick", Current<BatchTrainingSoldierDialog>);
			Tap("OnTrainClick");
			TapUntil("OnButton1Click", () => Barracks().NumberNotReady == 30);
			Assert.Equal(new DataModel.ResourceSet(70, 510, 980, 1000), G.city.Resource);
			Touch(21);
			TapUntil("OnBatchTrainingClick", Current<UICommonDialog>);
			Tap("OnButton0Click");
			Touch(20);
			TapUntil("OnSoldierThumbClick", Current<DetailDialog>);
			Tap("OnClickDiscontinue");
			TapUntil("OnButton1Click", () => Barracks().NumberNotReady == 0);
			Assert.Equal(new DataModel.ResourceSet(970, 810, 980, 1000), G.city.Resource);

			bool done = false;
			G.interiorServiceRemote.Save(() => Model.Instance.Login(() => done = true, false));
			Assert.True(LoginFixture.RunUntil(() => done), "saved and logged in again");
			Assert.Equal(1, G.city.GetSoldierCount(21));
			Assert.Equal(new DataModel.ResourceSet(970, 810, 980, 1000), G.city.Resource);
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}
}
