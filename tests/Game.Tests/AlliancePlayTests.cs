using System;
using System.IO;
using System.Linq;
using DataModel.BuildingClasses;
using DataModel;
using DataModelImplements;
using Sisters;
using UnityEngine;
using Xunit;

/// <summary>
/// The alliance jobs as a player does them from the Home screen after the game's start: the
/// start's account (and another made on the device where a job needs one), past the city tutorial
/// or playing it, with an embassy, goes on through the alliance screens by taps and typing; other
/// players are accounts of another device (a data folder of its own, the game started again on
/// it), acting through the game's own services.
/// </summary>
public class AlliancePlayTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "AlliancePlayTests-" + Guid.NewGuid().ToString("N"));
	GameServer.Server server;

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_CLOCK", null);
		LoginFixture.Stop(server, dir);
	}

	// Another account made on the device, as the name entry makes it (the device's backup of the
	// commands last sent cleaned up, as in ServiceTests.NewAccount).
	static void NewAccount(string name)
	{
		InteriorCommandManager.Instance.Cleanup();
		ServiceTests.Await<bool>(done => Model.Instance.CreateAccount(name, CivilizationType.BRITONS, LanguageCode.en, null, () => done(true)));
	}

	// The account on the Home screen with the embassy built where the city has room: past the city
	// tutorial, as the next start after it, or with tutorial, after playing it to its end (as the
	// README's first run).
	static void Home(bool tutorial = false)
	{
		if (!tutorial) {
			LoginFixture.PastTutorial();
			Embassy();
			Game.Instance.ChangeScene(SceneName.Home, true);
		} else {
			LoginFixture.CityTutorial();
			Player.Scenes.Run(30);
			Tap("OnClick", () => !Player.Scenes.Screens().Any(n => n is TutorialClearScreen));
			LoginFixture.Until(() => UISceneManager.Instance.State == UISceneManager.StateEnum.Idle && (UISceneManager.Instance.Current is UIHomeScene || UISceneManager.Instance.Current is UICommonDialog), "home or the graphics notice");
			if (UISceneManager.Instance.Current is UICommonDialog) Tap("OnButton0Click", () => UISceneManager.Instance.Current is UIHomeScene);	// the first graphics notice, over the city's buttons
			Embassy();
		}
		Assert.True(LoginFixture.RunUntil(() => global::Home.HomeCtrl.Instance != null && global::Home.HomeCtrl.Instance.CurrentStatus == global::Home.HomeCtrl.Status.Home), "home shown");
	}

	static void Embassy()
	{
		int at = Enumerable.Range(0, Constants.CITY_SIZE_X * Constants.CITY_SIZE_Y).First(i => G.city.GetStatusBuild(60, i % Constants.CITY_SIZE_X, i / Constants.CITY_SIZE_X) == BuildStatus.AVAILABLE);
		G.city.Build(60, at % Constants.CITY_SIZE_X, at / Constants.CITY_SIZE_X);
	}

	static void Tap(string name, Func<bool> done = null)
	{
		LoginFixture.RunUnpaced(20);
		Assert.True(Player.Scenes.Tap(name), "nothing to tap named " + name);
		LoginFixture.Until(done ?? (() => true), "after " + name);
	}

	static void Type(string input, string text)
	{
		Tap(input);
		Assert.True(Player.Scenes.Type(text));
		LoginFixture.RunUnpaced(10);
	}

	static bool Shows<T>()
	{
		return Player.Scenes.Screens().FirstOrDefault() is T;
	}

	// The player founds a recruiting alliance from the chat, its name typed; its profile shows.
	static long Found(string name)
	{
		Tap("OnClickChatButton", Shows<ChatTop>);
		Tap("establishAllianceButton", Shows<AllianceEstablishDialog>);
		Type("nameInput", name);
		Type("commentInput", "join us");
		Tap("recruitToggle");
		Tap("establishButton", Shows<UICommonDialog>);
		Tap("OnButton1Click", Shows<AllianceProfileCtrl>);
		return G.allianceService.MyAlliance.id;
	}

	// The row of a list that shows the player of that name, tapped where its handler is once no
	// request's indicator keeps a tap off, as its reply may fill the rows again.
	static void TapRow<T>(string player, string handler, Func<bool> done) where T : MonoBehaviour
	{
		LoginFixture.RunUnpaced(20);
		LoginFixture.Until(() => UISceneManager.Instance.State == UISceneManager.StateEnum.Idle, "no indicator before " + handler);
		T row = UnityEngine.Object.FindObjectsOfType<T>().First(c => c.GetComponentsInChildren<UILabel>().Any(l => l.text == player));
		typeof(T).GetMethod(handler).Invoke(row, null);
		LoginFixture.Until(done, "after " + handler + " of " + player);
	}

	// A step that ends on a banner: the banner tapped away, then frames until done.
	static void Banner(string name, Func<bool> done)
	{
		Tap(name, Shows<NotificationBanner>);
		Tap("OnPanelClick", done);
	}

	// The alliance profile from the embassy of the city at home.
	static void AllianceProfile()
	{
		global::Home.HomeCtrl.Instance.ObjManager.GetBuildingObjectList(60)[0].OnSimpleTap();
		Tap("OnAllianceClick", Shows<AllianceProfileCtrl>);
	}

	// The account logged in applies (after building an embassy), taken in at once or not; its id.
	static int Applicant(string name, string outcome, long id)
	{
		NewAccount(name);
		LoginFixture.PastTutorial();
		Assert.Equal(outcome, AllianceTests.Apply(id));
		return G.playerService.ID;
	}

	// The alliance jobs of a master (an account of a second device) in order, then another
	// account's application; the other players are accounts of the start's device (the start's own,
	// "Tester", the board's other member, then two applicants and another alliance's founder) and,
	// once the master is done, of the master's (a third applicant, then the last account).
	// The player founds an alliance from the chat: the founding waits for a name (the
	// button does nothing without one); founded, its profile shows; it invites the start's account.
	// On the board the master reads another member's message and request for food, deletes
	// the message (the request's row, which the list builds again, shows none of its text), posts a
	// message and answers the request (the food leaves the stock); asks for wood (the request
	// button does nothing until a resource is chosen; a second request waits). The activity log
	// tells of the answer; food given to the alliance earns its points, with which the ranking
	// lists it.
	// The master runs the alliance: of two applicants the one on the list's second row is
	// accepted and then the other rejected, each from its profile; the recruiting settings changed
	// (auto join, the second country) and a longer name, which the server keeps; from the member
	// list (whose sort dialog names its orders in words) the board's other member is expelled and the leadership handed to the first applicant;
	// a third player who applies is then a member at once. Back from the applicants, the member
	// list's rows show no time of an application.
	// A second account on the device, with an embassy and in no alliance, opens the search
	// board from the menu's alliance entry (which offers to find or found one), finds another
	// player's alliance by part of its name and applies, the application kept; the profile's
	// withdrawal button then withdraws it.
	[Fact]
	public void FoundBoardRunAndApply()
	{
		server = LoginFixture.Start(dir);
		LoginFixture.PastTutorial();
		int other = G.playerService.ID;
		WorldMapPlay.Device(dir, "master");
		LoginFixture.ToTerms();
		NewAccount("Master");
		Home();
		Tap("OnClickChatButton", Shows<ChatTop>);
		Tap("establishAllianceButton", Shows<AllianceEstablishDialog>);
		Tap("establishButton");
		Player.Scenes.Run(30);
		Assert.True(Shows<AllianceEstablishDialog>());
		UISceneManager.Instance.RemoveScreen();
		long id = Found("Bishops");
		int me = G.playerService.ID;
		Assert.Equal(new object[] { "Bishops", me, true }, new object[] { G.allianceService.MyAlliance.name, G.allianceService.MyAlliance.master_person.id, G.allianceService.MyAlliance.is_scouting });
		ServiceTests.Await<bool>(done => G.allianceService.SendInvite(other, () => done(true), null, null, null, null));

		ServiceTests.Device(dir, "client", other);
		Assert.Equal("joined", AllianceTests.Apply(id));
		ServiceTests.Await<bool>(done => G.allianceService.SendBbsMessage("hello from the other", AllianceActivity.message, null, m => done(true), null, null, null, null, null));
		ServiceTests.Await<bool>(done => G.allianceService.SendBbsMessage(string.Empty, AllianceActivity.assist_request, GameElementType.food, m => done(true), null, null, null, null, null));
		Applicant("Bowman", "applied", id);
		int a = Applicant("Archer", "applied", id);
		NewAccount("Knight");
		LoginFixture.PastTutorial();
		long knights = AllianceTests.Establish();

		ServiceTests.Device(dir, "master", me);
		LoginFixture.Until(() => global::Home.HomeCtrl.Instance != null && global::Home.HomeCtrl.Instance.CurrentStatus == global::Home.HomeCtrl.Status.Home, "home shown");
		AllianceProfile();
		int food = G.playerService.Food;
		Tap("OnBBSClick", Shows<AllianceBbsCtrl>);
		Assert.Contains(Labels(), l => l == "hello from the other");
		TapRow<AllianceBbsCellCtrl>("hello from the other", "OnDeleteClick", Shows<UICommonDialog>);
		Banner("OnButton1Click", () => Shows<AllianceBbsCtrl>() && !Labels().Contains("hello from the other"));
		Tap("OnCommentButtonClick");
		Assert.True(Player.Scenes.Type("hello all"));
		TapRow<AllianceBbsCellCtrl>("Tester", "OnResourceReplyClick", Shows<UICommonDialog>);
		Banner("OnButton1Click", () => Shows<AllianceBbsCtrl>() && UISceneManager.Instance.State == UISceneManager.StateEnum.Idle);	// the list fetched again
		Assert.Equal(food - 30, G.playerService.Food);
		Tap("OnResourceRequestButtonClick", Shows<AllianceResourceRequestCtrl>);
		Tap("RequestButton");
		Assert.True(Shows<AllianceResourceRequestCtrl>());
		Tap("woodButton");
		Banner("RequestButton", Shows<AllianceBbsCtrl>);
		Tap("OnResourceRequestButtonClick", Shows<UICommonDialog>);
		Tap("OnButton2Click", Shows<AllianceBbsCtrl>);
		Assert.Equal(new object[] { GameElementType.food, "hello all", GameElementType.wood }, ServiceTests.Await<System.Collections.Generic.IList<DataModel.AllianceBbs>>(done => G.allianceService.GetLatestBbsMessageList(done, null))
			.Select(m => m.ResouceType.HasValue ? (object)m.ResouceType.Value : m.Message).OrderBy(m => m.ToString()));
		Tap("windowBack", Shows<AllianceProfileCtrl>);
		Tap("OnActivityLogClick", Shows<AllianceActivityLogCtrl>);
		Assert.Contains(Labels(), l => l == G.playerService.Name + "が資源を送りました。");
		Tap("windowBack", Shows<AllianceProfileCtrl>);
		Tap("OnDonationClick", Shows<AllianceContributionCtrl>);
		Tap("OnClickFoodPlus10");
		Tap("OnClickFoodPlus10");
		Tap("OnDonationClick", Shows<UICommonDialog>);
		Banner("OnButton1Click", Shows<AllianceContributionCtrl>);
		Assert.Equal(new[] { 20, food - 30 - 200 }, new[] { G.allianceService.MyAlliance.total_alliance_point, G.playerService.Food });
		Tap("windowBack", Shows<AllianceProfileCtrl>);
		Tap("OnRankingClick", Shows<AllianceRankingCtrl>);
		Assert.Contains(Labels(), l => l == "Bishops");
		Assert.Contains(Labels(), l => l == "20");
		Tap("windowBack", Shows<AllianceProfileCtrl>);

		Tap("OnMemberClick", Shows<AllyList>);
		Tap("OnSortClick", Shows<SortDialog>);
		Assert.DoesNotContain(Labels(), l => l.StartsWith("SORT_"));
		Tap("OnSelectedClick", Shows<AllyList>);
		Tap("applicationsButton", Shows<Applicants>);
		TapRow<AllyCell>("Archer", "OnCellClick", Shows<Profile>);
		Tap("OnClickAllianceRequestApprove", Shows<UICommonDialog>);
		Banner("OnButton1Click", Shows<Applicants>);
		TapRow<AllyCell>("Bowman", "OnCellClick", Shows<Profile>);
		Tap("OnClickAllianceRequestReject", Shows<UICommonDialog>);
		Banner("OnButton1Click", Shows<Applicants>);
		Tap("windowBack", Shows<AllyList>);
		Assert.DoesNotContain(Labels(), l => l.EndsWith("に申請"));
		Tap("windowBack", Shows<AllianceProfileCtrl>);
		Tap("OnRecuitSettingClick", Shows<AllianceRecruitSetting>);
		Tap("autoJoinToggle");
		Tap("OnFlagClick", Shows<CountryListDialog>);
		Tap("OnClickFlag2");
		Tap("OnClickClose", Shows<AllianceRecruitSetting>);
		Tap("windowBack", Shows<AllianceProfileCtrl>);
		Tap("OnRenameClick");
		Type("aoeNameInput", "Rooks");
		Tap("OnButton1Click", () => G.allianceService.MyAlliance.name == "BishopsRooks");
		Tap("OnMemberClick", Shows<AllyList>);
		TapRow<AllyCell>("Tester", "OnCellClick", Shows<Profile>);
		Tap("OnClickAllianceMemberDismiss", Shows<UICommonDialog>);
		Banner("OnButton1Click", Shows<AllyList>);
		TapRow<AllyCell>("Archer", "OnCellClick", Shows<Profile>);
		Tap("OnClickAllianceLeaderTransfer", Shows<UICommonDialog>);
		Tap("OnButton1Click", () => G.allianceService.MyAlliance.master_person.id == a);
		PrivateAlliance kept = ServiceTests.Await<PrivateAlliance>(done => G.allianceService.GetAllianceInfo((x, m) => done(x)));
		Assert.Equal(new object[] { "BishopsRooks", true, 2, a }, new object[] { kept.name, kept.auto_join, kept.country_m_id, kept.master_person.id });

		int c = Applicant("Cleric", "joined", id);
		Assert.Equal(new[] { me, a, c }, ServiceTests.Await<System.Collections.Generic.IList<AllianceMemberWithPersonInfo>>(done => G.allianceService.GetAllianceMemberList(done)).Select(m => m.person.id).OrderBy(x => x));
		NewAccount("Joiner");
		Home(true);
		Tap("menuButton", Shows<HomeMenuDialog>);
		Tap("OnAllianceClick", Shows<UICommonDialog>);
		Tap("OnButton1Click", Shows<AllianceScoutBoardCtrl>);
		Type("BGSearchBox", "nig");
		Tap("OnOtherAllianceClick", Shows<OtherAllianceProfile>);
		Tap("joinRequest", Shows<UICommonDialog>);
		Banner("OnButton2Click", Shows<OtherAllianceProfile>);
		Assert.Equal(knights, G.allianceService.GetAllianceApplicationFromMe().alliance.id);
		Tap("cancelButton", Shows<UICommonDialog>);
		Tap("OnButton2Click", () => G.allianceService.GetAllianceApplicationFromMe() == null);
	}

	// A visitor walking in the city (not one that set out exploring) tapped as a finger on it
	// picks it, until its dialog T opens.
	static void TapVisitor<T>() where T : MonoBehaviour
	{
		Func<bool> open = () => UnityEngine.Object.FindObjectsOfType<T>().Any(d => d.gameObject.activeInHierarchy);
		Assert.True(LoginFixture.RunUntil(() => {
			foreach (global::Home.VisitorObject v in UnityEngine.Object.FindObjectsOfType<global::Home.VisitorObject>().Where(v => v.Ctrl != null && new[] { global::Home.VisitorCtrl.Mode.SearchStart,
				global::Home.VisitorCtrl.Mode.SearchMove, global::Home.VisitorCtrl.Mode.Leave }.All(m => !v.Ctrl.IsMode((int)m))).Take(1)) v.OnSimpleTap();
			Player.Scenes.Run(10);
			return open();
		}), "visitor's " + typeof(T).Name);
		Player.Scenes.Run(20);
	}

	// One start: the start's account is visited and fights a revenge; the other players are
	// accounts of a second device, where a rival's win makes the revenge and two players visit.
	// Two players visited the city: tapped, one is sent exploring; the other may not go
	// while the first age's one exploration is out (the limit's word); after a restart the first is
	// back and, tapped, brings its social points and treasure to the present box.
	// A rival beats a member of an alliance in an async battle: the player, who joined the
	// alliance after, opens its profile from the embassy, sees the revenge counted and on the
	// revenge board and opens the rival's profile from it. Its revenge (the rival's army leading
	// the soldiers the rival holds, its pool filled at its tutorial's end) fought without auto mode
	// (locked before a campaign's clear: its button hidden) is lost, the loss's city button
	// reporting it, and the revenge is open again; with the campaign's first scenario cleared,
	// fought again in auto mode, it is won: the loot the rival won is the winner's, and the
	// revenge is won, no more to be fought (the board shows no time left for it).
	[Fact]
	public void VisitorsAndRevenge()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_CLOCK", "2029-06-01T00:00:00Z");
		server = LoginFixture.Start(dir);
		int me = G.playerService.ID;
		Home(true);
		int member = WorldMapPlay.Keeper(dir, "Member");
		long alliance = AllianceTests.Establish("Keep", true);
		ServiceTests.NewAccount("Rival");
		ServiceTests.EndTutorial();
		int rival = G.playerService.ID;
		ServiceTests.Await<bool>(done => G.battleSrvc.LoadRivalInfo(member, () => done(true)));
		Sisters.ResourceSet loot = G.battleSrvc.RivalInfo.rival_args.async_resource_reward;
		Assert.True(ServiceTests.Await<bool>(done => G.battleSrvc.AsyncReportStart(member, false, 40, new System.Collections.Generic.List<int>(), done, null, null)));
		ServiceTests.Await<bool>(done => G.battleSrvc.AsyncReportFinish(BattleFinishReason.WIN_BUILD, 100, () => done(true), null));
		foreach (string visitor in new[] { "Archer", "Bowman" }) {
			ServiceTests.NewAccount(visitor);
			ServiceTests.Await<IOtherCity>(done => G.otherPlayerService.GetOtherCityData(me, done));
		}

		ServiceTests.Device(dir, "client", me);
		LoginFixture.Until(() => global::Home.HomeCtrl.Instance != null && global::Home.HomeCtrl.Instance.CurrentStatus == global::Home.HomeCtrl.Status.Home, "home shown");
		Tap("OnClickChatButton", Shows<ChatTop>);
		Tap("searchAllianceButton", Shows<AllianceScoutBoardCtrl>);
		Type("BGSearchBox", "Kee");
		Tap("OnOtherAllianceClick", Shows<OtherAllianceProfile>);
		Tap("joinRequest", Shows<UICommonDialog>);
		Tap("OnButton2Click", () => G.allianceService.MyAlliance != null && G.allianceService.MyAlliance.id == alliance);
		global::Home.HomeCtrl left = global::Home.HomeCtrl.Instance;
		Game.Instance.ChangeScene(SceneName.Home, true);
		Assert.True(LoginFixture.RunUntil(() => global::Home.HomeCtrl.Instance != null && global::Home.HomeCtrl.Instance != left && global::Home.HomeCtrl.Instance.CurrentStatus == global::Home.HomeCtrl.Status.Home && global::Home.HomeCtrl.Instance.ObjManager.GetBuildingObjectList(60).Count == 1), "the embassy");
		Revenge(1);
		WorldMapPlay.Start();
		Assert.Contains(Enumerable.Range(0, BattleCondition.EnemyArmy.Length), i => BattleCondition.EnemyArmy[i].s_num > 0);
		WorldMapPlay.TapUntil("OnClick", () => Battle.BattleBaseCtrl.Instance.IsPlayingStatus, "the battle under way");
		Assert.False(Player.Scenes.Tap("OnClickAutoButton"));
		LoginFixture.Until(() => UnityEngine.Object.FindObjectsOfType<BattleUITipsMenu>().Any(m => m.GetComponentsInChildren<UILabel>().Any(l => l.text == "街へ")), "the loss's tips");
		WorldMapPlay.TapUntil("OnClickButton1", () => WorldMapPlay.Current is UIHomeScene, "the city");
		Assert.Equal(new object[] { RevengeStatus.available, true }, Revenges().Select(r => new object[] { r.Status, r.CanBattle }).Single());

		WorldMapPlay.WorldMap();
		WorldMapPlay.Campaign(CampaignDifficulty.easy);
		WorldMapPlay.Fight(false, true);
		int food = G.playerService.Food;
		Revenge(null);
		WorldMapPlay.Fight(true);
		IAllianceRevengeInformation won = Revenges().Single();
		Assert.Equal(new object[] { rival, RevengeStatus.win, false }, new object[] { won.RivalPerson.id, won.Status, won.CanBattle });
		Assert.Equal(food + loot.food, G.playerService.Food);
		global::Home.HomeCtrl.Instance.ObjManager.GetBuildingObjectList(60)[0].OnSimpleTap();
		Tap("OnAllianceClick", Shows<AllianceProfileCtrl>);
		Tap("OnRevengeClick", () => Shows<AllianceRevengeCtrl>() && Labels().Contains("Rival"));
		Assert.DoesNotContain(Labels(), l => l.StartsWith("残り"));
		Game.Instance.ChangeScene(SceneName.Home, true);

		TapVisitor<HomeVisitorFriendDialog>();
		Tap("OnSearchButton", () => G.allianceService.GetCurrentVisitorExploreCount() == 1);
		TapVisitor<HomeVisitorFriendDialog>();
		Tap("OnSearchButton", Shows<UICommonDialog>);
		Tap("OnButton0Click");
		Assert.Equal(1, G.allianceService.GetCurrentVisitorExploreCount());
		Player.Scenes.Run(300);
		Game.Instance.ChangeScene(SceneName.Home, true);
		Assert.True(LoginFixture.RunUntil(() => global::Home.HomeCtrl.Instance != null && global::Home.HomeCtrl.Instance.CurrentStatus == global::Home.HomeCtrl.Status.Home), "home shown");
		int gifts = G.rewardService.GetCountNotOpenedList();
		TapVisitor<HomeVisitorSuccessDialog>();
		Tap("OnCloseButton");
		Assert.Equal(gifts + 2, G.rewardService.GetCountNotOpenedList());
		Assert.Equal(new[] { "Bowman" }, G.allianceService.GetCityVisitorList().Select(v => v.Person.Name));
	}

	// The revenge board from the embassy's alliance profile (which counts the new revenges, as
	// many as given), the rival's profile from its row, and the revenge's preparation from there.
	static void Revenge(int? count)
	{
		Assert.True(LoginFixture.RunUntil(() => global::Home.HomeCtrl.Instance != null && global::Home.HomeCtrl.Instance.CurrentStatus == global::Home.HomeCtrl.Status.Home), "home shown");
		global::Home.HomeCtrl.Instance.ObjManager.GetBuildingObjectList(60)[0].OnSimpleTap();
		Tap("OnAllianceClick", Shows<AllianceProfileCtrl>);
		if (count.HasValue) Assert.Equal(count.Value, G.allianceService.NewRevengeCount);
		Tap("OnRevengeClick", Shows<AllianceRevengeCtrl>);
		Assert.Contains(Labels(), l => l == "Rival");
		Assert.Contains(Labels(), l => l.StartsWith("残り"));
		Tap("OnRevengeClick", Shows<Profile>);
		Tap("OnClickRevenge", Shows<BattlePreparationScreen>);
	}

	static System.Collections.Generic.IList<IAllianceRevengeInformation> Revenges()
	{
		return ServiceTests.Await<System.Collections.Generic.IList<IAllianceRevengeInformation>>(done => G.allianceService.GetRevengeList(done));
	}

	static string[] Labels()
	{
		return Player.Scenes.Screens().First().GetComponentsInChildren<UILabel>().Where(l => l.gameObject.activeInHierarchy).Select(l => l.text).ToArray();
	}
}
