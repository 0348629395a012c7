using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using DataModel.BuildingClasses;
using DataModelImplements;
using Sisters;
using Xunit;

/// <summary>
/// The city's jobs from the Home screen on the shipped rows, one start for them all: a player past
/// the city tutorial (1000 of each resource, 50 gems) in a city of the town centre, two trees and
/// two rocks above it. Each job makes what it works on.
/// </summary>
public class CityTests : IClassFixture<CityTests.Started>
{
	public sealed class Started : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "CityTests-" + Guid.NewGuid().ToString("N"));
		public readonly GameServer.Server Server;
		public readonly ConcurrentQueue<string> Log = new ConcurrentQueue<string>();

		public Started()
		{
			try {
				Server = LoginFixture.Start(dir);
				Server.Log = Log.Enqueue;
				LoginFixture.PastTutorial();
				Game.Instance.ChangeScene(SceneName.Home, true);
				Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home), "home shown");
			} catch {
				Dispose();
				throw;
			}
		}

		public void Dispose()
		{
			LoginFixture.Stop(Server, dir);
		}
	}

	readonly Started city;

	public CityTests(Started city)
	{
		this.city = city;
	}

	// Taps, once the click lock of the last tap has let go.
	static void Tap(string name)
	{
		Player.Scenes.Run(20);
		Assert.True(Player.Scenes.Tap(name), name);
	}

	static void Shown<T>() where T : UISceneNode
	{
		Assert.True(LoginFixture.RunUntil(() => UISceneManager.Instance.Current is T), typeof(T).Name + " shown");
	}

	// The player leaves the game (the pause saves the city's commands) and comes back; the server
	// has applied the last.
	void Saved(CommandCode code)
	{
		Player.Scenes.Suspend(true);
		Assert.True(LoginFixture.RunUntil(() => G.commandQueue.Count == 0 && city.Log.Any(l => l.Contains(" " + code + " applied"))), code + " saved");
		Player.Scenes.Suspend(false);
	}

	// A statue (a minute to build) from the build list's first cell, dragged from the middle of the
	// screen (over the town centre) to free ground dx, dy tiles on.
	static DataModel.IBuilding BuildStatue(int dx, int dy)
	{
		Tap("OnClickBuild");
		Shown<HomeHorizontalListUI>();
		Tap("OnExecuteClick");
		Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.MoveBuilding), "statue picked up");
		Player.Scenes.Run(20);
		Assert.True(Player.Scenes.Drag(dx, dy));
		Tap("OnYesButton");
		return G.city.GetBuildingsByBuildingClassId(2).OrderBy(b => b.BuildingId).Last();
	}

	// Touches the city's building of that name where it shows, so its menu opens.
	static void Select(string name)
	{
		Tap(name);
		Shown<HomeBuildMenuUI>();
	}

	// The town centre stands once; a building goes on no other and not over the city's edge or an
	// expansion object; a refused build spends nothing and queues nothing.
	[Theory]
	[InlineData(1, 30, 30, BuildStatus.MAX_NUMBER_BUILT)]
	[InlineData(3, 19, 19, BuildStatus.NOT_VACANT)]
	[InlineData(3, 39, 20, BuildStatus.NOT_VACANT)]
	[InlineData(3, 13, 13, BuildStatus.NOT_VACANT)]
	public void BuildIsRefused(int classId, int x, int y, BuildStatus status)
	{
		DataModel.ResourceSet held = G.city.Resource;
		int queued = G.commandQueue.Count;
		Assert.Equal(status, G.city.GetStatusBuild(classId, x, y));
		Assert.ThrowsAny<Exception>(() => G.city.Build(classId, x, y));
		Assert.Equal(held, G.city.Resource);
		Assert.Equal(queued, G.commandQueue.Count);
	}

	// A statue under construction finished now for a gem (a minute left costs one), moved (put
	// down on the town centre it is refused; two tiles on it is taken) and demolished (once
	// cancelled); the server keeps each.
	[Fact]
	public void SpeedUpMoveAndDemolish()
	{
		DataModel.IBuilding statue = BuildStatue(-6, 4);
		int gems = G.playerService.VirtualMoney;
		Select(statue.Name);
		Tap("OnShortenClick");
		Shown<ShorteningConfirmDialog>();
		Tap("OnShortenButtonClicked");
		Assert.Equal(BuildingStatus.AVAILABLE, statue.Status);
		Assert.Equal(gems - 1, G.playerService.VirtualMoney);
		Saved(CommandCode.building_shorten_time_build);

		int x = statue.X, y = statue.Y;
		Select(statue.Name);
		Tap("OnMoveClick");
		Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.MoveBuilding), "statue picked up");
		Player.Scenes.Run(20);
		Assert.True(Player.Scenes.Drag(6, -4));
		Tap("yesButton");
		Assert.Equal(new[] { x, y }, new[] { statue.X, statue.Y });
		Assert.True(Player.Scenes.Drag(-4, 2));
		Tap("yesButton");
		Assert.Equal(new[] { x + 2, y - 2 }, new[] { statue.X, statue.Y });
		Saved(CommandCode.building_move);

		Select(statue.Name);
		Tap("OnDetailClick");
		Shown<DetailDialog>();
		Tap("OnDemolishClick");
		Shown<UICommonDialog>();
		Tap("OnButton0Click");
		Assert.Equal(BuildingStatus.AVAILABLE, statue.Status);
		Tap("OnDemolishClick");
		Shown<UICommonDialog>();
		Tap("OnButton2Click");
		Assert.Equal(BuildingStatus.REMOVED, statue.Status);
		Saved(CommandCode.building_remove);
	}

	// A tree cleared for gold and a rock for gems (the first of each size: 20 gold, 5 gems); the
	// ground under them is free.
	[Fact]
	public void ClearExpansionObjects()
	{
		int gold = G.playerService.Gold, gems = G.playerService.VirtualMoney, trees = G.city.GetNumberBuilt(9), rocks = G.city.GetNumberBuilt(10);
		Select("木");
		Tap("goldButton");
		Select("岩");
		Tap("moneyButton");
		Assert.Equal(new[] { trees - 1, rocks - 1 }, new[] { G.city.GetNumberBuilt(9), G.city.GetNumberBuilt(10) });
		Assert.Equal(new[] { gold - 20, gems - 5 }, new[] { G.playerService.Gold, G.playerService.VirtualMoney });
		Assert.Equal(G.city.GetNumberGroundUnlockItem(), trees + rocks - 2);
		Saved(CommandCode.destroy_expand_object);
	}
}
