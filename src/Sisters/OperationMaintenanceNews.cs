/*
 * Represents one operator notice with an id, a start and end time, body text and a type, and
 * converts it to and from a dictionary. The id and both times are read as long through ParseLong.
 * The type crosses as an int cast to OperationMaintenanceNewsType. Serialize writes the same five
 * keys, so its output has the shape the dictionary constructor reads.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	    /// <summary>
    /// 運営からのお知らせ
    /// </summary>
    [Serializable]
    public class OperationMaintenanceNews : IDLiteBase
    {
        /// <summary>
        /// ID
        /// </summary>
        public long operation_news_id;
        /// <summary>
        /// メッセージ開始時刻
        /// </summary>
        public long start_time;
        /// <summary>
        /// メッセージ終了時刻
        /// </summary>
        public long end_time;
        /// <summary>
        /// 本文
        /// </summary>
        public string description;
        /// <summary>
        /// タイプ
        /// </summary>
        public OperationMaintenanceNewsType news_type;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="operation_news_id">ID</param>
        /// <param name="start_time">メッセージ開始時刻</param>
        /// <param name="end_time">メッセージ終了時刻</param>
        /// <param name="description">本文</param>
        /// <param name="news_type">タイプ</param>
        public OperationMaintenanceNews(
            long operation_news_id,
            long start_time,
            long end_time,
            string description,
            OperationMaintenanceNewsType news_type)
        {
            // start_time and end_time are not compared, so an end before the start is stored as
            // given.
            this.operation_news_id = operation_news_id;
            this.start_time = start_time;
            this.end_time = end_time;
            this.description = description;
            this.news_type = news_type;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dict">ディクショナリ</param>
        public OperationMaintenanceNews(Dictionary<string, object> dict)
        {
            // The id and both times use ParseLong. description uses ParseString, not the nullable
            // variant that OperationNews uses for message.
            this.operation_news_id = ParseLong(GetItem(dict, "operation_news_id"));
            this.start_time = ParseLong(GetItem(dict, "start_time"));
            this.end_time = ParseLong(GetItem(dict, "end_time"));
            this.description = ParseString(GetItem(dict, "description"));
            // The enum cast is unchecked, so an int with no matching OperationMaintenanceNewsType
            // member is kept as is.
            this.news_type = (OperationMaintenanceNewsType)ParseInt(GetItem(dict, "news_type"));
        }

        /// <summary>
        /// 文字列
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // A null description prints as empty text, and news_type prints as its enum name or,
            // if undefined, its number.
            return "OperationMaintenanceNews(" +
                "operation_news_id=" + this.operation_news_id + ", " +
                "start_time=" + this.start_time + ", " +
                "end_time=" + this.end_time + ", " +
                "description=" + this.description + ", " +
                "news_type=" + this.news_type + ")";
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <returns>シリアル化ディクショナリ</returns>
        public override Dictionary<string, object> Serialize()
        {
            // news_type is written as an int to pair with the cast in the dictionary constructor.
            // The other values are written unchanged.
            return new Dictionary<string, object>
            {
                { "operation_news_id", this.operation_news_id },
                { "start_time", this.start_time },
                { "end_time", this.end_time },
                { "description", this.description },
                { "news_type", (int)this.news_type }
            };
        }
    }
}
