/*
 * Declares deck calls to set a deck, buy an enabled page, merge-enchant and sell a hero, each
 * sending a request object.
 */
using Sisters;
using System;
using System.Collections.Generic;

namespace DataModelRemote
{
    public interface IDeckServiceRemote
    {
        void DeckSet(DeckSetRequest request, List<int> preAchievedIds, Action<DeckSetResponse> callback);
        void DeckBuyEnablePage(DeckBuyEnablePageRequest request, Action<DeckBuyEnablePageResponse> callback);
        /// <summary>
        /// The MergeEnchant response type comes from DataModel.TroopsClasses, and MergeEnchant is
        /// the only call here with an error dictionary.
        /// </summary>
        void MergeEnchant(MergeEnchantRequest request, Action<DataModel.TroopsClasses.MergeEnchantResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
        void SellHero(SellHeroRequest request, Action<HeroSellResponse> callback);
    }
}
