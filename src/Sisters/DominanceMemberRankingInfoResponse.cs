/*
 * Wraps the member ranking information in a response, and converts it to and from the
 * Dictionary<string, object> form used with the server. The dictionary constructor passes the
 * sub-dictionary to DominanceMemberRankingInfo, which parses both member lists and the scalar
 * fields. Serialize returns that object's own Serialize output under the same key.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 天下騎馬戦メンバー部門ランキング表示レスポンス
    /// </summary>
    [Serializable]
    public class DominanceMemberRankingInfoResponse : IDLiteBase
    {
        public DominanceMemberRankingInfo member_ranking_info;  // メンバーランキング情報

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="member_ranking_info">メンバーランキング情報</param>
        public DominanceMemberRankingInfoResponse(DominanceMemberRankingInfo member_ranking_info)
        {
            this.member_ranking_info = member_ranking_info;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DominanceMemberRankingInfoResponse(Dictionary<string, object> dict)
        {
            // No null check is made here, unlike the optional info response. Casting null yields
            // null, so a null entry reaches DominanceMemberRankingInfo's constructor as null.
            this.member_ranking_info = new DominanceMemberRankingInfo((Dictionary<string, object>)GetItem(dict, "member_ranking_info"));
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            return "DominanceMemberRankingInfoResponse(member_ranking_info=" + this.member_ranking_info + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object> {
                { "member_ranking_info", this.member_ranking_info.Serialize() }
            };
        }
    }
}
