/*
 * Carries the id of one operation news entry to mark as read, moved to and from a dictionary under
 * the key operation_news_id.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	    /// <summary>
    /// 運営からのお知らせを既読にするリクエスト
    /// </summary>
    [Serializable]
    public class OperationNewsRead : IDLiteBase
    {
        /// <summary>
        /// ID
        /// </summary>
        public long operation_news_id;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="operation_news_id">ID</param>
        public OperationNewsRead(long operation_news_id)
        {
            // The id is stored without checks, so any long value is accepted.
            this.operation_news_id = operation_news_id;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dict">ディクショナリ</param>
        public OperationNewsRead(Dictionary<string, object> dict)
        {
            // The id is read as a long, matching the width of OperationNews.id.
            this.operation_news_id = ParseLong(GetItem(dict, "operation_news_id"));
        }

        /// <summary>
        /// 文字列
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            return "OperationNewsRead(" +
                "operation_news_id=" + this.operation_news_id + ")";
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <returns>シリアル化ディクショナリ</returns>
        public override Dictionary<string, object> Serialize()
        {
            // The output holds only operation_news_id, the one key the dictionary constructor
            // reads.
            return new Dictionary<string, object>
            {
                { "operation_news_id", this.operation_news_id }
            };
        }
    }
}
