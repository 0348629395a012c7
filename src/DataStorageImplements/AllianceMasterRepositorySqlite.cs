/*
 * Reads alliance master data through the SQLite connection by building a WHERE filter for each
 * lookup. It covers emblems by how they are obtained or by id, levels, activities, and the
 * function-control row active at a given time. Single-row lookups return the first matching row,
 * or null when none matches.
 */
using DataStorage;
using Sisters;
using System.Collections.Generic;
using System.Linq;

namespace DataStorageImplements
{
	class AllianceMasterRepositorySqlite : IAllianceMasterRepository
	{
		private SqliteConnection conn;

		public AllianceMasterRepositorySqlite(SqliteConnection conn)
		{
			this.conn = conn;
		}

		public IEnumerable<AllianceEmblemMaster> GetShopAllianceEmblemMasterList()
		{
			string where = string.Format("obtain_type = {0}", (int)AllianceEmblemObtainType.point);
			return AllianceEmblemMaster.LoadAll(conn, where);
		}

		public IEnumerable<AllianceEmblemMaster> GetLevelAllianceEmblemMasterList()
		{
			// The ORDER BY is appended to the filter string, so level emblems come back sorted by
			// alliance_level.
			string where = string.Format("obtain_type = {0} ORDER BY alliance_level", (int)AllianceEmblemObtainType.level);
			return AllianceEmblemMaster.LoadAll(conn, where);
		}

		public AllianceEmblemMaster GetAllianceEmblemMaster(int emblem_m_id)
		{
			string where = string.Format("id = {0}", emblem_m_id);
			var emblemMasterList = AllianceEmblemMaster.LoadAll(conn, where);
			// Returns on the first row read, so only one row is returned even if several share the
			// id.
			foreach (var em in emblemMasterList)
			{
				return em;
			}
			return null;
		}

		public AllianceLevelMaster GetAllianceLevelMaster(int Level)
		{
			string where = string.Format("level = {0}", Level);
			var allianceLevelMasterList = AllianceLevelMaster.LoadAll(conn, where);
			foreach (var em in allianceLevelMasterList)
			{
				return em;
			}
			return null;
		}

		public AllianceActivityMaster GetAllianceActivityMaster(int activityId)
		{
			string where = string.Format("activity_id = {0}", activityId);
			var activityMasterList = AllianceActivityMaster.LoadAll(conn, where);
			foreach (var am in activityMasterList)
			{
				return am;
			}
			return null;
		}

		public AllianceFunctionControlMaster GetAllianceFunctionControlMaster(long now)
		{
			// The window is half-open: a row with start 100 and end 200 matches now values 100
			// through 199, but not 200.
			string where = string.Format("start <= {0} AND end > {0}", now);
			return AllianceFunctionControlMaster.LoadAll(conn, where).FirstOrDefault();
		}
	}
}
