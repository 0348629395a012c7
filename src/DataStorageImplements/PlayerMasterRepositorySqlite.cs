/*
 * Looks up single rows of the title, level and high-quality-device master tables, querying the
 * connection on each call instead of caching.
 */
using System;
using Sisters;
using DataModel;
using DataStorage;

namespace DataStorageImplements
{
	//======================================================
	// PlayerMaster固有の処理をおさめたクラス
	//======================================================
	class PlayerMasterRepositorySqlite: IPlayerMasterRepository
	{
		private SqliteConnection conn;

        public PlayerMasterRepositorySqlite(SqliteConnection conn)
		{
			this.conn = conn;
		}

        // 称号マスター情報を返す
        public Sisters.PersonTitleMaster GetPersonTitleMaster(int title_m_id)
        {
            var t =  Sisters.PersonTitleMaster.LoadAll(this.conn, string.Format("id = {0}", title_m_id));
            // Returns the first row the query yields, or null when none match; the methods below
            // follow the same pattern.
            foreach (var v in t) return v;
            return null;
        }

        // 司令官レベルマスター情報を返す
        public Sisters.PersonLevelMaster GetPersonLevelMaster(int level)
        {
            var t = Sisters.PersonLevelMaster.LoadAll(this.conn, string.Format("level = {0}", level));
            foreach (var v in t) return v;
            return null;
        }

        // 高画質モードON可能デバイスマスター情報を返す
        public Sisters.HighQualityModeDeviceMaster GetHighQualityModeDeviceMaster(string device_name)
        {
            // A null device name is treated as empty, and each single quote is doubled so the name
            // stays inside the SQL literal, e.g. a'b becomes 'a''b'.
            var t = Sisters.HighQualityModeDeviceMaster.LoadAll(this.conn, string.Format("device_name = '{0}'", (device_name ?? string.Empty).Replace("'", "''")));
            foreach (var v in t) return v;
            return null;
        }
    }
}
