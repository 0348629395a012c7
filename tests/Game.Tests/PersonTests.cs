using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataModel;
using DataModelImplements;
using Sisters;
using Xunit;
using HonorRank = DataModel.HonorRank;
using HonorRanksResponse = DataModel.HonorRanksResponse;
using HonorMyRanksResponse = DataModel.HonorMyRanksResponse;

/// <summary>
/// The player's profile, friends, visits and the honour ranking through the game's services after
/// its own start and login against the server stand-in, with one other player the server made.
/// </summary>
public class PersonTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "PersonTests-" + Guid.NewGuid().ToString("N"));
	GameServer.Server server;
	int me, other;

	void Start()
	{
		server = LoginFixture.Start(dir);
		LoginFixture.PastTutorial();
		me = G.playerService.ID;
		other = server.AddPlayer("Other");
	}

	public void Dispose()
	{
		LoginFixture.Stop(server, dir);
	}

	static FriendType TypeOf(int personId)
	{
		return ServiceTests.Await<FriendType>(done => G.friendService.GetFriendType(personId, done));
	}

	// A new name and language reach the server: the next login reports them. The icon hero (one
	// of the Britons' first heroes) comes back in the player's profile from the server.
	[Fact]
	public void ProfileChangeReachesTheNextLogin()
	{
		Start();
		LanguageCode language = G.playerService.Language == LanguageCode.ja ? LanguageCode.en : LanguageCode.ja;
		ServiceTests.Await<bool>(done => G.playerService.UpdateProfile("Renamed", null, () => done(true)));
		ServiceTests.Await<bool>(done => G.playerService.UpdateLanguage(language, () => done(true)));
		IHero hero = G.playerService.GetKnownHeroes().Single(h => h.levelMaster.hero_m_id == 20);
		OtherPerson person = ServiceTests.Await<OtherPerson>(done => G.playerService.UpdateIconHero(hero, done));
		Assert.Equal(hero.levelMaster.hero_m_id, person.icon_hero_m_id);
		Assert.Equal("Renamed", person.name);
		Assert.True(ServiceTests.Await<bool>(done => Model.Instance.Login(() => done(true), false)));
		Assert.Equal("Renamed", G.playerService.Name);
		Assert.Equal(language, G.playerService.Language);
	}

	// Another player's profile comes from the server; one of no player calls the not-found callback.
	[Fact]
	public void ProfileOfAnotherPlayer()
	{
		Start();
		Assert.Equal("Other", ServiceTests.Await<string>(done => G.playerService.GetProfile(other, (p, a, i, r) => done(p.name), () => done("not found"))));
		Assert.Equal("not found", ServiceTests.Await<string>(done => G.playerService.GetProfile(other + 1, (p, a, i, r) => done(p.name), () => done("not found"))));
	}

	// The push switch with the device's token and object id reaches the server: the option
	// service's callback runs on its answer, and the player service keeps them.
	[Fact]
	public void PushSettingReachesTheServer()
	{
		Start();
		Assert.True(ServiceTests.Await<bool>(done => G.optionService.SetRemotePushNotification(false, "token", "object", () => done(true))));
		Assert.False(G.playerService.RemotePushOn);
		Assert.True(G.playerService.HasObjectId && G.playerService.HasDeviceToken);
	}

	// The other player's request accepted makes both friends: FRIEND, also to a new service from
	// the server's lists; the request the player had sent that player is settled with it.
	[Fact]
	public void AcceptedFriendRequestMakesBothFriends()
	{
		Start();
		ServiceTests.Await<FriendRequestWithPersonInfo>(done => G.friendService.SendFriendRequest(other, done, null, null));
		server.RequestFriend(other, me);
		Assert.Equal(FriendType.REQUESTED, TypeOf(other));
		Assert.Equal(other, ServiceTests.Await<FriendWithPersonInfo>(done => G.friendService.AcceptFriendRequest(other, done)).person.id);
		Assert.Equal(FriendType.FRIEND, TypeOf(other));
		G.friendService = new FriendService();
		Assert.Equal(FriendType.FRIEND, TypeOf(other));
		Assert.Empty(ServiceTests.Await<IList<FriendRequestWithPersonInfo>>(done => G.friendService.GetFriendRequestsFromMe(done)));
	}

	// A request to the player rejected, one from the player withdrawn, a friend removed: the other
	// player is OTHER again, also to a new service from the server's lists.
	[Theory]
	[InlineData("reject", FriendType.APPROVAL)]
	[InlineData("withdraw", FriendType.REQUESTED)]
	[InlineData("remove", FriendType.FRIEND)]
	public void EndedRequestOrFriendshipLeavesOther(string end, FriendType before)
	{
		Start();
		if (end == "withdraw") ServiceTests.Await<FriendRequestWithPersonInfo>(done => G.friendService.SendFriendRequest(other, done, null, null));
		else server.RequestFriend(other, me);
		if (end == "remove") ServiceTests.Await<FriendWithPersonInfo>(done => G.friendService.AcceptFriendRequest(other, done));
		Assert.Equal(before, TypeOf(other));
		ServiceTests.Await<bool>(done => {
			if (end == "reject") G.friendService.RejectFriendRequest(other, () => done(true));
			else if (end == "withdraw") G.friendService.WithdrawFriendRequest(other, () => done(true));
			else G.friendService.RemoveFriend(other, () => done(true));
		});
		Assert.Equal(FriendType.OTHER, TypeOf(other));
		G.friendService = new FriendService();
		Assert.Equal(FriendType.OTHER, TypeOf(other));
	}

	// A visit to the other player's city shows its owner and the buildings the server holds.
	[Fact]
	public void VisitShowsTheOtherCity()
	{
		Start();
		IOtherCity city = ServiceTests.Await<IOtherCity>(done => G.otherPlayerService.GetOtherCityData(other, done));
		Assert.Equal("Other", city.Person.name);
		Assert.Equal(server.BuildingsOf(other).Select(b => b.id), city.GetBuildingIds().OrderBy(i => i));
	}

	// The other player's visit leaves a footprint in the player's list, not yet of a friend.
	[Fact]
	public void VisitorLeavesAFootprint()
	{
		Start();
		Assert.Empty(ServiceTests.Await<IList<VisitorFootprintWithPersonInfo>>(done => G.friendService.GetFootprintList(done)));
		server.Visit(other, me);
		VisitorFootprintWithPersonInfo footprint = ServiceTests.Await<IList<VisitorFootprintWithPersonInfo>>(done => G.friendService.GetFootprintList(done)).Single();
		Assert.Equal(other, footprint.person.id);
		Assert.False(footprint.is_friend);
	}

	// The honour ranking: players by points, most first, equal points sharing a rank; the
	// player's own block holds the player at its place.
	[Fact]
	public void HonorRankingByPoints()
	{
		Start();
		int third = server.AddPlayer("Third");
		server.GiveHonor(other, 30);
		server.GiveHonor(third, 30);
		server.GiveHonor(me, 10);
		List<HonorRank> top = ServiceTests.Await<HonorRanksResponse>(done => G.tireServices.GetHonorRanks(0, 2, done)).honor_ranks;
		Assert.Equal(new[] { other, third }, top.Select(r => r.Person.id));
		Assert.Equal(new[] { 1, 1 }, top.Select(r => r.Rank));
		HonorRank mine = ServiceTests.Await<HonorMyRanksResponse>(done => G.tireServices.GetHonorMyRanks(done)).honor_ranks.Single(r => r.Person.id == me);
		Assert.Equal(new[] { 3, 10, 2 }, new[] { mine.Rank, mine.Points, mine.DataPosition });
	}
}
