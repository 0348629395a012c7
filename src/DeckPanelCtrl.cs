/*
 * Fills one deck panel by giving each fixed slot its hero-soldier pair, its indices and the tap
 * callbacks, and it manages the add-deck controls. The add cost is kept only as label text and is
 * parsed back on click. Display switches, button locks and tween teardown are passed on to every
 * member.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// デッキ1個分
public class DeckPanelCtrl : MonoBehaviour
{
    [SerializeField]
    private AddDeckComponent addDeckComponents = null;
    [SerializeField]
    private DeckMemberCtrl[] deckMembers;

    // 兵を詰める
    public void Setup(DataModel.IDeck deck, int deckIndex, System.Action<int, int> onHeroClick, System.Action<DataModel.IHero, int> onHeroLongTap, System.Action<int, int, DataModel.IHeroSoldier> onSoldierClick, System.Action<int, int> onSoldierLongTap, bool buttonsEnabled = true)
    {
        // A null deck leaves every slot empty.
        IList<DataModel.IHeroSoldier> heroSoldiers = deck != null ? deck.GetHeroSoldiers() : null;

        for (int i = 0, size = deckMembers.Length; i < size; ++i)
        {
            // Slots are indexed by position, so a non-null list needs at least deckMembers.Length
            // entries.
            DataModel.IHeroSoldier soldier = heroSoldiers != null ? heroSoldiers[i] : null;
            var member = deckMembers[i];

            member.Setup(soldier, deckIndex, i);
            member.OnHeroClickAction = onHeroClick;
            member.OnHeroLongTapAction = onHeroLongTap;
            member.OnSoldierClickAction = onSoldierClick;
            member.OnSoldierLongTapAction = onSoldierLongTap;
            member.SetButtonsEnabled(buttonsEnabled);
            // Restarts the blink chains that the member's Setup has just built.
            member.PlayClassIconEffect();
        }
    }

    public void AddDeckComponentsSetup(bool isEnabled, int cost = 0, int current = 0, Action<DeckPanelCtrl, int> onAddButton = null)
    {
        addDeckComponents.addDeck.SetActive(isEnabled);
        // The label text is the only stored copy of the cost; OnAddButtonClick parses it back, so
        // it has to stay a plain integer string.
        addDeckComponents.additionalCostLabel.text = cost.ToString();
        addDeckComponents.additionalCurrentLabel.text = current.ToString();
        addDeckComponents.onAddButton = onAddButton;
    }

    // 表示切替
    public void SwitchDisplay( DeckScreen.DeckDisplayType displayType )
    {
        foreach ( var member in deckMembers )
        {
            member.SwitchDisplay( displayType );
            member.PlayClassIconEffect();
        }
    }

    public void OnAddButtonClick()
    {
        if (null != addDeckComponents.onAddButton)
        {
            // Passes the panel itself and the cost parsed from the label that
            // AddDeckComponentsSetup filled.
            addDeckComponents.onAddButton(this, Convert.ToInt32(addDeckComponents.additionalCostLabel.text));
        }
    }

    public void UpdateCurrentLabel(int current)
    {
        addDeckComponents.additionalCurrentLabel.text = current.ToString();
    }

    public void SetButtonsEnabled(bool isEnable)
    {
        for (int i = 0, size = deckMembers.Length; i < size; ++i)
        {
            deckMembers[i].SetButtonsEnabled(isEnable);
        }
    }

    public void OnDispose()
    {
        foreach (var member in deckMembers)
        {
            member.DisposeAllTweenEffects();
        }
    }

    public object GetGuideTarget()
    {
        return this.deckMembers;
    }

    /// <summary>
    /// Returns the first empty slot's button, or null when every slot is filled.
    /// </summary>
    public UIButtonAOE GetTarget()
    {
        for (int i = 0, size = deckMembers.Length; i < size; ++i)
        {
            if (this.deckMembers[i].IsEmptyMember)
            {
                return this.deckMembers[i].GetTarget();
            }
        }
        return null;
    }

    /// <summary>
    /// Groups the add-deck objects; onAddButton is assigned at runtime by AddDeckComponentsSetup.
    /// </summary>
    [Serializable]
    private class AddDeckComponent
    {
        public GameObject addDeck;
        public UILabel additionalCostLabel;
        public UILabel additionalCurrentLabel;
        public System.Action<DeckPanelCtrl, int> onAddButton;
    }
}
