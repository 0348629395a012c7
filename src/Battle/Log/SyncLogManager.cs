/*
 * Sync battle log manager. It uses the SyncBattle backup category and also logs synchronized
 * commands. A SyncUserInfo is registered in OnBegin so BaseLogManager samples ping and frame rate
 * every interval. Its totals are written before each backup and send.
 */
using UnityEngine;
using Daughters;
using Sisters;
using Battle.SyncBattle.Core.Command;

namespace Battle.Log
{
    [AddComponentMenu("")]
    public class SyncLogManager : BattleCommonLogManager
    {
        private SyncUserInfo userInfo;

        protected override MiroNia.Common.Logger.BackupCategory logBackupCategory
        {
            get
            {
                return MiroNia.Common.Logger.BackupCategory.SyncBattle;
            }
        }

        public static void SendBackup()
        {
            // Same as the async version but for the sync category. BaseLogManager.BackupSend calls
            // both.
            var logData = MiroNia.Common.Logger.ReadBackupOnce(MiroNia.Common.Logger.BackupCategory.SyncBattle);
            if (logData == null)
            {
                return;
            }
            var result = MiroNia.Common.Logger.GetBattleInfo(logData);
            Model.Instance.D.LogService.SendBattleLog(logData, result.A, result.B, true);
        }

        public override void Set(MiroNia.Common.Logger.LogType type, params object[] args)
        {
            // Common event types are handled by the base first; command types fall through the
            // base switch and are logged here.
            base.Set(type, args);
            switch (type)
            {
                case MiroNia.Common.Logger.LogType.SyncCommand:
                case MiroNia.Common.Logger.LogType.SyncCommandError:
                    AddCommandLog((SyncBaseCommand)args[0], (bool)args[1], (string)args[2]);
                    break;
            }
        }

        public override void Backup()
        {
            // The base writes the battle conditions, then the user stats are added, then the sync
            // category is persisted, so the backup holds all three.
            base.Backup();
            if (this.userInfo != null)
            {
                this.userInfo.WriteLog();
            }
            MiroNia.Common.Logger.Backup( MiroNia.Common.Logger.BackupCategory.SyncBattle );
        }

        public override void Send()
        {
            if (this.userInfo != null)
            {
                this.userInfo.WriteLog();
            }
            // User stats are written before base.Send, because base.Send clears Logger when it
            // packs the data.
            base.Send();
        }

        protected override void OnBegin()
        {
            this.userInfo = new SyncUserInfo();
            RegistUpdateTargetLog(this.userInfo);
        }

        /// <summary>
        /// Requires OnBegin to have created userInfo. debugType is 3 for an exception, 0 for a
        /// failed command, 1 for a done command and 255 otherwise; exception has priority over the
        /// command's own state.
        /// </summary>
        private void AddCommandLog(SyncBaseCommand com, bool isExceptionCommand, string exMessage)
        {
            byte debugType;
            if (isExceptionCommand)
            {
                debugType = 3;
            }
            else if (com.IsFail)
            {
                debugType = 0;
            }
            else if (com.IsDone)
            {
                debugType = 1;
            }
            else
            {
                debugType = byte.MaxValue;
            }

            if (debugType == 3)
            {
                if (string.IsNullOrEmpty(exMessage))
                {
                    exMessage = "null";
                }
                // Errors on own commands count toward both the player and total counts; enemy
                // command errors count only toward the total.
                this.userInfo.IncrementErrorCount(!com.IsEnemyCommand);
            }

            MiroNia.Common.Logger.AddSyncCommandLog(
                com.ID,
                BattleModel.BattleTimer.elapsedTime,
                com.SequenceNo,
                com.CommandCode,
                (byte)(com.IsEnemyCommand ? 0 : 1),
                com.GeneratedTime,
                debugType,
                exMessage
            );
        }
    }
}
