/*
 * Fetches battle rob reward rows for one tier class, querying the SQLite connection on every call
 * with the id written into the filter.
 */
using DataStorage;
using Sisters;
using System.Collections.Generic;

public class BattleRobMasterDataRepoSqlite : IBattleRobMasterData
{
	private SqliteConnection conn;

	public BattleRobMasterDataRepoSqlite(SqliteConnection conn)
	{
		this.conn = conn;
	}

	public IEnumerable<BattleRobRewardMaster> GetBattleRobRewardMasterTierClassMId(int tierClassMId)
	{
		string where = string.Format("tier_class_m_id = {0}", tierClassMId);
		return BattleRobRewardMaster.LoadAll(conn, where);
	}
}
