/*
 * Builds the shop's view of purchasable commodities from master data and sends purchases to the
 * server. Each listing applies two filters: the release window, where a commodity with start 100
 * and end 200 shows at 100 and 199 but not 200, and hiding alliance emblems and alliance-point
 * goods unless the player is master of their alliance. The sale tab appears only when some visible
 * commodity has sale time left. GetStatusBuy pre-checks a purchase locally, while Buy sends it
 * and, on success, copies the returned counters, possessions, items, rewards and objective totals
 * into the other services before calling back.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Sisters;
using DataModel;
using DataModelRemote;
using ShopClasses = DataModel.ShopClasses;

namespace DataModelImplements
{
    public class ShopService : IShopService
    {
        /// <summary>
        /// The three counter lists are kept as given; each successful Buy replaces the person and
        /// alliance lists, and UpdatePersonLimitedVirtualMoneyCounter the virtual money list.
        /// </summary>
        public ShopService(List<PersonLimitedCommodityCounter> counters, List<AllianceLimitedCommodityCounter> aCounter, List<PersonLimitedVirtualMoneyCounter> vCounter)
        {
            counter = counters;
            allianceCounter = aCounter;
            virtualMoneyCounter = vCounter;
        }
        public List<PersonLimitedCommodityCounter> counter { get; private set; }
        public List<AllianceLimitedCommodityCounter> allianceCounter { get; private set; }
        public List<PersonLimitedVirtualMoneyCounter> virtualMoneyCounter { get; private set; }

        #region IShopService implementation

        /// <summary>
        /// The item, point and proof point tabs are always listed; sale is appended after them at
        /// most once.
        /// </summary>
        public IList<IShopType> GetShopTypes(){
            IList<IShopType> types = new List<IShopType>{
                new ShopType(Sisters.ShopType.item),
                new ShopType(Sisters.ShopType.point),
                new ShopType(Sisters.ShopType.proof_point)
            };
            // Scans the commodity masters until the first one that passes both filters and is on
            // sale.
            foreach (ShopCommodityMaster commodity in G.shopMRepos.GetShopCommodityMasters()) {
                // リリース期間外の商品
                if (commodity.release_start > G.Clock.Now || G.Clock.Now >= commodity.release_end)
                    continue;
                // アライアンスポイントの場合、加盟していないかマスターでない場合
                if ((commodity.game_element_type == GameElementType.alliance_emblem || commodity.cost_type == ShopCostType.alliance_point) &&
                    (G.allianceService.MyAlliance == null || G.allianceService.MyAlliance.master_person.id != G.playerService.ID)) {
                    continue;
                }

                ShopCommodity item = new ShopCommodity(commodity);
                // Sale time above zero marks an active sale; break ends the scan after one sale
                // tab.
                if (item.SaleRemainingTime > 0) {
                    types.Add(new ShopType(Sisters.ShopType.sale));
                    break;
                }
            }
            return types;
        }

        /// <summary>
        /// True when an in-window listing exists for this item and the item's own effect raises the
        /// hero merge rate; the effect check does not vary by listing, and a null list means false.
        /// </summary>
        public bool IsShopEnchantItem(int itemId) {
            IList<ShopCommodityMaster> commodities = G.shopMRepos.GetShopCommodityMasters(GameElementType.item, itemId);
            if (commodities == null) {
                return false;
            }
            foreach (ShopCommodityMaster commodity in commodities) {
                // リリース期間外の商品
                if (commodity.release_start > G.Clock.Now || G.Clock.Now >= commodity.release_end)
                    continue;
                ItemMaster itemMaster = G.itemMRepos.GetItemMaster(itemId);
                if (itemMaster.effect_type == ItemEffectType.hero_merge_rate_up) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Among in-window money listings of this item sold singly and not sold out or expired,
        /// keeps the lowest Cost; ties keep the earlier one, e.g. costs 300, 200, 200 return the
        /// first 200; null if none qualify.
        /// </summary>
        public IShopCommodity GetBestPriceCommodityByItemId(int itemId) {
            IList<ShopCommodityMaster> commodities = G.shopMRepos.GetShopCommodityMasters(GameElementType.item, itemId);
            if (commodities == null) {
                return null;
            }
            long now = G.Clock.Now;
            IShopCommodity bestPriceCommodity = null;
            for (int i = 0, max = commodities.Count; i < max; i++) {
                if (commodities[i].cost_type != ShopCostType.money)
                    continue;
                // Bundles of more than one unit are skipped so prices compare per single item.
                if (commodities[i].commodity_amount > 1)
                    continue;
                // リリース期間外の商品
                if (commodities[i].release_start > now || now >= commodities[i].release_end)
                    continue;
                ShopCommodity modelCommodity = new ShopCommodity(commodities[i]);
                // Skips limited sales with nothing left and newcomer offers whose time has run
                // out.
                if ((modelCommodity.IsLimitedSale && modelCommodity.LimitedRemainingAmount == 0) ||
                    (modelCommodity.IsNewcomer && modelCommodity.NewcomerRemainingTime == 0)) {
                    continue;
                }
                if (bestPriceCommodity == null || bestPriceCommodity.Cost > modelCommodity.Cost) {
                    bestPriceCommodity = modelCommodity;
                }
            }
            return bestPriceCommodity;
        }

        /// <summary>
        /// Calls GetShopTypes, so it costs the same scan of all masters.
        /// </summary>
        public bool ExistsSaleShopCommodity(){
            return GetShopTypes().Any(shopType => shopType.Type == Sisters.ShopType.sale);
        }

        /// <summary>
        /// The sale view scans every master and keeps permitted, in-window commodities with sale
        /// time left; other types read only that type's masters and apply the window and alliance
        /// filters.
        /// </summary>
        public IList<IShopCommodity> GetCommodities(Sisters.ShopType shopType)
        {
            IList<IShopCommodity> commodities = new List<IShopCommodity>();
            if (shopType == Sisters.ShopType.sale) {
                foreach (ShopCommodityMaster commodity in G.shopMRepos.GetShopCommodityMasters()) {
                    // リリース期間外の商品
                    if (commodity.release_start > G.Clock.Now || G.Clock.Now >= commodity.release_end)
                        continue;
                    // アライアンスポイントの場合、加盟していないかマスターでない場合
                    if ((commodity.game_element_type == GameElementType.alliance_emblem || commodity.cost_type == ShopCostType.alliance_point) &&
                        (G.allianceService.MyAlliance == null || G.allianceService.MyAlliance.master_person.id != G.playerService.ID)) {
                        continue;
                    }

                    ShopCommodity item = new ShopCommodity(commodity);
                    if (item.CostType == ShopCostType.proof_point) {
                        // 証人の勲章はセールの対象外
                        continue;
                    }
                    if (item.SaleRemainingTime > 0) {
                        commodities.Add(item);
                    }
                }
                return commodities;
            }
            foreach (ShopCommodityMaster commodity in G.shopMRepos.GetShopCommodityMasters(shopType))
            {
                // リリース期間外の商品
                if (commodity.release_start > G.Clock.Now || G.Clock.Now >= commodity.release_end)
                    continue;
                // アライアンスポイントの場合、加盟していないかマスターでない場合
                if ((commodity.game_element_type == GameElementType.alliance_emblem || commodity.cost_type == ShopCostType.alliance_point) &&
                    (G.allianceService.MyAlliance == null || G.allianceService.MyAlliance.master_person.id != G.playerService.ID))
                {
                    continue;
                }
                commodities.Add(new ShopCommodity(commodity));
            }
            return commodities;
        }

        public IList<IShopCommodity> GetSortedCommodities(Sisters.ShopType shopType)
        {
            IList<IShopCommodity> commodities = GetCommodities(shopType);
            // Sale items first, then newcomers, then non-discount before discount, since ascending
            // order on a bool puts false first; LINQ sorting is stable, so master order holds
            // among ties.
            return commodities.OrderByDescending(t => t.IsSale).ThenByDescending(t => t.IsNewcomer).ThenBy(t => t.IsDiscountSale).ToList();
        }

        /// <summary>
        /// Rebuilds the whole sale list on each call; true when an item listing with this id is on
        /// sale.
        /// </summary>
        public bool IsSaleItem(int itemId)
        {
            IList<IShopCommodity> commodities = GetCommodities(Sisters.ShopType.sale);
            return commodities.Any(shop => shop.CategoryId == GameElementType.item && shop.CommodityId == itemId);
        }

        /// <summary>
        /// Local pre-check against the master for shopId; cost types other than the four in the
        /// switch pass as OK.
        /// </summary>
        public ShopClasses.BuyStatus GetStatusBuy(int shopId, int price, int amount)
        {
            ShopCommodity commodity = new ShopCommodity(G.shopMRepos.GetShopCommodityMaster(shopId));

            // A price differing from the master's current Cost is reported as END_OF_PERIOD, e.g.
            // a listing seen at 100 while the master now says 80.
            if (commodity.Cost != price)
            {
                return ShopClasses.BuyStatus.END_OF_PERIOD;
            }
            switch (commodity.CostType)
            {
                case ShopCostType.alliance_point:
                    // The total compared is Cost times amount, e.g. 50 × 3 = 150 against the
                    // alliance's current points; the other cost types follow the same pattern.
                    if (commodity.Cost * amount > G.allianceService.MyAlliance.CurrentAlliancePoint)
                    {
                        return ShopClasses.BuyStatus.ALLIANCE_POINT_NOT_ENOUGH;
                    }
                    break;
                case ShopCostType.social_point:
                    if (commodity.Cost * amount > G.playerService.SocialPoint)
                    {
                        return ShopClasses.BuyStatus.SOCIAL_POINT_NOT_ENOUGH;
                    }
                    break;
                case ShopCostType.proof_point:
                    if (commodity.Cost * amount > G.playerService.ProofPoint) {
                        return ShopClasses.BuyStatus.PROOF_POINT_NOT_ENOUGH;
                    }
                    break;
                case ShopCostType.money:
                    if (commodity.Cost * amount > G.playerService.VirtualMoney)
                    {
                        return ShopClasses.BuyStatus.MONEY_NOT_ENOUGH;
                    }
                    break;
            }
            return ShopClasses.BuyStatus.OK;
        }

        /// <summary>
        /// Sends the purchase with the price the caller saw and the master's unit amount; each
        /// listed server error code routes to its matching callback.
        /// </summary>
        public void Buy(int shopId, int price, int amount, Action<ShopClasses.BuyResponse> callback, Action onOutOfPeriod, Action onNotInAlliance, Action onNotMasterOfAlliance, Action onDuplicatedEmblems, Action onEmblemNotExchangable, Action onAlliancePointNotEnough, Action onInPurchaseLimit, Action onProofPointNotEnough){
            var shopMaster = G.shopMRepos.GetShopCommodityMaster(shopId);
            var commodity = new ShopCommodity(shopMaster);

            G.shopServiceRemote.Buy(
                new ShopBuyRequest(shopId, amount, G.objectiveService.PreAchievedIdsForServerCheck, price, commodity.CommodityAmount),
                (r)=>{
                    // On success the reply's counter lists replace the held ones before
                    // possessions are updated.
                    allianceCounter = r.alliance_limited_commodity_counters;
                    counter = r.limited_commodity_counters;
                    G.playerService.UpdatePossession(r.possession);
                    // Alliance points and emblems are updated only when the reply carries alliance
                    // data.
                    if(r.alliance != null){
                        G.allianceService.SetAlliancePoints(r.alliance.current_alliance_point);
                        G.allianceService.SetAllianceEmblem(r.alliance.emblems);
                    }
                    G.itemService.UpdateItems(r.items);
                    // Rewards from the purchase are queued as not yet opened, stamped with the
                    // current clock.
                    G.rewardService.SetNotOpenedList(r.rewards, G.Clock.Now);
                    foreach (var statistics in r.objective_statistics) {
                        G.objectiveService.UpdateObjectiveCriteriaTotal(statistics.ObjectiveGroup, statistics.TotalValue);
                    }
                    // The response is built from the master row read before the request, with the
                    // requested amount.
                    callback(new ShopClasses.BuyResponse(shopMaster, amount));
                },
                new Dictionary<ErrorCode, Action>{
                    { ErrorCode.OUT_OF_PERIOD, onOutOfPeriod },
                    { ErrorCode.NOT_IN_ALLIANCE, onNotInAlliance },
                    { ErrorCode.NOT_MASTER_OF_ALLIANCE, onNotMasterOfAlliance },
                    { ErrorCode.DUPLICATED_EMBLEMS, onDuplicatedEmblems },
                    { ErrorCode.EMBLEM_NOT_EXCHANGEABLE, onEmblemNotExchangable },
                    { ErrorCode.ALLIANCE_POINT_NOT_ENOUGH, onAlliancePointNotEnough },
                    { ErrorCode.IN_PURCHASE_LIMIT, onInPurchaseLimit },
                    { ErrorCode.PROOF_POINT_NOT_ENOUGH, onProofPointNotEnough }
                }
            );
        }
        
        /// <summary>
        /// Wraps each server log entry as a ShopBuyingLog, keeping server order.
        /// </summary>
        public void GetLogs(Action<IList<IShopBuyingLog>> callback){
            G.shopServiceRemote.GetLogs((res)=>{
                var list = new List<IShopBuyingLog>();
                foreach(var log in res.logs){
                    list.Add(new ShopBuyingLog(log));
                }
                callback(list);
            });
        }

        /// <summary>
        /// Replaces the whole virtual money counter list; within this class it changes nowhere else
        /// after construction.
        /// </summary>
        public void UpdatePersonLimitedVirtualMoneyCounter (List<PersonLimitedVirtualMoneyCounter> vCounter)
        {
            virtualMoneyCounter = vCounter;
        }

        #endregion


    }
}
