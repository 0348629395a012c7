/*
 * Fetches one battle AI setting master row by id from the SQLite connection, returning the first
 * match, or the type's default when no row has that id.
 */
using DataModel;
using DataStorage;
using Sisters;
using System.Linq;

namespace DataStorageImplements {
	class BattleAISettingMasterRepoSqlite : IBattleAISettingMasterRepository {
		SqliteConnection conn;

		public BattleAISettingMasterRepoSqlite(SqliteConnection conn) {
			this.conn = conn;
		}

		public BattleAISettingMaster GetBattleAISettingMaster(int id) {
			var condition = string.Format("id = {0}", id);
			return BattleAISettingMaster.LoadAll(conn, condition).FirstOrDefault();
		}
	}
}
