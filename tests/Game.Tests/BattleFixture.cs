// Set-up shared by the battle tests: the master file built from src/MasterData's SQL and the few
// battle rows below, the repositories set as master setup sets them, the data model, and a
// campaign battle prepared as the campaign service and the battle scene prepare it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BattleModel;
using DataModel;
using DataModelImplements;
using Sisters;
using UnityEngine;

static class BattleFixture
{
	// One map and scenario (9001) whose level lasts 60 s; a garrison (9010) and a frontline (9020),
	// both power 100, attack 30, defence 20; a garrison hits a frontline at twice the rate.
	const string Rows = @"
INSERT INTO battle_map_m VALUES (9001, 1, '', 0, 1, 0, 60, 0, 256, 256);
INSERT INTO world_map_campaign_scenario_m VALUES (9001, 1, '', '', 0, 0, 9001);
INSERT INTO campaign_level_m VALUES (9001, 1, 1, 9001, 9001, 1, 1, 0, 0, 0, 60, 0, 0, NULL, 0, 0, 0, 0, 0);
INSERT INTO battle_building_m VALUES (9010, 'garrison', 8, 8, 1010, 1), (9020, 'frontline', 8, 8, 1030, 2);
INSERT INTO battle_building_level_m VALUES
  (9010, 1, 0, 0, 0, 1000, 100, 30, 10, 0, 10, 1000, 20, 20, '', 0, 1),
  (9020, 1, 0, 0, 0, 500, 100, 30, 10, 0, 10, 1000, 20, 20, '', 0, 3);
INSERT INTO battle_building_graphic_m VALUES (9010, 1, 1, '', '', 0), (9020, 1, 1, '', '', 0);
INSERT INTO battle_anti_unit_m VALUES (1010, 1030, 2000000);
UPDATE aoe_constant SET constant_value = 1000000 WHERE constant_key = 'BATTLE_BUILDING_HP_RATE';
";

	static int conditionId = 9000;
	static SqliteConnection conn;

	// A win condition (met in the order given) or a lose condition of the level.
	public static string Win(CampaignTargetType target, CampaignActionType action)
	{
		return Condition(target, action) + "INSERT INTO campaign_win_condition_pack_m VALUES (9001, " + conditionId + ", " + conditionId + ");\n";
	}

	public static string Lose(CampaignTargetType target, CampaignActionType action)
	{
		return Condition(target, action) + "INSERT INTO campaign_lose_condition_pack_m VALUES (9001, " + conditionId + ");\n";
	}

	static string Condition(CampaignTargetType target, CampaignActionType action)
	{
		return "INSERT INTO campaign_condition_m VALUES (" + (++conditionId) + ", '', '', " + (int)target + ", 0, 1, " + (int)action + ", 0, 0);\n";
	}

	// Masters, model, and the campaign battle with the given conditions as CampaignService.BattleStart
	// and the battle loader set it up (no heroes on either side).
	public static void Start(string conditions)
	{
		EngineHost.Reset();
		if (conn != null) conn.Close();
		string file = Path.Combine(AppContext.BaseDirectory, "battle-master.db");
		File.WriteAllBytes(file, new byte[0]);
		conn = new SqliteConnection(file);
		conn.Open();
		var dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(dir.FullName, "Game.sln"))) dir = dir.Parent;
		string sql = string.Concat(new[] { "schema.sql", "rows.sql" }.Select(n => Path.Combine(dir.FullName, "src", "MasterData", n)).Where(File.Exists).Select(File.ReadAllText));
		var statement = new System.Text.StringBuilder();
		foreach (string line in (sql + Rows + conditions).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("--")))
		{
			statement.AppendLine(line);
			if (line.EndsWith(";")) { conn.ExecuteNonQuery(statement.ToString()); statement.Clear(); }
		}
		SqliteMasterLoader.Load(conn, APIServerConnection.PlatformCode);
		new GameObject("Model").AddComponent<Model>();

		var level = new CampaignLevel(new CampaignScenario(G.campaignMRepos.GetWorldMapCampaignScenarioMaster(9001), new List<IWorldMapRival>(), new List<IWorldMapTreasure>(), false, 1, null), CampaignDifficulty.easy, CampaignLevelStatus.NOT_CLEARED);
		G.campaignService.CurrentlyRagingCampaignBattle = level;
		BattleCondition.Initialize();
		BattleCondition.SetSelectMap(level.CampaignScenario.Map);
		BattleCondition.SetUpMyArmyData(Army(0));
		BattleCondition.SetUpEnemyArmyData(Army(1));
		BattleCondition.SetUpReinforcementArmyData(Army(1));
		BattleCondition.SetCampaignMode(true);
		BattleCondition.SetTimeLimit(level.TimeLimit);
		Battle.BattleMapObjectPlacement.ClearObject();
		Battle.BattleMapObjectPlacement.RegisterMapObject("player_home_base", new Vector3(40, 0, 40), Quaternion.identity);
		Battle.BattleMapObjectPlacement.RegisterMapObject("enemy_home_base", new Vector3(200, 0, 200), Quaternion.identity);
	}

	static ActiveArmy Army(int group)
	{
		var none = new int[Constants.DECK_MEMBER_COUNT];
		return new ActiveArmy(group, 0, 1, 1, new List<int>(), new IHero[Constants.DECK_MEMBER_COUNT], none, none, "", 1, "") { GroupID = group };
	}

	// As BattleBaseCtrl.PreStart starts the model; the queued starting buildings (both garrisons,
	// enemy frontlines at the given places) are built as BeginBuildCommand builds an initial
	// placement, model only: their views need the prefabs' content (renderers, serialized arrays).
	// Then the first frame, and the fog opened as in a battle without fog.
	public static void Begin(Action<BattleMainModel.PreEndParam> onEnd, params Vector3[] enemyFrontlines)
	{
		BattleMainModel.Instance.Initialize(() => { }, () => { }, onEnd);
		Battle.BasicCommand.Clean();
		new GameObject("BattleEyeSight").AddComponent<BattleEyeSightModel>().Initialize();
		Battle.BattleBuildingMapInfo.Initialize();
		Battle.BattleObjectMapInfo.Initialize();
		for (int group = 0; group < 2; group++)
		{
			new Battle.BattleBuildingMapInfo(group);
			new Battle.BattleObjectMapInfo(group);
		}
		new BattleGarrisonModel(0, 9010, new Vector3(40, 0, 40)).Build();
		foreach (Vector3 position in enemyFrontlines)
			new BattleFrontlineBaseModel(1, 9020, position, true).Build();
		new BattleGarrisonModel(1, 9010, new Vector3(200, 0, 200)).Build();
		BattleMainModel.Instance.Execute(0f);
		foreach (var info in BattleEyeSightModel.EyeSightInfos.Values) info.OpenAllCell();
	}

	public static BattleBuildingModel Building(int group, Type kind, int index = 0)
	{
		return (group == 0 ? BattleBuildingModel.PlayerBuildings : BattleBuildingModel.EnemyBuildings).Where(kind.IsInstanceOfType).ElementAt(index);
	}

	// A building's fall, as its last hit gives it.
	public static void Destroy(int group, Type kind)
	{
		var building = Building(group, kind);
		building.Damaged(null, building.ParameterModel.HP);
		BattleMainModel.Instance.Execute(0.1f);
	}
}
