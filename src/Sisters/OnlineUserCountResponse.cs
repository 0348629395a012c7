/*
 * Carries the current online user count as a single int, read from and written to a dictionary
 * under the key online_user_count.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	    /// <summary>
    /// 現在のオンラインユーザーの数取得
    /// </summary>
    [Serializable]
    public class OnlineUserCountResponse : IDLiteBase
    {
        /// <summary>
        /// オンラインユーザー数
        /// </summary>
        public int online_user_count;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="online_user_count">オンラインユーザー数</param>
        public OnlineUserCountResponse(int online_user_count)
        {
            // There is no range check, so a negative count is stored unchanged.
            this.online_user_count = online_user_count;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dict">ディクショナリ</param>
        public OnlineUserCountResponse(Dictionary<string, object> dict)
        {
            // The value is parsed into a 32-bit int, so the count is bounded by the Int32 range of
            // the field.
            this.online_user_count = ParseInt(GetItem(dict, "online_user_count"));
        }

        /// <summary>
        /// 文字列
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // This prints as, for example, OnlineUserCountResponse(online_user_count=42).
            return "OnlineUserCountResponse(" +
                "online_user_count=" + this.online_user_count + ")";
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <returns>シリアル化ディクショナリ</returns>
        public override Dictionary<string, object> Serialize()
        {
            // The count is boxed as an int under the same key the dictionary constructor reads.
            return new Dictionary<string, object>
            {
                { "online_user_count", this.online_user_count }
            };
        }
    }
}
