using Sisters;

namespace DataModel
{
    //************************************************************************
    // アイテム/複合品に対するアイテム使用結果
    //************************************************************************
    public interface IUseItemResult
    {
        /// <summary>
        /// アイテム/アイテム複合品
        /// </summary>
        IMyItemBase Item { get; }

        /// <summary>
        /// 数量
        /// </summary>
        int UsedAmount { get; }

        /// <summary>
        /// 失敗の理由
        /// </summary>
        ItemUseFailedReason FailedReason { get; }

        /// <summary>
        /// 使用可能な数量
        /// -1は不定値
        /// </summary>
        int AvailableAmount { get; }
    }
}
