using System.Collections.Generic;
using Sisters;

namespace DataModel
{
    /// <summary>
    /// ログサービスのインターフェース
    /// </summary>
    public interface IPurchaseService
    {
        /// <summary>
        /// 仮想通貨の消費ログを取得する
        /// </summary>
        void GetConsumeLogs(DisplayableVirtualMoneyCategory category, System.Action<IList<IConsumeVirtualMoneyLog>> callback);

        /// <summary>
        /// 仮想通貨の獲得ログを取得する
        /// </summary>
        void GetGainLogs(DisplayableVirtualMoneyCategory category, System.Action<IList<IGainVirtualMoneyLog>> callback);

        /// <summary>
        /// 現在所持している仮想通貨の合計を取得する
        /// </summary>
        void GetMoneyBalance(DisplayableVirtualMoneyCategory category, System.Action<IVirtualMoneyBalance> callback);

        // アイテムを1つ取得する、所持してない場合はnullになる
        ItemMaster GetVirtualMoneyItem(int managedVirtualMoneyMId);
    }
}
