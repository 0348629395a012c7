/*
 * Runs the alliance contribution screen, which has a contribute tab and a log tab. On the
 * contribute tab the player picks amounts of wood, food, gold and stone with plus and minus
 * buttons. Each amount is held in giftResources and clamped to maxResources, and every change
 * recomputes the alliance-point preview through the alliance service. Contributing goes through a
 * confirmation dialog, sends the four amounts, reloads the log into AllianceContributionLogContent
 * and resets the form. Step sizes, the long-tap delay and the rounding proportions are read live
 * from the model's constants.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sisters;
using Daughters;
using DataModel;

/// <summary>
/// タブ切り替え.
/// </summary>
public class AllianceContributionCtrl : BasicAllianceListUI {
	[SerializeField]
	private UITab contributeTab;
	[SerializeField]
	private UITab contributeLogTab;
	[SerializeField]
	private GameObject contributeLogArea;
	[SerializeField]
	private GameObject contributeArea;

	[SerializeField]
	private UILabel WoodLabel;
	[SerializeField]
	private UILabel FoodLabel;
	[SerializeField]
	private UILabel GoldLabel;
	[SerializeField]
	private UILabel StoneLabel;

	[SerializeField]
	private UIButtonAOE WoodPlusButton;
	[SerializeField]
	private UIButtonAOE WoodMinusButton;
	[SerializeField]
	private UIButtonAOE FoodPlusButton;
	[SerializeField]
	private UIButtonAOE FoodMinusButton;
	[SerializeField]
	private UIButtonAOE GoldPlusButton;
	[SerializeField]
	private UIButtonAOE GoldMinusButton;
	[SerializeField]
	private UIButtonAOE StonePlusButton;
	[SerializeField]
	private UIButtonAOE StoneMinusButton;

	[SerializeField]
	private UILabel alliancePointLabel;
	[SerializeField]
	private UILabel nextAlliancePointLabel;

	[SerializeField]
	private UIButtonAOE contributeButton;

	// いま選択されてるタブ
	private AllianceContributionCtrl.Tabs selectedTab;

	/// <summary>
	/// These values index giftResources and maxResources: Wood 0, Food 1, Gold 2, Stone 3.
	/// </summary>
	private enum ResourceType {
		Wood = 0,
		Food,
		Gold,
		Stone
	}

	/// <summary>
	/// 表示する情報管理系.
	/// </summary>
	public enum Tabs {
		Contribute = 0,
		Log,
	}
	
	public override UISceneAttributes Attributes {
		get {
			return UISceneAttributes.ButtonBack | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
		}
	}

	/// <summary>
	/// The amount chosen per resource; InitializeContTab resets it to zeros.
	/// </summary>
	private int[] giftResources = new int[4];
	/// <summary>
	/// The upper bound per resource: the player's holdings rounded down to a multiple of that
	/// resource's proportion constant.
	/// </summary>
	private int[] maxResources = new int[4];

	public AllianceContributionCtrl() {
	}

	protected override void OnStatusChanged(UISceneNode node) {
		AllianceContributionCtrl.Tabs selectedTab = GetContent<AllianceContributionLogContent> ().DefTab;
		bool inLog = selectedTab == AllianceContributionCtrl.Tabs.Log;
		base.OnStatusChanged (node);
	}

    protected override void OnShowing()
    {
        // InitializeButton reads the arrays that InitializeContTab fills. The starting tab comes
        // from the log content's DefTab.
        base.OnShowing();

        InitializeButton();
        ChangeTab(GetContent<AllianceContributionLogContent>().DefTab);
    }

    public override void InitializeSet() {
		//リソース取得
		textureBG.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-hero", CategoryEnum.Alliance);

		InitializeContTab ();
	}

	public void OnClickContributeTab(){
		ChangeTab (AllianceContributionCtrl.Tabs.Contribute);
	}
	public void OnClickLogTab(){
		ChangeTab (AllianceContributionCtrl.Tabs.Log);
	}

	/// <summary>
	/// The tab flags follow the selection. The scroll area is emptied every time and refilled from
	/// the log content only for the Log tab.
	/// </summary>
	private void ChangeTab(AllianceContributionCtrl.Tabs selectTab){
		this.selectedTab = selectTab;
		contributeTab.Value = selectTab == AllianceContributionCtrl.Tabs.Contribute;
		contributeArea.SetActive(selectTab == AllianceContributionCtrl.Tabs.Contribute);
		contributeLogTab.Value = selectTab == AllianceContributionCtrl.Tabs.Log;
		contributeLogArea.SetActive(true);
		scrollArea.Empty ();
		if (selectTab == AllianceContributionCtrl.Tabs.Log) {
			GetContent<AllianceContributionLogContent> ().SetupListView ();
		}
	}

	/// <summary>
	/// These proportions feed the rounding in InitializeContTab, so each must be nonzero or the
	/// integer division throws.
	/// </summary>
	private int WOOD_PROPORTION{ get{ return Model.Instance.D.Constant.RESOURCE_CONTRIBUTION_WOOD_PROPORTION; } }
	private int FOOD_PROPORTION{ get{ return Model.Instance.D.Constant.RESOURCE_CONTRIBUTION_FOOD_PROPORTION; } }
	private int GOLD_PROPORTION{ get{ return Model.Instance.D.Constant.RESOURCE_CONTRIBUTION_GOLD_PROPORTION; } }
	private int STONE_PROPORTION{ get{ return Model.Instance.D.Constant.RESOURCE_CONTRIBUTION_STONE_PROPORTION; } }
	/// <summary>
	/// ONE_TAP_ADD_NUM is the short-tap step and LONG_TAP_ADD_NUM is the step used by the handlers
	/// ending in 10. LONG_TAP_SEC is the long-tap delay set on every plus and minus button.
	/// </summary>
	private int ONE_TAP_ADD_NUM{ get{ return Model.Instance.D.Constant.RESOURCE_CONTRIBUTION_AMOUNT; } }
	private int LONG_TAP_ADD_NUM{ get{ return Model.Instance.D.Constant.RESOURCE_CONTRIBUTION_NEXT_AMOUNT; } }
	private int LONG_TAP_SEC{ get{ return Model.Instance.D.Constant.RESOURCE_CONTRIBUTION_PUSH_SECOND; } }

	private void InitializeContTab(){
		IPlayerService playerService = Model.Instance.D.PlayerService;
		// Integer division followed by multiplication rounds down: 1234 wood with a proportion of
		// 100 gives 1200.
		maxResources[0] = playerService.Wood / WOOD_PROPORTION * WOOD_PROPORTION;
		maxResources[1] = playerService.Food / FOOD_PROPORTION * FOOD_PROPORTION;
		maxResources[2] = playerService.Gold / GOLD_PROPORTION * GOLD_PROPORTION;
		maxResources[3] = playerService.Stone / STONE_PROPORTION * STONE_PROPORTION;

		alliancePointLabel.text = "0";
		nextAlliancePointLabel.text = alliancePointLabel.text;

		// A fresh array sets every chosen amount back to zero, matching the labels reset below.
		giftResources = new int[4];
		FoodLabel.text = "0";
		WoodLabel.text = "0";
		GoldLabel.text = "0";
		StoneLabel.text = "0";
	}

	private void InitializeButton(){
		
		this.WoodPlusButton.buttonEvent.longTapDelay = LONG_TAP_SEC;
		this.WoodMinusButton.buttonEvent.longTapDelay = LONG_TAP_SEC;
		this.FoodPlusButton.buttonEvent.longTapDelay = LONG_TAP_SEC;
		this.FoodMinusButton.buttonEvent.longTapDelay = LONG_TAP_SEC;
		this.GoldPlusButton.buttonEvent.longTapDelay = LONG_TAP_SEC;
		this.GoldMinusButton.buttonEvent.longTapDelay = LONG_TAP_SEC;
		this.StonePlusButton.buttonEvent.longTapDelay = LONG_TAP_SEC;
		this.StoneMinusButton.buttonEvent.longTapDelay = LONG_TAP_SEC;

		this.UpdateButtonView (ResourceType.Wood, this.WoodPlusButton, this.WoodMinusButton);
		this.UpdateButtonView (ResourceType.Food, this.FoodPlusButton, this.FoodMinusButton);
		this.UpdateButtonView (ResourceType.Gold, this.GoldPlusButton, this.GoldMinusButton);
		this.UpdateButtonView (ResourceType.Stone, this.StonePlusButton, this.StoneMinusButton);
	}

	/// <summary>
	/// Each handler passes its resource, a signed step, and that resource's label and buttons; the
	/// handlers ending in 10 step by LONG_TAP_ADD_NUM, whatever its value.
	/// </summary>
	public void OnClickWoodPlus1(){this.OnClickPlusMinus (ResourceType.Wood, ONE_TAP_ADD_NUM, this.WoodLabel, this.WoodPlusButton, this.WoodMinusButton);}
	public void OnClickWoodPlus10(){this.OnClickPlusMinus (ResourceType.Wood, LONG_TAP_ADD_NUM, this.WoodLabel, this.WoodPlusButton, this.WoodMinusButton);}
	public void OnClickWoodMinus1(){this.OnClickPlusMinus (ResourceType.Wood, -ONE_TAP_ADD_NUM, this.WoodLabel, this.WoodPlusButton, this.WoodMinusButton);}
	public void OnClickWoodMinus10(){this.OnClickPlusMinus (ResourceType.Wood, -LONG_TAP_ADD_NUM, this.WoodLabel, this.WoodPlusButton, this.WoodMinusButton);}
	public void OnClickFoodPlus1(){this.OnClickPlusMinus (ResourceType.Food, ONE_TAP_ADD_NUM, this.FoodLabel, this.FoodPlusButton, this.FoodMinusButton);}
	public void OnClickFoodPlus10(){this.OnClickPlusMinus (ResourceType.Food, LONG_TAP_ADD_NUM, this.FoodLabel, this.FoodPlusButton, this.FoodMinusButton);}
	public void OnClickFoodMinus1(){this.OnClickPlusMinus (ResourceType.Food, -ONE_TAP_ADD_NUM, this.FoodLabel, this.FoodPlusButton, this.FoodMinusButton);}
	public void OnClickFoodMinus10(){this.OnClickPlusMinus (ResourceType.Food, -LONG_TAP_ADD_NUM, this.FoodLabel, this.FoodPlusButton, this.FoodMinusButton);}
	public void OnClickGoldPlus1(){this.OnClickPlusMinus (ResourceType.Gold, ONE_TAP_ADD_NUM, this.GoldLabel, this.GoldPlusButton, this.GoldMinusButton);}
	public void OnClickGoldPlus10(){this.OnClickPlusMinus (ResourceType.Gold, LONG_TAP_ADD_NUM, this.GoldLabel, this.GoldPlusButton, this.GoldMinusButton);}
	public void OnClickGoldMinus1(){this.OnClickPlusMinus (ResourceType.Gold, -ONE_TAP_ADD_NUM, this.GoldLabel, this.GoldPlusButton, this.GoldMinusButton);}
	public void OnClickGoldMinus10(){this.OnClickPlusMinus (ResourceType.Gold, -LONG_TAP_ADD_NUM, this.GoldLabel, this.GoldPlusButton, this.GoldMinusButton);}
	public void OnClickStonePlus1(){this.OnClickPlusMinus (ResourceType.Stone, ONE_TAP_ADD_NUM, this.StoneLabel, this.StonePlusButton, this.StoneMinusButton);}
	public void OnClickStonePlus10(){this.OnClickPlusMinus (ResourceType.Stone, LONG_TAP_ADD_NUM, this.StoneLabel, this.StonePlusButton, this.StoneMinusButton);}
	public void OnClickStoneMinus1(){this.OnClickPlusMinus (ResourceType.Stone, -ONE_TAP_ADD_NUM, this.StoneLabel, this.StonePlusButton, this.StoneMinusButton);}
	public void OnClickStoneMinus10(){this.OnClickPlusMinus (ResourceType.Stone, -LONG_TAP_ADD_NUM, this.StoneLabel, this.StonePlusButton, this.StoneMinusButton);}

	private void OnClickPlusMinus(ResourceType rtype, int clickNum, UILabel label, UIButtonAOE plus, UIButtonAOE minus){
		// Clamps to the range 0 to max. With 1100 chosen, a max of 1200 and a step of 500, the
		// result is 1200; with 200 chosen and a step of -500, it is 0.
		var amount = Mathf.Clamp(this.giftResources[(int)rtype] + clickNum, 0, this.maxResources[(int)rtype]);
		this.giftResources[(int)rtype] = amount;
		label.text = amount.ToString();
		// The service takes the amounts in food, wood, gold, stone order, hence the indices 1, 0,
		// 2, 3.
		this.nextAlliancePointLabel.text = Model.Instance.D.AllianceService.CalcAlliancePointFromResource(
			this.giftResources[1], this.giftResources[0], this.giftResources[2], this.giftResources[3]
		).ToString();
		this.UpdateButtonView (rtype, plus, minus);
	}

	private void UpdateButtonView(ResourceType rtype, UIButtonAOE plus, UIButtonAOE minus){
		var plusEnable = false;
		// Plus stays enabled below the maximum and minus above zero, so a resource whose maximum
		// is 0 gets both buttons disabled.
		if (this.giftResources[(int)rtype] < this.maxResources[(int)rtype]) {
			plusEnable = true;
		}
		var minusEnable = false;
		if (0 < this.giftResources[(int)rtype]) {
			minusEnable = true;
		}
		plus.isEnabled = plusEnable;
		minus.isEnabled = minusEnable;

		plus.SetBrightnessImmediate(plusEnable);
		minus.SetBrightnessImmediate(minusEnable);

		// Contribute is enabled once any of the four resources has a positive amount.
		var sum = 0;
		foreach (var s in this.giftResources) {
			sum += s;
		}
		if (0 < sum) {
			this.contributeButton.isEnabled = true;
		}
		else {
			this.contributeButton.isEnabled = false;
		}
		this.contributeButton.SetBrightnessImmediate (this.contributeButton.isEnabled);
	}

	public void OnDonationClick(){
		// The negative button is listed first and the positive one second; OnDialogBtnPressed acts
		// on index 1.
		UICommonDialog.Show (Model.Instance.D.UIDicMapping.Get ("ALLIANCE_DIALOG_CONFIRM_CONTRIBUTE_DES"),
			UICommonDialog.ButtonStyle.Negative, Model.Instance.D.UIDicMapping.Get ("ALLIANCE_DIALOG_CONFIRM_CONTRIBUTE_NO"),
			UICommonDialog.ButtonStyle.Positive, Model.Instance.D.UIDicMapping.Get ("ALLIANCE_DIALOG_CONFIRM_CONTRIBUTE_OK"),
			(index) => {
				this.OnDialogBtnPressed(index);
			}
		);
	}

	private void OnDialogBtnPressed(int index){
		// Only index 1 sends the contribution; any other index closes the dialog without action.
		if (index == 1) {
			UISceneManager.StartIndicator (true);
			// Wood is passed second, following the same food, wood, gold, stone order.
			var wood = this.giftResources[0];
			Model.Instance.D.AllianceService.ContributeToAlliance (
				(PrivateAlliance myAlliance, IList<AllianceMemberWithPersonInfo> memberList) => {
					// On success the resource header is refreshed and the log is fetched; the
					// indicator stops only when that second call returns.
					UISceneManager.Instance.ResourcesUI.RefreshLabels ();
					Model.Instance.D.AllianceService.GetContributeLogs ((IList<IAllianceContributeLog> lst) => {
						UISceneManager.StopIndicator ();
						GetContent<AllianceContributionLogContent>().Setup (lst, AllianceContributionCtrl.Tabs.Contribute);
						// Running InitializeContTab again recomputes the maxima from the player's
						// updated holdings and zeroes the form before the buttons are refreshed.
						InitializeContTab ();
						InitializeButton();
						var txt = Model.Instance.D.UIDicMapping.Get ("ALLIANCE_DIALOG_COMPLETE_CONTRIBUTE_DES");
						NotificationBanner.Show(txt, null, true);
					});
				},
				() => {
					// When the alliance is not found, the dialog's callback clears the cached
					// alliance and unwinds the scene stack to the root.
					UICommonDialog.Show (Model.Instance.D.UIDicMapping.Get ("ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_DES"), UICommonDialog.ButtonType.Positive, (UICommonDialog.ButtonType buttonType) => {
						Model.Instance.D.AllianceService.ClearAllianceCache ();
						UISceneManager.Instance.RemoveUntilRoot (true);
					});
				},
				() => {
					UISceneManager.StopIndicator ();
					// A resource shortage leaves the chosen amounts in place so the player can
					// adjust them.
					UICommonDialog.Show (Model.Instance.D.UIDicMapping.Get ("ALLIANCE_ERROR_DIALOG_RESOURCE_SHORTAGE_DES"), UICommonDialog.ButtonType.Positive, null);
				},
				this.giftResources[1],
				wood,
				this.giftResources[2],
				this.giftResources[3]
			);
		}
	}
}
