/*
 * Displays one selectable boost item entry. Setup fills the name, icon and either an owned count
 * or a gem price, and stores the owner's callback. A click toggles the highlight, plays a sound
 * and reports the index and new state to that callback. UnSelected only clears the highlight.
 */
using UnityEngine;
using System;

public class BoostItemCell : MonoBehaviour
{
    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel valueLabel;
    [SerializeField]
    private UISprite itemIcon;
    [SerializeField]
    private UISprite gemIcon;
    [SerializeField]
    private GameObject activeSprite;

    [SerializeField]
    private string soundEvent = "Play_UI_CELLSELECT";
    private Action<int, bool> onSelected;

    protected bool IsSelected;

    /// <summary>
    /// Immutable row data. A null sprite name is stored as an empty string, so the icon never
    /// receives null.
    /// </summary>
    public class BoostCellParam
    {
        public readonly int ItemId;
        public readonly string Label;
        public readonly string Atlas;
        public readonly string SpriteName;
        public readonly int Amount;
        public readonly int Price;
        public BoostCellParam(int id, string label, string atlas, string spriteName, int amount, int price)
        {
            ItemId = id;
            Label = label;
            Atlas = atlas;
            SpriteName = string.IsNullOrEmpty(spriteName) ? string.Empty : spriteName;
            Amount = amount;
            Price = price;
        }
    }




    public int Index
    {
        get; private set;
    }

    public virtual void Setup(int index, BoostCellParam param, Action<int, bool> selectedCallback, bool isInitSelect)
    {
        Index = index;
        nameLabel.text = param.Label;
        itemIcon.spriteName = param.SpriteName;
        // A positive Amount means the item is already held. Amount 3 shows "x 3" with the gem icon
        // hidden, while Amount 0 with Price 50 shows "50" beside the gem icon.
        var isInfinityAmoutn = param.Amount > 0;
        gemIcon.cachedGameObject.SetActive(!isInfinityAmoutn);
        var valueString = string.Empty;
        if (param.Amount > 0)
        {
            valueString = string.Format("x {0}", param.Amount);
        }
        else
        {
            valueString = string.Format("{0}", param.Price);
        }
        valueLabel.text = valueString;
        onSelected = selectedCallback;
        IsSelected = isInitSelect;
        activeSprite.SetActive(IsSelected);
    }

    public virtual void OnClick()
    {
        ExecuteSelectCtrl(!IsSelected, true);
    }

    /// <summary>
    /// Reports nothing and plays no sound, so an owner handling one cell's selection can reset the
    /// others without re-entering its own handler.
    /// </summary>
    public virtual void UnSelected()
    {
        if (!IsSelected) return;
        IsSelected = false;
        activeSprite.SetActive(IsSelected);
    }

    protected virtual void InitSelectCtrl(bool isSelect)
    {
        ExecuteSelectCtrl(isSelect);
    }

    /// <summary>
    /// Shared by clicks and initial selection, but only clicks pass isPlaySE. The callback fires in
    /// both cases, after the highlight is updated.
    /// </summary>
    private void ExecuteSelectCtrl(bool isSelect, bool isPlaySE = false)
    {
        IsSelected = isSelect;
        activeSprite.SetActive(IsSelected);
        if (isPlaySE)
        {
            SoundManager.Instance.PlaySE(soundEvent);
        }
        if (onSelected != null)
        {
            onSelected(Index, IsSelected);
        }
    }

}
