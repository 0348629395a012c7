/*
 * Splits the server's money queues into purchased and free by whether product_id is set, and sums
 * each side. Purchased amounts are grouped per platform and product and named from the Apple or
 * Google product master. Free amounts are grouped per managed virtual money and named through the
 * purchase service. All values are computed once in the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using DataModel;
using Sisters;

namespace DataModelImplements
{
    /// <summary>
    /// A currency balance from the server's queues: purchased amounts broken down per store
    /// product, free amounts per managed virtual money.
    /// </summary>
    public class VirtualMoneyBalance : IVirtualMoneyBalance
    {
        public VirtualMoneyBalance(IList<VirtualMoneyQueue> queues)
        {
            // A queue with a null or empty product_id counts as free, so each queue lands on
            // exactly one side and the total equals the sum of all amounts.
            var purchased = queues.Where(q => !string.IsNullOrEmpty(q.product_id)).ToList();
            var free = queues.Where(q => string.IsNullOrEmpty(q.product_id)).ToList();
            PurchasedVirtualMoney = purchased.Sum(q => q.amount);
            FreeVirtualMoney = free.Sum(q => q.amount);
            // The same product bought on two platforms gives two breakdown rows.
            PurchasedBreakDowns = purchased.GroupBy(q => new { q.platform, q.product_id })
                .Select(g => ProductBreakDown(g.Key.platform, g.Key.product_id, g.Sum(q => q.amount))).ToList();
            FreeBreakDowns = free.GroupBy(q => q.managed_virtual_money_m_id)
                .Select(g => new MoneyBreakDown(MoneyName(g.Key), 1, string.Empty, g.Sum(q => q.amount))).ToList();
        }

        public int TotalVirtualMoney { get { return FreeVirtualMoney + PurchasedVirtualMoney; } }
        public int FreeVirtualMoney { get; private set; }
        public int PurchasedVirtualMoney { get; private set; }
        public IList<MoneyBreakDown> FreeBreakDowns { get; private set; }
        public IList<MoneyBreakDown> PurchasedBreakDowns { get; private set; }

        private static MoneyBreakDown ProductBreakDown(PlatformType platform, string productId, int balance)
        {
            // Every platform other than ios is looked up as a Google product.
            if (platform == PlatformType.ios)
            {
                var apple = G.purchaseMRepos.GetAppleProductMaster(productId);
                if (apple != null)
                {
                    // Only Apple rows carry a price string; Google rows pass an empty one.
                    return new MoneyBreakDown(apple.Name, apple.amount, apple.price.ToString(), balance);
                }
            }
            else
            {
                var google = G.purchaseMRepos.GetGoogleProductMaster(productId);
                if (google != null)
                {
                    return new MoneyBreakDown(google.Name, google.amount, string.Empty, balance);
                }
            }
            // A product missing from its master falls back to the raw product id as its name, with
            // 0 as the second value.
            return new MoneyBreakDown(productId, 0, string.Empty, balance);
        }

        private static string MoneyName(int managedVirtualMoneyMId)
        {
            var item = G.purchaseService.GetVirtualMoneyItem(managedVirtualMoneyMId);
            // An unknown money id gives an empty name.
            return item == null ? string.Empty : item.Name;
        }
    }
}
