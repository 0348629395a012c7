/*
 * Maps a logger backup category to its short backup file-name code, and to an empty string for any
 * other category.
 */
using System;

namespace MiroNia.Common
{
    public static class LoggerEnumExtention
    {
        public static string FileName(this Logger.BackupCategory category)
        {
            switch (category)
            {
                case Logger.BackupCategory.SyncBattle: return "sbl";
                case Logger.BackupCategory.AsyncBattle: return "bcm";
                default: return String.Empty;
            }
        }
    }
}
