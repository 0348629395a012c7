using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataModel;
using DataModelImplements;
using Sisters;
using Xunit;

/// <summary>
/// The alliance jobs through the game's own AllianceService after its start and login against the
/// server stand-in; the other players are the server's own (AddPlayer), acting through its calls.
/// </summary>
public class AllianceTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "AllianceTests-" + Guid.NewGuid().ToString("N"));
	GameServer.Server server;
	int me, other;

	// The player past the city tutorial with 1000 of each resource, and another player.
	void Start(params string[] masterRows)
	{
		server = LoginFixture.Start(dir, string.Join("\n", masterRows));
		LoginFixture.PastTutorial();
		me = G.playerService.ID;
		other = server.AddPlayer("Other");
	}

	public void Dispose()
	{
		LoginFixture.Stop(server, dir);
	}

	static T Await<T>(Action<Action<T>> call)
	{
		return ServiceTests.Await(call);
	}

	// The player founds an alliance and is its master; with otherJoins the other player applies and is accepted.
	long Establish(bool otherJoins, bool scouting = false)
	{
		PrivateAlliance founded = Await<PrivateAlliance>(done => G.allianceService.EstablishAlliance("Knights", "hello", "join us", AlliancePlayStyle.casual,
			AlliancePlayMotivation.friendship, false, scouting, 1, (a, m) => done(a), null, null));
		if (otherJoins) {
			server.ApplyToAlliance(other, founded.id);
			Await<AllianceMemberWithPersonInfo>(done => G.allianceService.AcceptJoinApplication(other, done, null, null, null, null, null));
		}
		return founded.id;
	}

	IEnumerable<int> Members()
	{
		return Await<IList<AllianceMemberWithPersonInfo>>(done => G.allianceService.GetAllianceMemberList(done)).Select(m => m.person.id).OrderBy(id => id);
	}

	// A founded alliance: the founder is its master and only member, at the first level's member
	// limit with the first level's emblem, as a fresh fetch and another player's look at it
	// report; a second one is refused.
	[Fact]
	public void FoundedAllianceHasItsMaster()
	{
		Start();
		long id = Establish(false);
		Assert.Equal(me, G.allianceService.MyAlliance.master_person.id);
		Assert.Equal(20, G.allianceService.MyAlliance.max_member);
		Assert.Equal(60, G.allianceService.MyAlliance.CurrentEmblem.id);
		Assert.Equal(new[] { me }, Members());
		Assert.Equal("Knights", Await<OtherAlliance>(done => G.allianceService.GetOtherAllianceInfo(id, done, null)).name);
		Assert.Equal(new[] { me }, Await<IList<AllianceMemberWithPersonInfo>>(done => G.allianceService.GetOtherAllianceMemberInfo(id, done, null)).Select(m => m.person.id));
		Assert.Equal("joined", Await<string>(done => G.allianceService.EstablishAlliance("Rooks", "", "", AlliancePlayStyle.active, AlliancePlayMotivation.rewards, true, false, 1,
			(a, m) => done("founded"), () => done("joined"), null)));
		Assert.Equal("not found", Await<string>(done => G.allianceService.GetOtherAllianceInfo(id + 1, a => done("found"), () => done("not found"))));
	}

	// An application to the master's alliance, in its list: accepted, the applicant is a member
	// of it as the master sees it and as the server keeps it; rejected, the applicant is not.
	// Either way the list is empty after and the same answer again finds no application.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ApplicationAcceptedOrRejected(bool accept)
	{
		Start();
		long id = Establish(false);
		server.ApplyToAlliance(other, id);
		Assert.Equal(new[] { other }, Await<IList<AllianceJoinAppWithPersonInfo>>(done => G.allianceService.GetAllianceJoinApplicationList(done, null, null)).Select(a => a.person.id));
		Func<string> answer = () => Await<string>(done => {
			if (accept) G.allianceService.AcceptJoinApplication(other, m => done("member " + m.person.id), () => done("none"), null, null, null, null);
			else G.allianceService.RejectJoinApplication(other, () => done("rejected"), () => done("none"), null, null);
		});
		Assert.Equal(accept ? "member " + other : "rejected", answer());
		Assert.Equal(accept ? new[] { me, other } : new[] { me }, G.allianceService.MyAllianceMemberList.Select(m => m.person.id));
		Assert.Equal(accept ? new[] { me, other } : new[] { me }, Members());
		Assert.Empty(Await<IList<AllianceJoinAppWithPersonInfo>>(done => G.allianceService.GetAllianceJoinApplicationList(done, null, null)));
		Assert.Equal("none", answer());
	}

	// The player's own application withdrawn: none is left, and withdrawing again finds none.
	[Fact]
	public void ApplicationWithdrawn()
	{
		Start();
		G.city.Build(60, 4, 4);
		long id = server.AddAlliance(other, "Knights", false, 10);
		Assert.NotNull(Await<AllianceJoinAppWithAllianceInfo>(done => G.allianceService.SendJoinApplication(id, done, null, null, null, null, null, null, null)));
		Assert.Equal("withdrawn", Await<string>(done => G.allianceService.WithdrawJoinApplication(() => done("withdrawn"), () => done("none"))));
		Assert.Null(G.allianceService.GetAllianceApplicationFromMe());
		Assert.Equal("none", Await<string>(done => G.allianceService.WithdrawJoinApplication(() => done("withdrawn"), () => done("none"))));
		Await<bool>(done => Model.Instance.Login(() => done(true), false));
		Assert.Null(G.allianceService.GetAllianceApplicationFromMe());
	}

	// An invited player's application is taken in at once; a player in an alliance cannot be invited.
	[Fact]
	public void InvitedPlayerJoinsAtOnce()
	{
		Start();
		Establish(false);
		Assert.Equal("invited", Await<string>(done => G.allianceService.SendInvite(other, () => done("invited"), null, () => done("in one"), null, null)));
		server.ApplyToAlliance(other, G.allianceService.MyAlliance.id);
		Assert.Equal(new[] { me, other }, Members());
		Assert.Equal("in one", Await<string>(done => G.allianceService.SendInvite(other, () => done("invited"), null, () => done("in one"), null, null)));
	}

	// The master expels a member, who is then no member; expelling again finds no member.
	[Fact]
	public void MemberExpelled()
	{
		Start();
		Establish(true);
		Func<string> expel = () => Await<string>(done => G.allianceService.ExpelAllianceMember(other, () => done("expelled"), () => done("no member"), null, null, null));
		Assert.Equal("expelled", expel());
		Assert.Equal(new[] { me }, G.allianceService.MyAllianceMemberList.Select(m => m.person.id));
		Assert.Equal(new[] { me }, Members());
		Assert.Equal("no member", expel());
	}

	// The master cannot leave; after handing the leadership to the other member the player is a
	// member, who may leave only ALLIANCE_TRANSFER_LOCK_INTERVAL after joining.
	[Fact]
	public void MasterLeavesAfterTransferringTheLeadership()
	{
		Start();
		long id = Establish(true);
		Func<string> leave = () => Await<string>(done => G.allianceService.LeaveAlliance(() => done("left"), () => done("master"), null, () => done("cooling"), null));
		Assert.Equal("master", leave());
		Assert.Equal("no candidate", Await<string>(done => G.allianceService.TransferLeadership(server.AddPlayer("Third"), () => done("done"), () => done("no candidate"), null, null, null, null)));
		Await<bool>(done => G.allianceService.TransferLeadership(other, () => done(true), null, null, null, null, null));
		Assert.Equal(other, G.allianceService.MyAlliance.master_person.id);
		Assert.Equal("cooling", leave());
		Assert.Equal(id, G.allianceService.MyAlliance.id);
	}

	// Its master dissolves the alliance, which is then found no more; a member of another may not.
	[Fact]
	public void AllianceDissolvedByItsMaster()
	{
		Start();
		long id = Establish(true);
		Func<string> dissolve = () => Await<string>(done => G.allianceService.DissolveAlliance(() => done("dissolved"), () => done("not in"), () => done("not master"), null));
		Assert.Equal("dissolved", dissolve());
		Assert.Null(G.allianceService.MyAlliance);
		Assert.Equal("not found", Await<string>(done => G.allianceService.GetOtherAllianceInfo(id, a => done("found"), () => done("not found"))));
		Assert.Equal("not in", dissolve());
		server.ApplyToAlliance(me, server.AddAlliance(server.AddPlayer("Third"), "Rooks", true, 10));
		Assert.Equal("not master", dissolve());
	}

	// The master's new name, comment and auto join are what the next fetch reports; a rename
	// within ALLIANCE_NAME_CHANGE_INTERVAL is refused.
	[Fact]
	public void ConfigurationChangesTheAlliance()
	{
		Start();
		Establish(false);
		Await<bool>(done => G.allianceService.AllianceConfiguration(() => done(true), null, null, null, null, null, false, "Rooks", "welcome", true));
		PrivateAlliance a = Await<PrivateAlliance>(done => G.allianceService.GetAllianceInfo((x, m) => done(x)));
		Assert.Equal(new object[] { "Rooks", "welcome", true }, new object[] { a.name, a.public_comment, a.auto_join });
		Assert.False(G.allianceService.CanRename);
		Assert.Equal("cooling", Await<string>(done => G.allianceService.AllianceConfiguration(() => done("renamed"), null, null, null, () => done("cooling"), null, false, "Bishops")));
	}

	// A message another member posted is on the player's board beside the player's own, newest
	// first; the master deletes the other's message.
	[Fact]
	public void BoardMessagesReadAndDeleted()
	{
		Start();
		Establish(true);
		server.PostOnBoard(other, "hello from the other");
		IList<AllianceBbs> board = Await<IList<AllianceBbs>>(done => G.allianceService.SendBbsMessage("hello from me", AllianceActivity.message, null, done, null, null, null, null, null));
		Assert.Equal(new[] { "hello from me:" + me, "hello from the other:" + other }, board.Select(b => b.Message + ":" + b.Sender.id));
		board = Await<IList<AllianceBbs>>(done => G.allianceService.DeleteBbsMessage(board[1], done, null, null));
		Assert.Equal(new[] { me }, board.Select(b => b.Sender.id));
		Assert.Equal(new[] { me }, Await<IList<AllianceBbs>>(done => G.allianceService.GetLatestBbsMessageList(done, null)).Select(b => b.Sender.id));
	}

	// The player answers another member's request for food: the food leaves the player's stock,
	// the request names the player; a second answer finds it answered.
	[Fact]
	public void AssistanceAnswersARequest()
	{
		Start();
		Establish(true);
		server.PostOnBoard(other, string.Empty, GameElementType.food);
		AllianceBbs request = Await<IList<AllianceBbs>>(done => G.allianceService.GetLatestBbsMessageList(done, null)).Single();
		Assert.Equal(new object[] { GameElementType.food, 30, null }, new object[] { request.ResouceType, request.Amount, request.AssistedPerson });
		int food = G.playerService.Food;
		Func<string> assist = () => Await<string>(done => G.allianceService.AssistAllianceMember(request, b => done("assisted by " + b.Single().AssistedPerson.id),
			null, () => done("answered"), null, null, null, () => done("short")));
		Assert.Equal("assisted by " + me, assist());
		Assert.Equal(food - 30, G.playerService.Food);
		Assert.Equal("answered", assist());
	}

	// Food given to the alliance: one point per RESOURCE_CONTRIBUTION_FOOD_PROPORTION to the
	// member and the alliance, whose activity log tells of it; the food leaves the stock.
	[Fact]
	public void ContributionGivesPoints()
	{
		Start();
		Establish(false);
		int food = G.playerService.Food;
		IList<AllianceMemberWithPersonInfo> members = Await<IList<AllianceMemberWithPersonInfo>>(done => G.allianceService.ContributeToAlliance((a, m) => done(m), null, null, food: 50));
		Assert.Equal(new[] { 5 }, members.Select(m => m.contributed_alliance_point));
		Assert.Equal(5, G.allianceService.MyAlliance.total_alliance_point);
		Assert.Equal(food - 50, G.playerService.Food);
		Assert.Equal(new[] { AllianceActivity.contribute, AllianceActivity.establish },
			Await<IList<AllianceBbs>>(done => G.allianceService.GetLatestActivityList(done, null)).Select(b => b.ActivityId));
	}

	// A founded alliance that recruits is on the scout board and found by part of its name;
	// closed by its master, it is on neither.
	[Fact]
	public void ScoutBoardListsRecruitingAlliances()
	{
		Start();
		long id = Establish(false, true);
		Func<IEnumerable<long>> board = () => Await<IList<AllianceScoutBoardWithAllianceInfo>>(done => G.allianceService.GetLatestAllianceScoutBoard(done)).Select(s => s.alliance.id);
		Func<IEnumerable<long>> search = () => Await<IList<AllianceScoutBoardWithAllianceInfo>>(done => G.allianceService.GetLatestAllianceScoutByAllianceName("nig", done)).Select(s => s.alliance.id);
		Assert.Equal(new[] { id }, board());
		Assert.Equal(new[] { id }, search());
		Await<bool>(done => G.allianceService.AllianceScoutConfiguration(() => done(true), null, null, null, null, null, false));
		Assert.Empty(board());
		Assert.Empty(search());
	}

	// Alliances ranked by their points: the top page, and the page around the player's alliance
	// with its place in it.
	[Fact]
	public void RankingOrdersAlliancesByPoints()
	{
		Start();
		long first = server.AddAlliance(other, "Rooks", false, 10);
		long id = Establish(false);
		Await<bool>(done => G.allianceService.ContributeToAlliance((a, m) => done(true), null, null, food: 10));
		List<long> top = null;
		Assert.Equal(2, Await<int>(done => G.allianceService.GetTopAllianceRankingPage((list, total, i) => { top = list.Select(a => a.id).ToList(); done(total); })));
		Assert.Equal(new[] { id, first }, top);
		Assert.Equal(0, Await<int>(done => G.allianceService.GetMyAllianceRankingPage((list, total, i) => done(i))));
	}

	// Two players who visited the city: one sent exploring, the other waits, as the explorations
	// of the first age are at their limit (EXPLORE_AMOUNT_RATE); back from exploring, the first
	// brings social points and a treasure to the present box and leaves the city.
	[Fact]
	public void VisitorExploresAndBringsItsTreasure()
	{
		Start();
		int third = server.AddPlayer("Third");
		server.Visit(other, me);
		server.Visit(third, me);
		Func<IList<ICityVisitor>> visitors = () => Await<IList<ICityVisitor>>(done => G.allianceService.GetCityVisitorList(done));
		ICityVisitor visitor = visitors().Single(v => v.Person.ID == other);
		Assert.Equal(TreasureRequestStatus.AVAILABLE, visitor.Status);
		Await<bool>(done => visitor.TreasureRequest(() => done(true)));
		Assert.Equal(new[] { TreasureRequestStatus.REQUESTED, TreasureRequestStatus.ALREADY_MAX },
			new[] { other, third }.Select(id => G.allianceService.GetCityVisitorList().Single(v => v.Person.ID == id).Status));
		Assert.True(LoginFixture.RunUntil(() => visitors().Single(v => v.Person.ID == other).Status == TreasureRequestStatus.NOT_RECEIVED), "back from exploring");
		IReceiveTreasureResult result = Await<IReceiveTreasureResult>(done => G.allianceService.GetCityVisitorList().Single(v => v.Person.ID == other).ReceiveTreasure(done));
		Assert.True(result.IsSuccess);
		Assert.Equal(2, result.NewRewards.Count);
		Assert.Contains(result.NewRewards, r => r.GameElementType == GameElementType.social_point);
		Assert.Contains(result.NewRewards, r => r.GameElementType >= GameElementType.food && r.GameElementType <= GameElementType.stone);
		Assert.Equal(new[] { third }, G.allianceService.GetCityVisitorList().Select(v => v.Person.ID));
		Assert.Equal(TreasureRequestStatus.AVAILABLE, G.allianceService.GetCityVisitorList().Single().Status);
	}
}
