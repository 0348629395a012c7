using System;
using System.IO;
using System.Linq;
using DataModelImplements;
using Xunit;
using static LoginFixture;

public class ArmyTests
{
	static string NewDir() { return Path.Combine(Path.GetTempPath(), "ArmyTests-" + Guid.NewGuid().ToString("N")); }

	static DataModel.IProduceSoldierBuilding Barracks()
	{
		return G.city.GetProduceSoldierBuilding(G.city.GetBuildingsByBuildingClassId(20).Single().BuildingId);
	}

	// The Home scene (loaded again when a screen of its own goes back to it) is ready for touches.
	static bool AtHome() { return Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home; }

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
	// exp their completion gives: level 2 shows its animation, whose tap gives the city back.
	static GameServer.Server Built(string dir)
	{
		GameServer.Server server = LoginFixture.Start(dir);
		LoginFixture.PastTutorial();
		G.city.Build(20, 2, 2);
		G.city.Build(21, 6, 2);
		Game.Instance.ChangeScene(SceneName.Home, true);
		Assert.True(LoginFixture.RunUntil(AtHome), "home shown");
		Assert.True(LoginFixture.RunUntil(() => G.city.GetBuildingsByBuildingClassId(21).All(b => b.Status == Sisters.BuildingStatus.AVAILABLE)), "built");
		if (Current<UICommonDialog>()) Tap("OnButton0Click");
		Touch(20);
		Touch(21);
		Assert.Equal(2, G.playerCivilization.CurrentCivilization.Level);
		Until(Current<LevelUp.CivilLevelUpUI>, "the level reached shown");
		// A tap skips the animation while it plays; the next goes on.
		do {
			Tap("tapArea");
			Until(() => UISceneManager.Instance.State == UISceneManager.StateEnum.Idle, "screens still");
		} while (Current<LevelUp.CivilLevelUpUI>());
		Until(() => Home.HomeCtrl.Instance.CanReceiveInput() && Home.HomeCtrl.Instance.IsPickObjectEnable, "the city takes touches again");
		return server;
	}

	// The barracks' menu trains one militia (30 food, 10 wood, 10 seconds) through the soldier
	// list and the count spinner, and speeds it up for a gem; the army house trains the deck's
	// soldiers at once (three heroes of 10: 30, whose 900 food and 300 wood the barracks takes),
	// and asked again it finds no room for another set; the soldier detail stops that training
	// and gives its cost back; the soldier list (the top bar out of reach under it, as under the
	// technology tree) dismisses the militia. The second age (advanced from the header and sped
	// up for a gem, its announcement closed) opens the mangonel and the food technology by
	// themselves (the town centre's weapon list shows the mangonel); the technology tree (its easy
	// tutorial closed on the first visit; 20 points from civilization level 2) unlocks the spearman (5) and, in Siege, the ram (5), each by two
	// taps on its cell and the unseal dialog's button; the reset gives their 10 points back for 30
	// gems. The server keeps the soldiers, the resources and what the tree holds.
	[Fact]
	public void SoldiersAreTrainedAndTechnologiesUnlocked()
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
			TapUntil("OnUnitListClick", Current<HomeHorizontalListUI>);
			Until(() => UISceneManager.Instance.State == UISceneManager.StateEnum.Idle && UISceneManager.Instance.Current.Status == BasicUIState.Active, "screens still");
			Assert.False(Player.Scenes.Tap("OnUnitListClick"), "the top bar out of reach under the list");
			TapUntil("OnExecuteClick", Current<NodeSpinner>);
			Tap("OnButtonClick");
			TapUntil("OnButton1Click", () => G.city.GetSoldierCount(21) == 0);
			Tap("OnCloseClicked");
			TapUntil("OnButtonBackClicked", AtHome);

			TapUntil("OnClickCiviButton", Current<EvolveAgeDialog>);
			TapUntil("OnOkButtonClicked", () => G.playerCivilization.CurrentCivilization.RemainingTimeIncreaseAge > 0);
			TapUntil("OnClickCiviButton", Current<ShorteningConfirmDialog>);
			TapUntil("OnShortenButtonClicked", () => G.technologyTree.IsUnlockedTechnology(23) && G.technologyTree.IsUnlockedTechnology(25));
			Until(() => AgeAdvancedEffect.Instance != null, "the age's announcement");
			RunUnpaced(240);	// its fade-in before a tap closes it
			TapUntil("OnClick", () => AgeAdvancedEffect.Instance == null);
			Touch(1);
			TapUntil("OnDetailClick", Current<DetailDialog>);
			TapUntil("OnWeaponClick", Current<HomeHorizontalListUI>);
			Until(() => Player.Scenes.Screens().First().GetComponentsInChildren<UILabel>().Any(l => l.text == "マンゴネル"), "the mangonel listed");
			TapUntil("windowBack", Current<DetailDialog>);
			TapUntil("windowBack", Current<UIHomeScene>);

			TapUntil("OnClickTechnology", Current<EasyTutorialUI>);
			TapUntil("OnClickNext", Current<TechnologyTreeScreen>);
			Until(() => UISceneManager.Instance.State == UISceneManager.StateEnum.Idle && UISceneManager.Instance.Current.Status == BasicUIState.Active, "screens still");
			Assert.False(Player.Scenes.Tap("OnClickTechnology"), "the top bar out of reach under the tree");
			Unlock("Skill (0, 2) STRAIGHT_VERTICAL", 20);
			Tap("OnClickSiege");
			Unlock("Skill (0, 1) STRAIGHT_VERTICAL", 22);
			Assert.Equal(10, G.playerService.CivilizationPoint);
			TapUntil("OnResetClick", Current<TechnologyResetDialog>);
			Tap("OnResetButtonClick");
			TapUntil("OnButton1Click", () => !G.technologyTree.IsUnlockedTechnology(20));
			Assert.Equal(new[] { 20, 18 }, new[] { G.playerService.CivilizationPoint, G.playerService.VirtualMoney });

			bool done = false;
			G.interiorServiceRemote.Save(() => Model.Instance.Login(() => done = true, false));
			Assert.True(LoginFixture.RunUntil(() => done), "saved and logged in again");
			Assert.Equal(0, G.city.GetSoldierCount(21));
			Assert.Equal(new DataModel.ResourceSet(670, 510, 980, 1000), G.city.Resource);
			Assert.Equal(new[] { 23, 25, 26 }, G.technologyTree.UnlockedTechnologies.Where(id => id >= 20).OrderBy(id => id));
			Assert.Equal(new[] { 20, 18 }, new[] { G.playerService.CivilizationPoint, G.playerService.VirtualMoney });
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}

	// The barracks' soldier list, once the spearman (HP 120) is unlocked beside the militia (100),
	// sorted from its sort dialog by HP (the cell's first tap: highest first) lists the spearman
	// first.
	[Fact]
	public void SoldierListSortsByTheStatusChosen()
	{
		string dir = NewDir();
		GameServer.Server server = null;
		try {
			server = Built(dir);
			G.technologyTree.GetTechnology(20).Unlock();
			Touch(20);
			TapUntil("OnTrainClick", Current<HomeHorizontalListUI>);
			TapUntil("OnSortButtonClick", Current<SortDialog>);
			Tap("OnClick HP");
			TapUntil("OnSelectedClick", Current<HomeHorizontalListUI>);
			Until(() => UISceneManager.Instance.State == UISceneManager.StateEnum.Idle, "screens still");
			Assert.Equal(new[] { "槍兵", "民兵" }, UISceneManager.Instance.Current.GetComponentsInChildren<UILabel>()
				.Where(l => l.name == "nameLabel" && (l.text == "槍兵" || l.text == "民兵")).OrderBy(l => l.transform.position.x).Select(l => l.text));
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}

	// A technology unlocked from its cell: a tap shows it, a second its unseal dialog.
	static void Unlock(string cell, int technologyId)
	{
		Tap(cell);
		TapUntil(cell, Current<TechnologyUnsealedDialog>);
		TapUntil("unlockButton", () => G.technologyTree.IsUnlockedTechnology(technologyId));
	}
}
