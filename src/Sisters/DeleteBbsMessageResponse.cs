/*
 * Holds the two message lists returned after a board message is deleted, and converts them to and
 * from the server's Dictionary<string, object> form. Both lists are built the same way: GetList
 * reads the key, and a delegate casts each element and passes it to the element type's dictionary
 * constructor. Serialize writes the lists back under the same keys through SerializeList.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 掲示板のメッセージ一覧を削除のレスポンス
    /// </summary>
    [Serializable]
    public class DeleteBbsMessageResponse : IDLiteBase
    {
        public List<AllianceBbsWithPersonInfo> message_list;  // 掲示板メッセージ一覧
        public List<AllianceBbsAssistInfo> assist_list;  // アシストメッセージ一覧

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message_list">掲示板メッセージ一覧</param>
        /// <param name="assist_list">アシストメッセージ一覧</param>
        public DeleteBbsMessageResponse(List<AllianceBbsWithPersonInfo> message_list, List<AllianceBbsAssistInfo> assist_list)
        {
            this.message_list = message_list;
            this.assist_list = assist_list;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DeleteBbsMessageResponse(Dictionary<string, object> dict)
        {
            this.message_list = GetList(dict, "message_list", delegate(object o) {
                return new AllianceBbsWithPersonInfo((Dictionary<string, object>)o);
            });
            this.assist_list = GetList(dict, "assist_list", delegate(object o) {
                return new AllianceBbsAssistInfo((Dictionary<string, object>)o);
            });
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            // The lists are concatenated directly, and List<T> does not override ToString, so the
            // string shows each list's type name rather than the messages in it.
            return "DeleteBbsMessageResponse(message_list=" + this.message_list + ", assist_list=" + this.assist_list + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object> {
                { "message_list", SerializeList(this.message_list) },
                { "assist_list", SerializeList(this.assist_list) }
            };
        }
    }
}
