using System;
using System.IO;
using System.Linq;
using DataModel.BuildingClasses;
using DataModelImplements;
using Sisters;
using Xunit;

/// <summary>
/// The alliance jobs as a player does them from the Home screen after the game's start: a new
/// account plays the city tutorial to its end (as the README's first run), has an embassy and goes
/// on through the alliance screens by taps and typing; other players are the server's own, acting
/// through the server's paths as a second device would.
/// </summary>
public class AlliancePlayTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "AlliancePlayTests-" + Guid.NewGuid().ToString("N"));
	GameServer.Server server;

	public void Dispose()
	{
		LoginFixture.Stop(server, dir);
	}

	// The account's city tutorial played to its end on the Home screen, then the embassy built
	// where the city has room.
	static void Home()
	{
		Game.Instance.ChangeScene(SceneName.Home, true);
		foreach (string tap in new[] { "nxStepButton", "nxStepButton", "OnExecuteClick", "OnYesButton", "nxStepButton" }) {
			Assert.True(LoginFixture.RunUntil(() => TutorialUI.Instance != null && TutorialUI.Instance.isActiveAndEnabled), "tutorial shown before " + tap);
			Tap(tap);
		}
		// The clear screen gives the city back; the first time on the device, after the word on
		// the graphics quality.
		Assert.True(LoginFixture.RunUntil(Shows<TutorialClearScreen>), "tutorial cleared");
		Player.Scenes.Run(30);
		Tap("OnClick", () => !Player.Scenes.Screens().Any(n => n is TutorialClearScreen));
		Player.Scenes.Run(30);
		if (Shows<UICommonDialog>()) Tap("OnButton0Click", Shows<UIHomeScene>);
		int at = Enumerable.Range(0, 1600).First(i => G.city.GetStatusBuild(60, i % 40, i / 40) == BuildStatus.AVAILABLE);
		G.city.Build(60, at % 40, at / 40);
	}

	// A tap once the last one's click lock has let go; with done, frames until it holds.
	static void Tap(string name, Func<bool> done = null)
	{
		Player.Scenes.Run(20);
		Assert.True(Player.Scenes.Tap(name), "nothing to tap named " + name);
		Assert.True(LoginFixture.RunUntil(done ?? (() => true)), "after " + name);
	}

	static void Type(string input, string text)
	{
		Tap(input);
		Assert.True(Player.Scenes.Type(text));
		Player.Scenes.Run(10);
	}

	static bool Shows<T>()
	{
		return Player.Scenes.Screens().FirstOrDefault() is T;
	}

	// Job 30. The player founds an alliance from the menu: the founding waits for a name (the
	// button does nothing without one); founded, its profile shows. A second account on the device
	// finds it on the search board by part of its name and applies, the application kept.
	[Fact]
	public void FoundFindAndApply()
	{
		server = LoginFixture.Start(dir);
		Home();
		Tap("OnClickChatButton", Shows<ChatTop>);
		Tap("establishAllianceButton", Shows<AllianceEstablishDialog>);
		Tap("establishButton");
		Player.Scenes.Run(30);
		Assert.True(Shows<AllianceEstablishDialog>());
		Type("nameInput", "Knights");
		Type("commentInput", "join us");
		Tap("recruitToggle");
		Tap("establishButton", Shows<UICommonDialog>);
		Tap("OnButton1Click", Shows<AllianceProfileCtrl>);
		Assert.Equal(new object[] { "Knights", G.playerService.ID }, new object[] { G.allianceService.MyAlliance.name, G.allianceService.MyAlliance.master_person.id });
		long id = G.allianceService.MyAlliance.id;
		Assert.True(G.allianceService.MyAlliance.is_scouting);

		ServiceTests.Await<bool>(done => Model.Instance.CreateAccount("Joiner", CivilizationType.BRITONS, LanguageCode.en, null, () => done(true)));
		Home();
		Tap("OnClickChatButton", Shows<ChatTop>);
		Tap("searchAllianceButton", Shows<AllianceScoutBoardCtrl>);
		Type("BGSearchBox", "nig");
		Tap("OnOtherAllianceClick", Shows<OtherAllianceProfile>);
		Tap("joinRequest", Shows<UICommonDialog>);
		Tap("OnButton2Click", () => G.allianceService.GetAllianceApplicationFromMe() != null);
		Assert.Equal(id, G.allianceService.GetAllianceApplicationFromMe().alliance.id);
	}
}
