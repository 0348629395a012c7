/*
 * Drives the hero list screen for choosing a hero to enhance. The list comes from the base class's
 * saved sort and filters. There is no base hero, and the in-deck set is built from each listed
 * hero's IsInDeck flag. On setup it starts the enchant tutorial when the tutorial service reports
 * it as not cleared. A tap opens the enchant view unless the hero is already at max level, which
 * shows a dialog instead.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Sisters;
using DataModel.TroopsClasses;

/// <summary>
/// UIウィンドウ　表示　↔　非表示オブジェクト管理クラス
/// </summary>
class EnchantHeroSelectCtrl : HeroListCtrlBase
{
    private static MultipleSelectedColumn[] overviewModeColumnInfo = null;
    HashSet<long> inDeckHeros;

    public override string Name
    {
        get { return "DECK_SELECT_HERO_MAIN_TITLE"; }
    }

    public override bool IsStatusShow { get { return true; } }
    public override bool IsHeroCountShow { get { return true; } }

    public override void SetUp(EmptyListNotification emptyNotification, UIWidget emptyRoot)
    {
        base.SetUp(emptyNotification, emptyRoot);
        // GetBaseHero is not overridden, so the select info is built with a null base hero.
        heroListInfo = new HeroSelectCtrl(HeroSelectCtrl.SceneType.EnchantHeroSelect, this.GetHeroes(), this.GetBaseHero(), this.GetCurrentInDecksHeroes());

        bool isTarget = Model.Instance.D.TutorialService.IsNotClearEnchant;
        if (isTarget)
        {
            // The indicator stays up until the tutorial assets finish preloading; then it stops
            // and the tutorial is shown.
            UISceneManager.StartIndicator(false);
            EasyTutorialUI.PreloadEnchant(() =>
                {
                    UISceneManager.StopIndicator();
                    EasyTutorialUI.ShowEnchant();
                });
        }
    }

    public override void OnCellClick(HeroListCell cellItem)
    {
        var item = SelectInfo.GetHeroData(cellItem.Index);
        // Heroes with IsLevelMax get the max-level dialog and never reach HeroEnchantViewCtrl.
        if (item.IsLevelMax)
        {
            UICommonDialog.Show(DMUtility.GetDicMappedString("MERGE_SET_ERROR_REINFORCE_MAX"),
                                UICommonDialog.ButtonStyle.Positive,
                                DMUtility.GetDicMappedString("MERGE_SET_ERROR_REINFORCE_MAX_OK"));
            return;
        }
        HeroEnchantViewCtrl.Show(item.Hero, HeroEnchantViewCtrl.PrevScreen.HeroEnchantList);
    }

    public override HashSet<long> GetCurrentInDecksHeroes()
    {
        if (inDeckHeros == null)
        {
            inDeckHeros = new HashSet<long>();
            // Built from the filtered hero list at the time of the first call. A deck member
            // hidden by the current filter is left out, and the set is not rebuilt after later
            // sort changes.
            var heros = GetHeroes();
            foreach (var hero in heros)
            {
                if (hero == null || inDeckHeros.Contains(hero.person_hero_id) || !hero.IsInDeck)
                {
                    continue;
                }
                inDeckHeros.Add(hero.person_hero_id);
            }
        }
        return inDeckHeros;
    }

    public override void Dispose()
    {
        // Clears the deck service's temporary selection before the base dispose, so it is not kept
        // past this screen.
        Model.Instance.D.DeckService.TempSelectedItems = null;

        base.Dispose();
    }
}
