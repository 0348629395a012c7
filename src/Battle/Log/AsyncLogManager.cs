/*
 * Async battle log manager. It sends a leftover async backup once, and it extends Backup so the
 * async category is also persisted after the common battle condition is written.
 */
using UnityEngine;
using Daughters;
using Sisters;

namespace Battle.Log
{
    [AddComponentMenu("")]
    public class AsyncLogManager : BattleCommonLogManager
    {
        public static void SendBackup()
        {
            // ReadBackupOnce returns null when no backup exists, in which case nothing is sent.
            // GetBattleInfo supplies the two identifiers for the send, and the true flag marks the
            // data as a backup.
            var logData = MiroNia.Common.Logger.ReadBackupOnce(MiroNia.Common.Logger.BackupCategory.AsyncBattle);
            if (logData == null)
            {
                return;
            }
            var result = MiroNia.Common.Logger.GetBattleInfo(logData);
            Model.Instance.D.LogService.SendBattleLog(logData, result.A, result.B, true);
        }

        public override void Backup()
        {
            base.Backup();
            MiroNia.Common.Logger.Backup(MiroNia.Common.Logger.BackupCategory.AsyncBattle);
        }
    }
}
