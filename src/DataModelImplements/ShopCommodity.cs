/*
 * Wraps a shop commodity master and computes its price, stock, timing and badge state each time
 * they are read. Most values come from global services and the current clock. The active discount
 * is looked up again on every access, and only the ratio-based commodity amount is cached.
 * Limited-sale values are built in layers: LastResetDate gives the start of the current reset
 * window, IsOverLimitedResetTime checks purchase counters against it, and these feed
 * LimitedRemainingAmount and IsOutOfStock. The "new" badge is backed by a list of seen commodity
 * ids stored in person data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sisters;
using DataModel;
using ResourceSet = DataModel.ResourceSet;

namespace DataModelImplements
{
    public class ShopCommodity : IShopCommodity
    {
        public ShopCommodity(ShopCommodityMaster sister)
        {
            ID = sister.id;
            ReleaseStart = sister.release_start;
            ReleaseEnd = sister.release_end;
            CategoryId = sister.game_element_type;
            CommodityId = sister.element_m_id;
            CostType = sister.cost_type;
            Limited = sister.buying_limit;
            LimitedResetDay = sister.num_days_reset_limit;
            NewcomerHours = sister.newcomer_hours;

            Graphic = sister.graphic;
            Atlas = sister.atlas;

            master = sister;
        }

        public int ID { get; private set; }

        public string Description
        {
            // Reading the description marks the commodity as read. Each read appends the ID again,
            // so the stored list can hold duplicates.
            get { ToRead(); return master.Description; }
        }

        public int ReleaseStart { get; private set; }
        public int ReleaseEnd { get; private set; }
        public GameElementType CategoryId { get; private set; }
        public int? CommodityId { get; private set; }
        public ShopCostType CostType { get; private set; }
        public int? Limited { get; private set; }
        public int? LimitedResetDay { get; private set; }
        public int? NewcomerHours { get; private set; }

        public string Graphic { get; private set; }
        public AtlasType Atlas { get; private set; }

        public string Name
        {
            get 
            {
                if(master.shop_title != null) { return master.ShopTitle; }
                // With no shop title, the item master name is used. A null CommodityId makes the
                // cast throw InvalidOperationException.
                return (G.itemMRepos.GetItemMaster((int)CommodityId)).Name;
            }
        }

        public bool IsRatioCommondity
        {
            get
            {
                // A ratio commodity is a money-priced food, wood, stone or gold offer with no
                // buying limit. Its amount and price scale with city capacity instead of being
                // fixed.
                return CostType == ShopCostType.money
                    && !IsLimitedSale // 資源販売は TimeLimintedSaleなので、まとめて扱うため...
                    && (master.game_element_type == GameElementType.food
                     || master.game_element_type == GameElementType.wood
                     || master.game_element_type == GameElementType.stone
                     || master.game_element_type == GameElementType.gold);
            }
        }

        public int DefaultCost
        {
            get
            {
                if (IsRatioCommondity) { return ResourceSet.BuyingCost(CommodityAmount); }
                return master.default_cost;
            }
        }

        public int Cost
        {
            get
            {
                if (discount != null)
                {
                    if (IsRatioCommondity)
                    {
                        // For ratio commodities the discount cost is a percentage of the default
                        // cost, truncated and raised to at least 1. Example: 250 × 80 / 100 = 200,
                        // while 3 × 30 / 100 = 0 becomes 1. For other commodities the discount
                        // cost is the price itself.
                        return Math.Max((DefaultCost * discount.cost) / 100, 1);
                    }
                    return discount.cost;
                }
                return DefaultCost;
            }
        }

        public IList<IPackItem> Packs
        {
            get
            {
                // Non-pack commodities return null, not an empty list.
                if (CategoryId != GameElementType.shop_pack)
                {
                    return null;
                }

                var packs = new List<IPackItem>();
                foreach (var pack in G.shopMRepos.GetShopPackSetMasters((int)CommodityId))
                {
                    packs.Add(new PackItem(pack));
                }
                return packs;
            }
        }

        public int CommodityAmount
        {
            get
            {
                if (IsRatioCommondity)
                {
                    if (CachedCommodityAmount == null)
                    {
                        // commodity_amount is a percentage of city capacity for the resource.
                        // Example: capacity 50000 × 20 / 100 = 10000. The result is kept for the
                        // life of this object, so later capacity changes are not reflected.
                        CachedCommodityAmount = G.city.Capacity.GetComponentValue(master.game_element_type) * master.commodity_amount / 100;
                    }
                    return (int)CachedCommodityAmount;
                }
                return master.commodity_amount;
            }
        }
        private int? CachedCommodityAmount;

        public int CommodityRatioAmount // Amount の up レートを得る
        {
            get
            {
                if (IsRatioCommondity)
                {
                    return master.commodity_amount;
                }
                return 0;
            }
        }

        public int HasAmount
        {
            get
            {
                // Resource categories report the city's current stock. An alliance emblem reports
                // 1 if the player's alliance already has it, and 0 when there is no alliance. Pack
                // and other categories report 0.
                if (CategoryId == GameElementType.item)
                {
                    return G.itemService.GetItemById((int)CommodityId).Amount;
                }
                else if (CategoryId == GameElementType.food)
                {
                    return G.city.Resource.Food;
                }
                else if (CategoryId == GameElementType.gold)
                {
                    return G.city.Resource.Gold;
                }
                else if (CategoryId == GameElementType.stone)
                {
                    return G.city.Resource.Stone;
                }
                else if (CategoryId == GameElementType.wood)
                {
                    return G.city.Resource.Wood;
                }
                else if (CategoryId == GameElementType.shop_pack)
                {
                    // 必要なし
                    return 0;
                }
                else if (CategoryId == GameElementType.alliance_emblem && G.allianceService.MyAlliance != null) {
                    if(G.allianceService.MyAlliance.emblems.Contains(CommodityId.Value)) {
                        return 1;
                    }
                }
                return 0;
            }
        }

        public bool IsNew
        {
            get
            {
                // One year is 31,536,000 seconds. Anything released earlier than that is never
                // new, whatever the seen list holds.
                var year = 365 * 24 * 60 * 60;

                if (ReleaseStart < G.Clock.Now - year)
                {
                    return false;
                }

                var news = G.personDataService.ShopNew;

                if (news == null || !news.Contains(ID)){
                    return true;
                }
                return false;
            }
        }

        public void ToRead()
        {
            var news = G.personDataService.ShopNew;

            if (news == null){
                // A missing list is created and written back, so the first read also initialises
                // the stored value.
                news = new List<long>();
            }

            news.Add(ID);
            G.personDataService.ShopNew = news;
        }

        public bool IsNewcomer
        {
            get 
            {
                return this.master.newcomer_hours != 0;
            }
        }

        public int NewcomerRemainingTime
        {
            get
            {
                if (!IsNewcomer)
                {
                    return 0;
                }

                // The window is counted from account creation. Example: 48 hours is 172800
                // seconds, and an account created 100000 seconds ago has 72800 left. The result is
                // clamped at 0.
                int elaps = (int)(G.Clock.Now - G.playerService.CreatedAt);
                int total = (int)(master.newcomer_hours * 3600);

                return Math.Max(total - elaps, 0);
            }
        }

        public bool IsSale
        {
            get
            {
                return IsLimitedSale || IsDiscountSale || IsNewcomer || master.shop_type == Sisters.ShopType.sale;
            }
        }

        public int SaleRemainingTime
        {
            get
            {
                if (!IsSale){
                    return 0;
                }

                // An active discount takes priority, then the newcomer window, then the release
                // end, which covers limited and sale-type offers. The result is clamped at 0.
                int time = 0;
                if (IsDiscountSale)
                {
                    time = DiscountRemainingTime;
                }
                else if (IsNewcomer)
                {
                    time = NewcomerRemainingTime;
                }
                else
                {
                    time = ReleaseEnd - (int) G.Clock.Now;
                }

                return time > 0 ? time : 0;
            }
        }
        
        public int RemainingTime
        {
            get
            {
                if (IsSale) return SaleRemainingTime;
                else {
                    int time = ReleaseEnd - (int)G.Clock.Now;
                    return time > 0 ? time : 0;
                }
            }
        }
        
        public bool IsLimitedSale
        {
            get
            {
                return master.buying_limit != 0;
            }
        }
        public bool IsLimitedTerm // true:無期限 false:期限つき
        {
            get
            {
                // True only when the reset interval is exactly zero and not null. Such limits
                // never reset, and LastResetDate returns the release start for them.
                return master.num_days_reset_limit == 0 && master.num_days_reset_limit != null;
            }
        }
        public int LimitedRemainingTimeInToday
        {
            get
            {
                if (!IsLimitedSale)
                {
                    return 0;
                }

                // The next reset is one interval after the start of the current window, capped at
                // the release end. The result is clamped at 0.
                int time = LastResetDate + ((int)master.num_days_reset_limit * 24 * 60 * 60); //1時間が60分、1分が60秒
                time = Math.Min(time, master.release_end) - (int)G.Clock.Now;

                return time > 0 ? time : 0;
            }
        }

        public int LimitedRemainingAmount
        {
            get
            {
                if (!IsLimitedSale)
                {
                    return 0;
                }
                // Alliance-point commodities count purchases with the alliance counters, and all
                // others use the personal counters. Both branches find the counter by commodity id
                // and apply the same rule.
                if (CostType == ShopCostType.alliance_point) {
                    var counters = G.shopService.allianceCounter;
                    AllianceLimitedCommodityCounter counter = null;
                    foreach (var val in counters)
                    {
                        if(val.shop_commodity_m_id == ID)
                        {
                            counter = val;
                            break;
                        }
                    }
                    if (IsLimitedTerm) {
                        return counter != null ? ((int)master.buying_limit - (int)counter.amount) : (int)master.buying_limit;
                    }
                    // A missing counter, or one whose last reset is at least one interval old,
                    // counts as fully restocked. Example: limit 5, 3 bought, 1-day interval, last
                    // reset 30 hours ago gives 5.
                    return (counter == null || IsOverLimitedResetTime(counter.last_reset_date)) ? ((int)master.buying_limit) : ((int)master.buying_limit - (int)counter.amount);
                } else {
                    var counters = G.shopService.counter;
                    PersonLimitedCommodityCounter counter = null;
                    foreach(var val in counters)
                    {
                        if(val.shop_commodity_m_id == ID)
                        {
                            counter = val;
                            break;
                        }
                    }
                    if (IsLimitedTerm) {
                        return counter != null ? ((int)master.buying_limit - (int)counter.amount) : (int)master.buying_limit;
                    }
                    return (counter == null || IsOverLimitedResetTime(counter.last_reset_date)) ? ((int)master.buying_limit) : ((int)master.buying_limit - (int)counter.amount);
                }
            }
        }

        private bool IsOverLimitedResetTime(long lastResetDate)
        {
            bool ret = false;
            // Elapsed when the current time has reached the last reset plus the interval in days
            // converted to seconds.
            if(G.Clock.Now >= lastResetDate + (int)master.num_days_reset_limit * TimeUtil.DAY_SECS) {
                ret = true;
            } 
            return ret;
        }

        public bool IsOutOfStock
        {
            get
            {
                // Only a remaining amount of exactly 0 counts as out of stock.
                return master.buying_limit != 0 && LimitedRemainingAmount == 0;
            }
        }
        
        
        public int LastResetDate
        {
            get
            {
                if (!IsLimitedSale)
                {
                    return 0;
                }

                // Checked before the division below, so a zero reset interval never reaches it.
                if (IsLimitedTerm)
                {
                    return master.release_start;
                }
                
                // Whole days since release are floored to a multiple of the interval. Example:
                // interval 7, 17 days elapsed gives n = 2, so the window starts 14 days after
                // release. Before release, or on its first day, the release start is returned.
                int currentDate = (int)(G.Clock.Now - master.release_start) / TimeUtil.DAY_SECS;
                if(currentDate <= 0)
                {
                    return master.release_start;
                }
                long n = currentDate / (int)master.num_days_reset_limit;
                return (int)(master.release_start + (n * (int)master.num_days_reset_limit * TimeUtil.DAY_SECS));
            }
        }

        public bool IsDiscountSale
        {
            get
            {
                return !(discount == null);
            }
        }
        public ShopCommodityMaster master { get; private set; }

        public int DiscountRemainingTime
        {
            get
            {
                // An active discount's end takes priority. Without one, a sale-type offer counts
                // down to its release end, and anything else returns 0.
                if (discount != null)
                {
                    return Math.Max((int)(discount.end - G.Clock.Now), 0);
                }

                if (master.shop_type == Sisters.ShopType.sale)
                {
                    return Math.Max((int)(ReleaseEnd - G.Clock.Now), 0);
                }
                return 0;
            }
        }

        /// <summary>
        /// Looked up on every access by master id and the current time. IsDiscountSale treats null
        /// as no active discount.
        /// </summary>
        ShopDiscountMaster discount
        {
            get
            {
                return G.shopMRepos.GetShopDiscountMaster(master.id, G.Clock.Now);
            }
        }

        public bool IsOverCapacity  // 商品の受け取り上限に達しているか
        {
            get
            {
                return false;
            }
        }

        public bool IsAlreadyExchangedEmblem { // すでに交換済みのエンブレムであるか
            get {
                // Only point-shop commodities are checked. A match requires a non-null CommodityId
                // equal to one of the alliance's owned emblem ids.
                if (master.shop_type != Sisters.ShopType.point) {
                    return false;
                }
                var emblems = G.allianceService.MyAlliance.OwningEmblems;
                for (int i = 0, max=emblems.Count; i < max; i++) {
                    var master_id = CommodityId;
                    if(master_id == emblems[i].id && master_id != null){
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
