/*
 * Holds the member ranking for one award type, split into main and sub members, together with the
 * total point, the main member limit and the sub member coefficient. Both member lists share the
 * DominanceMemberRanking element type and are filled through GetList with the same converter. The
 * four scalars are parsed with ParseInt, and the award type is then cast to its enum. Serialize
 * writes all six keys back, the lists through SerializeList and the enum as an int.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// メンバーランキング情報(常時格付)
    /// </summary>
    [Serializable]
    public class DominanceMemberRankingInfo : IDLiteBase
    {
        public List<DominanceMemberRanking> main_members;  // 主力メンバー情報(常時格付)
        public List<DominanceMemberRanking> sub_members;  // 補助メンバー情報(常時格付)
        public DominanceRankingAwardType award_type;  // ランキング報酬区分
        public int total_point;  // 傘下
        public int main_limit_count;  // 主力メンバー数
        public int sub_point_coefficient;  // 補助メンバー係数

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="main_members">主力メンバー情報(常時格付)</param>
        /// <param name="sub_members">補助メンバー情報(常時格付)</param>
        /// <param name="award_type">ランキング報酬区分</param>
        /// <param name="total_point">傘下</param>
        /// <param name="main_limit_count">主力メンバー数</param>
        /// <param name="sub_point_coefficient">補助メンバー係数</param>
        public DominanceMemberRankingInfo(List<DominanceMemberRanking> main_members, List<DominanceMemberRanking> sub_members, DominanceRankingAwardType award_type, int total_point, int main_limit_count, int sub_point_coefficient)
        {
            this.main_members = main_members;
            this.sub_members = sub_members;
            this.award_type = award_type;
            this.total_point = total_point;
            this.main_limit_count = main_limit_count;
            this.sub_point_coefficient = sub_point_coefficient;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DominanceMemberRankingInfo(Dictionary<string, object> dict)
        {
            // The main and sub lists use identical converters and differ only in their key, so
            // swapping the two key strings would swap the groups without any error.
            this.main_members = GetList(dict, "main_members", delegate(object o) {
                return new DominanceMemberRanking((Dictionary<string, object>)o);
            });
            this.sub_members = GetList(dict, "sub_members", delegate(object o) {
                return new DominanceMemberRanking((Dictionary<string, object>)o);
            });
            this.award_type = (DominanceRankingAwardType)ParseInt(GetItem(dict, "award_type"));
            this.total_point = ParseInt(GetItem(dict, "total_point"));
            // main_limit_count and the length of the main list are stored independently; nothing
            // here checks that the list holds no more entries than the limit.
            this.main_limit_count = ParseInt(GetItem(dict, "main_limit_count"));
            // sub_point_coefficient is only stored and is applied to no point here. total_point is
            // taken as given rather than summed from the lists.
            this.sub_point_coefficient = ParseInt(GetItem(dict, "sub_point_coefficient"));
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            return "DominanceMemberRankingInfo(main_members=" + this.main_members + ", sub_members=" + this.sub_members + ", award_type=" + this.award_type + ", total_point=" + this.total_point + ", main_limit_count=" + this.main_limit_count + ", sub_point_coefficient=" + this.sub_point_coefficient + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object> {
                { "main_members", SerializeList(this.main_members) },
                { "sub_members", SerializeList(this.sub_members) },
                { "award_type", (int)this.award_type },
                { "total_point", this.total_point },
                { "main_limit_count", this.main_limit_count },
                { "sub_point_coefficient", this.sub_point_coefficient }
            };
        }
    }
}
