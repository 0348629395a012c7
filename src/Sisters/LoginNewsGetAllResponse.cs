/*
 * Wraps the list of special news entries returned at login and converts it to and from a
 * dictionary under the single key special_news.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	    /// <summary>
    /// 特別ニュース
    /// </summary>
    [Serializable]
    public class LoginNewsGetAllResponse : IDLiteBase
    {
        /// <summary>
        /// 特別ニュース一覧
        /// </summary>
        public List<SpecialNews> special_news;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="special_news">特別ニュース一覧</param>
        public LoginNewsGetAllResponse(List<SpecialNews> special_news)
        {
            // The list is kept by reference, with no copy and no null check.
            this.special_news = special_news;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dict">ディクショナリ</param>
        public LoginNewsGetAllResponse(Dictionary<string, object> dict)
        {
            // Each element is cast to a dictionary and built into SpecialNews. A non-dictionary
            // element throws InvalidCastException.
            this.special_news = GetList<SpecialNews>(
                dict,
                "special_news",
                o => new SpecialNews((Dictionary<string, object>)o));
        }

        /// <summary>
        /// 文字列
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // This prints the list's type name rather than the individual news entries, because
            // List<T> does not override ToString.
            return "LoginNewsGetAllResponse(" +
                "special_news=" + this.special_news + ")";
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <returns>シリアル化ディクショナリ</returns>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                { "special_news", SerializeList(this.special_news) }
            };
        }
    }
}
