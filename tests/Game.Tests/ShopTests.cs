using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataModelImplements;
using Xunit;
using static LoginFixture;

/// <summary>
/// The jobs of the Home screen's menu on the shipped rows, through the player's start and taps, in
/// one play from a new player's city (1000 of each resource, 50 gems, three heroes): the profile,
/// friends, the shop, gems from the store and the secret box.
/// </summary>
public class ShopTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "ShopTests-" + Guid.NewGuid().ToString("N"));
	readonly List<string> log = new List<string>();
	GameServer.Server server;

	public void Dispose()
	{
		LoginFixture.Stop(server, dir);
	}

	// A player past the city tutorial, at home; setup (the city's or another service's part) may
	// run before the Home scene loads.
	void AtHome(Action setup = null)
	{
		server = LoginFixture.Start(dir);
		LoginFixture.PastTutorial();
		server.Log = line => { lock (log) log.Add(line); };
		if (setup != null) setup();
		Game.Instance.ChangeScene(SceneName.Home, true);
		Until(() => global::Home.HomeCtrl.Instance != null && global::Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home, "home shown");
		LoginFixture.RunUnpaced(30);
		if (Current<UICommonDialog>()) Tap("OnButton0Click");
	}

	static bool Current<T>() { return UISceneManager.Instance.Current is T; }

	// A purchase done: gems paid (the price, where given), and the banner that tells of it gone.
	static Func<bool> Bought(int gems, int price = 0)
	{
		return () => (price > 0 ? G.playerService.VirtualMoney == gems - price : G.playerService.VirtualMoney < gems) && !Player.Scenes.Screens().Any(s => s is NotificationBanner);
	}

	// The texts of the current screen's labels of that name.
	static string[] Labels(string name)
	{
		return UISceneManager.Instance.Current.GetComponentsInChildren<UILabel>().Where(l => l.name == name).Select(l => l.text).ToArray();
	}

	// The draw's animation, tapped until it ends (a first tap skips it to its end) on what shows next.
	static void Reveal(string movie, Func<bool> shown)
	{
		for (int i = 0; i < 3 && Current<SecretBoxMovie>(); i++) {
			Tap(movie);
			for (int f = 0; f < 30 && !shown(); f++) LoginFixture.RunUnpaced(1);
		}
		Until(shown, "after " + movie);
	}

	static void Menu(string item, Func<bool> shown)
	{
		TapUntil("menuButton", Current<HomeMenuDialog>);
		TapUntil(item, shown);
	}

	// A building built at once (sped up with a gem) and the objective it meets reported achieved, as
	// the city reports it (the guide's objective, a mill, before any other).
	internal static void Achieve(int buildingClassId, int objectiveId)
	{
		G.city.Build(buildingClassId, 4 * buildingClassId - 2, 2);
		((Building)G.city.GetBuildingsByBuildingClassId(buildingClassId).Single()).ShortenTime();
		Until(() => G.city.GetBuildingsByBuildingClassId(buildingClassId).Single().Status == Sisters.BuildingStatus.AVAILABLE, "built");
		G.objectiveService.UpdateStatisticForInteriror();
		ServiceTests.Await<bool>(done => G.objectiveService.AchieveObjectives(new List<PersonObjective> { new PersonObjective(G.objectiveMRepos.GetObjectiveMaster(objectiveId)) }, () => done(true)));
	}

	// A second account's profile, as one of its own (the first account, still on the server, is
	// found by its ID): an empty name refused, a new one taken; the title won by a storehouse (its
	// present retrieved) and the second hero of the avatar list worn. An ID of nobody is refused;
	// the Facebook list links the account to the SNS and lists the friend that FACEBOOK_FRIENDS
	// names, the first account (linked to the SNS by its own login), whose row opens its profile.
	// The shop's sale tab's starter pack (15 gems: a ticket and 300 stone,
	// once), the item tab's ticket (10 gems), a tenth of the storage's food and, swiped into view
	// further down, a boost item (8 gems); the medal shop's ticket wants proof points the player
	// lacks; the purchase history lists the four (the first swiped into view), the gem history's
	// use tab the latest three spends with their gems (the oldest, the mill's speed-up, swiped
	// into view). Gems from
	// the store, which no test call set, are cancelled: no payment reaches the server. The secret
	// box opens its easy tutorial on the first visit; its friendship box wants friend points the player lacks; the hero box, paid with gems
	// instead of a ticket, gives its super rare hero, again breaks its limit, and past its last
	// limit break shows its reward (a war manual); a ticket gives the box's common hero, the result
	// screen's draw-again with the last ticket breaks its limit and counts no ticket left, its next
	// tap tells the tickets used up, and the box, gone back to, counts its gems instead; back in the city, the super rare hero is offered for sharing, and posted. A new
	// login finds all of it.
	[Fact]
	public void ProfileFriendsShopGemsAndSecretBox()
	{
		AtHome(() => {
			ServiceTests.Await<bool>(done => G.playerService.LoginSns(Sisters.SnsType.facebook, () => done(true)));
			Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", G.playerService.ID.ToString());
			ServiceTests.NewAccount("Second");
			Achieve(3, 1200);
			Achieve(7, 101);
		});
		Assert.True(G.objectiveService.GetIsAchievedFlag(101));
		List<DataModel.IRewardElement> presents = ServiceTests.Await<List<DataModel.IRewardElement>>(done => G.rewardService.GetNotOpenedList(done));
		ServiceTests.Await<DataModel.IRewardRetrieveResult>(done => G.rewardService.Retrieve(presents.Select(r => r.ID).ToList(), done));

		Menu("OnProfileClick", Current<Profile>);
		TapUntil("OnClickEditName", () => UISceneManager.Instance.Current.GetComponentsInChildren<UIInput>().Any(i => i.isSelected));
		Assert.True(Player.Scenes.Type("\b\b\b\b\b\b"));
		Until(Current<UICommonDialog>, "empty name refused");
		Assert.Equal(new[] { "名前を入力してください。" }, Labels("textArea"));
		Tap("OnButton0Click");
		TapUntil("OnClickEditName", () => UISceneManager.Instance.Current.GetComponentsInChildren<UIInput>().Any(i => i.isSelected));
		Assert.True(Player.Scenes.Type("\b\b\b\b\b\bKnight"));
		Until(Current<UICommonDialog>, "rename asked");
		TapUntil("OnButton1Click", () => G.playerService.Name == "Knight");
		TapUntil("OnClickEditTitle", () => Current<ProfileTitleList>() && Labels("nameLabel").Length > 0);
		Assert.Equal(new[] { "蔵番" }, Labels("nameLabel"));
		TapUntil("OnCellClick", () => G.playerService.TitleID == 101 && Current<Profile>());
		Assert.Contains("蔵番", Labels("nameLabel"));
		int icon = G.playerService.IconHeroMID;
		TapUntil("OnClickAvatar", () => Current<HeroListScreen>() && Labels("rotateCountLabel").SequenceEqual(new[] { "- 1 / 3 -" }));
		TapUntil("btnArrowRight", () => Labels("rotateCountLabel").SequenceEqual(new[] { "- 2 / 3 -" }));
		TapUntil("OnHeroSelectClick", () => Current<Profile>() && G.playerService.IconHeroMID != icon);
		icon = G.playerService.IconHeroMID;
		TapUntil("windowBack", () => UISceneManager.Instance.Current is UIHomeScene);

		Menu("OnIdSearchClick", Current<IdSearchScreen>);
		Assert.True(Player.Scenes.Type("1"));
		TapUntil("OnIdSearchClick", Current<Profile>);
		Assert.Equal(new[] { "Tester" }, Labels("NameLabel"));
		TapUntil("windowBack", Current<IdSearchScreen>);
		Assert.True(Player.Scenes.Type("\b99"));
		TapUntil("OnIdSearchClick", Current<UICommonDialog>);
		Assert.Equal(new[] { "このIDのプレイヤーはいません。" }, Labels("textArea"));
		Tap("OnButton0Click");
		TapUntil("windowBack", () => UISceneManager.Instance.Current is UIHomeScene);
		Menu("OnFacebookClick", Current<FacebookFriendBase>);
		TapUntil("OnLoginClicked", () => G.playerService.SnsType == Sisters.SnsType.facebook);
		Until(() => Labels("nameLabel").Contains("Tester"), "the friend's row");
		TapUntil("OnClickPanel", () => Current<Profile>() && Labels("NameLabel").Contains("Tester"));
		Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", null);
		TapUntil("windowBack", Current<FacebookFriendBase>);
		TapUntil("windowBack", () => UISceneManager.Instance.Current is UIHomeScene);

		DataModel.ResourceSet before = G.city.Resource;
		int gems = G.playerService.VirtualMoney, tickets = G.itemService.GetItemById(1000).Amount;
		Menu("OnShopClick", Current<ShopBase>);
		TapUntil("OnCellClick", Current<ShopPurchaseDialog>);
		TapUntil("OnBuyClick", Bought(gems, 15));
		Tap("OnItemClick");
		TapUntil("OnCellClick ゴールドチケット x 1", Current<ShopPurchaseDialog>);
		Assert.Empty(Labels("contentNameLabel2"));
		TapUntil("OnBuyClick", Bought(gems - 15, 10));
		TapUntil("OnCellClick 食料 +10%", Current<ShopPurchaseDialog>);
		TapUntil("OnBuyClick", Bought(gems - 25));
		gems = G.playerService.VirtualMoney;
		Assert.True(Player.Scenes.Swipe(-300, 0));
		Until(() => Labels("itemNameLabel").Contains("戦の角笛 x 1"), "the boost items swiped into view");
		TapUntil("OnCellClick 戦の角笛 x 1", Current<ShopPurchaseDialog>);
		TapUntil("OnBuyClick", Bought(gems, 8));
		Assert.Equal(1, G.itemService.GetItemById(401).Amount);
		gems -= 8;
		Tap("OnProofPointClick");
		TapUntil("OnCellClick", Current<ShopPurchaseDialog>);
		TapUntil("OnBuyClick", Current<UICommonDialog>);
		Assert.Equal(new[] { "勲章が足りません。" }, Labels("textArea"));
		Tap("OnButton0Click");
		TapUntil("OnShopLogClick", () => Current<ShopBuyHistory>() && Labels("itemNameLabel").Length == 3);
		Assert.Equal(new[] { "戦の角笛", "食料", "ゴールドチケット" }, Labels("itemNameLabel"));
		Assert.True(Player.Scenes.Swipe(-300, 0));
		Until(() => Labels("itemNameLabel").Contains("スターターパック"), "the first purchase swiped into view");
		TapUntil("windowBack", Current<ShopBase>);
		Tap("OnGemPurchaseLogClick");
		TapUntil("OnHoldingsClick", () => Labels("totalVirtualMoney").Any(t => t != ""));
		Assert.Equal(new[] { "所持ジェム：" + G.playerService.VirtualMoney, "無償ジェム：" + G.playerService.VirtualMoney }, Labels("totalVirtualMoney").Concat(Labels("freeVirtualMoney")));
		TapUntil("OnUseHistoryClick", () => Labels("usePlaceLabel").Length == 3);
		Assert.Equal(new[] { "戦の角笛", "食料", "ゴールドチケット" }, Labels("usePlaceLabel"));
		Assert.Equal(new[] { 8, 1, 10 }.Select(n => n + " ジェム (無償: " + n + " ジェム)"), Labels("useNumLabel"));
		Assert.True(Player.Scenes.Swipe(-300, 0));
		Until(() => Labels("usePlaceLabel").Contains("building_shorten_time_build"), "the oldest spend swiped into view");
		TapUntil("windowBack", Current<ShopBase>);
		Assert.Null(Jackpot.Billing.GoogleInAppBilling.PurchaseAnswer);
		Tap("OnGemClick");
		TapUntil("OnCellClick", Current<UICommonDialog>);
		Assert.StartsWith("購入をキャンセルしました。", Labels("textArea").Single());
		Tap("OnButton0Click");
		Assert.Equal(new[] { gems, tickets + 2, 300 }, new[] { G.playerService.VirtualMoney, G.itemService.GetItemById(1000).Amount, G.city.Resource.Stone - before.Stone });
		Assert.True(G.city.Resource.Food > before.Food);
		TapUntil("windowBack", () => UISceneManager.Instance.Current is UIHomeScene);

		int heroes = G.deckService.GetOwnHeroes().Count;
		Menu("OnSecretBoxClick", Current<EasyTutorialUI>);
		TapUntil("OnClickNext", Current<SecretBoxScreen>);
		TapUntil("OnButtonClick", Current<UICommonDialog>);
		Assert.Equal(new[] { "フレンドポイントが足りません。" }, Labels("textArea"));
		Tap("OnButton0Click");
		Tap("OnTabClick");
		TapUntil("OnPressChangeTicketButton", Current<SecretBoxChangeTicketDialog>);
		Tap("OnClick " + gems + "ジェム");
		TapUntil("OnClickOK", Current<SecretBoxScreen>);
		TapUntil("OnButtonClick", Current<SecretBoxMovie>);
		Reveal("Gacha_Money_SR(Clone)", Current<HeroDetailScreen>);
		Assert.Equal(new[] { gems - 10, heroes + 1 }, new[] { G.playerService.VirtualMoney, G.deckService.GetOwnHeroes().Count });
		TapUntil("secretBoxButton", Current<SecretBoxMovie>);
		Reveal("Gacha_Money_SR(Clone)", Current<HeroLimitBreakDialog>);
		Assert.Equal(new[] { "4", "5" }, Labels("beforeLevelCapLabel").Concat(Labels("afterLevelCapLabel")));
		TapUntil("touchArea", Current<HeroDetailScreen>);
		TapUntil("secretBoxButton", Current<SecretBoxMovie>);
		Reveal("Gacha_Money_SR(Clone)", Current<HeroLimitBreakDialog>);
		Func<string, string> sprite = name => UISceneManager.Instance.Current.GetComponentsInChildren<UISprite>().Single(x => x.name == name).spriteName;
		Until(() => sprite("maxLimitBreakRewardItems0") == "item-enchant-large", "the reward shown");
		Assert.Equal(new[] { "1" }, Labels("maxLimitBreakRewardCount0"));
		TapUntil("touchArea", Current<HeroDetailScreen>);
		TapUntil("windowBack", Current<SecretBoxScreen>);
		TapUntil("OnPressChangeTicketButton", Current<SecretBoxChangeTicketDialog>);
		Tap("OnClick ゴールドチケット（所持" + (tickets + 2) + "枚）");
		TapUntil("OnClickOK", Current<SecretBoxScreen>);
		TapUntil("OnButtonClick", Current<SecretBoxMovie>);
		Reveal("Gacha_Money_R(Clone)", Current<HeroDetailScreen>);
		Assert.Equal(new[] { gems - 30, heroes + 2, tickets + 1 }, new[] { G.playerService.VirtualMoney, G.deckService.GetOwnHeroes().Count, G.itemService.GetItemById(1000).Amount });
		Func<string[]> owned = () => UISceneManager.Instance.Current.GetComponentsInChildren<SecretBoxOwnValue>().Single().GetComponentsInChildren<UILabel>()
			.Where(l => l.name == "titleLabel" || l.name == "valueLabel").Select(l => l.text).ToArray();
		Assert.Equal(new[] { "所持チケット", "1" }, owned());
		TapUntil("secretBoxButton", Current<SecretBoxMovie>);
		Reveal("Gacha_Money_R(Clone)", Current<HeroLimitBreakDialog>);
		TapUntil("touchArea", Current<HeroDetailScreen>);
		Assert.Equal(new[] { "所持チケット", "0" }, owned());
		TapUntil("secretBoxButton", Current<UICommonDialog>);
		Assert.Equal(new[] { "チケットを使い切りました。" }, Labels("textArea"));
		TapUntil("OnButton0Click", Current<HeroDetailScreen>);
		TapUntil("windowBack", () => Current<SecretBoxScreen>() && UISceneManager.Instance.Current.Status == BasicUIState.Active);
		Assert.Equal(new[] { "所持ジェム", (gems - 30).ToString() }, owned());
		TapUntil("windowBack", () => Current<SNSPostDialog>() && UISceneManager.Instance.Current.Status == BasicUIState.Active);
		Assert.Equal(new[] { "Knightのもとにジャンヌが仲間入りしました！" }, Labels("topLabel"));
		TapUntil("facebookButton", () => UISceneManager.Instance.Current is UIHomeScene);
		Menu("OnItemClick", () => Current<HomeHorizontalListUI>() && UISceneManager.Instance.Current.Status == BasicUIState.Active);
		LoginFixture.NoKeyShown("the item list");

		Assert.True(ServiceTests.Await<bool>(done => Model.Instance.Login(() => done(true), false)));
		Assert.Equal(new object[] { "Knight", 101, icon, Sisters.SnsType.facebook }, new object[] { G.playerService.Name, G.playerService.TitleID, G.playerService.IconHeroMID, G.playerService.SnsType });
		Assert.Equal(new[] { gems - 30, heroes + 2, tickets, 1, 1 }, new[] { G.playerService.VirtualMoney, G.deckService.GetOwnHeroes().Count, G.itemService.GetItemById(1000).Amount, G.deckService.GetOwnHeroes().Single(h => h.HeroMId == 100).LevelCapUpCount, G.itemService.GetItemById(21).Amount });
		lock (log) {
			Assert.Equal(4, log.Count(l => l.Contains(" bought ")));
			Assert.Equal(5, log.Count(l => l.Contains(" drew hero ")));
			Assert.Contains(log, l => l.Contains("/google/pre_purchase -> ok"));
			Assert.DoesNotContain(log, l => l.Contains("/google/purchase"));
		}
	}
}
