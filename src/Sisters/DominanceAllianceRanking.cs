/*
 * Holds one alliance's ranking entry for one award type: the alliance, its rank, its point and a
 * display offset. The nested alliance is rebuilt through the OtherAlliance dictionary constructor
 * and written back through its Serialize. The award type travels as an int. The dictionary
 * constructor casts the parsed integer to DominanceRankingAwardType and Serialize casts it back,
 * so a stored 3 comes out again as 3.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 報酬区分ごとの傘下最大ランキング情報(報酬区分ごとにどの傘下より上か、対象表示用オフセットを含む)
    /// </summary>
    [Serializable]
    public class DominanceAllianceRanking : IDLiteBase
    {
        public OtherAlliance alliance;  // 他人の傘下情報
        public DominanceRankingAwardType award_type;  // ランキング報酬区分
        public int rank;  // 順位
        public int point;  // 天下騎馬戦傘下得点
        public int offset;  // 表示用オフセット

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="alliance">他人の傘下情報</param>
        /// <param name="award_type">ランキング報酬区分</param>
        /// <param name="rank">順位</param>
        /// <param name="point">天下騎馬戦傘下得点</param>
        /// <param name="offset">表示用オフセット</param>
        public DominanceAllianceRanking(OtherAlliance alliance, DominanceRankingAwardType award_type, int rank, int point, int offset)
        {
            this.alliance = alliance;
            this.award_type = award_type;
            this.rank = rank;
            this.point = point;
            this.offset = offset;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DominanceAllianceRanking(Dictionary<string, object> dict)
        {
            this.alliance = new OtherAlliance((Dictionary<string, object>)GetItem(dict, "alliance"));
            // C# accepts any int in an enum cast, so a value with no named
            // DominanceRankingAwardType member is kept as its number rather than rejected.
            this.award_type = (DominanceRankingAwardType)ParseInt(GetItem(dict, "award_type"));
            this.rank = ParseInt(GetItem(dict, "rank"));
            this.point = ParseInt(GetItem(dict, "point"));
            this.offset = ParseInt(GetItem(dict, "offset"));
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            return "DominanceAllianceRanking(alliance=" + this.alliance + ", award_type=" + this.award_type + ", rank=" + this.rank + ", point=" + this.point + ", offset=" + this.offset + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            // alliance must be non-null here, because its Serialize is called without a null
            // check.
            return new Dictionary<string, object> {
                { "alliance", this.alliance.Serialize() },
                { "award_type", (int)this.award_type },
                { "rank", this.rank },
                { "point", this.point },
                { "offset", this.offset }
            };
        }
    }
}
