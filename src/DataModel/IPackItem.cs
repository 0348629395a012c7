using System;
using Sisters;

namespace DataModel
{
    /// <summary>
    /// パック・アイテム
    /// (キャッシュ)
    /// </summary>
    public interface IPackItem
    {
        /// <summary> ゲーム要素カテゴリID</summary>
        GameElementType CategoryId { get; }

        /// <summary> コモディティのID(nullable)</summary>
        Nullable<int> CommodityId { get; }

        /// <summary> アイテムの名前</summary>
        string CommodityName { get; }

        /// <summary> 保有数</summary>
        int CommodityAmount { get; }

        /// <summary> 個数</summary>
        int HasAmount { get; }
    }
}
