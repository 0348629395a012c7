/*
 * Serves battle master data from a SQLite connection. Map and anti-unit rows are read into arrays
 * once in the constructor, while battle log and NPC lookups query the connection again on each
 * call, so the connection must stay open afterwards. The anti-unit rows are also folded into a
 * nested attacker-to-defender rate table, which IsAntiUnit and AntiUnitRate both read.
 */
using System.Linq;
using System.Collections.Generic;
using DataStorage;
using Sisters;
using DataModel;

public class AsyncBattleMasterRepoSqlite : IAsyncBattleMasterData
{
	private BattleMapMaster[] battleMaps;
	private Dictionary<BattleObjectType, Dictionary<BattleObjectType, double>> antiUnitRates;
	private BattleAntiUnitMaster[] antiUnits;
	private BattleLogMaster[] battleLogs;
	private SqliteConnection conn;

	public AsyncBattleMasterRepoSqlite(SqliteConnection conn)
	{
		// An empty filter is passed, so every row of each table is loaded.
		this.battleMaps = BattleMapMaster.LoadAll(conn, string.Empty).ToArray();
		this.antiUnits = BattleAntiUnitMaster.LoadAll(conn, string.Empty).ToArray();
		antiUnitRates = new Dictionary<BattleObjectType, Dictionary<BattleObjectType, double>>();
		battleLogs = BattleLogMaster.LoadAll(conn, string.Empty).ToArray();
		this.conn = conn;
		foreach (var unit in antiUnits)
		{
			if (!antiUnitRates.ContainsKey(unit.AttackSide))
			{
				antiUnitRates.Add(unit.AttackSide, new Dictionary<BattleObjectType, double>());
			}
			// Uses indexer assignment rather than Add, so a repeated attacker/defender pair keeps
			// the rate of the last row instead of throwing.
			antiUnitRates[unit.AttackSide][unit.DefenseSide] = Permillion.ToRate(unit.attack_rate);
		}
	}

	public IList<BattleMapMaster> GetCampaignMaps()
	{
		// Maps tagged all appear both here and in GetAsyncBattleMaps, and a new array is built on
		// each call.
		return battleMaps.Where(t => t.use_target == MapUseTargetType.all || t.use_target == MapUseTargetType.campaign_only).ToArray();
	}

	public IList<BattleMapMaster> GetAsyncBattleMaps()
	{
		return battleMaps.Where(t => t.use_target == MapUseTargetType.all || t.use_target == MapUseTargetType.async_battle_only).ToArray();
	}

	public BattleMapMaster GetMap(int id)
	{
		// Returns the default when no map has this id.
		return battleMaps.FirstOrDefault(t => t.id == id);
	}

	public BattleAntiUnitMaster GetAntiUnit(BattleObjectType battleObjType)
	{
		// Matches only on the defence side, so the first row defending against this type is
		// returned whatever its attacker.
		return antiUnits.FirstOrDefault(t => t.defence_side_soldier_type == battleObjType);
	}

	public double AntiUnitRate(BattleObjectType attackSide, BattleObjectType defenseSide)
	{
		// A pair with no row gives 1, so the result can always be multiplied in; e.g. a stored
		// rate of 1.5 for the pair returns 1.5.
		return IsAntiUnit(attackSide, defenseSide) ? antiUnitRates[attackSide][defenseSide] : 1;
	}

	public bool IsAntiUnit(BattleObjectType attackSide, BattleObjectType defenseSide)
	{
		return antiUnitRates.ContainsKey(attackSide) && antiUnitRates[attackSide].ContainsKey(defenseSide);
	}

	public BattleLogMaster GetBattleLogMaster(string ui_key)
	{
		// Single quotes in the key are doubled so it stays one SQL string literal, and a null key
		// is treated as empty.
		string where = string.Format("ui_key = '{0}'", (ui_key ?? string.Empty).Replace("'", "''"));
		var battleMasterList = BattleLogMaster.LoadAll(conn, where);
		// Returns on the first row read, or null when no row matches.
		foreach (var battle in battleMasterList)
		{
			return battle;
		}
		return null;
	}

	public IEnumerable<BattleNPCMaster> GetBattleNPCMastersByCampaignCategoryId(int campaignCategoryId)
	{
		string where = string.Format("campaign_category_id = {0}", campaignCategoryId);
		return BattleNPCMaster.LoadAll(conn, where);
	}

	public BattleNPCMaster GetBattleNPCMaster(int battleNPCMasterId)
	{
		string where = string.Format("battle_npc_id = {0}", battleNPCMasterId);

		var battleNPCMasterList = BattleNPCMaster.LoadAll(conn, where);
		foreach (var battleNPCMaster in battleNPCMasterList)
		{
			return battleNPCMaster;
		}
		return null;
	}
}
