/*
 * One row of the history list, showing either a gain or a consumption log entry. Each Setup
 * overload checks and records the currency category, records the row kind, and toggles the receipt
 * or use group. It then fills the place, amount title, amount text and local date labels. The
 * amount helpers build a total followed by a paid/free split; gem amounts are labelled with a
 * mapped gem word, and other currencies are named from the purchase service and counted with "x".
 */
using UnityEngine;

using Sisters;
using DataModel;

public class ShopVirtualMoneyHistoryCell : MonoBehaviour
{
    [SerializeField]
    private GameObject goReceipt;

    [SerializeField]
    private GameObject goUse;

    [SerializeField]
    private UILabel usePlaceLabel;

    [SerializeField]
    private UILabel useNumLabel;

    [SerializeField]
    private UILabel useNumTitleLabel;

    [SerializeField]
    private UILabel receiptPlaceLabel;

    [SerializeField]
    private UILabel buyNumLabel;

    [SerializeField]
    private UILabel buyNumTitleLabel;

    [SerializeField]
    private UILabel date;

    /// <summary>
    /// Set by each Setup and read by the amount-text helpers to choose gem or named-currency
    /// formatting.
    /// </summary>
    private DisplayableVirtualMoneyCategory virtualMoneyType;

    /// <summary>
    /// Set by each Setup just before UpdateVisible, which reads it to pick the visible group.
    /// </summary>
    private ShopVirtualMoneyHistory.DisplayCategory displayType;

    public void Setup(IConsumeVirtualMoneyLog log, DisplayableVirtualMoneyCategory virtualMoneyType)
    {
        if (virtualMoneyType == DisplayableVirtualMoneyCategory.Unknown)
            throw new UnityException("invalid DisplayableVirtualMoneyCategory");
        this.virtualMoneyType = virtualMoneyType;

        // Must be assigned before UpdateVisible, which decides from it which group to activate.
        displayType = ShopVirtualMoneyHistory.DisplayCategory.Usage;
        UpdateVisible();

        usePlaceLabel.text = log.Title;
        // Entries deleted by a GM are titled with the removed label instead of the use label,
        // followed by ": ".
        useNumTitleLabel.text = string.Format("{0}: ", Model.Instance.D.UIDicMapping.Get(log.IsDeletionByGM ? "SHOP_LOG_REMOVED" : "SHOP_LOG_USE"));
        useNumLabel.text = GetConsumeVirtualMoneyNumText(log);
        date.text = new LocalDateTime(log.ConsumedAt).ToString();
    }

    public void Setup(DataModel.IGainVirtualMoneyLog log, DisplayableVirtualMoneyCategory virtualMoneyType)
    {
        if (virtualMoneyType == DisplayableVirtualMoneyCategory.Unknown)
            throw new UnityException("invalid DisplayableVirtualMoneyCategory");
        this.virtualMoneyType = virtualMoneyType;

        displayType = ShopVirtualMoneyHistory.DisplayCategory.Purchase;
        // Marks the row as a purchase so UpdateVisible shows the receipt group and hides the use
        // group.
        UpdateVisible();

        receiptPlaceLabel.text = log.Title;
        buyNumTitleLabel.text = string.Format("{0}: ", Model.Instance.D.UIDicMapping.Get("SHOP_LOG_RECEIVED"));
        buyNumLabel.text = GetGainVirtualMoneyNumText(log);
        date.text = new LocalDateTime(log.GainedAt).ToString();
    }

    private void UpdateVisible()
    {
        goReceipt.SetActive(displayType == ShopVirtualMoneyHistory.DisplayCategory.Purchase);
        goUse.SetActive(displayType == ShopVirtualMoneyHistory.DisplayCategory.Usage);
    }

    /// <summary>
    /// Gem example: total 15, paid 10, free 5 gives "15 {gem} ({paid}: 10 {gem} + {free}: 5
    /// {gem})", with braces standing for mapped strings. With paid 10 and free 0 it gives "10 {gem}
    /// ({paid}: 10 {gem})"; with both zero only the total and a trailing space remain.
    /// </summary>
    private string GetConsumeVirtualMoneyNumText(IConsumeVirtualMoneyLog log)
    {
        string numText;
        if (virtualMoneyType == DisplayableVirtualMoneyCategory.Gem)
        {
            numText = string.Format("{0} {1} ", log.TotalVirtualMoney, Model.Instance.D.UIDicMapping.Get("SHOP_LOG_GEM"));

            // Both positive merge into one bracket; otherwise at most one of the two single-part
            // brackets below is appended.
            if (log.PurchasedVirtualMoney > 0 && log.FreeVirtualMoney > 0)
            {
                numText += string.Format("({0}: {1} {2} + {3}: {4} {2})",
                    Model.Instance.D.UIDicMapping.Get("SHOP_LOG_PAID"), log.PurchasedVirtualMoney, Model.Instance.D.UIDicMapping.Get("SHOP_LOG_GEM"),
                    Model.Instance.D.UIDicMapping.Get("SHOP_LOG_FREE"), log.FreeVirtualMoney);
            }
            else
            {
                if (log.PurchasedVirtualMoney > 0)
                {
                    numText += string.Format("({0}: {1} {2})", Model.Instance.D.UIDicMapping.Get("SHOP_LOG_PAID"), log.PurchasedVirtualMoney, Model.Instance.D.UIDicMapping.Get("SHOP_LOG_GEM"));
                }
                if (log.FreeVirtualMoney > 0)
                {
                    numText += string.Format("({0}: {1} {2})", Model.Instance.D.UIDicMapping.Get("SHOP_LOG_FREE"), log.FreeVirtualMoney, Model.Instance.D.UIDicMapping.Get("SHOP_LOG_GEM"));
                }
            }
        }
        else
        {
            // Other currencies: total 3, paid 2, free 1 gives "{name} x3 ({paid}: x2 + {free}:
            // x1)", where the name comes from the log's master id.
            numText = string.Format("{0} x{1} ", GetVirtualMoneyName(log.VirtualMoneyMId), log.TotalVirtualMoney);

            if (log.PurchasedVirtualMoney > 0 && log.FreeVirtualMoney > 0)
            {
                numText += string.Format("({0}: x{1} + {2}: x{3})",
                    Model.Instance.D.UIDicMapping.Get("SHOP_LOG_PAID"), log.PurchasedVirtualMoney,
                    Model.Instance.D.UIDicMapping.Get("SHOP_LOG_FREE"), log.FreeVirtualMoney);
            }
            else
            {
                if (log.PurchasedVirtualMoney > 0)
                {
                    numText += string.Format("({0}: x{1})", Model.Instance.D.UIDicMapping.Get("SHOP_LOG_PAID"), log.PurchasedVirtualMoney);
                }
                if (log.FreeVirtualMoney > 0)
                {
                    numText += string.Format("({0}: x{1})", Model.Instance.D.UIDicMapping.Get("SHOP_LOG_FREE"), log.FreeVirtualMoney);
                }
            }
        }
        return numText;
    }

    /// <summary>
    /// Builds the same text shapes as the consumption version, but from a gain log's total, paid
    /// and free amounts.
    /// </summary>
    private string GetGainVirtualMoneyNumText(IGainVirtualMoneyLog log)
    {
        string numText;
        if (virtualMoneyType == DisplayableVirtualMoneyCategory.Gem)
        {
            numText = string.Format("{0} {1} ", log.TotalVirtualMoney, Model.Instance.D.UIDicMapping.Get("SHOP_LOG_GEM"));

            if (log.PurchasedVirtualMoney > 0 && log.FreeVirtualMoney > 0)
            {
                numText += string.Format("({0}: {1} {2} + {3}: {4} {2})",
                    Model.Instance.D.UIDicMapping.Get("SHOP_LOG_PAID"), log.PurchasedVirtualMoney, Model.Instance.D.UIDicMapping.Get("SHOP_LOG_GEM"),
                    Model.Instance.D.UIDicMapping.Get("SHOP_LOG_FREE"), log.FreeVirtualMoney);
            }
            else
            {
                if (log.PurchasedVirtualMoney > 0)
                {
                    numText += string.Format("({0}: {1} {2})", Model.Instance.D.UIDicMapping.Get("SHOP_LOG_PAID"), log.PurchasedVirtualMoney, Model.Instance.D.UIDicMapping.Get("SHOP_LOG_GEM"));
                }

                if (log.FreeVirtualMoney > 0)
                {
                    numText += string.Format("({0}: {1} {2})", Model.Instance.D.UIDicMapping.Get("SHOP_LOG_FREE"), log.FreeVirtualMoney, Model.Instance.D.UIDicMapping.Get("SHOP_LOG_GEM"));
                }
            }
        }
        else
        {
            numText = string.Format("{0} x{1} ", GetVirtualMoneyName(log.VirtualMoneyMId), log.TotalVirtualMoney);

            if (log.PurchasedVirtualMoney > 0 && log.FreeVirtualMoney > 0)
            {
                numText += string.Format("({0}: x{1} + {2}: x{3})",
                    Model.Instance.D.UIDicMapping.Get("SHOP_LOG_PAID"), log.PurchasedVirtualMoney,
                    Model.Instance.D.UIDicMapping.Get("SHOP_LOG_FREE"), log.FreeVirtualMoney);
            }
            else
            {
                if (log.PurchasedVirtualMoney > 0)
                {
                    numText += string.Format("({0}: x{1})", Model.Instance.D.UIDicMapping.Get("SHOP_LOG_PAID"), log.PurchasedVirtualMoney);
                }

                if (log.FreeVirtualMoney > 0)
                {
                    numText += string.Format("({0}: x{1})", Model.Instance.D.UIDicMapping.Get("SHOP_LOG_FREE"), log.FreeVirtualMoney);
                }
            }
        }

        return numText;
    }

    private string GetVirtualMoneyName(int mid)
    {
        // The display name is the Name of the purchase service's virtual money item for this
        // master id.
        return Model.Instance.D.PurchaseService.GetVirtualMoneyItem(mid).Name;
    }
}
