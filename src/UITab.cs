using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Tab control.
/// <see cref="EventDelegate"/>
/// </summary>
[AddComponentMenu("NGUI/AOE/Interaction/UI Tab"), ExecuteInEditMode, RequireComponent(typeof(UIButtonAnimation))]
public sealed class UITab : UIButtonAOE
{
    /// Using BetterList class for a more optimised iteration.
    public static BetterList<UITab> list = new BetterList<UITab>();
	
	/// Component that should be activated when the new tab gets set active.
    [SerializeField]
    private UISprite     activeSprite;

	[SerializeField]
	private UILabelAOE	 tabLabel;

	/// Used to check, if this tab should be the first selected.
	[SerializeField]
	private bool         isDefault;

	private bool         isSelect;

    [HideInInspector][SerializeField]
    private string tabEnabledSE  = "Play_UI_TABCHANGE";
    [HideInInspector][SerializeField]
    private string tabDisabledSE = "Play_UI_ALERT";

	[SerializeField]
	private int group = 1;

	private UILabelAOE.FontColorType selectedLabelColor   = UILabelAOE.FontColorType.DarkBrown;
	private UILabelAOE.FontColorType unselectedLabelColor;

	private readonly float TabChangeDuration = 0.15f;

    /// Validation for OnTabClickDetail. If this returns false, cancel processing.
    public event Func<bool> ValidateOnTabClick;

	public int Group
	{
		get { return group; }
	}

	/// Check or uncheck this tab.
	public bool Value
	{
		get
		{
			return isSelect;
		}
		set
		{
            // Computed before assigning, so onChange fires only on a real change, while the
            // visuals are reapplied on every set.
            bool change = (isSelect != value) ? true : false;
			isSelect = value;
            // A disabled tab keeps its selection without showing it; the isEnabled setter
            // reapplies it once the tab is re-enabled.
            if (isEnabled)
                SetActive(isSelect);
            if (change)
            {
			    EventDelegate.Execute(onChange);
            }
		}
	}

	public bool IsDefault
	{
		get { return isDefault; }
	}

	/// Event handling when this tab is enabled.
	public override bool isEnabled
	{
		get { return base.isEnabled; }
		set
		{
			base.isEnabled = value;
			// Colour change is switched on only for this call, since OnEnable keeps it off
			// otherwise.
			buttonAnimation.changeColor = true;
			SetBrightnessImmediate(value);
			buttonAnimation.changeColor = false;
			if ( value )
			{
				SetActive(isSelect);
			}
		}
	}

	/// Color of tab text when not selected.
	public UILabelAOE.FontColorType UnselectedLabelColor
	{
		get { return unselectedLabelColor; }
		set { unselectedLabelColor = value; }
	}

	/// Color of tab text when selected.
	public UILabelAOE.FontColorType SelectedLabelColor
	{
		get { return selectedLabelColor; }
		set { selectedLabelColor = value; }
	}
    
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// Retrieve the currently selected tab.
	public static UITab GetActiveTab(int group)
    {
        for (int i = 0, imax = list.size; i < imax; i++)
        {
            var tab = list[i];
			if (tab != null && tab.group == group && tab.isEnabled && tab.Value)
                return tab;
        }
        return null;
    }

    void OnEnable()
    {
		if(null != buttonEvent)
		{
			buttonEvent.buttonRef = this;
			EventDelegate.Add(buttonEvent.onClick, OnTabClick);
		}
		if(null != buttonAnimation)
		{
			buttonAnimation.changeColor = false;
			buttonAnimation.changeScale = false;
		}
		if(null != activeSprite)
		{
			activeSprite.alpha = 0;
		}
		if(null != tabLabel)
		{
			tabLabel.FontColor = UILabelAOE.FontColorType.Default;
		}
        // A default tab deselects the other registered tabs of its group each time it is enabled.
        if (isDefault)
        {
            Value = true;
        }
        list.Add(this);
	}

	protected override void OnDisable()
	{
		if(null != buttonEvent)
		{
			EventDelegate.Remove(buttonEvent.onClick, OnTabClick);
		}
        list.Remove(this);
        base.OnDisable();
	}

	/// <summary>
	/// Make this tab selected.
	/// </summary>
	/// <param name="execOnClick">If true, invoke button.onClick.</param>
	public void SetDefault(bool execOnClick = true)
	{
		Value = true;

		// Value is already true when onClick runs, so a false from ValidateOnTabClick cannot undo
		// this selection.
		if(execOnClick && null != buttonEvent)
		{
			EventDelegate.Execute(buttonEvent.onClick);
		}
	}

	/// <summary>
	/// Disable all tab buttons.
	/// </summary>
	public void DisableAll()
	{
		for (int i = 0, imax = list.size; i < imax; i++)
		{
			if(list[i].group == group)
				list[i].isEnabled = false;
		}
	}

	public void UpdateImmediate()
	{
		if(null != activeSprite)
		{
			activeSprite.alpha = isSelect ? 1 : 0;
		}
		if(null != tabLabel)
		{
			tabLabel.FontColor = Value ? UILabelAOE.FontColorType.DarkBrown : UILabelAOE.FontColorType.Default;
		}
	}


    /// Get correct SoundEffect key for play.
    public override string GetEnabledSoundEffectEvent()
    {
        return tabEnabledSE;
    }

    /// Get correct SoundEffect key for play.
    public override string GetDisabledSoundEffectEvent()
    {
        return tabDisabledSE;
    }
	
    public void SetBrightness(bool isBright)
    {
        buttonAnimation.changeColor = true;
        SetBrightnessImmediate(isBright);
        buttonAnimation.changeColor = false;
    }

	private void OnTabClick ()
	{
        // With several subscribers only the last one's result counts, as for any multicast
        // delegate that returns a value.
        if (null != ValidateOnTabClick) {
            if (!ValidateOnTabClick()) return;
        }
		Value = true;
	}

	private void SetActive (bool isActive)
	{
		if (isActive)
		{
			int i = 0;
			int imax = list.size;
			while (i < imax)
			{
				UITab tab = list[i];
				if (tab.group == group && tab != this)
					tab.Value = false;
				// Deselecting fires onChange, whose handlers may add or remove tabs. When the list
				// size changes, the scan restarts from the beginning.
				if (list.size != imax)
				{
					imax = list.size;
					i = 0;
				}
				else
					++i;
			}
		}

		if (null != activeSprite)
		{
			// Fades over TabChangeDuration; UpdateImmediate sets the same end state without a
			// fade.
			TweenAlpha.Begin(activeSprite.gameObject, TabChangeDuration, isActive ? 1f : 0f);
		}

		// The label colour is left as it is unless bright is set.
		if (null != tabLabel && bright)
		{
			tabLabel.FontColor = Value ? UILabelAOE.FontColorType.DarkBrown : UILabelAOE.FontColorType.Default;
		}
	}
}
