/*
 * Carries four flags about an invitation: embassy presence, already invited, application limit
 * reached and member limit reached. It moves them between typed fields and a string-keyed
 * dictionary. The dictionary constructor reads each flag through ParseBool under the same key that
 * Serialize writes, so a serialized map has the shape that constructor reads.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	    /// <summary>
    /// 招待情報
    /// </summary>
    [Serializable]
    public class InviteInfo : IDLiteBase
    {
        /// <summary>
        /// 大使館判定
        /// </summary>
        public bool has_embassy;
        /// <summary>
        /// 招待済み
        /// </summary>
        public bool already_invited;
        /// <summary>
        /// 申請数最大
        /// </summary>
        public bool is_max_application;
        /// <summary>
        /// メンバー数最大
        /// </summary>
        public bool is_max_member;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="has_embassy">大使館判定</param>
        /// <param name="already_invited">招待済み</param>
        /// <param name="is_max_application">申請数最大</param>
        /// <param name="is_max_member">メンバー数最大</param>
        public InviteInfo(
            bool has_embassy,
            bool already_invited,
            bool is_max_application,
            bool is_max_member)
        {
            // The four flags are independent values, and no relation between them is enforced. For
            // example, is_max_application and is_max_member may both be true at once, and
            // already_invited may be true without has_embassy.
            this.has_embassy = has_embassy;
            this.already_invited = already_invited;
            this.is_max_application = is_max_application;
            this.is_max_member = is_max_member;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dict">ディクショナリ</param>
        public InviteInfo(Dictionary<string, object> dict)
        {
            // Each flag is read on its own. The keys are the field names verbatim, which is
            // exactly what Serialize emits.
            this.has_embassy = ParseBool(GetItem(dict, "has_embassy"));
            this.already_invited = ParseBool(GetItem(dict, "already_invited"));
            this.is_max_application = ParseBool(GetItem(dict, "is_max_application"));
            this.is_max_member = ParseBool(GetItem(dict, "is_max_member"));
        }

        /// <summary>
        /// 文字列
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // bool values concatenate as True or False, so the output reads like has_embassy=True,
            // already_invited=False.
            return "InviteInfo(" +
                "has_embassy=" + this.has_embassy + ", " +
                "already_invited=" + this.already_invited + ", " +
                "is_max_application=" + this.is_max_application + ", " +
                "is_max_member=" + this.is_max_member + ")";
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <returns>シリアル化ディクショナリ</returns>
        public override Dictionary<string, object> Serialize()
        {
            // The flags are stored boxed as bool, not converted to numbers or strings, and each
            // sits under the key that the dictionary constructor reads.
            return new Dictionary<string, object>
            {
                { "has_embassy", this.has_embassy },
                { "already_invited", this.already_invited },
                { "is_max_application", this.is_max_application },
                { "is_max_member", this.is_max_member }
            };
        }
    }
}
