/*
 * Keeps the player's item inventory in memory and answers shop, boost and merge-enchant queries
 * from it. It holds three maps keyed by item master id: regular items, an owned-copy map for
 * merge-enchant items, and the current merge-enchant selection. A fourth map holds building items
 * keyed by building master id. UpdateItems rebuilds the three item maps from a server list and is
 * called from the constructor and again after a successful purchase, which clears any
 * merge-enchant selection. Boost queries group items by effect type and order the groups with
 * SortBoostItemCategories. Prices and availability come from the global repositories and services
 * reached through G.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;
using DataModel;
using UnityEngine;

namespace DataModelImplements
{
    public class ItemService : IItemService
    {
        /// <summary>
        /// Regular items map to the objects passed in. The owned merge-enchant map holds separate
        /// PersonItem copies, so moving units to or from the selection never changes the amounts in
        /// items.
        /// </summary>
        Dictionary<int, PersonItem> items, mergeEnchanetOwnedItems, mergeEnchanetSelectedItems;
        Dictionary<int, PersonBuildingItem> building_items; // 物件アイテム建築状況

        /// <summary>
        /// UpdateItems runs first and reads G.itemMRepos, so the item master repository must be
        /// ready before construction. Dictionary.Add throws if two building entries share a
        /// building_m_id.
        /// </summary>
        public ItemService(IList<PersonItem> items, IList<PersonBuildingItem> building_items)
        {
            UpdateItems(items);
                                    
            // 建物アイテムの所持状況更新
            this.building_items = new Dictionary<int, PersonBuildingItem>();
            foreach (var item in building_items)
            {
                this.building_items.Add(item.building_m_id, item);
            }                       
        }

        /// <summary>
        /// Regular items are counted whether or not their amount is above zero, because Add can
        /// leave an entry at zero. Building items count only while their amount is positive.
        /// </summary>
        public int Count { get { return items.Count + CountBuildingItems; } }
        
        private int CountBuildingItems 
        {
            get
            { 
                int count = 0;
                foreach(var each in building_items.Values)
                {
                    if( each.amount > 0 )
                    {
                        count++;
                    }
                }
                return count;
            }
        }
        
        /// <summary>
        /// Each call replaces all three item maps, so any units moved into the merge-enchant
        /// selection are dropped rather than carried over.
        /// </summary>
        public void UpdateItems(IList<PersonItem> items)
        {
            this.items = new Dictionary<int, PersonItem>();
            mergeEnchanetOwnedItems = new Dictionary<int, PersonItem>();
            mergeEnchanetSelectedItems = new Dictionary<int, PersonItem>();

            var allMergeEnchnatItemMasters = G.itemMRepos.GetAllMergeEnchantItemMasters();

            // Every hero_merge_rate_up master gets a zero-amount entry, so the owned list also
            // shows merge items the player does not have.
            foreach (var itemMaster in allMergeEnchnatItemMasters) {
                if (!mergeEnchanetOwnedItems.ContainsKey (itemMaster.item_m_id)) {
                    if (itemMaster.Type == ItemEffectType.hero_merge_rate_up) {
                        mergeEnchanetOwnedItems.Add (itemMaster.item_m_id, new PersonItem (itemMaster.item_m_id, 0));
                    }
                }
            }
            
            foreach (var item in items) {
                // If the input repeats an item id, the first entry is kept here. The merge-enchant
                // copy below is overwritten, so for that map the last entry wins.
                if (!this.items.ContainsKey (item.item_m_id)) {
                    this.items.Add (item.item_m_id, item); 
                }
				if (item.Type == ItemEffectType.hero_merge_rate_up) mergeEnchanetOwnedItems [item.item_m_id] = new PersonItem (item.item_m_id, item.amount);
            }
        }
        
        /// <summary>
        /// Regular items come first, sorted by master id. Building item ids with a positive amount
        /// follow in dictionary order, each wrapped as a MyBuildingItem.
        /// </summary>
        public IList<IMyItemBase> GetItemsOwned ()
        {
            var itemsOwned = new List<IMyItemBase> ();
            var sortedItems = new List<PersonItem> (items.Values);
            // 昇順でソート
            sortedItems.Sort ((a, b) => a.ItemMID - b.ItemMID);
            foreach (var item in sortedItems) {
                itemsOwned.Add (item);
            }
            foreach (var itemId in GetBuildingItems()) {
                itemsOwned.Add (new MyBuildingItem (itemId));
            }
            return itemsOwned;
        }
        
        public IList<IMyItem> GetItemsFilterBy (ItemEffectType type)
        {
            var _items = new List<IMyItem> ();
            foreach (var item in items) {
                if (item.Value.Type == type)
                    _items.Add (item.Value);
            }
            return _items;
        }
        
        /// <summary>
        /// An unknown id yields a fresh zero-amount PersonItem that is not stored, so callers
        /// always get an item and can read its type and price.
        /// </summary>
        public IMyItem GetItemById (int itemMID)
        {
            if (items.ContainsKey (itemMID)) {
                return items[itemMID];
            }
            return new PersonItem(itemMID, 0);
        }
        
        /// <summary>
        /// Items are grouped by effect type, and the groups are ordered by the effect type's
        /// numeric value. Inside each group the request order is kept, and duplicate ids stay.
        /// Example: ids [A(type 5), B(type 2), C(type 5)] come back as B, A, C. Each category's use
        /// status is computed but only its Items are read here.
        /// </summary>
        public IList<IMyItem> GetBoostItemsById (IList<int> itemMIDs)
        {
            var totalCount = itemMIDs.Count;
            var categories = new Dictionary<ItemEffectType, IList<IMyItem>> ();
            // カテゴリで分類する
            for (int i = 0; i < totalCount; i++) {
                var item = this.GetItemById (itemMIDs [i]);
                if (!categories.ContainsKey (item.Type)) {
                    categories.Add (item.Type, new List<IMyItem> ());
                }
                categories [item.Type].Add (item);
            }
            // 効果タイプの番号順に並べる
            var sortedCategories = this.SortBoostItemCategories(categories, true);
            // カテゴリ内の順番は維持したまま結合する
            var sortedList = new List<IMyItem> (totalCount);
            for (int i = 0, imax = sortedCategories.Count; i < imax; i++) {
                var category = sortedCategories [i];
                for (int j = 0, jmax = category.Items.Count; j < jmax; j++) {
                    sortedList.Add (category.Items [j]);
                }
            }
            return sortedList;
        }
        /// <summary>
        /// An amount of 1 or less removes the entry instead of decrementing, so a consumed item
        /// never stays in the map at zero this way.
        /// </summary>
        public void Consume (int item_m_id)
        {
            if (!items.ContainsKey (item_m_id))
                throw new Exception (string.Format ("player doesn't have item id:{0}", item_m_id));
            
            if (items [item_m_id].amount <= 1) {
                items.Remove (item_m_id);
            } else {
                items [item_m_id].amount--;
            }
        }

        /// <summary>
        /// The entry stays in the map at zero after the last unit is used. Count and GetItemsOwned
        /// skip it because they check for a positive amount.
        /// </summary>
        public void ConsumeBuildingItem (int building_m_id)
        {
            if (!building_items.ContainsKey (building_m_id) || building_items [building_m_id].amount <= 0)
            {
                throw new Exception (string.Format ("player doesn't have building item id:{0}", building_m_id));
            }
            
            building_items [building_m_id].amount--; // 所持数減少
        }

        /// <summary>
        /// The amount is added as given, so a negative value reduces an existing entry and can
        /// leave it at zero or below. A zero amount for an unknown id adds nothing.
        /// </summary>
        public void Add (int item_m_id, int amount)
        {
            if (items.ContainsKey (item_m_id))
                items [item_m_id].amount += amount;
            else {
                if (amount != 0) {
                    items.Add (item_m_id, new PersonItem (item_m_id, amount));
                }
            }
        }

        /// <summary>
        /// The returned lists hold the same PersonItem objects as the two maps, so later moves
        /// change the amounts seen through an earlier result.
        /// </summary>
        public MergeEnchantItems GetMergeEnchantItems() {
            var ownedItemsList = new List<IMyItem> ();
            foreach (var itemOne in mergeEnchanetOwnedItems) {
                ownedItemsList.Add (itemOne.Value);
            } 
            var selectedItemsList = new List<IMyItem> ();
            foreach (var itemOne in mergeEnchanetSelectedItems) {
                selectedItemsList.Add (itemOne.Value);
            } 
            return new MergeEnchantItems (ownedItemsList, selectedItemsList);
        }

        /// <summary>
        /// Needs an owned amount above 0; with an amount of 0 or less an ArgumentException is
        /// thrown.
        /// </summary>
        public MergeEnchantItems AddMergeEnchantSelectedItems (IMyItem selectedItem) {
            // An id with no owned merge-enchant entry throws a plain Exception here, before the
            // amount check.
            validateOwnItemMID (selectedItem);
            if (mergeEnchanetOwnedItems [selectedItem.ItemMID].Amount > 0) {
                mergeEnchanetOwnedItems [selectedItem.ItemMID].amount--;
            } else {
                throw new ArgumentException("not owned item");
            }
            if (mergeEnchanetSelectedItems.ContainsKey (selectedItem.ItemMID)) {
                mergeEnchanetSelectedItems [selectedItem.ItemMID].amount++;
            } else {
                mergeEnchanetSelectedItems.Add (selectedItem.ItemMID, new PersonItem (selectedItem.ItemMID, 1));
            }
            return ((IItemService)this).GetMergeEnchantItems ();
        }

        /// <summary>
        /// Reverses AddMergeEnchantSelectedItems one unit at a time, and a selection reaching 1 is
        /// removed, so owned plus selected stays constant. Example: owned 2 → add → owned 1,
        /// selected 1 → delete → owned 2, selected 0. An id that is owned but not selected makes
        /// the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public MergeEnchantItems DeleteMergeEnchantSelectedItems (IMyItem selectedItem) {
            validateOwnItemMID (selectedItem);
            if (mergeEnchanetSelectedItems [selectedItem.ItemMID].Amount > 1) {
                mergeEnchanetSelectedItems [selectedItem.ItemMID].amount--;
            } else {
                mergeEnchanetSelectedItems.Remove (selectedItem.ItemMID);
            }
            mergeEnchanetOwnedItems [selectedItem.ItemMID].amount++;
            return ((IItemService)this).GetMergeEnchantItems ();
        }

        public int CountBuildingItem(int building_m_id) {
            int count = 0;
            if (building_items.ContainsKey (building_m_id)) {
                count += building_items [building_m_id].amount;
            }
            return count;
        }

        /// <summary>
        /// Unlike GetBuildingItems, this includes entries whose amount has dropped to zero.
        /// </summary>
        public List<PersonBuildingItem> GetBuildingItemsData() {
            var items = new List<PersonBuildingItem>();

            foreach (var item in building_items.Values) {
                items.Add(item);
            }
            return items;
        }

        public ItemMaster GetItemMasterById (int item_m_id) {
            return G.itemMRepos.GetItemMaster (item_m_id);
        }

        void validateOwnItemMID (IMyItem selectedItem) {
            if (!mergeEnchanetOwnedItems.ContainsKey (selectedItem.ItemMID)) {
                throw new Exception ("invalid ItemMId");
            }
        }
  
        private IEnumerable<int> GetBuildingItems() {           
            var itemIds = new List<int>();
            
            foreach(var item in building_items) {
                if( item.Value.amount > 0) {
                    itemIds.Add(item.Key);
                }
            }
            return itemIds;
        }
        
        /// <summary>
        /// When forEvent is true, categories are ordered only by the enum's numeric value.
        /// Otherwise LINQ sorts false before true, so non-event boost types come first, each part
        /// in numeric order.
        /// </summary>
        private IList<IBattleBoostItemCategory> SortBoostItemCategories(Dictionary<ItemEffectType, IList<IMyItem>> itemCategories, bool forEvent)
        {
            IOrderedEnumerable<KeyValuePair<ItemEffectType, IList<IMyItem>>> sortedCategories;
            if (forEvent)
            {
                sortedCategories =
                    from kv in itemCategories
                    orderby (int)kv.Key
                    select kv;
            }
            else
            {
                // イベント催馬楽かそうでないかに従って分類する
                // -> 通常催馬楽か
                // -> イベント催馬楽か
                // そのなかでさらに種類で分類
                sortedCategories =
                    from kv in itemCategories
                    orderby kv.Key.IsEventBoostItem(), (int)kv.Key
                    select kv;
            }
            
            // カテゴリごとに IBattleBoostItemCategory にして listにいれる
            var list = new List<IBattleBoostItemCategory> ();
            foreach (var kv in sortedCategories) {
                list.Add (new BattleBoostItemCategory (kv.Key, kv.Value, this.GetUseStatusByItemEffectType(kv.Key)));
            }
            return list;
        }

        /// <summary>
        /// Every boost item master is listed, and items the player lacks appear with amount 0
        /// through GetItemById.
        /// </summary>
        public IList<IBattleBoostItemCategory> GetBattleBoostItemCategories(bool forEvent)
        {
            Dictionary<ItemEffectType, IList<IMyItem>> categories = new Dictionary<ItemEffectType, IList<IMyItem>>();         
            foreach (var item in G.itemMRepos.GetAllBoostItemMasters())
            {
                if (!categories.ContainsKey(item.effect_type))
                {
                    categories.Add(item.effect_type, new List<IMyItem>());
                }
                categories[item.effect_type].Add(((IItemService)this).GetItemById(item.item_m_id));
            }
            
            return this.SortBoostItemCategories(categories, forEvent);
        }
        
        /// <summary>
        /// Returns on the first boost item that reports IsSale.
        /// </summary>
        public bool ExistSaleBattleBoostItem()
        {
            bool isAnyOnSale = false;
            foreach (var item in G.itemMRepos.GetAllBoostItemMasters())
            {
                var myItem = this.GetItemById(item.item_m_id);
                isAnyOnSale = myItem.IsSale;
                if (isAnyOnSale)
                {
                    break;
                }
            }
            return isAnyOnSale;
        }
        
        /// <summary>
        /// Sums the prices of all ids, counting repeats. Money equal to the total passes. Example:
        /// prices 100 and 200 against 300 money gives OK.
        /// </summary>
        public BuyItemStatus GetBuyItemStatus(IList<int> itemMIds)
        {
            int price = 0;
            foreach (var itemMid in itemMIds)
            {
                var one = G.itemService.GetItemById(itemMid);
                price += one.Price;
            }
            if (price > G.playerService.VirtualMoney)
            {
                return BuyItemStatus.MONEY_NOT_ENOUGH;
            }

            return BuyItemStatus.OK;
        }
        
        /// <summary>
        /// Only the weapon-ability boost is checked, against weapon sieges available from unlocked
        /// technologies. All other effect types return OK.
        /// </summary>
        public BoostItemUseStatus GetUseStatusByItemEffectType(ItemEffectType effectType)
        {
            switch (effectType)
            {
                case ItemEffectType.battle_weapon_ability_up:
                    if (!G.battleSrvc.IsExistAvailableWeaponSieges(G.city.TechnologyTree.UnlockedTechnologies))
                    {
                        return BoostItemUseStatus.WEAPON_TECHNOLOGY_NOT_UNLOCK;
                    }
                    break;
            }

            return BoostItemUseStatus.OK;
        }
        
        
        public void BuyItem(IList<IMyItem> buyItems, Action onSuccess, Action onMoneyNotEnough, Action onOutOfPeriod, Action onInPurchaseLimit)
        {
            var list = (
                from x in buyItems
                select x.ItemMID
            ).ToList();

            // クライアントで金額計算をした上でここにくるので
            // Buy で errror が返ってくることは イレギュラー
            // MONEY_NOT_ENOUGHの表示と error 処理責務を分離して考える
            if (GetBuyItemStatus(list) == BuyItemStatus.MONEY_NOT_ENOUGH)
            {
                onMoneyNotEnough.Invoke();
                return;
            }
            
            // On success the server's item list replaces the local maps, then possession and
            // unopened rewards are updated before onSuccess runs. Only OUT_OF_PERIOD and
            // IN_PURCHASE_LIMIT are mapped to caller handlers.
            G.shopServiceRemote.DirectBuy(buyItems,
                (res) => {
                    G.itemService.UpdateItems(res.items);
                    G.playerService.UpdatePossession( res.possession );
                    G.rewardService.SetNotOpenedList(res.rewards, G.Clock.Now);
                    onSuccess.Invoke();
                },
                new Dictionary<ErrorCode, Action>{
                    { ErrorCode.OUT_OF_PERIOD, onOutOfPeriod },
                    { ErrorCode.IN_PURCHASE_LIMIT, onInPurchaseLimit },
                });
        }
    }
}
