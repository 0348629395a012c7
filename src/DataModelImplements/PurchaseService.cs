using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using DataModelRemote;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// Premium currency: its logs and balance from the server, and the server half of a store
    /// purchase. The store itself is driven by Jackpot.Billing (see PurchaseCommandBase), which
    /// hands a finished store transaction here; only the server's answer changes what the player
    /// holds.
    /// </summary>
    public class PurchaseService : IPurchaseService
    {
        public PurchaseService()
        {
        }

        public void GetConsumeLogs(DisplayableVirtualMoneyCategory category, Action<IList<IConsumeVirtualMoneyLog>> callback)
        {
            G.shopServiceRemote.GetMoneyLogs(ManagedVirtualMoneyIds(category), res =>
                callback((res.spent ?? new List<VirtualMoneyConsumeHistory>()).Cast<IConsumeVirtualMoneyLog>().ToList()));
        }

        public void GetGainLogs(DisplayableVirtualMoneyCategory category, Action<IList<IGainVirtualMoneyLog>> callback)
        {
            G.shopServiceRemote.GetMoneyLogs(ManagedVirtualMoneyIds(category), res =>
                callback((res.received ?? new List<VirtualMoneyGainHistory>()).Cast<IGainVirtualMoneyLog>().ToList()));
        }

        /// <summary>
        /// Built from the server's per-product summary: a queue with a product id was bought in a
        /// store, one without was given for free.
        /// </summary>
        public void GetMoneyBalance(DisplayableVirtualMoneyCategory category, Action<IVirtualMoneyBalance> callback)
        {
            G.shopServiceRemote.GetMoneyLogs(ManagedVirtualMoneyIds(category), res =>
                callback(new VirtualMoneyBalance(res.summary ?? new List<VirtualMoneyQueue>())));
        }

        /// <summary>
        /// The item a managed virtual money stands for; null when it is no item (gems).
        /// </summary>
        public ItemMaster GetVirtualMoneyItem(int managedVirtualMoneyMId)
        {
            var master = G.purchaseMRepos.GetManagedVirtualMoneyMaster(managedVirtualMoneyMId);
            if (master == null || master.virtual_money_category != VirtualMoneyCategory.item || !master.relational_id.HasValue)
            {
                return null;
            }
            return G.itemMRepos.GetItemMaster(master.relational_id.Value);
        }

        /// <summary>
        /// Sends an App Store receipt for the server to check. The callback gets the server's
        /// verdict; what it granted (possession, items, purchase counters) is taken over first.
        /// </summary>
        public void ApplePurchase(string receipt, string transactionId, Action<AppStoreResult> callback, Action onError)
        {
            G.applePurchaseServiceRemote.Purchase(new ApplePurchaseRequest(receipt, transactionId), res =>
            {
                Apply(res.possession, res.items, res.limited_virtual_money_counter);
                callback(res.app_store_result);
            }, ErrorCallback(onError));
        }

        /// <summary>
        /// Sends the signed purchase data of Google Play for the server to check; callback runs only
        /// when the server accepted it.
        /// </summary>
        public void GooglePurchase(string signedData, string signature, Action callback, Action onError)
        {
            G.googlePurchaseServiceRemote.Purchase(new GooglePurchaseRequest(signedData, signature), res =>
            {
                Apply(res.possession, res.items, res.limited_virtual_money_counter);
                callback();
            }, ErrorCallback(onError));
        }

        private static void Apply(PersonPossession possession, List<PersonItem> items, List<PersonLimitedVirtualMoneyCounter> counters)
        {
            if (possession != null)
            {
                G.playerService.UpdatePossession(possession);
            }
            if (items != null)
            {
                G.itemService.UpdateItems(items);
            }
            if (counters != null)
            {
                G.shopService.UpdatePersonLimitedVirtualMoneyCounter(counters);
            }
        }

        private static Dictionary<ErrorCode, Action> ErrorCallback(Action onError)
        {
            return new Dictionary<ErrorCode, Action> { { ErrorCode.PURCHASE_FAILURE, onError ?? (() => { }) } };
        }

        /// <summary>
        /// Gems are the money category, goblets the item category.
        /// </summary>
        private static IList<int> ManagedVirtualMoneyIds(DisplayableVirtualMoneyCategory category)
        {
            var moneyCategory = category == DisplayableVirtualMoneyCategory.Gem ? VirtualMoneyCategory.money : VirtualMoneyCategory.item;
            return G.purchaseMRepos.GetManagedVirtualMoneyMasters(moneyCategory).Select(m => m.managed_virtual_money_m_id).ToList();
        }
    }
}
