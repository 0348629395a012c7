using System;
using System.IO;
using DataModel.BuildingClasses;
using DataModelImplements;
using Sisters;
using Xunit;

public class CityTests
{
	// Decorations (2 x 2): 101 costs 100 food and 50 wood and may stand once; 102 costs more than
	// the player holds; 103 opens at player level 2; 104 is cheap. Level 1 builds two at once.
	const string Rows = @"
INSERT INTO building_m (building_m_id, name, civilization_m_id, age, graphic, size_x, size_y, destroy_enabled, storage_enabled, sort, release_start, release_end, building_category, select_se, ambient_se) VALUES
  (101, '', NULL, 1, '', 2, 2, 1, 0, 1, 0, 4000000000, 40, '', ''), (102, '', NULL, 1, '', 2, 2, 1, 0, 2, 0, 4000000000, 40, '', ''),
  (103, '', NULL, 1, '', 2, 2, 1, 0, 3, 0, 4000000000, 40, '', ''), (104, '', NULL, 1, '', 2, 2, 1, 0, 4, 0, 4000000000, 40, '', '');
INSERT INTO building_level_m (building_m_id, building_level, description, short_description, cost_food, cost_wood, cost_stone, cost_gold, cost_money, period_build, period_remove, gain_civ_exp) VALUES
  (101, 1, '', '', 100, 50, 0, 0, 0, 60, 0, 0), (102, 1, '', '', 5000, 0, 0, 0, 0, 60, 0, 0),
  (103, 1, '', '', 10, 0, 0, 0, 0, 60, 0, 0), (104, 1, '', '', 10, 0, 0, 0, 0, 60, 0, 0);
INSERT INTO building_limit_m (building_m_id, min_player_level, build_limit) VALUES (101, 1, 1), (102, 1, 5), (103, 2, 5), (104, 1, 5);
INSERT INTO person_level_m (level, level_exp, multi_build_limit, reward_civilization_point) VALUES (1, 0, 2, 0), (2, 100, 2, 0);
";

	// A player past the tutorial with 1000 of each resource, who has built 101 at 0, 0.
	static GameServer.Server Built(string dir)
	{
		GameServer.Server server = LoginFixture.Start(dir, Rows);
		LoginFixture.PastTutorial();
		G.city.Build(101, 0, 0);
		return server;
	}

	[Fact]
	public void BuildSpendsItsCostAndSavesItsCommand()
	{
		string dir = Path.Combine(Path.GetTempPath(), "CityTests-" + Guid.NewGuid().ToString("N"));
		GameServer.Server server = null;
		try {
			server = Built(dir);
			Assert.Equal(new DataModel.ResourceSet(900, 950, 1000, 1000), G.city.Resource);
			Assert.Equal(101, G.city.GetBuilding(1, 1).BuildingClassId);
			InteriorCommand command = G.commandQueue.GetLastCommand();
			Assert.Equal(CommandCode.city_build, command.code);
			var built = new CityBuildResult(command.result);
			Assert.Equal(new[] { 101, 0, 0, 100, 50, 0, 0 }, new[] { built.building_m_id, built.x, built.y, built.used_resource.food, built.used_resource.wood, built.used_resource.stone, built.used_resource.gold });
			bool saved = false;
			G.interiorServiceRemote.Save(() => saved = true);
			Assert.True(LoginFixture.RunUntil(() => saved), "the server took the command");
			Assert.Equal(0, G.commandQueue.Count);
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}

	// A refused build spends nothing and queues nothing.
	[Theory]
	[InlineData(101, 30, 30, BuildStatus.MAX_NUMBER_BUILT)]
	[InlineData(102, 30, 30, BuildStatus.RESOURCE_NOT_ENOUGH)]
	[InlineData(103, 30, 30, BuildStatus.INSUFFICIENT_LEVEL)]
	[InlineData(104, 1, 1, BuildStatus.NOT_VACANT)]
	[InlineData(104, 39, 20, BuildStatus.NOT_VACANT)]
	public void BuildIsRefused(int classId, int x, int y, BuildStatus status)
	{
		string dir = Path.Combine(Path.GetTempPath(), "CityTests-" + Guid.NewGuid().ToString("N"));
		GameServer.Server server = null;
		try {
			server = Built(dir);
			Assert.Equal(status, G.city.GetStatusBuild(classId, x, y));
			Assert.ThrowsAny<Exception>(() => G.city.Build(classId, x, y));
			Assert.Equal(new DataModel.ResourceSet(900, 950, 1000, 1000), G.city.Resource);
			Assert.Equal(1, G.commandQueue.Count);
		} finally {
			LoginFixture.Stop(server, dir);
		}
	}
}
