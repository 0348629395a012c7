using System;
using System.IO;
using DataModelImplements;
using Xunit;

/// <summary>
/// The city commands that the client saves, as the server stand-in keeps them: a new player past
/// the city tutorial (1000 of each resource, 50 gems).
/// </summary>
public class InteriorTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "InteriorTests-" + Guid.NewGuid().ToString("N"));
	readonly GameServer.Server server;

	public InteriorTests()
	{
		server = LoginFixture.Start(dir);
		LoginFixture.PastTutorial();
	}

	public void Dispose()
	{
		LoginFixture.Stop(server, dir);
	}

	// The statue (100 food, 50 wood, a minute to build) built and moved, and 400 wood traded for
	// food at two for one, of which the town centre's storage (1000) takes 100: the next start
	// shows the city as it was left.
	[Fact]
	public void ARestartShowsTheCityAsItWasLeft()
	{
		int id = G.city.Build(2, 10, 10).BuildingId;
		G.city.GetBuilding(id).Move(12, 10);
		G.city.TradeResource(DataModel.ResourceType.WOOD, 400, DataModel.ResourceType.FOOD, 200);
		bool done = false;
		G.interiorServiceRemote.Save(() => Model.Instance.Login(() => done = true, false));
		Assert.True(LoginFixture.RunUntil(() => done), "saved and started again");
		DataModel.IBuilding statue = G.city.GetBuilding(id);
		Assert.Equal(new[] { 2, 12, 10 }, new[] { statue.BuildingClassId, statue.X, statue.Y });
		Assert.Equal(Sisters.BuildingStatus.UNDER_CONSTRUCTION, statue.Status);
		Assert.Equal(new DataModel.ResourceSet(1000, 550, 1000, 1000), G.city.Resource);
	}

	// A build that the possession cannot pay (a client whose state went astray) is refused with the
	// conflict (its error code) that the client shows before it starts again; the server's city is
	// unchanged (its log tells of no build applied).
	[Fact]
	public void ACommandThePossessionCannotPayIsRefused()
	{
		var log = new System.Collections.Concurrent.ConcurrentQueue<string>();
		server.Log = log.Enqueue;
		G.commandQueue.CityBuild(2, 60, 10, 10, new Sisters.ResourceSet(1001, 0, 0, 0));
		G.interiorServiceRemote.Save(() => { });
		Assert.True(LoginFixture.RunUntil(() => WorldMapPlay.Screen().Contains(((int)Sisters.ErrorCode.CONFLICT_CHANGES).ToString())), "the conflict shown");
		Assert.DoesNotContain(log, l => l.Contains(" city_build applied"));
	}
}
