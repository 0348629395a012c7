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
/// The player's friends, visits, the honour ranking and settings through the game's services after
/// its own start and login against the server stand-in, with one other player the server made
/// (the profile's own jobs are played in ShopTests).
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

	// The other player's requests and the player's own, one after another: a request sent and
	// withdrawn, one received and rejected, each leaves the other player OTHER; one received while
	// the player's own is pending, accepted, makes both FRIEND (the player's own request settled
	// with it), also to a new service from the server's lists; the friend removed is OTHER again,
	// also to a new service. (A request the server makes is seen by a service made after it.)
	[Fact]
	public void FriendRequestsAcceptedRejectedWithdrawnAndFriendRemoved()
	{
		Start();
		ServiceTests.Await<FriendRequestWithPersonInfo>(done => G.friendService.SendFriendRequest(other, done, null, null));
		Assert.Equal(FriendType.REQUESTED, TypeOf(other));
		ServiceTests.Await<bool>(done => G.friendService.WithdrawFriendRequest(other, () => done(true)));
		Assert.Equal(FriendType.OTHER, TypeOf(other));
		server.RequestFriend(other, me);
		G.friendService = new FriendService();
		Assert.Equal(FriendType.APPROVAL, TypeOf(other));
		ServiceTests.Await<bool>(done => G.friendService.RejectFriendRequest(other, () => done(true)));
		Assert.Equal(FriendType.OTHER, TypeOf(other));
		ServiceTests.Await<FriendRequestWithPersonInfo>(done => G.friendService.SendFriendRequest(other, done, null, null));
		server.RequestFriend(other, me);
		G.friendService = new FriendService();
		Assert.Equal(FriendType.REQUESTED, TypeOf(other));
		Assert.Equal(other, ServiceTests.Await<FriendWithPersonInfo>(done => G.friendService.AcceptFriendRequest(other, done)).person.id);
		Assert.Equal(FriendType.FRIEND, TypeOf(other));
		G.friendService = new FriendService();
		Assert.Equal(FriendType.FRIEND, TypeOf(other));
		Assert.Empty(ServiceTests.Await<IList<FriendRequestWithPersonInfo>>(done => G.friendService.GetFriendRequestsFromMe(done)));
		ServiceTests.Await<bool>(done => G.friendService.RemoveFriend(other, () => done(true)));
		Assert.Equal(FriendType.OTHER, TypeOf(other));
		G.friendService = new FriendService();
		Assert.Equal(FriendType.OTHER, TypeOf(other));
	}

	// The other player's city and visit, the ranking, the push switch and the language: a visit
	// shows the owner and the buildings the server holds; the other player's visit leaves a
	// footprint in the player's list, not yet of a friend; the honour ranking lists players by
	// points, most first, equal points sharing a rank, the player's own block holding the player
	// at its place; the push switch with the device's token and object id reaches the server (the
	// option service's callback runs on its answer, the player service keeps them); a new
	// language reaches the server, as the next login reports.
	[Fact]
	public void VisitsRankingPushAndLanguage()
	{
		Start();
		IOtherCity city = ServiceTests.Await<IOtherCity>(done => G.otherPlayerService.GetOtherCityData(other, done));
		Assert.Equal("Other", city.Person.name);
		Assert.Equal(server.BuildingsOf(other).Select(b => b.id), city.GetBuildingIds().OrderBy(i => i));

		Assert.Empty(ServiceTests.Await<IList<VisitorFootprintWithPersonInfo>>(done => G.friendService.GetFootprintList(done)));
		server.Visit(other, me);
		VisitorFootprintWithPersonInfo footprint = ServiceTests.Await<IList<VisitorFootprintWithPersonInfo>>(done => G.friendService.GetFootprintList(done)).Single();
		Assert.Equal(other, footprint.person.id);
		Assert.False(footprint.is_friend);

		int third = server.AddPlayer("Third");
		server.GiveHonor(other, 30);
		server.GiveHonor(third, 30);
		server.GiveHonor(me, 10);
		List<HonorRank> top = ServiceTests.Await<HonorRanksResponse>(done => G.tireServices.GetHonorRanks(0, 2, done)).honor_ranks;
		Assert.Equal(new[] { other, third }, top.Select(r => r.Person.id));
		Assert.Equal(new[] { 1, 1 }, top.Select(r => r.Rank));
		HonorRank mine = ServiceTests.Await<HonorMyRanksResponse>(done => G.tireServices.GetHonorMyRanks(done)).honor_ranks.Single(r => r.Person.id == me);
		Assert.Equal(new[] { 3, 10, 2 }, new[] { mine.Rank, mine.Points, mine.DataPosition });

		Assert.True(ServiceTests.Await<bool>(done => G.optionService.SetRemotePushNotification(false, "token", "object", () => done(true))));
		Assert.False(G.playerService.RemotePushOn);
		Assert.True(G.playerService.HasObjectId && G.playerService.HasDeviceToken);

		LanguageCode language = G.playerService.Language == LanguageCode.ja ? LanguageCode.en : LanguageCode.ja;
		ServiceTests.Await<bool>(done => G.playerService.UpdateLanguage(language, () => done(true)));
		Assert.True(ServiceTests.Await<bool>(done => Model.Instance.Login(() => done(true), false)));
		Assert.Equal(language, G.playerService.Language);
	}
}
