using Sisters;

namespace DataModel
{
    // 仮想通貨獲得ログのインターフェース
    public interface IGainVirtualMoneyLog
    {
        /// <summary>Plaform</summary>
        PlatformType Platform { get; }

        /// <summary>ログ内容</summary>
        string Title { get; }

        /// <summary>仮想通貨種別</summary>
        VirtualMoneyCategory VirtualMoneyType { get; }

        /// <summary> 種別　</summary>
        int VirtualMoneyMId { get; }

        /// <summary>有料</summary>
        int PurchasedVirtualMoney { get; }

        /// <summary>無料</summary>
        int FreeVirtualMoney { get; }

        /// <summary>合計</summary>
        int TotalVirtualMoney { get; }

        /// <summary>日時</summary>
        long GainedAt { get; }
    }
}
