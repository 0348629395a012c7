/*
 * Wraps the item list returned for an item-list request and converts it to and from a dictionary
 * holding the single key items.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	    /// <summary>
    /// アイテムリストのレスポンス
    /// </summary>
    [Serializable]
    public class ItemListResponse : IDLiteBase
    {
        /// <summary>
        /// アイテム一覧
        /// </summary>
        public List<PersonItem> items;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="items">アイテム一覧</param>
        public ItemListResponse(List<PersonItem> items)
        {
            // The list is kept by reference, so later changes the caller makes to it show up in
            // this response.
            this.items = items;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="dict">ディクショナリ</param>
        public ItemListResponse(Dictionary<string, object> dict)
        {
            // The lambda given to GetList casts each element to a dictionary and passes it to the
            // PersonItem constructor. A non-dictionary element throws InvalidCastException.
            this.items = GetList<PersonItem>(
                dict,
                "items",
                o => new PersonItem((Dictionary<string, object>)o));
        }

        /// <summary>
        /// 文字列
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // This prints the list's own ToString, which for List<T> is its type name, not its
            // contents.
            return "ItemListResponse(" +
                "items=" + this.items + ")";
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        /// <returns>シリアル化ディクショナリ</returns>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                { "items", SerializeList(this.items) }
            };
        }
    }
}
