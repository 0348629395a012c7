/*
 * Wraps event information that may be absent, and converts it to and from the Dictionary<string,
 * object> form used with the server. A null value under the key leaves the field null, and a null
 * field is written back as null, so absence survives a round trip.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// レスポンス: 天下情報直接取得
    /// </summary>
    [Serializable]
    public class DominanceGetDominanceInfoResponse : IDLiteBase
    {
        public DominanceInfo dominance_info;  // 天下騎馬戦情報

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dominance_info">天下騎馬戦情報</param>
        public DominanceGetDominanceInfoResponse(DominanceInfo dominance_info)
        {
            this.dominance_info = dominance_info;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DominanceGetDominanceInfoResponse(Dictionary<string, object> dict)
        {
            // The null test decides whether DominanceInfo's constructor runs at all, so that
            // constructor never receives null from this path.
            this.dominance_info = ((GetItem(dict, "dominance_info") == null) ? null : new DominanceInfo((Dictionary<string, object>)GetItem(dict, "dominance_info")));
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            return "DominanceGetDominanceInfoResponse(dominance_info=" + this.dominance_info + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object> {
                { "dominance_info", (this.dominance_info == null) ? null : this.dominance_info.Serialize() }
            };
        }
    }
}
