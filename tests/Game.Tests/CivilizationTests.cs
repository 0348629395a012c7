using System;
using System.IO;
using System.Linq;
using DataModelImplements;
using Xunit;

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

	static void Tap(string name)
	{
		Player.Scenes.Run(20);	// the buttons' click lock lets go
		Assert.True(Player.Scenes.Tap(name), name);
	}

	static void TapUntil(string name, Func<bool> shown)
	{
		Tap(name);
		Assert.True(LoginFixture.RunUntil(shown), "after " + name);
	}

	// The header's civilization button: the age dialog asks 300 food and wood and a minute for age
	// II, which starts at once (kept by the server); the button then speeds it up for a gem; the
	// third age asks civilization level 2, so the dialog's OK shows why and nothing is spent. The
	// next login brings the second age back.
	[Fact]
	public void AgeAdvancesFromTheHeader()
	{
		string dir = NewDir();
		GameServer.Server server = null;
		try {
			server = AtHome(dir);
			DataModel.ICivilization civ = G.playerCivilization.CurrentCivilization;
			TapUntil("OnClickCiviButton", () => UISceneManager.Instance.Current is EvolveAgeDialog);
			TapUntil("OnOkButtonClicked", () => civ.Age == 2);
			Assert.Equal(new DataModel.ResourceSet(700, 700, 1000, 1000), G.city.Resource);
			Assert.True(civ.RemainingTimeIncreaseAge > 0);
			TapUntil("OnClickCiviButton", () => UISceneManager.Instance.Current is ShorteningConfirmDialog);
			TapUntil("OnShortenButtonClicked", () => civ.RemainingTimeIncreaseAge == 0);
			Assert.Equal(49, G.playerService.VirtualMoney);
			TapUntil("OnClickCiviButton", () => UISceneManager.Instance.Current is EvolveAgeDialog);
			TapUntil("OnOkButtonClicked", () => UISceneManager.Instance.Current is UICommonDialog);
			Assert.Equal(2, civ.Age);
			bool done = false;
			G.interiorServiceRemote.Save(() => Model.Instance.Login(() => done = true, false));
			Assert.True(LoginFixture.RunUntil(() => done), "saved and logged in again");
			Assert.Equal(new[] { 2, 0 }, new[] { G.playerCivilization.CurrentCivilization.Age, (int)G.playerCivilization.CurrentCivilization.RemainingTimeIncreaseAge });
			Assert.Equal(new DataModel.ResourceSet(700, 700, 1000, 1000), G.city.Resource);
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}
}
