using System;
using System.IO;
using System.Linq;
using DataModelImplements;
using Xunit;
using static LoginFixture;

public class CivilizationTests
{
	static string NewDir() { return Path.Combine(Path.GetTempPath(), "CivilizationTests-" + Guid.NewGuid().ToString("N")); }

	// A returning player at home (the first graphics notice closed).
	static GameServer.Server AtHome(string dir)
	{
		GameServer.Server server = LoginFixture.Start(dir);
		LoginFixture.PastTutorial();
		Game.Instance.ChangeScene(SceneName.Home, true);
		Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home), "home shown");
		Player.Scenes.Run(60);
		if (UISceneManager.Instance.Current is UICommonDialog) Tap("OnButton0Click");
		return server;
	}

	// The civilization list's detail changes the civilization to the Celts for nothing and back to
	// the Britons for 20 gems (a change within the wait is charged: the list tells the time until a
	// free one, the detail's change asks as before), the header showing each civilization and the
	// gems left; the header's civilization button then advances the age (300 food and wood, a
	// minute, begun at once: the town centre's gauge fills over that minute and no announcement
	// shows yet) and speeds it up for a gem, which ends it: the age's announcement comes, keeps
	// the header out of reach and closes with a tap on it; the town centre's exterior change then
	// refuses the look of a civilization never chosen (the Chinese) and takes the Celts'; the third
	// age asks civilization level 2, so the dialog's OK shows why and nothing is spent. The next
	// login brings the Britons at the second age back. The age's dialog numbers its effect (効果1).
	[Fact]
	public void CivilizationChangesAndAdvancesItsAge()
	{
		string dir = NewDir();
		GameServer.Server server = null;
		try {
			server = AtHome(dir);
			HeaderUI header = UISceneManager.Instance.ResourcesUI;
			ChangeTo("bottomCell", () => Current<UICommonDialog>());
			TapUntil("OnButton1Click", () => G.playerCivilization.CurrentCivilization.CivilizationID == 2);
			Until(() => header.civIcon.spriteName == DMUtility.CivilizationToIconName(2, 1), "the header's civilization");
			ChangeTo("topCell", () => Current<UICommonDialog>());
			TapUntil("OnButton1Click", () => G.playerCivilization.CurrentCivilization.CivilizationID == 1);
			Assert.Equal(30, G.playerService.VirtualMoney);
			Until(() => header.labelGem.text == "30", "the header's gems");
			Assert.True(LoginFixture.RunUntil(() => G.objectiveService.HasAlreadySelectedCivilization(2)), "the Celts' choice reported");

			DataModel.ICivilization civ = G.playerCivilization.CurrentCivilization;
			TapUntil("civButton", () => Current<EvolveAgeDialog>());
			Assert.Equal(new[] { "効果1" }, Player.Scenes.Screens().First().GetComponentsInChildren<UILabel>().Where(l => l.name == "headerLabel").Select(l => l.text));
			TapUntil("OnOkButtonClicked", () => civ.Age == 2);
			Assert.Equal(new DataModel.ResourceSet(700, 700, 1000, 1000), G.city.Resource);
			Assert.True(civ.RemainingTimeIncreaseAge > 0);
			RunUnpaced(300);	// ten seconds of the advance
			Assert.Null(AgeAdvancedEffect.Instance);
			BuildingProgressCtrl gauge = Assert.Single(UnityEngine.Object.FindObjectsOfType<BuildingProgressCtrl>(), p => p.gameObject.activeInHierarchy);
			Assert.InRange(gauge.GetComponentInChildren<UIProgressBar>().value, 0.1f, 0.3f);	// ten seconds of the minute
			TapUntil("OnClickCiviButton", () => Current<ShorteningConfirmDialog>());
			TapUntil("OnShortenButtonClicked", () => civ.RemainingTimeIncreaseAge == 0);
			Assert.Equal(29, G.playerService.VirtualMoney);
			Until(() => AgeAdvancedEffect.Instance != null, "the age's announcement");
			RunUnpaced(240);	// its fade-in (six seconds) before a tap closes it
			Assert.False(Player.Scenes.Tap("menuButton"), "the header out of reach under the announcement");
			TapUntil("tapButton", () => AgeAdvancedEffect.Instance == null);
			Home.HomeCtrl.Instance.ReleaseBuliding();
			Home.HomeCtrl.Instance.ObjManager.GetBuildingObjectList(1)[0].OnSimpleTap();
			TapUntil("OnDetailClick", () => Current<DetailDialog>());
			TapUntil("OnExteriorChangeClick", () => Current<HomeHorizontalListUI>());
			TapUntil("OnClick 中国", () => Current<UICommonDialog>());
			Assert.True(Player.Scenes.Screens().First().GetComponentsInChildren<UILabel>().Any(l => l.text == "一度選んだ文明の外観だけに変更できます。"), "the refusal");
			TapUntil("OnButton0Click", () => Current<HomeHorizontalListUI>());
			TapUntil("OnClick ケルト", () => Current<UICommonDialog>());
			TapUntil("OnButton1Click", () => Home.HomeCtrl.Instance.ObjManager.GetBuildingObjectList(1)[0].BuildData.CivilizationGraphicId == 2);
			TapUntil("OnClickCiviButton", () => Current<EvolveAgeDialog>());
			TapUntil("OnOkButtonClicked", () => Current<UICommonDialog>());
			Assert.Equal(2, civ.Age);
			bool done = false;
			G.interiorServiceRemote.Save(() => Model.Instance.Login(() => done = true, false));
			Assert.True(LoginFixture.RunUntil(() => done), "saved and logged in again");
			Assert.Equal(new[] { 1, 2, 0 }, new[] { G.playerCivilization.CurrentCivilization.CivilizationID, G.playerCivilization.CurrentCivilization.Age, (int)G.playerCivilization.CurrentCivilization.RemainingTimeIncreaseAge });
			Assert.Equal(new DataModel.ResourceSet(700, 700, 1000, 1000), G.city.Resource);
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}

	// The menu's civilization list, a civilization's cell, its detail's change button and what it
	// opens first.
	static void ChangeTo(string cell, Func<bool> opened)
	{
		TapUntil("menuButton", () => Current<HomeMenuDialog>());
		TapUntil("OnCivilizationClick", () => Current<CivilizationSelectScreen>());
		TapUntil(cell, () => Current<CivilizationDetail>());
		TapUntil("OnChangeButtonClicked", opened);
	}

	static bool Current<T>() { return UISceneManager.Instance.Current is T; }
}
