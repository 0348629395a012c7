/*
 * Pairs an award type with an alliance score, and converts the pair to and from the
 * Dictionary<string, object> form used with the server. Both values arrive as raw objects and go
 * through ParseInt, and the award type is then cast to DominanceRankingAwardType.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 傘下得点情報
    /// </summary>
    [Serializable]
    public class DominanceAllianceScore : IDLiteBase
    {
        public DominanceRankingAwardType award_type;  // ランキング報酬区分
        public int score;  // 傘下得点

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="award_type">ランキング報酬区分</param>
        /// <param name="score">傘下得点</param>
        public DominanceAllianceScore(DominanceRankingAwardType award_type, int score)
        {
            this.award_type = award_type;
            this.score = score;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DominanceAllianceScore(Dictionary<string, object> dict)
        {
            this.award_type = (DominanceRankingAwardType)ParseInt(GetItem(dict, "award_type"));
            this.score = ParseInt(GetItem(dict, "score"));
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            return "DominanceAllianceScore(award_type=" + this.award_type + ", score=" + this.score + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            // The enum is cast back to int so the dictionary holds the same numeric form the
            // constructor reads. Writing the enum itself would put a DominanceRankingAwardType
            // object in the dictionary instead of an int.
            return new Dictionary<string, object> {
                { "award_type", (int)this.award_type },
                { "score", this.score }
            };
        }
    }
}
