using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataModel;
using DataModel.HelpClasses;
using DataModelImplements;
using Sisters;
using Xunit;

/// <summary>
/// The player's services after the game's own start and login against the server stand-in: one
/// call of each service reaching its server path, and what the service reports after the reply.
/// </summary>
public class ServiceTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "ServiceTests-" + Guid.NewGuid().ToString("N"));
	readonly List<string> log = new List<string>();
	GameServer.Server server;
	int me;

	// The player past the city tutorial: calls that save the city first wait for its end.
	void Start(params string[] masterRows)
	{
		server = LoginFixture.Start(dir, string.Join("\n", masterRows));
		LoginFixture.PastTutorial();
		server.Log = line => { lock (log) log.Add(line); };
		me = G.playerService.ID;
	}

	public void Dispose()
	{
		LoginFixture.Stop(server, dir);
	}

	/// <summary>Makes the call and runs frames until its callback has the answer.</summary>
	internal static T Await<T>(Action<Action<T>> call)
	{
		T answer = default(T);
		bool done = false;
		call(a => { answer = a; done = true; });
		Assert.True(LoginFixture.RunUntil(() => done), "no answer");
		return answer;
	}

	/// <summary>Another account made on the device and logged in, as the name entry makes it; the one before stays on the server.</summary>
	internal static void NewAccount(string name)
	{
		Await<bool>(done => Model.Instance.CreateAccount(name, CivilizationType.BRITONS, LanguageCode.en, null, () => done(true)));
		LoginFixture.PastTutorial();
	}

	// An application to an alliance, with an embassy standing: an auto-join alliance with room
	// takes the player in at once (no application stays) and is the alliance the service then
	// reports, the player among its members; another keeps the application and the player is in
	// none; a full one calls the full-alliance callback.
	[Theory]
	[InlineData(true, 10, "joined")]
	[InlineData(false, 10, "applied")]
	[InlineData(true, 1, "full")]
	public void JoinApplicationToAnAlliance(bool autoJoin, int maxMember, string outcome)
	{
		Start();
		G.city.Build(60, 4, 4);
		long id = server.AddAlliance(server.AddPlayer("Leader"), "Knights", autoJoin, maxMember);
		string result = Await<string>(done => G.allianceService.SendJoinApplication(id, a => done(a == null ? "joined" : "applied"),
			null, null, null, () => done("full"), () => done("no embassy"), null, null));
		Assert.Equal(outcome, result);
		PrivateAlliance alliance = null;
		IList<AllianceMemberWithPersonInfo> members = Await<IList<AllianceMemberWithPersonInfo>>(done => G.allianceService.GetAllianceInfo((a, m) => { alliance = a; done(m); }));
		Assert.Equal(outcome == "joined" ? id : (long?)null, alliance == null ? (long?)null : alliance.id);
		Assert.Equal(outcome == "joined", members.Any(m => m.person.id == me));
		AllianceJoinAppWithAllianceInfo application = G.allianceService.GetAllianceApplicationFromMe();
		Assert.Equal(outcome == "applied" ? id : (long?)null, application == null ? (long?)null : application.alliance.id);
	}

	// Retrieving one of two presents: the box the service reports loses it and the possession
	// gains its amount; asking for it again reports it gone and changes nothing.
	[Fact]
	public void RetrievedPresentLeavesTheBoxForThePossession()
	{
		Start();
		long gems = server.GiveReward(me, GameElementType.money, 0, 50, "gift");
		long wood = server.GiveReward(me, GameElementType.wood, 0, 300, "gift");
		G.rewardService.ClearRewardListCache();	// as the box screen opens
		Assert.Equal(new[] { wood, gems }, Await<List<IRewardElement>>(done => G.rewardService.GetNotOpenedList(done)).Select(r => r.ID));
		Assert.Equal(2, G.rewardService.GetCountNotOpenedList());
		IRewardRetrieveResult result = Await<IRewardRetrieveResult>(done => G.rewardService.Retrieve(new List<long> { gems }, done));
		Assert.Equal(new[] { gems }, result.Retrieved.Select(r => r.ID));
		Assert.Equal(1, G.rewardService.GetCountNotOpenedList());
		Assert.Equal(new[] { wood }, Await<List<IRewardElement>>(done => G.rewardService.GetNotOpenedList(done)).Select(r => r.ID));
		Assert.Equal(50, G.playerService.VirtualMoney);
		result = Await<IRewardRetrieveResult>(done => G.rewardService.Retrieve(new List<long> { gems }, done));
		Assert.True(result.FailedExistence);
		Assert.Empty(result.Retrieved);
		Assert.Equal(1, G.rewardService.GetCountNotOpenedList());
		Assert.Equal(50, G.playerService.VirtualMoney);
	}

	// A purchase with the store stand-in unset: it ends cancelled, the server hears of no
	// payment, and the gem balance (free gems from a present) stays as it was.
	[Fact]
	public void UnpaidPurchaseLeavesTheBalanceAsItWas()
	{
		Start("INSERT INTO managed_virtual_money_m VALUES (1, 1, NULL);");
		long gift = server.GiveReward(me, GameElementType.money, 0, 100, "gift");
		Await<IRewardRetrieveResult>(done => G.rewardService.Retrieve(new List<long> { gift }, done));
		IVirtualMoneyBalance before = Await<IVirtualMoneyBalance>(done => G.purchaseService.GetMoneyBalance(DisplayableVirtualMoneyCategory.Gem, done));
		Assert.Equal(100, before.FreeVirtualMoney);
		Jackpot.Billing.GoogleInAppBilling.PurchaseAnswer = null;
		Jackpot.Billing.PurchaseError error = Await<Jackpot.Billing.PurchaseError>(done =>
			DefaultPurchaseCommand.Instance.Purchase(new Jackpot.Billing.Product("gem_100", "120", "120", "JPY"), () => done(null), done));
		Assert.True(error != null && error.IsCancelled);
		IVirtualMoneyBalance after = Await<IVirtualMoneyBalance>(done => G.purchaseService.GetMoneyBalance(DisplayableVirtualMoneyCategory.Gem, done));
		Assert.Equal(new[] { 100, 100, 0 }, new[] { after.TotalVirtualMoney, after.FreeVirtualMoney, after.PurchasedVirtualMoney });
		Assert.Equal(100, G.playerService.VirtualMoney);
		lock (log) {
			Assert.Contains(log, l => l.Contains("/google/pre_purchase -> ok"));
			Assert.DoesNotContain(log, l => l.Contains("/google/purchase"));
		}
	}

	// Gems from a present, as play would bring them.
	void GiveGems(int amount)
	{
		long gift = server.GiveReward(me, GameElementType.money, 0, amount, "gift");
		Await<IRewardRetrieveResult>(done => G.rewardService.Retrieve(new List<long> { gift }, done));
	}

	// A shop item bought with gems: its price leaves the balance and the commodity's amount of
	// the item comes in, on the client and (a new login) on the server; the buying log lists it.
	[Fact]
	public void BoughtShopItemSpendsItsPrice()
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Start("INSERT INTO item_m VALUES (900, 1, 'POTION', '', '', 2, 0, NULL, '', '', 1);",
			string.Format("INSERT INTO shop_commodity_m VALUES (900, 2, 'POTION', '', {0}, {1}, 10, 900, 1, 30, 0, 0, 2, 0, '', 1);", now - 60, now + 3600));
		GiveGems(100);
		Assert.Equal(DataModel.ShopClasses.BuyStatus.OK, G.shopService.GetStatusBuy(900, 30, 1));
		DataModel.ShopClasses.BuyResponse bought = Await<DataModel.ShopClasses.BuyResponse>(done => G.shopService.Buy(900, 30, 1, done, null, null, null, null, null, null, null, null));
		Assert.NotNull(bought);
		Assert.Equal(new[] { 70, 2 }, new[] { G.playerService.VirtualMoney, G.itemService.GetItemById(900).Amount });
		IList<IShopBuyingLog> logs = Await<IList<IShopBuyingLog>>(done => G.shopService.GetLogs(done));
		Assert.Equal(new[] { "30 x1" }, logs.Select(l => l.Cost + " x" + l.BoughtAmount));
		Assert.True(Await<bool>(done => Model.Instance.Login(() => done(true), false)));
		Assert.Equal(new[] { 70, 2 }, new[] { G.playerService.VirtualMoney, G.itemService.GetItemById(900).Amount });
	}

	// Two purchases of one commodity: one limited to a single purchase sells once, then calls
	// the limit's callback; one priced in proof points the player lacks calls its callback.
	// Only what sold is paid and given.
	[Theory]
	[InlineData(ShopCostType.money, 1, "bought limit", 70, 2)]
	[InlineData(ShopCostType.proof_point, 0, "proof proof", 100, 0)]
	public void ShopPurchaseBeyondItsMeans(ShopCostType costType, int limit, string outcomes, int gems, int items)
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Start("INSERT INTO item_m VALUES (900, 1, 'POTION', '', '', 2, 0, NULL, '', '', 1);",
			string.Format("INSERT INTO shop_commodity_m VALUES (900, 2, 'POTION', '', {0}, {1}, 10, 900, {2}, 30, {3}, 0, 2, 0, '', 1);", now - 60, now + 3600, (int)costType, limit));
		GiveGems(100);
		Func<string> buy = () => Await<string>(done => G.shopService.Buy(900, 30, 1, r => done("bought"), null, null, null, null, null, null, () => done("limit"), () => done("proof")));
		Assert.Equal(outcomes, buy() + " " + buy());
		Assert.Equal(new[] { gems, items }, new[] { G.playerService.VirtualMoney, G.itemService.GetItemById(900).Amount });
	}

	// Items bought straight from a list (as the boost screen does), the same item twice: each is
	// charged at its shop price and both come in, on the client and (a new login) on the server.
	[Fact]
	public void DirectlyBoughtItemsAreEachCharged()
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Start("INSERT INTO item_m VALUES (900, 1, 'POTION', '', '', 2, 0, NULL, '', '', 1);",
			string.Format("INSERT INTO shop_commodity_m VALUES (900, 2, '', '', {0}, {1}, 10, 900, 1, 30, 0, 0, 1, 0, '', 1);", now - 60, now + 3600));
		GiveGems(100);
		IMyItem item = G.itemService.GetItemById(900);
		Assert.Equal("bought", Await<string>(done => G.itemService.BuyItem(new List<IMyItem> { item, item }, () => done("bought"), () => done("short"), () => done("period"), () => done("limit"))));
		Assert.Equal(new[] { 40, 2 }, new[] { G.playerService.VirtualMoney, G.itemService.GetItemById(900).Amount });
		Assert.True(Await<bool>(done => Model.Instance.Login(() => done(true), false)));
		Assert.Equal(new[] { 40, 2 }, new[] { G.playerService.VirtualMoney, G.itemService.GetItemById(900).Amount });
	}

	// A draw from a gem box: its cost leaves the balance and a hero of its drop list joins the
	// player, on the client and (a new login) on the server.
	[Fact]
	public void SecretBoxDrawSpendsItsCostForAHero()
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Start(string.Format("INSERT INTO secret_box_m VALUES (900, 1, 9, 'BOX', 1, 50, {0}, {1}, NULL, NULL, '', '', 1);", now - 60, now + 3600),
			"INSERT INTO secret_box_drop_group_m VALUES (9, 1, 100);", "INSERT INTO secret_box_drop_m VALUES (900, 1, 1, 10);");
		GiveGems(60);
		int heroes = G.deckService.GetOwnHeroes().Count;
		ISecretBox box = G.secretBoxService.GetActiveSecretBox(900);
		SecretBoxResult result = Await<SecretBoxResult>(done => G.secretBoxService.SecretBoxUse(box, done, () => done(null)));
		Assert.Equal(1, result.GainHero.HeroMId);
		Assert.Equal(new[] { 10, heroes + 1 }, new[] { G.playerService.VirtualMoney, G.deckService.GetOwnHeroes().Count });
		Assert.True(Await<bool>(done => Model.Instance.Login(() => done(true), false)));
		Assert.Equal(new[] { 10, heroes + 1 }, new[] { G.playerService.VirtualMoney, G.deckService.GetOwnHeroes().Count });
	}

	// Objectives met on the client, reported with the one of a locked group first: the server
	// takes the unlocking one (its reward pack goes to the present box) and the other only in a
	// later report, once; the service then shows both achieved.
	[Fact]
	public void ObjectiveOfALockedGroupIsAchievedAfterItsKey()
	{
		Start("INSERT INTO objective_m VALUES (901, 'OBJ_A', 6001, 1, '', 1, 1, 901, NULL, 1), (902, 'OBJ_B', 6002, 1, '', 1, 1, 902, NULL, 1);",
			"INSERT INTO objective_reward_pack_m VALUES (901, 1, 6, 0, 10, 0), (902, 1, 3, 0, 100, 0);", "INSERT INTO objective_group_unlock_m VALUES (6002, 901);");
		G.objectiveService.UpdateObjectiveCriteriaIncr(ObjectiveGroup.save_deck, 1);
		G.objectiveService.UpdateObjectiveCriteriaIncr(ObjectiveGroup.merge_enchant, 1);
		Func<int, DataModelImplements.PersonObjective> objective = id => new DataModelImplements.PersonObjective(G.objectiveMRepos.GetObjectiveMaster(id));
		Await<bool>(done => G.objectiveService.AchieveObjectives(new List<DataModelImplements.PersonObjective> { objective(902), objective(901) }, () => done(true)));
		Assert.Equal(new[] { true, false }, new[] { G.objectiveService.GetIsAchievedFlag(901), G.objectiveService.GetIsAchievedFlag(902) });
		Assert.Equal(new[] { GameElementType.money }, Await<List<IRewardElement>>(done => G.rewardService.GetNotOpenedList(done)).Select(r => r.GameElementType));
		Await<bool>(done => G.objectiveService.AchieveObjectives(new List<DataModelImplements.PersonObjective> { objective(902), objective(901) }, () => done(true)));
		Assert.True(G.objectiveService.GetIsAchievedFlag(902));
		G.rewardService.ClearRewardListCache();
		Assert.Equal(new[] { GameElementType.wood, GameElementType.money }, Await<List<IRewardElement>>(done => G.rewardService.GetNotOpenedList(done)).Select(r => r.GameElementType));
	}

	// Two operators' news: the one marked read and sent is no longer new in the next fetch.
	[Fact]
	public void ReadNewsIsNoLongerNew()
	{
		Start();
		long first = server.AddNews(me, InformationCategory.operation_news, "NEWS_1", "");
		long second = server.AddNews(me, InformationCategory.operation_news, "NEWS_2", "");
		Await<bool>(done => G.newsService.FetchInformations(() => done(true)));
		Assert.Equal(2, G.newsService.UnreadInformationCount);
		G.newsService.MarkInformationRead(InformationCategory.operation_news, first);
		Assert.Equal(1, G.newsService.UnreadInformationCount);
		Await<bool>(done => G.newsService.ReadInformation(InformationCategory.operation_news, () => done(true)));
		Await<bool>(done => G.newsService.FetchInformations(() => done(true)));
		Assert.Equal(new[] { second + ":True", first + ":False" }, G.newsService.InformationData.ManagementInfo.Select(n => n.id + ":" + n.is_new));
	}

	// A friend request to another player: the service reports OTHER before and REQUESTED after,
	// as does a new login's service from the server's lists.
	[Fact]
	public void FriendRequestMakesThePlayerRequested()
	{
		Start();
		int other = server.AddPlayer("Other");
		Assert.Equal(FriendType.OTHER, Await<FriendType>(done => G.friendService.GetFriendType(other, done)));
		FriendRequestWithPersonInfo sent = Await<FriendRequestWithPersonInfo>(done => G.friendService.SendFriendRequest(other, done, null, null));
		Assert.Equal(other, sent.person.id);
		Assert.Equal(FriendType.REQUESTED, Await<FriendType>(done => G.friendService.GetFriendType(other, done)));
		G.friendService = new FriendService();
		Assert.Equal(FriendType.REQUESTED, Await<FriendType>(done => G.friendService.GetFriendType(other, done)));
	}

	// help_m rows by big category in master order: a page is New until changed once, then Read,
	// and its big category Read once all its pages are; direct_help_m points at one page.
	[Fact]
	public void HelpPageIsReadOnceChanged()
	{
		Start("INSERT INTO help_m VALUES ('HELP_A', 'HELP_A1', 'D', ''), ('HELP_B', 'HELP_B1', 'D', ''), ('HELP_A', 'HELP_A2', 'D', '');",
			"INSERT INTO direct_help_m VALUES (3, 'HELP_A', 'HELP_A2');");
		List<IHelpBigCategory> bigs = G.helpService.GetBigCategories();
		Assert.Equal(new[] { "HELP_A", "HELP_B" }, bigs.Select(b => b.Title));
		IList<IHelpSmallCategory> pages = bigs[0].GetSmallCategoryList();
		Assert.Equal(new[] { "HELP_A1", "HELP_A2" }, pages.Select(p => p.Title));
		Assert.True(pages[0].ChangeState());
		Assert.False(pages[0].ChangeState());
		Assert.Equal(new[] { CategoryState.Read, CategoryState.New }, pages.Select(p => p.GetState()));
		Assert.Equal(CategoryState.New, bigs[0].GetBigCategoryState());
		IHelpSmallCategory arena = G.helpService.GetSmallCategoyByHelpType(DirectHelpType.arena);
		Assert.Equal("HELP_A2", arena.Title);
		Assert.True(arena.ChangeState());
		Assert.Equal(CategoryState.Read, bigs[0].GetBigCategoryState());
		Assert.Equal(CategoryState.New, bigs[1].GetBigCategoryState());
	}

	// A battle of the running chronicle's first scenario: a win clears it (CLEARED) and opens the
	// next (NOT_CLEARED instead of LOCKED) in the chronicle the service then reports; a loss
	// changes nothing.
	[Theory]
	[InlineData(BattleFinishReason.WIN_BUILD, CampaignLevelStatus.CLEARED, CampaignLevelStatus.NOT_CLEARED)]
	[InlineData(BattleFinishReason.LOSE_BUILD, CampaignLevelStatus.NOT_CLEARED, CampaignLevelStatus.LOCKED)]
	public void ChronicleBattleResult(BattleFinishReason reason, CampaignLevelStatus first, CampaignLevelStatus second)
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Start(string.Format("INSERT INTO chronicle_m VALUES (1, {0}, {1}, 'CHRONICLE', '', '', {0}, {1});", now - 60, now + 3600),
			"INSERT INTO chronicle_scenario_m (chronicle_id, chronicle_scenario_id, time_limit_sec, map_id, enemy_civ, enemy_age) VALUES (1, 11, 180, 1, 1, 1), (1, 12, 180, 1, 1, 1);");
		IChronicle chronicle = G.chronicleService.Chronicle;
		Assert.Equal(new[] { CampaignLevelStatus.NOT_CLEARED, CampaignLevelStatus.LOCKED }, chronicle.Scenarios.Select(s => s.Status));
		Assert.True(Await<bool>(done => G.chronicleService.BattleStart((ChronicleScenario)chronicle.Scenarios[0], new List<int>(), done, null, null, null)));
		Await<List<ChronicleScenarioStatus>>(done => Assert.True(G.chronicleService.ReportBattleFinish(reason, (rewards, statuses) => done(statuses), null)));
		Assert.Equal(new[] { first, second }, G.chronicleService.Chronicle.Scenarios.Select(s => s.Status));
	}

	// The end of the city tutorial (/person/tutorial_clear): the present waiting comes back as its
	// reward, and the progress stays cleared at the next login.
	[Fact]
	public void TutorialEndIsKeptCleared()
	{
		server = LoginFixture.Start(dir);
		server.GiveReward(G.playerService.ID, GameElementType.wood, 0, 300, "gift");
		Assert.False(G.playerService.IsTutorialClear);
		IList<ITutorialReward> rewards = Await<IList<ITutorialReward>>(done => G.playerService.EndTutorial(done));
		Assert.Equal(new[] { 300 }, rewards.Select(r => r.Num));
		Assert.True(G.playerService.IsTutorialClear);
		Await<bool>(done => Model.Instance.Login(() => done(true), false));
		Assert.True(G.playerService.IsTutorialClear);
	}

	// A player in an alliance logs in again: the alliance service holds it and its members.
	[Fact]
	public void ReloginKeepsTheAlliance()
	{
		Start();
		long id = server.AddAlliance(me, "Knights", false, 10);
		Await<bool>(done => Model.Instance.Login(() => done(true), false));
		Assert.Equal(id, G.allianceService.MyAlliance.id);
		Assert.Equal(new[] { me }, G.allianceService.MyAllianceMemberList.Select(m => m.person.id));
	}

	// A move to another world channel of three (one player each): an empty one takes the player,
	// who is then online there; the channel of the device's first account is full.
	[Fact]
	public void WorldChatChannelChange()
	{
		Start("UPDATE aoe_constant SET constant_value = 3 WHERE constant_key = 'WORLD_CHAT_ROOM_NUMBER_LIMIT';",
			"UPDATE aoe_constant SET constant_value = 1 WHERE constant_key = 'WORLD_CHAT_ROOM_PLAYER_LIMIT';");
		NewAccount("Second");
		Await<bool>(done => G.chatService.ChatLogin(() => done(true), null, null));
		Func<int, string> change = n => Await<string>(done => G.chatService.ChangeWorldChatChannel(n, () => done("changed"), () => done("invalid"), () => done("maintenance"), () => done("full"), () => done("unauthorized")));
		Assert.Equal(new[] { "changed", "full" }, new[] { change(2), change(1) });
		Assert.EndsWith("_2", G.chatService.KMSWorldChannelId);
		Assert.Equal(1, Await<int>(done => G.chatService.GetOnlineUserCount(G.chatService.KMSWorldChannelId, done)));
	}

	// A data link made on one device is taken up on another that has its own account: the link
	// names the first account, which the other device overwrites its own with and logs in as.
	[Fact]
	public void DataLinkMovesTheAccount()
	{
		Start();
		var link = new PersonDataLink(DataLinkServiceType.google_play, "player-1", "passcode");
		Assert.Equal("linked", Await<string>(done => G.dataLinkService.Link(link, false, () => done("linked"), p => done("linked to " + p.id))));
		NewAccount("Other device");
		LinkedPerson linked = Await<LinkedPerson>(done => G.dataLinkService.Link(link, false, () => done(null), done));
		Assert.Equal(me, linked.id);
		Await<bool>(done => G.dataLinkService.Overwrite(link, linked.id, () => done(true)));
		Await<bool>(done => new AccountService().Transfer(() => done(true), link, linked));
		Await<bool>(done => Model.Instance.Login(() => done(true), false));
		Assert.Equal(new object[] { me, "Tester" }, new object[] { G.playerService.ID, G.playerService.Name });
	}
}
