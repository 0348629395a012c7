/*
 * Offers to buy listed missing resources for gems and runs the caller's callback when the player
 * can pay. Init must be called first to fill the labels and store the gem figures. The purchase
 * button compares them and either opens the gem shop or runs the callback and, by default, closes
 * every screen back to root. onTurnedHidden fires on hide only if the dialog became active after
 * the last Init.
 */
using UnityEngine;
using System;
using Chat;
using Sisters;

public class ResourcePurchaseDialog : UISceneNode
{
	public override string Name { get { return "ResourcePurchase"; } }
	public override UISceneAttributes Attributes { get { return UISceneAttributes.StrongDialog; }}

    [SerializeField]
	private UILabel costValue;
    [SerializeField]
	private UILabel currentValue;
    [SerializeField]
    private UILabel woodLabel;
    [SerializeField]
    private UILabel foodLabel;
    [SerializeField]
    private UILabel goldLabel;
    [SerializeField]
    private UILabel stoneLabel;
    [SerializeField]
    private UILabel title;
    [SerializeField]
    private UILabel description;
    [SerializeField]
    private UIButtonAOE closeButton;


    private int costGem;
    private int currentGem;
	private Action callback;
    private bool isAutoClose;
    private Action onTurnedHidden;
    private bool isShow;



	public void Init(string title, string description, DataModel.ResourceSet resource, int costGem, int currentGem, Action callback, bool isAutoClose = true, Action onTurnedHidden = null)
	{
		// The purchase button calls the callback without a null check, so Init rejects a null one
		// by throwing.
		if (callback == null)
		{
			throw new UnityException("you must implement callback of resource purchase process.");
		}

		this.costGem = costGem;
		this.currentGem = currentGem;
		this.callback = callback;

		costValue.text = costGem.ToString();
		currentValue.text = currentGem.ToString();

        woodLabel.text = resource.Wood.ToString();
        // Non-zero amounts are warning-coloured and zero switches back to dark brown; wood 0 with
        // food 300 shows only food in warning colour.
        woodLabel.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Warning;
        if (resource.Wood == 0)
        {
            woodLabel.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.DarkBrown;
        }
        foodLabel.text = resource.Food.ToString();
        foodLabel.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Warning;
        if (resource.Food == 0)
        {
            foodLabel.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.DarkBrown;
        }
        goldLabel.text = resource.Gold.ToString();
        goldLabel.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Warning;
        if (resource.Gold == 0)
        {
            goldLabel.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.DarkBrown;
        }
        stoneLabel.text = resource.Stone.ToString();
        stoneLabel.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Warning;
        if (resource.Stone == 0)
        {
            stoneLabel.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.DarkBrown;
        }

        this.title.text = title;
        this.description.text = description;
        this.isAutoClose = isAutoClose;
        this.onTurnedHidden = onTurnedHidden;

        isShow = false;
	}

	//BuyButton
	public void OnPurchaseButtonClicked()
	{
		// Compares the gem values passed to Init; neither is re-read from the player here.
		if (costGem > currentGem)
		{
			SimpleBuyingDialog.ShowVirtualMoney(costGem);
        }
        else
        {
            callback();
			// Cleared after the call, so Init has to supply a new callback before the dialog is
			// used again.
			callback = null;
			if (isAutoClose)
			{
				UISceneManager.Instance.RemoveUntilRoot();
				UISceneManager.Instance.ResourcesUI.RemoveHeader();
			}
        }
	}

	//Close
	public void OnCancelButtonClicked()
	{
		UISceneManager.Instance.RemoveScreen();
	}

    public override void OnBackKey()
    {
        OnCancelButtonClicked();
    }

    /// <summary>
    /// isShow is false from Init until OnActive, so hiding before the dialog ever became active
    /// does not raise onTurnedHidden.
    /// </summary>
    protected override void OnHidden()
    {
        base.OnHidden();
        if (isShow)
        {
            if (onTurnedHidden != null)
            {
                onTurnedHidden();
            }
        }
    }

    protected override void OnShowing()
    {
        base.OnShowing();
        var isTutorialClear = Model.Instance.D.PlayerService.IsTutorialClear;
        // Before the tutorial is cleared the close button is disabled and dimmed; the back key
        // still cancels through OnBackKey.
        closeButton.isEnabled = isTutorialClear;
        closeButton.SetBrightnessImmediate(isTutorialClear);
    }

    protected override void OnActive()
    {
        base.OnActive();
        isShow = true;
    }
}
