/*
 * Carries the id of one notice to mark as read, moved to and from a dictionary under the key
 * operation_news_id.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	    /// <summary>
    /// 「お知らせ」を既読にするリクエスト
    /// </summary>
    [Serializable]
    public class OperationMaintenanceNewsRead : IDLiteBase
    {
        /// <summary>
        /// ID
        /// </summary>
        public long operation_news_id;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="operation_news_id">ID</param>
        public OperationMaintenanceNewsRead(long operation_news_id)
        {
            // The id is stored without checks, so 0 or a negative id is accepted.
            this.operation_news_id = operation_news_id;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dict">ディクショナリ</param>
        public OperationMaintenanceNewsRead(Dictionary<string, object> dict)
        {
            // The id is read as a long, the same width as
            // OperationMaintenanceNews.operation_news_id, so a notice's id can be passed here
            // unchanged.
            this.operation_news_id = ParseLong(GetItem(dict, "operation_news_id"));
        }

        /// <summary>
        /// 文字列
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            return "OperationMaintenanceNewsRead(" +
                "operation_news_id=" + this.operation_news_id + ")";
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <returns>シリアル化ディクショナリ</returns>
        public override Dictionary<string, object> Serialize()
        {
            // The output holds only operation_news_id, which is the one key the dictionary
            // constructor reads.
            return new Dictionary<string, object>
            {
                { "operation_news_id", this.operation_news_id }
            };
        }
    }
}
