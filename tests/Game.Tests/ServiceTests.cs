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

	/// <summary>Another account made on the device and logged in, as the name entry makes it; the one before stays on the server.
	/// The device's backup of the city commands last sent is cleaned up, as a new device's first download does (it is none of the new account's).</summary>
	internal static void NewAccount(string name)
	{
		InteriorCommandManager.Instance.Cleanup();
		Await<bool>(done => Model.Instance.CreateAccount(name, CivilizationType.BRITONS, LanguageCode.en, null, () => done(true)));
		LoginFixture.PastTutorial();
	}

	/// <summary>The city tutorial's end, its soldiers' pool filled, once the city stands on the login's time, as it does
	/// when a player gets there: the game's clock takes the server's time at the frame after the login, and a tutorial
	/// ended before it found the buildings still under construction, with no room for soldiers.</summary>
	internal static void EndTutorial()
	{
		Assert.True(LoginFixture.RunUntil(() => G.city.SoldierPoolVacancy > 0), "the city on the login's time");
		Await<bool>(done => G.playerService.EndTutorial(r => done(true)));
	}

	/// <summary>The game started again on the device of that data folder under dir (the start's is "client"), until the title has
	/// logged in its account, that of id, and leaves for the city.</summary>
	internal static void Device(string dir, string folder, int id)
	{
		WorldMapPlay.Device(dir, folder);
		LoginFixture.Until(() => G.playerService.ID == id && UnityEngine.Application.loadedLevelName != "Opening", "the account of " + folder + " logged in");
	}

	// An application of a second account to the first's alliance, with an embassy standing: an
	// auto-join alliance with room takes the player in at once (no application stays) and is the
	// alliance the service then reports, the player among its members; another keeps the
	// application and the player is in none; a full one (its level's member limit of one) calls
	// the full-alliance callback.
	[Theory]
	[InlineData(true, 10, "joined")]
	[InlineData(false, 10, "applied")]
	[InlineData(true, 1, "full")]
	public void JoinApplicationToAnAlliance(bool autoJoin, int maxMember, string outcome)
	{
		Start(string.Format("UPDATE alliance_level_m SET max_member = {0} WHERE level = 1;", maxMember));
		long id = AllianceTests.Establish("Knights", autoJoin);
		NewAccount("Joiner");
		me = G.playerService.ID;
		G.city.Build(60, 4, 4);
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

	// The starter pack (commodity 103, 15 gems, a ticket and 300 stone) sells once, then calls
	// the limit's callback; tickets bought straight from a list (as the boost screen does), the
	// same item twice, are each charged at their shop price and both come in. Only what sold is
	// paid and given, on the client and (a new login) on the server.
	[Fact]
	public void ShopPurchasePastItsLimitAndItemsBoughtFromAList()
	{
		Start();
		Func<string> buy = () => Await<string>(done => G.shopService.Buy(103, 15, 1, r => done("bought"), null, null, null, null, null, null, () => done("limit"), () => done("proof")));
		Assert.Equal("bought limit", buy() + " " + buy());
		Assert.Equal(new[] { 35, 1 }, new[] { G.playerService.VirtualMoney, G.itemService.GetItemById(1000).Amount });
		IMyItem item = G.itemService.GetItemById(1000);
		Assert.Equal("bought", Await<string>(done => G.itemService.BuyItem(new List<IMyItem> { item, item }, () => done("bought"), () => done("short"), () => done("period"), () => done("limit"))));
		Assert.True(Await<bool>(done => Model.Instance.Login(() => done(true), false)));
		Assert.Equal(new[] { 15, 3 }, new[] { G.playerService.VirtualMoney, G.itemService.GetItemById(1000).Amount });
	}

	// A battle of the running chronicle's first scenario: a win clears it (CLEARED) and opens the
	// next (NOT_CLEARED instead of LOCKED) in the chronicle the service then reports; a loss
	// changes nothing.
	[Theory]
	[InlineData(BattleFinishReason.WIN_BUILD, CampaignLevelStatus.CLEARED, CampaignLevelStatus.NOT_CLEARED)]
	[InlineData(BattleFinishReason.LOSE_BUILD, CampaignLevelStatus.NOT_CLEARED, CampaignLevelStatus.LOCKED)]
	public void ChronicleBattleResult(BattleFinishReason reason, CampaignLevelStatus first, CampaignLevelStatus second)
	{
		long now = LoginFixture.Clock.ToUnixTimeSeconds();
		Start(string.Format("INSERT INTO chronicle_m VALUES (1, {0}, {1}, 'CHRONICLE', '', '', {0}, {1});", now - 60, now + 3600),
			"INSERT INTO chronicle_scenario_m (chronicle_id, chronicle_scenario_id, time_limit_sec, map_id, enemy_civ, enemy_age) VALUES (1, 11, 180, 1, 1, 1), (1, 12, 180, 1, 1, 1);");
		IChronicle chronicle = G.chronicleService.Chronicle;
		Assert.Equal(new[] { CampaignLevelStatus.NOT_CLEARED, CampaignLevelStatus.LOCKED }, chronicle.Scenarios.Select(s => s.Status));
		Assert.True(Await<bool>(done => G.chronicleService.BattleStart((ChronicleScenario)chronicle.Scenarios[0], new List<int>(), done, null, null, null)));
		Await<List<ChronicleScenarioStatus>>(done => Assert.True(G.chronicleService.ReportBattleFinish(reason, (rewards, statuses) => done(statuses), null)));
		Assert.Equal(new[] { first, second }, G.chronicleService.Chronicle.Scenarios.Select(s => s.Status));
	}

	// The end of the city tutorial (/person/tutorial_clear): the present waiting (the 20 gems of
	// the guide's objective, a mill, met) comes back as its reward, and the progress stays cleared
	// at the next login.
	[Fact]
	public void TutorialEndIsKeptCleared()
	{
		server = LoginFixture.Start(dir);
		ShopTests.Achieve(3, 1200);
		Assert.False(G.playerService.IsTutorialClear);
		IList<ITutorialReward> rewards = Await<IList<ITutorialReward>>(done => G.playerService.EndTutorial(done));
		Assert.Equal(new[] { 20 }, rewards.Select(r => r.Num));
		Assert.True(G.playerService.IsTutorialClear);
		Await<bool>(done => Model.Instance.Login(() => done(true), false));
		Assert.True(G.playerService.IsTutorialClear);
	}

	// A player in an alliance logs in again: the alliance service holds it and its members.
	[Fact]
	public void ReloginKeepsTheAlliance()
	{
		Start();
		long id = AllianceTests.Establish();
		Await<bool>(done => Model.Instance.Login(() => done(true), false));
		Assert.Equal(id, G.allianceService.MyAlliance.id);
		Assert.Equal(new[] { me }, G.allianceService.MyAllianceMemberList.Select(m => m.person.id));
	}

	// A move to another world channel of the shipped ten (of one player each here): an empty one
	// takes the player, who is then online there; the channel of the device's first account is full.
	[Fact]
	public void WorldChatChannelChange()
	{
		Start("UPDATE aoe_constant SET constant_value = 1 WHERE constant_key = 'WORLD_CHAT_ROOM_PLAYER_LIMIT';");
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
