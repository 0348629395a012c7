/*
 * Finds achievement master rows of one type and custom value whose incremental_value is at or
 * below the given value, querying the SQLite connection on each call. The type is written into the
 * filter as its integer value.
 */
using DataStorage;
using Sisters;
using System.Collections.Generic;

namespace DataStorageImplements
{
	class AchievementMasterRepositorySqlite : IAchievementMasterRepository
	{
		private SqliteConnection conn;

		public AchievementMasterRepositorySqlite(SqliteConnection conn)
		{
			this.conn = conn;
		}

		public IEnumerable<AchievementMaster> GetUnlockAchievement(AchievementType type, int customValue, int incrementalValue)
		{
			return AchievementMaster.LoadAll(conn, string.Format("achievement_type = {0} AND custom_value = {1} AND incremental_value <= {2}", (int)type, customValue, incrementalValue));
		}
	}
}
