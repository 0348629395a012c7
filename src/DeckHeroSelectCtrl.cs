/*
 * Drives the hero list screen that fills one slot (memberIndex) of one deck (deckIndex). The hero
 * currently in that slot is the base hero, and it is passed with the saved sort and filters to
 * DeckService.GetOwnHeroes. The person_hero_ids of that deck's members form the in-deck set. A tap
 * is ignored for other members of the deck, refused with a dialog when the base hero is the
 * leader, and otherwise written with SetHero. On success the screen closes.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Sisters;
using DataModel.TroopsClasses;

/// <summary>
/// UIウィンドウ　表示　↔　非表示オブジェクト管理クラス
/// </summary>
public class DeckHeroSelectCtrl : HeroListCtrlBase
{
    private int deckIndex;
    private int memberIndex;
    /// <summary>
    /// Decides whether Attributes adds ResourcesUI on top of the fixed back button, header and
    /// frame flags.
    /// </summary>
    private bool showResourceUI;
    private IHero baseHero;
    private HashSet<long> inDeckHeros;

    public DeckHeroSelectCtrl(int deckIndex, int memberIndex, bool showResourceUI)
        : base()
    {
        this.deckIndex = deckIndex;
        this.memberIndex = memberIndex;
        this.showResourceUI = showResourceUI;
    }

    public override string Name
    {
        get { return "DECK_SELECT_HERO_MAIN_TITLE"; }
    }

    public override UISceneAttributes Attributes
    {
        get
        {
            UISceneAttributes attributes = UISceneAttributes.ButtonBack | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
            if (this.showResourceUI)
            {
                attributes |= UISceneAttributes.ResourcesUI;
            }
            return attributes;
        }
    }

    public override bool IsStatusShow { get { return true; } }
    public override bool IsHeroCountShow { get { return true; } }

    public override void SetUp(EmptyListNotification emptyNotification, UIWidget emptyRoot)
    {
        base.SetUp(emptyNotification, emptyRoot);
        // The final flag is true only for the first slot (memberIndex 0).
        heroListInfo = new HeroSelectCtrl(HeroSelectCtrl.SceneType.DeckHeroSelect, this.GetHeroes(), this.GetBaseHero(), this.GetCurrentInDecksHeroes(), this.memberIndex == 0);
    }

    public override IList<IHero> GetHeroes()
    {
        // Not cached, unlike the avatar screen. Every call re-reads the saved sort and filters, so
        // the list rebuilt after a sort decision reflects the new choice.
        HeroSortType sortType = this.selectedHeroSortType;
        SoldierCategory? selectedSoldierCategory = this.selectedSoldierCategory;
        HeroListSkillFilteringMaster skillFilter = this.selectedHeroListSkillFilteringMaster;

        return Model.Instance.D.DeckService.GetOwnHeroes(sortType, selectedSoldierCategory, skillFilter, this.GetBaseHero());
    }

    public override IHero GetBaseHero()
    {
        if (baseHero == null)
        {
            // Both indexes must be in range or the indexing throws. If the slot is empty (null),
            // baseHero stays null and the deck is read again on each call.
            baseHero = Model.Instance.D.DeckService.GetDecks()[deckIndex].GetHeroes()[memberIndex];
        }
        return baseHero;
    }

    public override HashSet<long> GetCurrentInDecksHeroes()
    {
        if (inDeckHeros == null)
        {
            inDeckHeros = new HashSet<long>();
            var heroes = Model.Instance.D.DeckService.GetDecks()[deckIndex].GetHeroes();
            foreach (var heroIdentity in heroes)
            {
                // Empty slots in the deck are null and are skipped, so the set holds only the ids
                // of occupied slots.
                if (heroIdentity == null || inDeckHeros.Contains(heroIdentity.person_hero_id))
                {
                    continue;
                }
                inDeckHeros.Add(heroIdentity.person_hero_id);
            }
        }
        return inDeckHeros;
    }

    public override void OnCellClick(HeroListCell cellItem)
    {
        var item = SelectInfo.GetHeroData(cellItem.Index);
        // Only in-deck heroes are restricted. Any other deck member is ignored silently. The
        // slot's own hero is refused only when it is the leader. Heroes outside the deck always
        // continue to SetHero.
        if (item.IsInDeck)
        {
            if (!item.IsBase)
            {
                return;
            }
            else if (item.IsLeader)
            {
                UICommonDialog.Show(DMUtility.GetDicMappedString("DECK_DIALOG_ERROR_SELECT_LEADER_DESCRIPTION"),
                                    UICommonDialog.ButtonStyle.Positive,
                                    DMUtility.GetDicMappedString("DECK_DIALOG_ERROR_SELECT_LEADER_OK"));
                return;
            }
        }

        // Tapping the slot's current hero passes null, which asks the service to empty the slot.
        // For example, tapping the hero already in slot 2 clears slot 2 instead of re-assigning
        // it.
        var result = Model.Instance.D.DeckService.SetHero(deckIndex, memberIndex, item.IsBase ? null : item.Hero);
        if (result)
        {
            UISceneManager.Instance.RemoveScreen(false);
        }
        else
        {
            // A false result from SetHero is raised as a UnityException instead of keeping the
            // screen open.
            throw new UnityEngine.UnityException("change hero error!");
        }
    }

    public override void Dispose()
    {
        this.baseHero = null;
        // Clearing both caches makes a reused instance read the deck again instead of showing
        // stale membership.
        this.inDeckHeros = null;
        base.Dispose();
    }
}
