/*
 * One entry in the log of virtual money spent: platform, title, currency category, paid and free
 * amounts and their total, the time as a long, and a deletion flag.
 */
using Sisters;

namespace DataModel
{
    //仮想通貨の消費履歴
    public interface IConsumeVirtualMoneyLog
    {
        PlatformType Platform { get; }
        string Title { get; }
        VirtualMoneyCategory VirtualMoneyType { get; }
        int VirtualMoneyMId { get; }
        int PurchasedVirtualMoney { get; }
        int FreeVirtualMoney { get; }
        int TotalVirtualMoney { get; }
        long  ConsumedAt { get; }
        bool IsDeletionByGM { get; }
    }
}
