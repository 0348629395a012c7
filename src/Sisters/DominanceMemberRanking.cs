/*
 * Holds one member's ranking entry: the member, the rank, the point, and the point including the
 * personal coefficient. The member is rebuilt through OtherPerson's dictionary constructor and
 * written back through its Serialize. The three integers pass through ParseInt and are written
 * back unchanged.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// メンバーランキング情報
    /// </summary>
    [Serializable]
    public class DominanceMemberRanking : IDLiteBase
    {
        public OtherPerson person;  // 他人のプレイヤー情報
        public int rank;  // 順位
        public int point;  // 天下騎馬戦個人得点
        public int calc_point;  // 個人係数込みのポイント

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="person">他人のプレイヤー情報</param>
        /// <param name="rank">順位</param>
        /// <param name="point">天下騎馬戦個人得点</param>
        /// <param name="calc_point">個人係数込みのポイント</param>
        public DominanceMemberRanking(OtherPerson person, int rank, int point, int calc_point)
        {
            this.person = person;
            this.rank = rank;
            this.point = point;
            this.calc_point = calc_point;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DominanceMemberRanking(Dictionary<string, object> dict)
        {
            this.person = new OtherPerson((Dictionary<string, object>)GetItem(dict, "person"));
            this.rank = ParseInt(GetItem(dict, "rank"));
            // point and calc_point are read separately, and the class derives neither from the
            // other, so they hold whatever the dictionary supplies.
            this.point = ParseInt(GetItem(dict, "point"));
            this.calc_point = ParseInt(GetItem(dict, "calc_point"));
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            return "DominanceMemberRanking(person=" + this.person + ", rank=" + this.rank + ", point=" + this.point + ", calc_point=" + this.calc_point + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            // person must be non-null here, because its Serialize is called directly.
            return new Dictionary<string, object> {
                { "person", this.person.Serialize() },
                { "rank", this.rank },
                { "point", this.point },
                { "calc_point", this.calc_point }
            };
        }
    }
}
