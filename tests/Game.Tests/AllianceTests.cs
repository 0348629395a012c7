using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataModel;
using DataModelImplements;
using Sisters;
using Xunit;

/// <summary>
/// The rules and error paths the alliance jobs rest on, through the game's own AllianceService
/// after its start and login against the server stand-in on the shipped rows; the other players
/// are accounts of their own (on the device before the player's, or on another device), acting
/// through the same services. The jobs themselves: AlliancePlayTests.
/// </summary>
public class AllianceTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "AllianceTests-" + Guid.NewGuid().ToString("N"));
	GameServer.Server server;

	// The account of the start, past the city tutorial; its id.
	int Start()
	{
		server = LoginFixture.Start(dir);
		LoginFixture.PastTutorial();
		return G.playerService.ID;
	}

	public void Dispose()
	{
		LoginFixture.Stop(server, dir);
	}

	static T Await<T>(Action<Action<T>> call)
	{
		return ServiceTests.Await(call);
	}

	/// <summary>An alliance that the account logged in founds, recruiting; its id.</summary>
	internal static long Establish(string name = "Knights", bool autoJoin = false)
	{
		return Await<PrivateAlliance>(done => G.allianceService.EstablishAlliance(name, "hello", "join us", AlliancePlayStyle.casual,
			AlliancePlayMotivation.friendship, autoJoin, true, 1, (a, m) => done(a), null, null)).id;
	}

	/// <summary>The account logged in, with an embassy (built where it has none), applies to the alliance: "joined" (taken in at once) or "applied".</summary>
	internal static string Apply(long id)
	{
		if (!G.allianceService.HasEmbassy()) G.city.Build(60, 4, 4);
		return Await<string>(done => G.allianceService.SendJoinApplication(id, a => done(a == null ? "joined" : "applied"), null, null, null, null, null, null, null));
	}

	IEnumerable<int> Members()
	{
		return Await<IList<AllianceMemberWithPersonInfo>>(done => G.allianceService.GetAllianceMemberList(done)).Select(m => m.person.id).OrderBy(id => id);
	}

	// The master's alliance (an account of another device; the start's device holds the others,
	// the invited player, then the applicant): founded at the first level's member limit and
	// emblem, no second one; an invited player is taken in at once when it applies; an
	// application answered finds none left; one in an alliance cannot be invited; an expelled
	// member is none; a second rename waits ALLIANCE_NAME_CHANGE_INTERVAL; the master cannot
	// leave, and after handing the leadership over may leave only ALLIANCE_TRANSFER_LOCK_INTERVAL
	// after joining.
	[Fact]
	public void RulesOfTheMastersAlliance()
	{
		int third = Start();
		int me = WorldMapPlay.Keeper(dir, "Master");
		long id = Establish();
		Assert.Equal(new object[] { me, 20, 60 }, new object[] { G.allianceService.MyAlliance.master_person.id, G.allianceService.MyAlliance.max_member, G.allianceService.MyAlliance.CurrentEmblem.id });
		Assert.Equal("joined", Await<string>(done => G.allianceService.EstablishAlliance("Rooks", "", "", AlliancePlayStyle.active, AlliancePlayMotivation.rewards, true, false, 1,
			(a, m) => done("founded"), () => done("joined"), null)));
		Func<int, string> invite = personId => Await<string>(done => G.allianceService.SendInvite(personId, () => done("invited"), null, () => done("in one"), null, null));
		Assert.Equal("invited", invite(third));
		ServiceTests.Device(dir, "client", third);
		Assert.Equal("joined", Apply(id));
		ServiceTests.NewAccount("Other");
		int other = G.playerService.ID;
		Assert.Equal("applied", Apply(id));
		ServiceTests.Device(dir, "keeper", me);
		Func<string> accept = () => Await<string>(done => G.allianceService.AcceptJoinApplication(other, m => done("member"), () => done("none"), null, null, null, null));
		Assert.Equal("member", accept());
		Assert.Equal("none", accept());
		Assert.Equal("in one", invite(third));
		Func<string> expel = () => Await<string>(done => G.allianceService.ExpelAllianceMember(third, () => done("expelled"), () => done("no member"), null, null, null));
		Assert.Equal("expelled", expel());
		Assert.Equal("no member", expel());
		Assert.Equal(new[] { me, other }, Members());
		Func<string, string> rename = name => Await<string>(done => G.allianceService.AllianceConfiguration(() => done("renamed"), null, null, null, () => done("cooling"), null, false, name));
		Assert.Equal("renamed", rename("Rooks"));
		Assert.Equal("cooling", rename("Bishops"));
		Func<string> leave = () => Await<string>(done => G.allianceService.LeaveAlliance(() => done("left"), () => done("master"), null, () => done("cooling"), null));
		Assert.Equal("master", leave());
		Await<bool>(done => G.allianceService.TransferLeadership(other, () => done(true), null, null, null, null, null));
		Assert.Equal("cooling", leave());
		PrivateAlliance kept = Await<PrivateAlliance>(done => G.allianceService.GetAllianceInfo((a, m) => done(a)));
		Assert.Equal(new object[] { other, "Rooks" }, new object[] { kept.master_person.id, kept.name });
	}

	// Outside the master's alliance (two accounts before the player's on the device found one
	// each): an application withdrawn leaves none, also after the next login, and a second
	// withdrawal finds none; a player in no alliance or only a member of one dissolves none.
	[Fact]
	public void ApplicationWithdrawnAndAllianceDissolved()
	{
		Start();
		long id = Establish();
		ServiceTests.NewAccount("Third");
		long rooks = Establish("Rooks", true);
		ServiceTests.NewAccount("Player");
		Assert.Equal("applied", Apply(id));
		Func<string> withdraw = () => Await<string>(done => G.allianceService.WithdrawJoinApplication(() => done("withdrawn"), () => done("none")));
		Assert.Equal("withdrawn", withdraw());
		Assert.Equal("none", withdraw());
		Await<bool>(done => Model.Instance.Login(() => done(true), false));
		Assert.Null(G.allianceService.GetAllianceApplicationFromMe());
		Func<string> dissolve = () => Await<string>(done => G.allianceService.DissolveAlliance(() => done("dissolved"), () => done("not in"), () => done("not master"), null));
		Assert.Equal("not in", dissolve());
		Assert.Equal("joined", Apply(rooks));
		Assert.Equal("not master", dissolve());
	}
}
