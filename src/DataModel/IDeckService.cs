/*
 * Manages decks and the heroes and soldiers placed in them. It exposes the deck array, the active
 * deck and a favourite index, and fills slots by deck index and member index before SaveDeck
 * stores them. It also provides sorted and filtered hero and soldier lists, deck purchase, and
 * hero selling. Merge enchanting runs on a base hero plus a list of item IDs: validation, cost,
 * resulting experience and level, and item-select screen data all take that same input before
 * MergeEnchant runs it. Each merge event kind is exposed as a rate getter paired with an "active
 * now" flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DataModel;
using DataModel.TroopsClasses;
using DataModel.MergeValidation;
using DataModelImplements;

using Sisters;
using MergeEnchantResponse = DataModel.TroopsClasses.MergeEnchantResponse;

namespace DataModel
{
    public interface IDeckService
    {
        int DeckEnablePage { get; }
        int FavoriteIndex { get; }
        IDeck ActiveDeck { get; }

        IDeck[] GetDecks();

        #region TEMP


        [System.Obsolete("FIXME: omit")]
        int MaxOwningHeroLimit { get; }
        #endregion

        void SetFavoriteIndex(int favoriteIndex);
        /// <summary>
        /// GetStatusDeckName reports on a candidate name, and ChangeActiveDeckName applies a name
        /// to ActiveDeck.
        /// </summary>
        DeckNameStatus GetStatusDeckName(string name);
        void ChangeActiveDeckName(string name);

        /// <summary>
        /// SetHero returns a bool while SetSoldier returns nothing, and SetSoldier's sortType
        /// defaults to IDDesc.
        /// </summary>
        bool SetHero(int deckIndex, int memberIndex, IHero hero);
        void SetSoldier(int deckIndex, int memberIndex, int soldierTypeId,SoldierSortType sortType = SoldierSortType.IDDesc);

        bool HasNewHero();

        void ReadNewHeroes();

        /// <summary>
        /// 英雄絞込みリストのスキルフィルタリストを取得
        /// </summary>
        IList<Sisters.HeroListSkillFilteringMaster> GetHeroListSkillFilters();

        /// <summary>
        /// 所持英雄リストを取得
        /// </summary>
        /// <param name="heroSortType">英雄ソート方式</param>
        /// <param name="soldierCategory">英雄絞込みフィルタ：所属兵科</param>
        /// <param name="skillFilter">英雄絞込みフィルタ：フィルタリングスキル</param>
        /// <param name="ignoreFilteringHero">フィルタを無視して入れる英雄</param>
        IList<IHero> GetOwnHeroes(HeroSortType heroSortType = default(HeroSortType), SoldierCategory? soldierCategory = null, HeroListSkillFilteringMaster skillFilter = null, IHero ignoreFilteringHero = null);

        /// <summary>
        /// Heroes are identified by long IDs here and in the merge and sell members below.
        /// </summary>
        IHero GetHeroByID(long id);
        void SetRecommendedDeck();
        SoldierGroupType? GetSoldierGroupType(SoldierCategory soldierCategory);

        /// <summary>
        /// GetSelectableSoldiers also defaults to a null group, SoldierType.none and isGetForced
        /// false.
        /// </summary>
        IList<IHero> GetSelectableHeroesForDeck(HeroSortType sortType = default(HeroSortType));
        IList<ISoldier> GetSelectableSoldiers(SoldierSortType sortType = SoldierSortType.IDDesc, SoldierGroupType? group = null, SoldierType soldierType = SoldierType.none, bool isGetForced = false);
        /// <summary>
        /// SaveDeck reports completion through callback, and isInteriorSave defaults to true.
        /// </summary>
        void SaveDeck(Action callback, bool isInteriorSave = true);
        bool IsChanged { get; }
        void ResetQueue();

        /// <summary>
        /// GetBuyDeckStatus is the query that comes before BuyDeck, which reports completion
        /// through a callback.
        /// </summary>
        BuyDeckStatus GetBuyDeckStatus();
        void BuyDeck(Action callback);
        int ReleaseCost { get; }

        // 現在の画面状態(一覧/詳細)
        int DisplayStatus { get; set; }

        // 現在の画面状態(編成-一覧/ソート/絞り込み)
        int SoldierListDisplayStatus { get; set; }

        /// <summary>
        /// 合体合成で加算する成功率報酬
        /// </summary>
        [System.Obsolete("FIXME: omit")]
        int MergeSuccessBonus { get; }

        /// <summary>
        /// 合体合成の成功率報酬ゲージ
        /// </summary>
        [System.Obsolete("FIXME: omit")]
        float MergeSuccessBonusGauge { get; }

        [System.Obsolete("FIXME: omit")]
        Base ValidateAsMergeEnchantBase(IHero baseHero);

        [System.Obsolete("FIXME: omit")]
        Booster ValidateAsMergeEnchantBooster(
            IHero boosterHero, IHero baseHero
        );

        /// <summary>
        /// Validates the cost for a base hero and a list of item IDs, the same input that
        /// GetMergeEnchantCost and getMergeResultExp take.
        /// </summary>
        Cost ValidateMergeEnchantCost(
            IHero baseHero,
            List<int> item_ids
        );

        [System.Obsolete("FIXME: omit")]
        Cost ValidateMergeEnchantCost(
            IHero baseHero,
            IHero boosterHero
        );

        /// <summary>
        /// Three builders of item-select screen data: the initial state for a base hero, then one
        /// for adding and one for removing a single item by item_m_id.
        /// </summary>
        DataModelImplements.MergeEnchantItemSelectScreenData GetInitialMergeEnchanetItemSelectScreenData(IHero baseHero);
        DataModelImplements.MergeEnchantItemSelectScreenData GetAddMergeEnchanetItemSelectScreenData(IHero baseHero, int item_m_id);
        DataModelImplements.MergeEnchantItemSelectScreenData GetDeleteMergeEnchanetItemSelectScreenData(IHero baseHero, int item_m_id);

        /// <summary>
        /// A settable list of IMyItem kept on the service itself rather than passed in each call.
        /// </summary>
        List<IMyItem> TempSelectedItems { get; set; }

        /// <summary>
        /// Returns as a ResourceSet the resource cost of merging the given item IDs into baseHero.
        /// </summary>
        ResourceSet GetMergeEnchantCost(
            IHero baseHero,
            List<int> item_ids
        );

        [System.Obsolete("FIXME: omit")]
        ResourceSet GetMergeEnchantCost(
            int baseRarity, int boosterRarity, int baseEnchantCount);

        /// <summary>
        /// getMergeResultExp turns item IDs into an int that can feed addExp here to get the level
        /// the base hero would reach.
        /// </summary>
        int getMergeNextHeroLevel(
            IHero baseHero,
            int addExp
        );

        int getMergeResultExp(
            List<int> item_ids
        );

        [System.Obsolete("FIXME: omit")]
        double GetMergeEnchantSuccessRate(long baseHeroId, long boosterHeroId, int? itemId);

        [System.Obsolete("FIXME: omit")]
        MergeEnchantStatus GetStatusMergeEnchant(long baseHeroId, long boosterHeroId, int? itemId);

        /// <summary>
        /// Takes the base hero ID and item IDs, returns its response through callback, and has a
        /// separate onMergeEventFinished callback.
        /// </summary>
        void MergeEnchant(long baseHeroId, IList<int> itemIds, Action<MergeEnchantResponse> callback, Action onMergeEventFinished);

        /// <summary>
        /// Each merge event kind below comes as a Get method returning a MergeEvent together with
        /// an Is...Now flag.
        /// </summary>
        bool IsEventOpen { get; }

        /// <summary>
        /// 合体での成功確率UPイベント発生率を返す。
        /// </summary>
        MergeEvent GetMergeProbabilityRate();
        /// <summary>
        /// 合体での成功確率UPイベント発生中か
        /// </summary>
        bool IsMergeBonusEventNow { get; }
        /// <summary>
        /// 合体での経験値UPイベント発生率を返す。
        /// </summary>
        MergeEvent GetMergeExpEventRate();
        /// <summary>
        /// 合体での経験値UPイベント発生中か
        /// </summary>
        bool IsMergeExpEventNow { get; }
        /// <summary>
        /// 合体での消費資源削減イベント発生率を返す。
        /// </summary>
        MergeEvent GetMergeCostEventParameter();
        /// <summary>
        /// 合体での消費資源削減イベント発生中か
        /// </summary>
        bool IsMergeCostEventNow { get; }

        #region TEMP
        [System.Obsolete("FIXME: omit")]
        bool ExistsMergeEvent();
        #endregion

        void UpdateHero(IHero hero);
        /// <summary>
        /// Unlike UpdateHero, this takes a LimitBreakResult rather than a hero.
        /// </summary>
        void UpdateMergeHeroAndSocialPoint(Sisters.LimitBreakResult limitBreakResult);

        /// <summary>
        /// 現在アクティブなアーミーのデッキパッシブ能力を取得（小隊は含まない）
        /// </summary>
        IList<IDeckPassiveEffect> GetDeckPassiveEffectList();

        #region レベルキャップ上げ(合体とは異なる概念だが便宜合体メニューに統合している。)
        /// <summary>
        /// レベルキャップ上げ対象に選択できる英雄を配列で取得
        /// </summary>
        [System.Obsolete("FIXME: omit")]
        IHero[] GetHeroesForLevelCapUp();

        [System.Obsolete("FIXME: omit")]
        Base ValidateAsLevelCapUpBase(IHero baseHero);

        [System.Obsolete("FIXME: omit")]
        Booster ValidateAsLevelCapUpBooster(IHero boosterHero, IHero baseHero);

        [System.Obsolete("FIXME: omit")]
        Cost ValidateLevelCapUpCost(IHero baseHero, IHero boosterHero);

        [System.Obsolete("FIXME: omit")]
        ResourceSet GetLevelCapUpCost(IHero boosterHero, IHero baseHero);

        [System.Obsolete("FIXME: omit")]
        MergeLevelCapUpStatus GetStatusMergeLevelCapUp(long baseHeroId, long boosterHeroId);

        [System.Obsolete("FIXME: omit")]
        void MergeLevelCapUp(long baseHeroId, long boosterHeroId);
        #endregion

        #region 覚醒
        [System.Obsolete("FIXME: omit")]
        IHero[] GetHeroesForTranscendence();

        [System.Obsolete("FIXME: omit")]
        Base ValidateAsTranscendenceBase(IHero baseHero);

        [System.Obsolete("FIXME: omit")]
        Booster ValidateAsTranscendenceBooster(IHero boosterHero, IHero baseHero);

        [System.Obsolete("FIXME: omit")]
        Cost ValidateTranscendenceCost(IHero baseHero, IHero boosterHero);

        [System.Obsolete("FIXME: omit")]
        ResourceSet GetTranscendenceCost(IHero boosterHero, IHero baseHero);

        [System.Obsolete("FIXME: omit")]
        MergeTranscendenceStatus GetStatusMergeTranscendence(long baseHeroId, long boosterHeroId);

        [System.Obsolete("FIXME: omit")]
        void MergeTranscendence(long baseHeroId, long boosterHeroId, Action<MergeTranscendenceResponse> callback);
        #endregion

        /// <summary>
        /// GetSellHeroStatus checks one hero by ID, while SellHero and SellHeroes act on one or
        /// many IDs and complete through callback.
        /// </summary>
        SellHeroStatus GetSellHeroStatus(long heroId);
        void SellHero(long heroId, Action callback);
        void SellHeroes(IList<long> heroIds, Action callback);

        /// <summary>
        /// 戦場向けマスタを検索
        /// </summary>
        BattleSoldierMaster GetSoldierMaster(int m_id);

        /// <summary>
        /// 戦場向けグラフィックマスタを検索
        /// </summary>
        Sisters.BattleSoldierGraphicMaster GetSoldierGraphicMaster(int m_id);

        ISoldier GetSoldierBasic(int soldierMId);
        ISoldier GetSoldier(int soldierMId);

        // 合体メニューに関わるデータ
        HeroExpLevelData GetEnchantHeroExpAndLevel(IHero baseHero, int addExp);
        /// <summary>
        /// Looks up one item by ID as IMyItem, next to GetEnchantHeroExpAndLevel, which returns
        /// experience and level data for baseHero after addExp.
        /// </summary>
        IMyItem GetEnchantItemData(int itemId);
    }
}
