/*
 * Forwards battle log bytes, with their battle type, id and backup flag, unchanged to
 * G.connection; the service holds no state of its own.
 */
using DataModel;
using Sisters;

namespace DataModelImplements
{
	public class LogService : ILogService {
		public LogService(){
		}

        #region ILogService implementation

        /// <summary>
        /// 戦闘ログを送信する
        /// </summary>
        public void SendBattleLog (byte[] logData, BattleType battle_type, long battle_id, bool is_backup = false)
        {
            G.connection.SendBattleLog (logData, battle_type, battle_id, is_backup);
        }

        #endregion
    }
}
