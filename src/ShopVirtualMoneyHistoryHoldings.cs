/*
 * Fills the holdings panel with a virtual currency balance: the current local time, the total,
 * free and paid amounts, and a spending note. Gem balances show total and free as single formatted
 * figures and paid as one line per breakdown. Other currencies show the total as an "x" count, and
 * both free and paid as breakdown lines. Zero totals and empty breakdown lists show a
 * category-specific blank string.
 */
using UnityEngine;

using DataModel;

public class ShopVirtualMoneyHistoryHoldings : MonoBehaviour
{
    [SerializeField]
    private UILabel time;

    [SerializeField]
    private UILabel totalVirtualMoney;

    [SerializeField]
    private UILabel freeVirtualMoney;

    [SerializeField]
    private UILabel purchasedVirtualMoney;

    [SerializeField]
    private UILabel commentLabel;

    public void Setup(IVirtualMoneyBalance balance, DisplayableVirtualMoneyCategory virtualMoneyType)
    {
        if (virtualMoneyType == DisplayableVirtualMoneyCategory.Unknown)
            throw new UnityException("invalid DisplayableVirtualMoneyCategory");

        // The panel is stamped with the current clock time, that is, the moment the balance is
        // shown.
        time.text = new LocalDateTime(DataModelImplements.G.Clock.Now).ToString();

        if (virtualMoneyType == DisplayableVirtualMoneyCategory.Gem)
        {
            SetupGemBalanceInfo(balance);
        }
        else
        {
            SetupGobletBalanceInfo(balance);
        }
    }

    private void SetupGemBalanceInfo(IVirtualMoneyBalance balance)
    {
        // A zero total shows the blank string rather than a formatted 0.
        totalVirtualMoney.text = balance.TotalVirtualMoney == 0 ? DMUtility.GetDicMappedString("BUY_HISTORY_PURCHASED_GEM_LIST_BLANK") :
                      string.Format(Model.Instance.D.UIDicMapping.Get("BUY_HISTORY_POSSES_GEM"), balance.TotalVirtualMoney);

        freeVirtualMoney.text = balance.FreeVirtualMoney == 0 ? DMUtility.GetDicMappedString("BUY_HISTORY_PURCHASED_GEM_LIST_BLANK") :
                      string.Format(Model.Instance.D.UIDicMapping.Get("BUY_HISTORY_FREE_GEM_AMOUNT"), balance.FreeVirtualMoney);

        string purchasedVirtualMoneyText = string.Empty;
        // For example, a breakdown named Pack with unit amount 100 and balance 300 adds "Pack (100
        // {gem}) : {held} 300 {gem}" and a newline.
        foreach (var bd in balance.PurchasedBreakDowns)
        {
            purchasedVirtualMoneyText += string.Format("{0} ({1} {2}) : {3} {4} {2}\n"
              , bd.Name, bd.UnitAmount, Model.Instance.D.UIDicMapping.Get("SHOP_LOG_GEM"), Model.Instance.D.UIDicMapping.Get("SHOP_LOG_HELD"), bd.TotalBalance);
        }
        // No breakdowns leave the text empty, which selects the blank string.
        purchasedVirtualMoney.text = string.IsNullOrEmpty(purchasedVirtualMoneyText) ?
                                DMUtility.GetDicMappedString("BUY_HISTORY_PURCHASED_GEM_LIST_BLANK") : purchasedVirtualMoneyText;

        commentLabel.text = Model.Instance.D.UIDicMapping.Get("BUY_HISTORY_DES_GEM_SPEND");
    }

    private void SetupGobletBalanceInfo(IVirtualMoneyBalance balance)
    {
        // For example, a total of 7 shows "x7".
        totalVirtualMoney.text = balance.TotalVirtualMoney == 0 ? DMUtility.GetDicMappedString("BUY_HISTORY_PURCHASED_GOBLET_LIST_BLANK") :
                      string.Format("x{0}", balance.TotalVirtualMoney);

        string freeVirtualMoneyText = string.Empty;
        foreach (var bd in balance.FreeBreakDowns)
        {
            freeVirtualMoneyText += string.Format("{0} x{1}\n", bd.Name, bd.TotalBalance);
        }
        freeVirtualMoney.text = string.IsNullOrEmpty(freeVirtualMoneyText) ?
                              DMUtility.GetDicMappedString("BUY_HISTORY_PURCHASED_GOBLET_LIST_BLANK") : freeVirtualMoneyText;

        string purchasedVirtualMoneyText = string.Empty;
        foreach (var bd in balance.PurchasedBreakDowns)
        {
            // For example, Pack with unit amount 5 and balance 10 adds "Pack (x5) : x10" and a
            // newline.
            purchasedVirtualMoneyText += string.Format("{0} (x{1}) : x{2}\n", bd.Name, bd.UnitAmount, bd.TotalBalance);
        }

        purchasedVirtualMoney.text = string.IsNullOrEmpty(purchasedVirtualMoneyText) ?
                               DMUtility.GetDicMappedString("BUY_HISTORY_PURCHASED_GOBLET_LIST_BLANK") : purchasedVirtualMoneyText;

        commentLabel.text = Model.Instance.D.UIDicMapping.Get("BUY_HISTORY_DES_GOBLET_SPEND");
    }
}
