using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataModel.BuildingClasses;
using DataModelImplements;
using Sisters;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;
using static LoginFixture;

/// <summary>
/// The city's jobs from the Home screen on the shipped rows, one start for them all, in the order
/// written (a job goes on with the buildings of the ones before): a player past the city tutorial
/// (1000 of each resource, 50 gems) in a city of the town centre, two trees and two rocks above it.
/// </summary>
[TestCaseOrderer("CityTests+InOrder", "Game.Tests")]
public class CityTests : IClassFixture<CityTests.Started>
{
	public sealed class InOrder : ITestCaseOrderer
	{
		public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> cases) where T : ITestCase
		{
			return cases.OrderBy(c => c.TestMethod.Method.ToRuntimeMethod().MetadataToken);
		}
	}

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
	readonly int logged;

	public CityTests(Started city)
	{
		this.city = city;
		logged = city.Log.Count;
	}

	static void Shown<T>() where T : UISceneNode
	{
		bool shown = LoginFixture.RunUntil(() => UISceneManager.Instance.Current is T);
		Assert.True(shown, typeof(T).Name + " shown, not " + UISceneManager.Instance.Current);
	}

	// The player leaves the game (the pause saves the city's commands) and comes back; the server
	// has applied one of this job's, and no save is under way (the pause's may follow one that applied it).
	void Saved(CommandCode code)
	{
		LoginFixture.Leave();
		Assert.True(LoginFixture.RunUntil(() => G.commandQueue.Count == 0 && !G.interiorServiceRemote.IsSaving && Applied(code)), code + " saved");
		Player.Scenes.Suspend(false);
	}

	bool Applied(CommandCode code)
	{
		return city.Log.Skip(logged).Any(l => l.Contains(" " + code + " applied"));
	}

	// The building picked up from the build list is put down dx, dy tiles from the middle of the
	// screen (the town centre); the newest of its class.
	static DataModel.IBuilding Placed(int classId, int dx, int dy)
	{
		Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.MoveBuilding), "picked up");
		Player.Scenes.Run(20);
		Assert.True(Player.Scenes.Drag(dx, dy));
		Tap("yesButton");
		return G.city.GetBuildingsByBuildingClassId(classId).OrderBy(b => b.BuildingId).Last();
	}

	// A statue (a minute to build) from the build list's first cell.
	static DataModel.IBuilding BuildStatue(int dx, int dy)
	{
		Tap("OnClickBuild");
		Shown<HomeHorizontalListUI>();
		Tap("OnExecuteClick");
		return Placed(2, dx, dy);
	}

	// The building being built or raised finished now for gems from its menu.
	static void SpeedUp(DataModel.IBuilding building)
	{
		Select(building.Name);
		Tap("OnShortenClick");
		Shown<ShorteningConfirmDialog>();
		Tap("OnShortenButtonClicked");
		Assert.Equal(BuildingStatus.AVAILABLE, building.Status);
		Shown<UIHomeScene>();
	}

	// Touches the city's building of that name where it shows, once the city takes touches (an
	// effect, such as an objective's, holds it a moment), so its menu opens. A building whose menu
	// led to another screen stays selected without it and takes no touch: the town centre is
	// touched first, which selects it instead.
	static void Select(string name)
	{
		Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance.CanReceiveInput()), "the city takes touches");
		Home.BuildingObject selected = Home.HomeCtrl.Instance.SelectBuildingObject;
		if (selected != null && selected.BuildData.Name == name && !(UISceneManager.Instance.Current is HomeBuildMenuUI)) Select("町の中心");
		Tap(name);
		Shown<HomeBuildMenuUI>();
	}

	// The current detail's level-up costs (wood, food, stone, gold) and time.
	static void LevelUpCosts(params string[] shown)
	{
		Func<string[]> labels = () => new[] { "WoodCostLabel", "FoodCostLabel", "StoneCostLabel", "GoldCostLabel", "LevelUpTimeLabel" }
			.Select(n => string.Join(",", UISceneManager.Instance.Current.GetComponentsInChildren<UILabel>().Where(l => l.name == n).Select(l => l.text))).ToArray();
		LoginFixture.RunUntil(() => labels().SequenceEqual(shown));
		Assert.Equal(shown, labels());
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
		SpeedUp(statue);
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
	// ground under them is free, and they go from the city once the game's clock ticks again after
	// the save (a building picked up before that lost its placement guide to them).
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
		Assert.True(LoginFixture.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Home.ExpandObject>().Length == trees + rocks - 2), "the tree and the rock gone");
	}

	// A mill (60 wood) and the marketplace (200 food, 1000 wood, 200 stone) from the build list: the
	// mill leaves too little wood, so the marketplace's shortage dialog offers the rest (under 1000
	// wood) for a gem; bought, it is built. The server keeps the builds and the purchase.
	[Fact]
	public void BuildTwoKindsBuyingTheRest()
	{
		int gems = G.playerService.VirtualMoney;
		DataModel.ResourceSet held = G.city.Resource;
		Tap("OnClickBuild");
		Shown<HomeHorizontalListUI>();
		Tap("OnExecuteClick 製粉所");
		DataModel.IBuilding mill = Placed(3, 4, 4);
		Assert.Equal(held - new DataModel.ResourceSet(0, 60, 0, 0), G.city.Resource);
		Tap("OnClickBuild");
		Shown<HomeHorizontalListUI>();
		Tap("OnExecuteClick 市場");
		Shown<ResourcePurchaseDialog>();
		Tap("OnPurchaseButtonClicked");
		DataModel.IBuilding market = Placed(8, 4, -6);
		Assert.Equal(new[] { 3, 8 }, new[] { mill.BuildingClassId, market.BuildingClassId });
		Assert.Equal(held - new DataModel.ResourceSet(200, held.Wood, 200, 0), G.city.Resource);
		Assert.Equal(gems - 1, G.playerService.VirtualMoney);
		Saved(CommandCode.city_build);
		Assert.True(Applied(CommandCode.buy_resource));
	}

	// The header's food button opens the shop's items: a tenth of the storage's food, its purchase
	// cancelled, costs nothing; bought, it brings 100 food for a gem, which the server keeps.
	[Fact]
	public void BuyResourcesFromTheHeader()
	{
		int gems = G.playerService.VirtualMoney;
		DataModel.ResourceSet held = G.city.Resource;
		Tap("resourceButtons0");
		Shown<ShopBase>();
		Tap("OnCellClick 食料 +10%");
		Shown<ShopPurchaseDialog>();
		Tap("OnCancelClick");
		Shown<ShopBase>();
		Assert.Equal(held, G.city.Resource);
		Tap("OnCellClick 食料 +10%");
		Shown<ShopPurchaseDialog>();
		Tap("OnBuyClick");
		Assert.True(LoginFixture.RunUntil(() => G.playerService.VirtualMoney == gems - 1), "bought");
		Assert.Equal(held + new DataModel.ResourceSet(100, 0, 0, 0), G.city.Resource);
		Assert.Contains(city.Log.Skip(logged), l => l.Contains("bought 101 x1 for 1 money"));
		Tap("OnButtonBackClicked");
		Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home), "home shown");
	}

	// The mill, built (ten seconds): a few seconds on, its menu collects its food; raised from the
	// menu's detail (150 wood, 20 stone, half a minute; the wood bought for a gem), then finished
	// for a gem: level 2, whose detail shows its own level-up (300 wood, 60 stone, 20 gold, a
	// minute). The server keeps each.
	[Fact]
	public void HarvestUpgradeAndSpeedUp()
	{
		DataModel.IBuilding mill = G.city.GetBuildingsByBuildingClassId(3).Single();
		Assert.True(LoginFixture.RunUntil(() => mill.Status == BuildingStatus.AVAILABLE), "mill built");
		Player.Scenes.Run(90);
		int food = G.city.Resource.Food;
		Select(mill.Name);
		Tap("OnCollectClick");
		Assert.True(G.city.Resource.Food > food, "food harvested");
		int gems = G.playerService.VirtualMoney;
		Tap("OnLevelUpClick");
		Shown<DetailDialog>();
		LevelUpCosts("150", "0", "20", "0", "30秒");
		Tap("OnLevelUpClick");
		Shown<ResourcePurchaseDialog>();
		Tap("OnPurchaseButtonClicked");
		Assert.True(LoginFixture.RunUntil(() => mill.Status == BuildingStatus.RAISING_LEVEL), "raising its level");
		SpeedUp(mill);
		Assert.Equal(2, mill.Level);
		Assert.True(LoginFixture.RunUntil(() => G.objectiveService.GetIsAchievedFlag(100) && Home.HomeCtrl.Instance.CanReceiveInput()), "the mill's objective shown");
		Select(mill.Name);
		Tap("OnLevelUpClick");
		Shown<DetailDialog>();
		LevelUpCosts("300", "0", "60", "20", "1分0秒");
		Tap("windowBack");
		Shown<UIHomeScene>();
		Assert.Equal(gems - 2, G.playerService.VirtualMoney);
		Saved(CommandCode.building_shorten_time_raise_level);
		Assert.True(Applied(CommandCode.building_harvest) && Applied(CommandCode.building_raise_level), "harvest and level up saved");
	}

	// The town centre, once the marketplace is built (a build slot free), raised from its detail
	// (400 food, 400 wood, 100 stone, 50 gold, two minutes; the wood bought), then finished for a
	// gem from its menu, touched again once another building took the selection: level 2. The
	// server keeps it.
	[Fact]
	public void UpgradeTheTownCentreAndSpeedUp()
	{
		DataModel.IBuilding centre = G.city.GetBuildingsByBuildingClassId(1).Single();
		Assert.True(LoginFixture.RunUntil(() => G.city.GetBuildingsByBuildingClassId(8).Single().Status == BuildingStatus.AVAILABLE), "marketplace built");
		Select(centre.Name);
		Tap("OnDetailClick");
		Shown<DetailDialog>();
		Tap("OnLevelUpClick");
		Shown<ResourcePurchaseDialog>();
		Tap("OnPurchaseButtonClicked");
		Assert.True(LoginFixture.RunUntil(() => centre.Status == BuildingStatus.RAISING_LEVEL), "raising its level");
		int gems = G.playerService.VirtualMoney;
		Select("市場");
		SpeedUp(centre);
		Assert.Equal(2, centre.Level);
		Assert.Equal(gems - 1, G.playerService.VirtualMoney);
		Saved(CommandCode.building_shorten_time_raise_level);
	}

	// The marketplace, built (twenty seconds): a trade of nothing is refused (a dialog says so);
	// 200 food given for wood at two for one brings 100 wood. The server keeps the trade.
	[Fact]
	public void TradeAtTheMarketplace()
	{
		DataModel.IBuilding market = G.city.GetBuildingsByBuildingClassId(8).Single();
		Assert.True(LoginFixture.RunUntil(() => market.Status == BuildingStatus.AVAILABLE), "marketplace built");
		Select(market.Name);
		Tap("OnTradeClick");
		Shown<MarketplaceScreen>();
		Tap("OnTradeButtonClick");
		Shown<UICommonDialog>();
		Tap("OnButton0Click");
		Shown<MarketplaceScreen>();
		DataModel.ResourceSet held = G.city.Resource;
		Tap("OnGivingFoodButtonClick");
		Tap("OnGivingPlusButtonClick");
		Tap("OnGivingPlusButtonClick");
		Tap("OnTakingWoodButtonClick");
		Tap("OnTradeButtonClick");
		Assert.Equal(held + new DataModel.ResourceSet(-200, 100, 0, 0), G.city.Resource);
		Saved(CommandCode.trade_resource);
	}

	// A second player, made on the same server, finds the first by its ID (the menu's ID search)
	// and visits its city from the profile: the city shows the first one's mill and marketplace,
	// and the server counts the visit.
	[Fact]
	public void VisitAnotherPlayersCity()
	{
		int first = G.playerService.ID;
		ServiceTests.NewAccount("Visitor");
		Game.Instance.ChangeScene(SceneName.Home, true);
		Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home), "home shown");
		Tap("menuButton");
		Shown<HomeMenuDialog>();
		Tap("OnIdSearchClick");
		Shown<IdSearchScreen>();
		Assert.True(Player.Scenes.Type(first.ToString()));
		Tap("OnIdSearchClick");
		Shown<Profile>();
		Tap("OnClickCity");
		Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance != null && !Home.HomeCtrl.Instance.IsMyHome && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home), "the city visited");
		Assert.True(LoginFixture.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Home.BuildingOtherObject>().Count(b => b.OtherBuildData != null && (b.OtherBuildData.BuildingClassId == 3 || b.OtherBuildData.BuildingClassId == 8)) == 2), "its mill and marketplace");
		Assert.Contains(city.Log.Skip(logged), l => l.Contains("visited player " + first + "'s city"));
		Tap("OnButtonBackClicked");
		Assert.True(LoginFixture.RunUntil(() => Home.HomeCtrl.Instance != null && Home.HomeCtrl.Instance.IsMyHome && Home.HomeCtrl.Instance.CurrentStatus == Home.HomeCtrl.Status.Home), "back in the own city");
	}
}
