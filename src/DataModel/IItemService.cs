using System.Collections.Generic;
using Sisters;
using DataModelImplements;

namespace DataModel
{
    //************************************************************************
    // プレイヤーの持ちアイテム情報を取得するサービスのインターフェース
    //************************************************************************
    public interface IItemService
    {
        /// <summary>
        /// 全てのアイテムを取得する
        /// </summary>
        IList<IMyItemBase> GetItemsOwned();

        /// <summary>
        /// 指定したタイプのアイテムを取得
        /// </summary>
        IList<IMyItem> GetItemsFilterBy(ItemEffectType cat);

        /// <summary>
        /// 所持数した武将アイテムを取得する
        /// </summary>
        int Count { get; }

        /// <summary>
        /// アイテムを1つ取得する
        /// 所持していない場合はnullを返す
        /// </summary>
        IMyItem GetItemById(int itemMID);

        /// <summary>
        /// モジュールIDで指定したアイテムを取得する。
        /// 所持数が0のアイテム、ショップにコモディティがないアイテムは除く。
        /// モジュールIDが無効・指定したアイテムを持っていない場合は除く。
        /// アイテムの効果の強い順に並んで(asset_m_itemのsort_idの大きい順)で返す。
        /// </summary>
        IList<IMyItem> GetBoostItemsById(IList<int> itemMIDs);

        /// <summary>
        /// 武将強化アイテム選択画面に必要な情報を返す
        /// </summary>
        MergeEnchantItems GetMergeEnchantItems();

        /// <summary>
        /// 武将強化アイテム選択の画面中で使用する選択されているデータ情報の保持
        /// 選択したものを加算していく
        /// </summary>
        MergeEnchantItems AddMergeEnchantSelectedItems(IMyItem selectedItem);

        /// <summary>
        /// 武将強化アイテム選択の画面中で使用する選択されているデータ情報の保持
        /// 選択したものを減算していく
        /// </summary>
        MergeEnchantItems DeleteMergeEnchantSelectedItems(IMyItem selectedItem);

        /// <summary>
        /// アイテムマスターを1つ取得する
        /// 所持していない場合はnullを返す
        /// </summary>
        ItemMaster GetItemMasterById(int item_m_id);

        /// <summary>
        /// 闘技場採用可能なアイテムをカテゴリーで取得
        /// </summary>
        IList<IBattleBoostItemCategory> GetBattleBoostItemCategories(bool forEvent);

        /// <summary>
        /// コモディティを持っている強化アイテムが存在するかどうか
        /// </summary>
        bool ExistSaleBattleBoostItem();

        /// <summary>
        /// Reports whether the listed item master ids can be bought as a batch before BuyItem is
        /// called.
        /// </summary>
        BuyItemStatus GetBuyItemStatus(IList<int> itenMIds);

        /// <summary>
        /// アイテム効果が使用できるかどうか
        /// </summary>
        BoostItemUseStatus GetUseStatusByItemEffectType(ItemEffectType effectType);

        /// <summary>
        /// アイテム一括購入処理
        /// </summary>
        void BuyItem(IList<IMyItem> itenMIds, System.Action onSuccess, System.Action onMoneyNotEnough, System.Action onOutOfPeriod, System.Action onInPurchaseLimit);
    }
}
