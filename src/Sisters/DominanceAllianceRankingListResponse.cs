/*
 * Wraps the list of per-award-type alliance ranking entries and converts it to and from the
 * Dictionary<string, object> form used with the server. The GetList delegate rebuilds each element
 * with the DominanceAllianceRanking dictionary constructor, and Serialize hands the list to
 * SerializeList under the same key.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 天下騎馬戦傘下部門ランキング表示レスポンス
    /// </summary>
    [Serializable]
    public class DominanceAllianceRankingListResponse : IDLiteBase
    {
        public List<DominanceAllianceRanking> dominance_ranks;  // 報酬区分ごとに、順位、得点、表示用オフセットを持つ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dominance_ranks">報酬区分ごとに、順位、得点、表示用オフセットを持つ</param>
        public DominanceAllianceRankingListResponse(List<DominanceAllianceRanking> dominance_ranks)
        {
            this.dominance_ranks = dominance_ranks;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DominanceAllianceRankingListResponse(Dictionary<string, object> dict)
        {
            // Each list element must be a Dictionary<string, object> or null. The element's own
            // constructor then parses its alliance, award type, rank, point and offset.
            this.dominance_ranks = GetList(dict, "dominance_ranks", delegate(object o) {
                return new DominanceAllianceRanking((Dictionary<string, object>)o);
            });
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            return "DominanceAllianceRankingListResponse(dominance_ranks=" + this.dominance_ranks + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object> {
                { "dominance_ranks", SerializeList(this.dominance_ranks) }
            };
        }
    }
}
