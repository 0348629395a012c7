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
/// its own start and login against the server stand-in, with two other players of another device,
/// acting through the same services before the player's device starts again (the profile's own
/// jobs are played in ShopTests).
/// </summary>
public class PersonTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "PersonTests-" + Guid.NewGuid().ToString("N"));
	GameServer.Server server;
	int me, other, third;

	// The player past the city tutorial; another device's players "Other" and "Third" (made after
	// it there), each doing there what it is given; then the player's device started again.
	void Start(Action others, Action thirds)
	{
		server = LoginFixture.Start(dir);
		LoginFixture.PastTutorial();
		me = G.playerService.ID;
		other = WorldMapPlay.Keeper(dir, "Other");
		others();
		ServiceTests.NewAccount("Third");
		third = G.playerService.ID;
		thirds();
		ServiceTests.Device(dir, "client", me);
	}

	public void Dispose()
	{
		LoginFixture.Stop(server, dir);
	}

	static FriendType TypeOf(int personId)
	{
		return ServiceTests.Await<FriendType>(done => G.friendService.GetFriendType(personId, done));
	}

	// The other players' requests and the player's own: one received (from the third player) and
	// rejected, one sent and withdrawn, each leaves the other player OTHER; one received while the
	// player's own is pending, accepted, makes both FRIEND (the player's own request settled with
	// it), also to a new service from the server's lists; the friend removed is OTHER again, also
	// to a new service.
	[Fact]
	public void FriendRequestsAcceptedRejectedWithdrawnAndFriendRemoved()
	{
		Action request = () => ServiceTests.Await<FriendRequestWithPersonInfo>(done => G.friendService.SendFriendRequest(me, done, null, null));
		Start(request, request);
		Assert.Equal(FriendType.APPROVAL, TypeOf(third));
		ServiceTests.Await<bool>(done => G.friendService.RejectFriendRequest(third, () => done(true)));
		Assert.Equal(FriendType.OTHER, TypeOf(third));
		ServiceTests.Await<FriendRequestWithPersonInfo>(done => G.friendService.SendFriendRequest(third, done, null, null));
		Assert.Equal(FriendType.REQUESTED, TypeOf(third));
		ServiceTests.Await<bool>(done => G.friendService.WithdrawFriendRequest(third, () => done(true)));
		Assert.Equal(FriendType.OTHER, TypeOf(third));
		ServiceTests.Await<FriendRequestWithPersonInfo>(done => G.friendService.SendFriendRequest(other, done, null, null));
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

	// Gems held near their cap: a present of gems that would take them past it cannot be claimed,
	// and stays in the box (the objectives' gem rewards made 6,000,000 each: the mill's received,
	// then the embassy's).
	[Fact]
	public void PresentPastTheGemCapStaysInTheBox()
	{
		server = LoginFixture.Start(dir, "UPDATE objective_reward_pack_m SET amount = 6000000 WHERE game_element_type = 6;");
		LoginFixture.PastTutorial();
		ShopTests.Achieve(3, 1200);
		Func<List<IRewardElement>> presents = () => ServiceTests.Await<List<IRewardElement>>(done => G.rewardService.GetNotOpenedList(done));
		ServiceTests.Await<IRewardRetrieveResult>(done => G.rewardService.Retrieve(presents().Select(r => r.ID).ToList(), done));
		int gems = G.playerService.VirtualMoney;
		G.city.Build(60, 4, 4);
		ServiceTests.Await<bool>(done => G.objectiveService.AchieveObjectives(new List<DataModelImplements.PersonObjective> { new DataModelImplements.PersonObjective(G.objectiveMRepos.GetObjectiveMaster(1202)) }, () => done(true)));
		IRewardElement embassy = presents().Single();
		Assert.False(embassy.IsPossibleToClaime);
		Assert.True(ServiceTests.Await<IRewardRetrieveResult>(done => G.rewardService.Retrieve(new List<long> { embassy.ID }, done)).FailedExistence);
		Assert.Equal(gems, G.playerService.VirtualMoney);
	}

	// An async battle won against the player by the account logged in: the honour points of a win.
	void Win()
	{
		ServiceTests.Await<bool>(done => G.battleSrvc.LoadRivalInfo(me, () => done(true)));
		Assert.True(ServiceTests.Await<bool>(done => G.battleSrvc.AsyncReportStart(me, false, 40, new List<int>(), done, null, null)));
		ServiceTests.Await<bool>(done => G.battleSrvc.AsyncReportFinish(BattleFinishReason.WIN_BUILD, 100, () => done(true), null));
	}

	// The other player's city and visit, the ranking, the push switch and the language: a visit
	// shows the owner and the buildings its own city shows; the other player's visit (the third
	// player's none) leaves a footprint in the player's list, not yet of a friend; the honour
	// ranking lists players by points (the other two each won a battle against the player), most
	// first, equal points sharing a rank, the player's own block holding the player at its place;
	// the push switch with the device's token and object id reaches the server (the option
	// service's callback runs on its answer, the player service keeps them); a new language
	// reaches the server, as the next login reports.
	[Fact]
	public void VisitsRankingPushAndLanguage()
	{
		IList<int> buildings = null;
		Start(() => {
			buildings = G.city.GetBuildingIds().OrderBy(i => i).ToList();
			ServiceTests.Await<IOtherCity>(done => G.otherPlayerService.GetOtherCityData(me, done));
			Win();
		}, Win);
		IOtherCity city = ServiceTests.Await<IOtherCity>(done => G.otherPlayerService.GetOtherCityData(other, done));
		Assert.Equal("Other", city.Person.name);
		Assert.Equal(buildings, city.GetBuildingIds().OrderBy(i => i));

		VisitorFootprintWithPersonInfo footprint = ServiceTests.Await<IList<VisitorFootprintWithPersonInfo>>(done => G.friendService.GetFootprintList(done)).Single();
		Assert.Equal(other, footprint.person.id);
		Assert.False(footprint.is_friend);

		List<HonorRank> top = ServiceTests.Await<HonorRanksResponse>(done => G.tireServices.GetHonorRanks(0, 2, done)).honor_ranks;
		Assert.Equal(new[] { other, third }, top.Select(r => r.Person.id));
		Assert.Equal(new[] { 1, 1 }, top.Select(r => r.Rank));
		HonorRank mine = ServiceTests.Await<HonorMyRanksResponse>(done => G.tireServices.GetHonorMyRanks(done)).honor_ranks.Single(r => r.Person.id == me);
		Assert.Equal(new[] { 3, 0, 2 }, new[] { mine.Rank, mine.Points, mine.DataPosition });

		Assert.True(ServiceTests.Await<bool>(done => G.optionService.SetRemotePushNotification(false, "token", "object", () => done(true))));
		Assert.False(G.playerService.RemotePushOn);
		Assert.True(G.playerService.HasObjectId && G.playerService.HasDeviceToken);

		LanguageCode language = G.playerService.Language == LanguageCode.ja ? LanguageCode.en : LanguageCode.ja;
		ServiceTests.Await<bool>(done => G.playerService.UpdateLanguage(language, () => done(true)));
		Assert.True(ServiceTests.Await<bool>(done => Model.Instance.Login(() => done(true), false)));
		Assert.Equal(language, G.playerService.Language);
	}
}
