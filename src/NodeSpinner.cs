/*
 * Drives a quantity-picker dialog with a cost display. Setup stores an ISpinner's callbacks, picks
 * a cost mode and the limits, and every plus, minus or refresh goes through UpdateNumLabels, which
 * clamps currentNum, sets button brightness and redraws the cost panel for the mode. The owner
 * feeds values back through the public Cost, CostRes and currentNum fields inside its update
 * callback and gets the returned state flags. The main button reports to onClickCallback, and
 * closing notifies onCloseClicked before removing the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NodeSpinner : UISceneNode
{
    #region Enum

    /// <summary>
    /// Values are single bits so they can be combined into masks such as noDisplayCostType.
    /// </summary>
    public enum ModeEnum
    {
        Alliance = 1,
        Custom   = 2,
        Gems     = 4,
        Resources= 8,
        Social   = 16,
        Dismiss  = 32,
    }
    /// <summary>
    /// Modes in this mask hide the unit and total cost grid; Resources shows its own per-resource
    /// panel instead.
    /// </summary>
    private const ModeEnum noDisplayCostType = NodeSpinner.ModeEnum.Resources | NodeSpinner.ModeEnum.Dismiss;
    public enum ButtonType
    {
        Positive,
        Negative,
    }

    #endregion

    #region Member

    /// <summary>
    /// Bits of the state returned by UpdateNumLabels; the cost checks below set bit 2 directly,
    /// which is RESOURCE_INSUFFICIENT.
    /// </summary>
    public const int NO_ROOM = 1;
    public const int RESOURCE_INSUFFICIENT = 2;

    [SerializeField]
    private UISprite buttonSprite;
    [SerializeField]
    private UIButtonAOE button;
    [SerializeField]
    private UILabel buttonLabel;
    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel label1;
    [SerializeField]
    private UILabel label2;

    [SerializeField]
    private GameObject resourceNode;

    [SerializeField]
    private List<UISprite> iconSprites = new List<UISprite>();

    [SerializeField]
    private UISmartGrid typeGrid;

    [SerializeField]
    private UILabel typeUnit;
    [SerializeField]
    private UILabelAOE typeUnitAttr;

    [SerializeField]
    private UILabel typeTotal;
    [SerializeField]
    private UILabelAOE typeTotalAttr;

    [SerializeField]
    private UILabel food;
    [SerializeField]
    private UILabelAOE foodAttr;
    [SerializeField]
    private UILabel wood;
    [SerializeField]
    private UILabelAOE woodAttr;
    [SerializeField]
    private UILabel stone;
    [SerializeField]
    private UILabelAOE stoneAttr;
    [SerializeField]
    private UILabel gold;
    [SerializeField]
    private UILabelAOE goldAttr;


    [SerializeField]
    private UILabel numLabel;
    [SerializeField]
    private UILabelAOE numLabelAttr;

    [SerializeField]
    private UILabel groupNumLabel;
    [SerializeField]
    private UILabelAOE groupNumLabelAttr;
    [SerializeField]
    private UILabel groupMaxNumLabel;
    [SerializeField]
    private GameObject numLabelGroup;

    [SerializeField]
    private UIButtonAOE plusButton;
    [SerializeField]
    private UIButtonAOE minusButton;

    private ModeEnum mode;

    private int minNum;
    private int maxNum;

    private bool isMaxNumButtonDisable;
    private bool showGroupNumLabel;

    [NonSerialized]
    public int Cost;
    [NonSerialized]
    public DataModel.ResourceSet CostRes;
    [NonSerialized]
    public int currentNum;
    [NonSerialized]
    public bool ButtonEventEnable;

    public Action<NodeSpinner> onClickCallback;
    public Action onCloseClicked;
    public Action onActiveCallback;

    /// <summary>
    /// Called on each refresh for Custom, Dismiss and every cost mode; its return value seeds the
    /// state flags.
    /// </summary>
    public delegate int UpdateNumCallback(NodeSpinner spinner);

    private UpdateNumCallback updateNumCallback;

    #endregion

    #region Property

    private ModeEnum Mode
    {
    	get { return mode; }
    	set
    	{
    		mode = value;
	        resourceNode.SetActive(mode == ModeEnum.Resources);
            // Alliance, Custom, Gems and Social show the grid; Resources and Dismiss hide it.
            typeGrid.gameObject.SetActive((mode & noDisplayCostType) == 0);
            if (mode != ModeEnum.Resources)
    		{
                string spriteName;
                if (mode == ModeEnum.Alliance)
                {
                    spriteName = DMUtility.CostTypeToSprite(Sisters.ShopCostType.alliance_point);
                }
                else if (mode == ModeEnum.Social)
                {
                    spriteName = DMUtility.CostTypeToSprite(Sisters.ShopCostType.social_point);
                }
                else
                {
                    spriteName = DMUtility.CostTypeToSprite(Sisters.ShopCostType.money);
                }
                foreach (var icon in iconSprites)
    			{
    				icon.spriteName = spriteName;
    			}
    		}
    	}
    }
    public bool IsPlusButtonEnable
    {
    	get { return plusButton.bright; }
    	set
    	{
    		// Ignored when isMaxNumButtonDisable is set, because UpdateNumLabels then ties the
    		// plus button's brightness to reaching maxNum.
    		if (!isMaxNumButtonDisable)
			{
				plusButton.bright = value;    				
			}
    	}
    }
	public override UISceneAttributes Attributes 
	{
		get { return UISceneAttributes.ButtonClose | UISceneAttributes.SmallMenu; }
	}

	#endregion

    #region Callback

    public void OnCloseClicked()
    {
        if (onCloseClicked != null)
        {
            onCloseClicked();
        }
        UISceneManager.Instance.RemoveScreen();
    }

	/// <summary>
	/// Must run before the spinner is used, since later refreshes call the ISpinner callbacks
	/// stored here. The Mode setter runs first so the right panels and icons are active before
	/// UpdateNumLabels draws them. A minNum or maxNum of 0 means no limit on that side.
	/// </summary>
	public void Setup(ModeEnum mode, ButtonType buttonType, string spriteName, string buttonLabel, string titleLabel, string label1, string label2, ISpinner spinner, int startNum = 0, int minNum = 0, int maxNum = 0, bool isMaxNumButtonDisable = false, bool showGroupNumLabel = false)
	{
		Mode = mode;

        updateNumCallback = spinner.UpdateNumCallback;
        onClickCallback = spinner.OnSpinnerClick;
        onCloseClicked = spinner.OnClosedClick;
        onActiveCallback = spinner.OnActiveCallback;
        // Routes the scene's built-in close button through OnCloseClicked so the owner is told
        // about it.
        this.buttonCloseOverride = OnCloseClicked;
		var sprite = button.GetComponent<UISprite>();
		switch (buttonType) 
		{
			case ButtonType.Positive:
				sprite.spriteName = "btn-building-menu-posi";
				break;
			case ButtonType.Negative:
				sprite.spriteName = "btn-building-menu-nega";
				break;
		}
		this.buttonSprite.spriteName = spriteName;
		this.buttonLabel.text = buttonLabel;
		// The title hides on null or empty; the two body labels below hide only on an exactly
		// empty string.
		if (string.IsNullOrEmpty(titleLabel))
		{
			this.titleLabel.enabled = false;
		}
		else
		{
			this.titleLabel.text = titleLabel;
			this.titleLabel.enabled = true;
		}
		
		if (label1 != string.Empty)
		{
			this.label1.text = label1;
			this.label1.enabled = true;
		}
		else
		{
			this.label1.enabled = false;
		}

		if (label2 != string.Empty)
		{
			this.label2.text = label2;
			this.label2.enabled = true;
		}
		else
		{
			this.label2.enabled = false;
		}
		this.minNum = minNum;
		this.maxNum = maxNum;
		this.isMaxNumButtonDisable = isMaxNumButtonDisable;
		this.showGroupNumLabel = showGroupNumLabel;
        // Group mode shows the number as "n / max" across two labels; otherwise a single label
        // shows n.
        if (showGroupNumLabel)
        {
            numLabel.gameObject.SetActive(false);
            numLabelGroup.SetActive(true);
            groupNumLabel.text = string.Format("{0} ", startNum.ToString());
            groupNumLabelAttr.FontColor = UILabelAOE.FontColorType.Default;
            groupMaxNumLabel.text = string.Format("/ {0}", maxNum.ToString());
        }
        else
        {
            numLabelGroup.SetActive(false);
            numLabel.gameObject.SetActive(true);
            numLabel.text = startNum.ToString();
            numLabelAttr.FontColor = UILabelAOE.FontColorType.Default;
        }
        currentNum = startNum;
        ButtonEventEnable = true;
        plusButton.buttonEvent.SetLockTime(0.1f);
        minusButton.buttonEvent.SetLockTime(0.1f);
        UpdateNumLabels();
	}

    public bool CheckFlag(int flag, int selector)
    {
        return (flag & selector) != 0 ;
    }

    public int UpdateNumLabels()
	{
        // With minNum 0 there is no lower clamp, and the minus button's brightness is left as it
        // is.
        if(minNum != 0){
            if (currentNum < minNum)
            {
                currentNum = minNum;
            }
            if (currentNum == minNum && minusButton.bright)
            {
                minusButton.bright = false;
            }
            else if (currentNum > minNum && !minusButton.bright)
            {
                minusButton.bright = true;
            }
        }

        if(maxNum != 0){
            // Clamps any overshoot back to maxNum: with maxNum 5 and currentNum 3, Plus10 gives
            // 13, which is set to 5, and with isMaxNumButtonDisable the plus button dims.
            if (currentNum + 1 > maxNum)
            {
                currentNum = maxNum;
            }
            if (isMaxNumButtonDisable){
                if (currentNum == maxNum && plusButton.bright)
                {
                    plusButton.bright = false;
                }
                else if (currentNum < maxNum && !plusButton.bright)
                {
                    plusButton.bright = true;
                }
            }
        }

		// Stays -1 if mode matches no case below, for example a combined flag value.
		var state = -1;

    	switch (mode)
    	{
    		case ModeEnum.Custom:
            case ModeEnum.Dismiss:
                state = updateNumCallback(this);
    			break;
    		case ModeEnum.Resources:
    			state = UpdateNumLabelsForRessource();
    			break;
			case ModeEnum.Alliance:
			case ModeEnum.Gems:
			case ModeEnum.Social:
				state = UpdateNumLabelsForGems();
				break;
    	}
        // Written after the mode handler so any change the callback made to currentNum is what
        // shows.
        if (showGroupNumLabel)
        {
            groupNumLabel.text = string.Format("{0} ", currentNum.ToString());
        }
        else
        {
            numLabel.text = currentNum.ToString();
        } 

        return state;
	}

	private int UpdateNumLabelsForGems()
	{
		// The callback runs before Cost is read, so whatever it writes to Cost is used for both
		// labels.
		int state = updateNumCallback(this);
		// Example: Cost 50 and currentNum 3 give a total of 150; holding 120 passes the unit check
		// but fails the total check, setting bit 2 and warning-colouring the total.
		int total = (int) (Cost * currentNum);
		typeUnit.text = Cost.ToString();
		typeTotal.text = total.ToString();

		var p = Model.Instance.D.PlayerService;

        int haveValue;
        if (mode == ModeEnum.Gems)
        {
            haveValue = p.VirtualMoney;
        }
        else if (mode == ModeEnum.Alliance)
        {
            haveValue = Model.Instance.D.AllianceService.MyAlliance.CurrentAlliancePoint;
        }
        else
        {
            haveValue = p.SocialPoint;
        }
		if (haveValue < Cost)
		{
			state |= 2;
			typeUnitAttr.FontColor = UILabelAOE.FontColorType.WarningLight;
            button.isEnabled = false;
        }
        else
        {
			typeUnitAttr.FontColor = UILabelAOE.FontColorType.DarkBrown;
            button.isEnabled = true;
        }
        
        // This check runs last, so its result decides the button's enabled state for Alliance and
        // Social.
        if (haveValue < total)
        {
            state |= 2;
            typeTotalAttr.FontColor = UILabelAOE.FontColorType.WarningLight;
            button.isEnabled = false;
        }
        else
        {
            typeTotalAttr.FontColor = UILabelAOE.FontColorType.DarkBrown;
            button.isEnabled = true;
        }

        // Gems mode leaves the button enabled whatever the shortfall; the returned state still
        // carries bit 2.
        if (mode == ModeEnum.Gems)
        {
            button.isEnabled = true;
        }

        typeGrid.Reposition();

		return state;
	}

	private int UpdateNumLabelsForRessource()
	{
		// The callback runs before CostRes is read, so the amounts it writes there are the ones
		// shown and checked.
		int state = updateNumCallback(this);
        food.text = CostRes.Food.ToString();
        wood.text = CostRes.Wood.ToString();
        stone.text = CostRes.Stone.ToString();
        gold.text = CostRes.Gold.ToString();

		var p = Model.Instance.D.PlayerService;
		if (p.Food < CostRes.Food)
		{
			state |= 2;
			foodAttr.FontColor = UILabelAOE.FontColorType.WarningLight;
		}
		else
		{
			foodAttr.FontColor = UILabelAOE.FontColorType.DarkBrown;
		}
		if (p.Wood < CostRes.Wood)
		{
			state |= 2;
			woodAttr.FontColor = UILabelAOE.FontColorType.WarningLight;
		}
		else
		{
			woodAttr.FontColor = UILabelAOE.FontColorType.DarkBrown;
		}
		if (p.Stone < CostRes.Stone)
		{
			state |= 2;
			stoneAttr.FontColor = UILabelAOE.FontColorType.WarningLight;
		}
		else
		{
			stoneAttr.FontColor = UILabelAOE.FontColorType.DarkBrown;
		}
		if (p.Gold < CostRes.Gold)
		{
            state |= 2;
            goldAttr.FontColor = UILabelAOE.FontColorType.WarningLight;
		}
		else
		{
            goldAttr.FontColor = UILabelAOE.FontColorType.DarkBrown;
		}
		// The quantity label turns warning-coloured if any one of the four resources is short.
		if ((state & 2) != 0)
		{
            if (showGroupNumLabel)
            {
                groupNumLabelAttr.FontColor = UILabelAOE.FontColorType.WarningLight;
            }
            else
            {
                numLabelAttr.FontColor = UILabelAOE.FontColorType.WarningLight;
            }
		}
		else
		{
            if (showGroupNumLabel)
            {
                groupNumLabelAttr.FontColor = UILabelAOE.FontColorType.Default;
            }
            else
            {
                numLabelAttr.FontColor = UILabelAOE.FontColorType.Default;
            }
		}
		return state;
	}

	public void Plus1()
	{
		// Dimmed buttons ignore taps, as do all buttons while ButtonEventEnable is false.
		if (!plusButton.bright || !ButtonEventEnable)
			return;
		UpdateNum(1);
	}

	public void Plus10()
	{
		if (!plusButton.bright || !ButtonEventEnable)
			return;
		UpdateNum(10);
	}

	public void Minus1()
	{
		if (!minusButton.bright || !ButtonEventEnable)
			return;
		UpdateNum(-1);
	}

	public void Minus10()
	{
		if (!minusButton.bright || !ButtonEventEnable)
			return;
		UpdateNum(-10);
	}

	public void OnButtonClick()
	{
		if (!ButtonEventEnable)
			return;
		onClickCallback(this);
	}

	private void UpdateNum(int addNum)
	{
		// No range check here; UpdateNumLabels clamps the result and redraws.
		currentNum += addNum;
		UpdateNumLabels();
	}
    
    protected override void OnActive()
    {
        base.OnActive();
        onActiveCallback();
    }
    #endregion

    public override object GetTarget()
    {
        return button;
    }
}
