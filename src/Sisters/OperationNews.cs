/*
 * Represents an operator news entry with a display window, a platform, an optional deploy time,
 * optional message text, a maintenance flag and a maintenance start and end. The dictionary
 * constructor uses nullable parsers for deploy_time and message, a cast for platform and plain
 * parsers for the rest. Serialize writes the same nine keys back with platform as an int, giving
 * the shape the dictionary constructor reads.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	    /// <summary>
    /// 運営からのお知らせ
    /// </summary>
    [Serializable]
    public class OperationNews : IDLiteBase
    {
        /// <summary>
        /// ID
        /// </summary>
        public long id;
        /// <summary>
        /// メッセージ開始時刻
        /// </summary>
        public long display_start;
        /// <summary>
        /// メッセージ終了時刻
        /// </summary>
        public long display_end;
        /// <summary>
        /// プラットフォーム識別子
        /// </summary>
        public PlatformType platform;
        /// <summary>
        /// メンテナンスのときの開始時刻
        /// </summary>
        public long? deploy_time;
        /// <summary>
        /// 本文
        /// </summary>
        public string message;
        /// <summary>
        /// メンテナンスによって閉局しているかどうか
        /// </summary>
        public bool is_maintenance_news;
        /// <summary>
        /// メンテナンス開始時刻
        /// </summary>
        public long maintenance_start_at;
        /// <summary>
        /// メンテナンス終了時刻
        /// </summary>
        public long maintenance_end_at;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="display_start">メッセージ開始時刻</param>
        /// <param name="display_end">メッセージ終了時刻</param>
        /// <param name="platform">プラットフォーム識別子</param>
        /// <param name="deploy_time">メンテナンスのときの開始時刻</param>
        /// <param name="message">本文</param>
        /// <param name="is_maintenance_news">メンテナンスによって閉局しているかどうか</param>
        /// <param name="maintenance_start_at">メンテナンス開始時刻</param>
        /// <param name="maintenance_end_at">メンテナンス終了時刻</param>
        public OperationNews(
            long id,
            long display_start,
            long display_end,
            PlatformType platform,
            long? deploy_time,
            string message,
            bool is_maintenance_news,
            long maintenance_start_at,
            long maintenance_end_at)
        {
            // Nothing ties is_maintenance_news to the maintenance times. The times are plain
            // longs, so they hold a value even when the flag is false.
            this.id = id;
            this.display_start = display_start;
            this.display_end = display_end;
            this.platform = platform;
            this.deploy_time = deploy_time;
            this.message = message;
            this.is_maintenance_news = is_maintenance_news;
            this.maintenance_start_at = maintenance_start_at;
            this.maintenance_end_at = maintenance_end_at;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dict">ディクショナリ</param>
        public OperationNews(Dictionary<string, object> dict)
        {
            this.id = ParseLong(GetItem(dict, "id"));
            this.display_start = ParseLong(GetItem(dict, "display_start"));
            this.display_end = ParseLong(GetItem(dict, "display_end"));
            // The platform integer is cast to PlatformType without validation, so an undefined
            // number is stored as is.
            this.platform = (PlatformType)ParseInt(GetItem(dict, "platform"));
            // deploy_time is the only nullable number here, so null stays distinct from 0.
            this.deploy_time = ParseNullableLong(GetItem(dict, "deploy_time"));
            // message uses ParseNullableString, unlike description in OperationMaintenanceNews, so
            // the field type admits a null body.
            this.message = ParseNullableString(GetItem(dict, "message"));
            // The maintenance flag is parsed independently of maintenance_start_at and
            // maintenance_end_at, which are read right after it.
            this.is_maintenance_news = ParseBool(GetItem(dict, "is_maintenance_news"));
            this.maintenance_start_at = ParseLong(GetItem(dict, "maintenance_start_at"));
            this.maintenance_end_at = ParseLong(GetItem(dict, "maintenance_end_at"));
        }

        /// <summary>
        /// 文字列
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // A null deploy_time or message prints as empty text, and platform prints as its enum
            // name.
            return "OperationNews(" +
                "id=" + this.id + ", " +
                "display_start=" + this.display_start + ", " +
                "display_end=" + this.display_end + ", " +
                "platform=" + this.platform + ", " +
                "deploy_time=" + this.deploy_time + ", " +
                "message=" + this.message + ", " +
                "is_maintenance_news=" + this.is_maintenance_news + ", " +
                "maintenance_start_at=" + this.maintenance_start_at + ", " +
                "maintenance_end_at=" + this.maintenance_end_at + ")";
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <returns>シリアル化ディクショナリ</returns>
        public override Dictionary<string, object> Serialize()
        {
            // A null deploy_time boxes to a null reference, so its entry is null rather than 0.
            // platform is written as an int to pair with the cast in the dictionary constructor.
            return new Dictionary<string, object>
            {
                { "id", this.id },
                { "display_start", this.display_start },
                { "display_end", this.display_end },
                { "platform", (int)this.platform },
                { "deploy_time", this.deploy_time },
                { "message", this.message },
                { "is_maintenance_news", this.is_maintenance_news },
                { "maintenance_start_at", this.maintenance_start_at },
                { "maintenance_end_at", this.maintenance_end_at }
            };
        }
    }
}
