using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataModelImplements;
using Xunit;
using static LoginFixture;

/// <summary>
/// A player past the tutorial at home (one start for the class, on the shipped rows): the jobs of
/// the home screen and its menu, each as a user does it, each ending at home.
/// </summary>
public class HomeJobsTests : IClassFixture<HomeJobsTests.AtHome>
{
	public sealed class AtHome : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "HomeJobsTests-" + Guid.NewGuid().ToString("N"));
		public readonly GameServer.Server Server;

		public AtHome()
		{
			Server = LoginFixture.Start(dir);
			LoginFixture.PastTutorial();
			Game.Instance.ChangeScene(SceneName.Home, true);
			AtHomeAgain();
		}

		public void Dispose()
		{
			LoginFixture.Stop(Server, dir);
		}
	}

	// The home screen idle (the first visit's graphics notice closed).
	static void AtHomeAgain()
	{
		Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home
			&& UISceneManager.Instance.State == UISceneManager.StateEnum.Idle && (UISceneManager.Instance.Current is UIHomeScene || UISceneManager.Instance.Current is UICommonDialog)), "home shown");
		if (UISceneManager.Instance.Current is UICommonDialog) Tap("OnButton0Click");
		Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is UIHomeScene && UISceneManager.Instance.State == UISceneManager.StateEnum.Idle), "home idle");
	}

	static void Shows<T>()
	{
		Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is T && UISceneManager.Instance.State == UISceneManager.StateEnum.Idle), typeof(T).Name + " shown");
	}

	// The presents the current screen lists as received (each one's reason).
	static int Received()
	{
		return WorldMapPlay.Screen().Split(new[] { "\nscreen " }, StringSplitOptions.None)[0].Split('\n').Count(l => l == "  label description: 目標達成報酬");
	}

	// The guide objective (a mill) shown on the home screen guides to the build list, where it points
	// at the mill's cell; two mills built (through the city, as the list's later cells are out of the
	// player's reach) reach the guide objective and the second mill's, each cleared with its effect,
	// and open the embassy's group.
	// The objectives screen's first visit shows its easy tutorial (two pages). The present box (the
	// top bar out of reach under it) holds their rewards, the newest first: the food one is refused while the storage is full (its
	// warning), received once a statue took 100 food; then all (the gems); the history lists both.
	[Fact]
	public void ObjectiveRewardsAreReceivedFromThePresentBox()
	{
		Assert.Contains("label labelTitle: 製粉所を建てよう", WorldMapPlay.Screen());
		Tap("OnGuidObjectiveClick");
		Assert.Contains("bar GuideObjectiveUI", WorldMapPlay.Screen());
		Tap("OnClickBuild");
		Shows<HomeHorizontalListUI>();
		UnityEngine.Transform mill = UnityEngine.Object.FindObjectsOfType<BuildingListCell>().First(c => c.GetComponentsInChildren<UILabel>().Any(l => l.text == "製粉所")).transform;
		Assert.True(LoginFixture.RunUntil(() => { UnityEngine.GameObject hand = UnityEngine.GameObject.Find("tuto001"); return hand != null && hand.transform.position == mill.position; }), "the mill's cell pointed at");
		Tap("windowBack");
		AtHomeAgain();
		G.city.Build(3, 2, 6);
		G.city.Build(3, 6, 6);
		for (int i = 0; i < 2; i++) {
			Assert.True(LoginFixture.RunUntil(() => WorldMapPlay.Screen().Contains("bar obj002_prefab")), "objective cleared");
			Tap("OnClick");
		}
		Assert.True(G.objectiveService.GetIsAchievedFlag(1200) && G.objectiveService.GetIsAchievedFlag(1201));
		Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home), "the effects over, the top bar's buttons back");
		Tap("OnClickObjectiveIcon");
		Shows<EasyTutorialUI>();
		Assert.Contains("label pageNo: - 1 / 2 -", WorldMapPlay.Screen());
		Tap("OnClickNext");
		Tap("OnClickNext");
		Shows<ObjectiveList>();
		Assert.Contains("label nameLabel: 今日資源を100収穫しよう", WorldMapPlay.Screen());
		Tap("OnUnachievedTabClick");
		Assert.Contains("label nameLabel: 大使館を建てよう", WorldMapPlay.Screen());
		Tap("OnAchievedTabClick");
		Assert.Contains("label nameLabel: 製粉所を2つ建てよう", WorldMapPlay.Screen());
		Tap("windowBack");
		AtHomeAgain();
		Tap("OnClickRewardButton");
		Shows<RewardList>();
		Until(() => UISceneManager.Instance.State == UISceneManager.StateEnum.Idle && UISceneManager.Instance.Current.Status == BasicUIState.Active, "screens still");
		Assert.False(Player.Scenes.Tap("OnClickRewardButton"), "the top bar out of reach under the present box");
		Assert.Contains("label countLabel: 2", WorldMapPlay.Screen());
		Tap("RewardCell");
		Shows<UICommonDialog>();
		Assert.Contains("空きが足りないため受け取れません。", WorldMapPlay.Screen());
		Tap("OnButton0Click");
		Shows<RewardList>();
		G.city.Build(2, 10, 10);
		Tap("RewardCell");
		Shows<RewardReceiptDialog>();
		Tap("closeButton");
		Shows<RewardList>();
		Assert.Contains("label countLabel: 1", WorldMapPlay.Screen());
		Tap("receiveAllButton");
		Shows<UICommonDialog>();
		Tap("OnButton1Click");
		Shows<RewardReceiptDialog>();
		Tap("closeButton");
		Shows<RewardList>();
		Assert.Equal(new[] { 70, 1000 }, new[] { G.playerService.VirtualMoney, G.city.Resource.Food });
		Tap("OnReceiveTabClick");
		Assert.True(LoginFixture.RunUntil(() => Received() == 2), "two received");
		Tap("windowBack");
		AtHomeAgain();
	}

	// The news screen lists the data file's two news given out by now, the latest first; its tabs
	// switch to the alliance's news and the login news (none: no alliance, no login news now; an
	// empty tab builds no list, and nothing throws) and back; one read (its detail) is sent as read
	// as the screen is left, so the list fetched on the next visit holds it read and the other still
	// new.
	[Fact]
	public void NewsReadIsKeptRead()
	{
		Tap("OnClickInfoButton");
		Shows<InformationTop>();
		Assert.True(LoginFixture.RunUntil(() => WorldMapPlay.Screen().Contains("label descriptionLabel: あなたの街へようこそ。")), "news listed");
		Assert.Equal(new[] { 121L, 120L }, G.newsService.InformationData.ManagementInfo.Select(n => n.id));
		var thrown = new List<string>();
		UnityEngine.Application.LogCallback log = (text, stack, type) => { if (type == UnityEngine.LogType.Exception) thrown.Add(text); };
		UnityEngine.Application.logMessageReceived += log;
		try {
			foreach (string tab in new[] { "allianceTab", "newsTab" }) {
				Tap(tab);
				Assert.True(LoginFixture.RunUntil(() => !WorldMapPlay.Screen().Contains("label descriptionLabel: ")), tab + " lists none");
			}
		} finally {
			UnityEngine.Application.logMessageReceived -= log;
		}
		Assert.Empty(thrown);
		Tap("managementTab");
		Assert.True(LoginFixture.RunUntil(() => WorldMapPlay.Screen().Contains("label descriptionLabel: あなたの街へようこそ。")), "news listed again");
		Tap("OnClickCell");
		Shows<InformationDetail>();
		Assert.Contains("label infoDescription: 始めた翌日から、毎日最初のログインで宝箱を開けられます。", WorldMapPlay.Screen());
		Tap("windowBack");
		Shows<InformationTop>();
		Tap("windowBack");
		AtHomeAgain();
		Tap("OnClickInfoButton");
		Shows<InformationTop>();
		Assert.True(LoginFixture.RunUntil(() => G.newsService.InformationData != null), "news fetched again");
		Assert.Equal(new[] { false, true }, G.newsService.InformationData.ManagementInfo.Select(n => n.is_new));
		Tap("windowBack");
		AtHomeAgain();
	}

	// The options from the menu: music and sound effects off, the Facebook link on, the city's
	// growth notice switched; the language kept as it was (its dialog's OK with no other chosen);
	// the simple graphics, which restart the game: the settings come back as they were left (the
	// Facebook link's as the option service holds it: the screen sets no toggle from it). Then
	// English, reached by swiping the language list back, restarts the game in English, as the
	// login reports the server kept it; Japanese again restarts it in Japanese.
	[Fact]
	public void OptionsAreKeptOverTheRestart()
	{
		Tap("menuButton");
		Shows<HomeMenuDialog>();
		Tap("OnOptionClick");
		Shows<OptionBase>();
		Assert.Contains("toggle bgmToggle: on", WorldMapPlay.Screen());
		foreach (string toggle in new[] { "bgmToggle", "seToggle", "facebookToggle" }) Tap(toggle);
		Tap("OnPushNotificationClick");
		Shows<PushNotificationSettingDialog>();
		bool growth = DeviceInfo.Instance.CanNotificationCityGrowth;
		Tap("cityGrowthToggle");
		Tap("okButton");
		Shows<OptionBase>();
		Tap("OnChangeLanguageClick");
		Shows<LanguageSelectDialog>();
		Tap("OnOKButtonClick");
		Shows<OptionBase>();
		Tap("OnGraphicsQualitySettingClick");
		Shows<GraphicsQualitySettingDialog>();
		Tap("OnSimpleModeClick");
		Tap("OnOKButtonClick");
		Shows<UICommonDialog>();
		Tap("OnButton1Click");
		Shows<UICommonDialog>();
		Assert.Contains("ゲームを再起動します。", WorldMapPlay.Screen());
		Restart();
		Tap("menuButton");
		Shows<HomeMenuDialog>();
		Tap("OnOptionClick");
		Shows<OptionBase>();
		Assert.Contains("toggle bgmToggle: off\n  toggle seToggle: off\n  toggle voiceToggle: on", WorldMapPlay.Screen());
		Assert.True(Model.Instance.D.OptionService.CanConnectFacebook);
		Assert.Equal(GraphicsQualityController.GraphicsQuality.Simple, DeviceInfo.Instance.GraphicsQualityMode);
		Tap("OnPushNotificationClick");
		Shows<PushNotificationSettingDialog>();
		Assert.Contains("toggle cityGrowthToggle: " + (growth ? "off" : "on"), WorldMapPlay.Screen());
		Tap("okButton");
		Shows<OptionBase>();
		Tap("OnChangeLanguageClick");
		Shows<LanguageSelectDialog>();
		Func<string> shown = () => string.Join(" ", UISceneManager.Instance.Current.GetComponentsInChildren<UILabel>().Where(l => l.name == "languageLabelAOE").Select(l => l.text).OrderBy(t => t, StringComparer.Ordinal));
		Assert.Equal("日本語 繁體中文 한국어", shown());
		Assert.True(Player.Scenes.Swipe(150, 0));
		Assert.True(LoginFixture.RunUntil(() => shown() == "English 日本語 繁體中文"), "the list swiped back to its first language");
		ChangeLanguage("English", "言語をEnglishに変更しますか？ゲームを再起動します。", "ゲームを再起動します。");
		Assert.Equal(Sisters.LanguageCode.en, G.playerService.Language);
		Assert.Contains("label arenaMatchingInfoLabel: Arena", WorldMapPlay.Screen());
		Tap("menuButton");
		Shows<HomeMenuDialog>();
		Tap("OnOptionClick");
		Shows<OptionBase>();
		Tap("OnChangeLanguageClick");
		Shows<LanguageSelectDialog>();
		ChangeLanguage("日本語", "Change the language to 日本語? The game will restart.", "Game will restart.");
		Assert.Equal(Sisters.LanguageCode.ja, G.playerService.Language);
		Assert.Contains("label arenaMatchingInfoLabel: アリーナ", WorldMapPlay.Screen());
	}

	// The language dialog's cell of that name chosen and confirmed (each dialog's text in the
	// language shown): the server hears of it and the game restarts.
	static void ChangeLanguage(string name, string confirm, string restart)
	{
		Tap(name);
		Tap("OnOKButtonClick");
		Shows<UICommonDialog>();
		Assert.Contains("label textArea: " + confirm, WorldMapPlay.Screen());
		Tap("OnButton1Click");
		Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is UICommonDialog && WorldMapPlay.Screen().Contains("label textArea: " + restart + "\n")), "restart asked");
		Restart();
	}

	// The restart's dialog accepted: the splash and the title lead home again.
	static void Restart()
	{
		Tap("OnButton0Click");
		Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is Joga), "restarted");
		Tap("OnClickScreen");
		Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is Title), "title shown");
		Tap("OnClickStart");
		AtHomeAgain();
	}

	// Help from the menu: its two topics, a topic's pages and a page's text; the terms of use; the
	// copyright notices of the libraries that the game uses, a line each, the last swiped into
	// view; an inquiry whose notice is first cancelled (no mail), then accepted: the mail
	// application opens on the support address with the inquiry's kind as the subject.
	[Fact]
	public void HelpPagesTermsAndInquiry()
	{
		var opened = new List<string>();
		UnityEngine.Application.LogCallback log = (text, stack, type) => { if (text.StartsWith("OpenURL: ")) opened.Add(text.Substring(9)); };
		UnityEngine.Application.logMessageReceived += log;
		try {
			Tap("menuButton");
			Shows<HomeMenuDialog>();
			Tap("OnHelpClick");
			Shows<HelpMenuScreen>();
			Assert.Contains("button HelpMenuCell: 街\n  button HelpMenuCell: バトル", WorldMapPlay.Screen());
			Tap("HelpMenuCell");
			Assert.True(LoginFixture.RunUntil(() => WorldMapPlay.Screen().Contains("button HelpMenuCell: 技術のリセット")), "the city's pages");
			Tap("HelpMenuCell");
			Shows<HelpDetailScreen>();
			Assert.Contains("label descriptionLabel: ", WorldMapPlay.Screen());
			Tap("windowBack");
			Shows<HelpMenuScreen>();
			Tap("OnTermsClicked");
			Shows<TermsCtrl>();
			Assert.True(LoginFixture.RunUntil(() => WorldMapPlay.Screen().Contains("利用規約 / ゲームを始めるには本規約に同意してください。")), "the terms' text");
			Tap("windowBack");
			Shows<HelpMenuScreen>();
			Tap("OnCopyrightClicked");
			Shows<CopyrightScreen>();
			Assert.True(LoginFixture.RunUntil(() => WorldMapPlay.Screen().Contains("label titleLabel: NGUI\n  label descLabel: NGUI: Next-Gen UI kit. Copyright (c) Tasharen Entertainment Inc.\n  label titleLabel: GoKit")), "the notices");
			Assert.True(Player.Scenes.Swipe(0, 2000));
			Assert.True(LoginFixture.RunUntil(() => WorldMapPlay.Screen().Contains("label titleLabel: SQLCipher\n  label descLabel: SQLCipher. Copyright (c) Zetetic LLC.\n  label titleLabel: JetBrains.Annotations")), "the last notices swiped into view");
			Tap("windowBack");
			Shows<HelpMenuScreen>();
			Tap("OnInquiryClicked");
			Shows<InquiryScreen>();
			Tap("OnSendClicked");
			Shows<UICommonDialog>();
			Tap("OnButton0Click");
			Shows<InquiryScreen>();
			Assert.Empty(opened);
			Tap("OnSendClicked");
			Shows<UICommonDialog>();
			Tap("OnButton1Click");
			Shows<InquiryScreen>();
			Assert.StartsWith("mailto:support-jp@game-support.example?subject=", opened.Single());
			Tap("windowBack");
			Shows<HelpMenuScreen>();
			Tap("windowBack");
			Shows<HelpMenuScreen>();
			Tap("windowBack");
			Shows<HomeMenuDialog>();
			Tap("windowBack");
			AtHomeAgain();
		} finally {
			UnityEngine.Application.logMessageReceived -= log;
		}
	}
}
