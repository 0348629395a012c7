/*
 * Fills three kinds of list rows: a building shop row, a row for changing a placed building's
 * exterior to another civilization, and a soldier row for training or owned units. Each row is set
 * up by one call (SetBuildingList or Setup) that reads the shared game model through
 * Model.Instance.D, writes labels and sprites, and keeps the data item so later click handlers can
 * act on it. BuildingListCell and SoldierListItem pass clicks outward through events, while
 * ExteriorChangeListCell runs its own confirmation and resource-buying dialogs. Retire and
 * GrayoutImmediate dim or restore the button between uses, and SoldierListItem also re-polls its
 * counts every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingListCell : JITContentCell
{	
	/// <summary>
	/// Raised by OnExecuteClick with the cached building data, the discount flag captured in
	/// SetBuildingList, and a null action.
	/// </summary>
	public event System.Action<DataModel.IBuildingClassData, bool, System.Action> OnExecuteCallback;
	public event System.Action<DataModel.IBuildingClassData> OnDetailCallback;
	
	public UIEffectLoader EfLoader{ get; private set; }
	
	public bool IsCommon { get; set; }
	
	public override int Index
	{ get; set; }
	
	
	[SerializeField] UIButtonAOE uiButton;
	
	[SerializeField] ResourceInfo resourceInfo;
	
	[SerializeField] VirtualMoneyInfo virtualMoneyInfo;
	
	[SerializeField] UILabel makeTimeLabel;
	
	[SerializeField] UILabel buildNumLabel;
	[SerializeField] UILabelAOE buildNumLabelAOE;
	[SerializeField] GameObject buildNumLimit;
	
	[SerializeField] UILabel soldierNameLabel;
	
	[SerializeField] UISprite thumbnail;
	[SerializeField] UISprite newMarkSprite;
	[SerializeField] UISprite saleMarkSprite;
	[SerializeField] UISprite resourceIcon;
	[SerializeField] UISprite soldierIcon;
	
	[SerializeField] UIButtonAOE thumbnailButton;

	[SerializeField] GameObject buildNumObject;
	[SerializeField] GameObject needResourceObject;
	[SerializeField] GameObject needGemObject;
	[SerializeField] GameObject makeTimeObject;
	
	[SerializeField] UILabel descriptionLabel;
	[SerializeField] GameObject saleTimeArea;
	[SerializeField] UILabel saleTimeLabel;
	[SerializeField] UILabel saleTextLabel;
	
	[SerializeField] UISprite buildingSizeIcon;
	
	[SerializeField] UISprite civIconSprite;
	
	[SerializeField] Transform frame;

	/// <summary>
	/// Created from the effect passed to the first SetBuildingList call and kept until Retire
	/// disposes it. While it is set, later badgeEffect arguments are ignored.
	/// </summary>
	EffectBase campaignBadge;

	UILabel campaignLabel;

	public UIButtonAOE executeButton;

	/// <summary>
	/// Cached by SetBuildingList so the click handlers can report which building the row shows.
	/// </summary>
	DataModel.IBuildingClassData buildingData;

	/// <summary>
	/// Copied from the data in SetBuildingList so OnExecuteClick reports the discount state the row
	/// was drawn with.
	/// </summary>
	bool isDiscounted = false;	
	
	
	#region UI MEMBERS
	[System.Serializable]
	public struct ResourceInfo
	{
		public UILabel Food;
		public UILabelAOE FoodLabelAOE;
		public UILabel Wood;
		public UILabelAOE WoodLabelAOE;
		public UILabel Gold;
		public UILabelAOE GoldLabelAOE;
		public UILabel Stone;
		public UILabelAOE StoneLabelAOE;
	}
	
	[System.Serializable]
	public struct VirtualMoneyInfo
	{
		public UILabel Money;
		public UILabelAOE MoneyLabelAOE;
	}
	#endregion UI MEMBERS
	
	
	#region PUBLIC FUNCTIONS
	/// <summary>
	/// Must run before the click handlers, since it stores the data they pass on. Every visible
	/// part is set on each call, and optional parts are hidden before being shown again, so a
	/// reused cell does not keep state from its previous item.
	/// </summary>
	public void SetBuildingList(DataModel.IBuildingClassData param, UIAtlas atlas, EffectBase badgeEffect)
	{
		buildingData =  param;
		// Runs first so the cost containers and colors match this item before the rest of the row
		// is drawn.
		SetCost(param);
		
		var dm_service = Model.Instance.D;
		
		var city = dm_service.City;
		var civID = city.PlayerCivilization.CurrentCivilization.CivilizationID;
		var age = city.PlayerCivilization.CurrentCivilization.Age;
		
		thumbnail.atlas     = atlas;
		// The player's current civilization and age pick the thumbnail, not the building's own
		// origin.
		thumbnail.spriteName = DMUtility.GetBuildingGraphic(param.BuildingClassID,  age, civID, civID,  age);

		// The "new" mark shows only while the building is flagged new and none has been built yet.
		newMarkSprite.cachedGameObject.SetActive(param.IsNew && param.NumBuilt == 0);
		
		// The badge is spawned and anchored to the frame only once per cell life. Its label text
		// is set here once and is not refreshed on later calls.
		if(campaignBadge == null)
		{
			campaignBadge = badgeEffect;
			campaignBadge.Spawn(transform, new List<NGUIToolsAOE.AnchorSetting>
			                           {
			                           	new NGUIToolsAOE.AnchorSetting(frame, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right, 8),
			                           	new NGUIToolsAOE.AnchorSetting(frame, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left, 0),
			                           	new NGUIToolsAOE.AnchorSetting(frame, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 4),
			                           	new NGUIToolsAOE.AnchorSetting(frame, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Top, -32)
			                           });
			campaignBadge.SetDepth(12);
			campaignLabel = campaignBadge.Target.GetComponentInChildren<UILabel>();
			campaignLabel.text = Model.Instance.D.UIDicMapping.Get("SHOP_ICON_SALE");
		}
		

		// Both branches are needed because a cell that showed a discounted item may be reused for
		// a full-price one.
		if (param.IsDiscounted)
		{
			campaignBadge.Play("Highlight");
		}
		else
		{
			campaignBadge.SetActive(false);
		}
		
 
		soldierNameLabel.text = param.Name;
 
		makeTimeObject.SetActive(true);
		makeTimeLabel.text    = TimeFormat.BuildingTime(param.PeriodBuild);
		
		buildNumObject.SetActive(true);
		var numBuilt = param.NumBuilt;
		var limitNum = param.LimitNum;
		// Shows built against limit, for example "3 / 5".
		buildNumLabel.text = string.Format("{0} / {1}", numBuilt, limitNum);
		
		var status = city.GetStatusBuild(param.BuildingClassID);
		// Reaching the limit turns the count label to the warning color and shows the limit
		// marker. Any other status uses the normal color and hides the marker.
		bool isBuiltMax = status == DataModel.BuildingClasses.BuildStatus.MAX_NUMBER_BUILT;
		buildNumLabelAOE.FontColor = isBuiltMax ? UILabelAOE.FontColorType.Warning : UILabelAOE.FontColorType.DarkBrown;
		buildNumLimit.SetActive(isBuiltMax);
		
		var buildingSize = Model.Instance.D.City.GetBuildingSize(param.BuildingClassID);
		// The size fills both slots of the sprite name, so a size of 3 gives "icon-site-area-3x3".
		buildingSizeIcon.spriteName = string.Format("icon-site-area-{0}x{0}", buildingSize);
		
		isDiscounted = param.IsDiscounted;
		// The description and the sale countdown take turns in the same area. Both are hidden
		// first, then exactly one is shown.
		descriptionLabel.cachedGameObject.SetActive(false);
		saleTimeArea.SetActive(false);
		
		if(!param.IsDiscounted)
		{
			descriptionLabel.text = param.ShortDescription;
			descriptionLabel.cachedGameObject.SetActive(true);
		}
		else
		{
			saleTimeLabel.text = TimeFormat.RemainTime(param.DiscountedPeriod);
			saleTextLabel.text = DMUtility.GetDicMappedString("CITY_LIST_BUILDING_REMINING_TIME");
			saleTimeArea.SetActive(true);
		}
		
		// Both type icons are hidden first. If GetTypeIconSpriteName returns empty for the
		// category, neither is shown.
		resourceIcon.cachedGameObject.SetActive(false);
		soldierIcon.cachedGameObject.SetActive(false);
		var iconName = GetTypeIconSpriteName(param.BuildingCategory);
		if(string.IsNullOrEmpty(iconName) == false)
		{
			// The four resource-producing categories use the resource icon slot. Any other
			// category that has an icon name, which in practice means the four soldier-producing
			// ones, uses the soldier icon slot.
			switch(param.BuildingCategory)
			{
			case Sisters.BuildingCategory.produce_resource_food:
			case Sisters.BuildingCategory.produce_resource_wood:
			case Sisters.BuildingCategory.produce_resource_stone:
			case Sisters.BuildingCategory.produce_resource_gold:
				resourceIcon.spriteName = iconName;
				resourceIcon.cachedGameObject.SetActive(true);
				break;
			default:
				soldierIcon.spriteName = iconName;
				soldierIcon.cachedGameObject.SetActive(true);
				break;
			}
		}
		
		// Embassies never show a civilization icon. Decorations hide it when
		// DMUtility.IsCommonBuilding reports them as common. Every other building shows the
		// player's current civilization icon.
		switch(param.BuildingCategory)
		{
		case Sisters.BuildingCategory.embassy:
			civIconSprite.cachedGameObject.SetActive(false);
			break;
			
		case Sisters.BuildingCategory.decoration:
			if(DMUtility.IsCommonBuilding(param.BuildingClassID, 1))
			{
				civIconSprite.cachedGameObject.SetActive(false);
			}
			else
			{
				civIconSprite.spriteName = DMUtility.CivilizationToIconName(civID);
				civIconSprite.cachedGameObject.SetActive(true);
			}
			break;
			
		default:
			civIconSprite.spriteName = DMUtility.CivilizationToIconName(civID);
			civIconSprite.cachedGameObject.SetActive(true);
			break;
		}
	}
	
	/// <summary>
	/// Brightness and button enabling are changed together so a dimmed row cannot be clicked.
	/// </summary>
	public void GrayoutImmediate(bool isGrayout)
	{
		uiButton.SetBrightnessImmediate(!isGrayout);
		uiButton.isEnabled = !isGrayout;
	}
	
	/// <summary>
	/// Disposes the badge so the next SetBuildingList spawns a fresh one, and puts the button back
	/// to enabled and full brightness.
	/// </summary>
	public void Retire()
	{
		if(campaignBadge != null)
		{
			campaignBadge.Dispose();
			campaignBadge = null;
		}
		uiButton.isEnabled = true;
		uiButton.SetBrightnessImmediate(true);
	}
	
	public void OnExecuteClick()
	{
		if(OnExecuteCallback != null) OnExecuteCallback(buildingData,isDiscounted, null);
	}
	
	public void OnThumbnailClick()
	{
		if(OnDetailCallback != null) OnDetailCallback(buildingData);
	}
	#endregion PUBLIC FUNCTIONS


	#region PRIVATE FUNCTIONS	
	/// <summary>
	/// Charged buildings show one virtual-money cost. Others show four resource costs. Both
	/// containers are hidden first so only the matching one ends up visible.
	/// </summary>
	private void SetCost(DataModel.IBuildingClassData param)
	{
		needResourceObject.SetActive(false);
		needGemObject.SetActive(false);
		
		var playerService = Model.Instance.D.PlayerService;
		
		if (param.IsCharged)
		{
			var cost = param.CostVirtualMoneyBuild;
			virtualMoneyInfo.Money.text = cost.ToString();		
			SetCostColor(param, cost, playerService.VirtualMoney, virtualMoneyInfo.MoneyLabelAOE);
			needGemObject.SetActive(true);
		}
		else
		{
			var costRes = param.CostBuild;
			var food = costRes.Food;
			resourceInfo.Food.text = food.ToString();		
			SetCostColor(param, food, playerService.Food, resourceInfo.FoodLabelAOE);
				
			var wood = costRes.Wood;
			resourceInfo.Wood.text = wood.ToString();		
			SetCostColor(param, wood, playerService.Wood, resourceInfo.WoodLabelAOE);
			
			var gold = costRes.Gold;
			resourceInfo.Gold.text = gold.ToString();		
			SetCostColor(param, gold, playerService.Gold, resourceInfo.GoldLabelAOE);
			
			var stone = costRes.Stone;
			resourceInfo.Stone.text = stone.ToString();		
			SetCostColor(param, stone, playerService.Stone, resourceInfo.StoneLabelAOE);
			
			needResourceObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// A cost above the player's stock is shown as a warning. An affordable cost is green when
	/// discounted and dark brown otherwise. For example, a cost of 500 against a stock of 500 is
	/// affordable, because the check is strictly greater than.
	/// </summary>
	private void SetCostColor(DataModel.IBuildingClassData param, int cost, int current, UILabelAOE label)
	{
		if(cost > current)
		{
			label.FontColor = UILabelAOE.FontColorType.Warning;
		}
		else
		{
			label.FontColor = param.IsDiscounted ? UILabelAOE.FontColorType.Green : UILabelAOE.FontColorType.DarkBrown;
		}
	}
	
	/// <summary>
	/// Categories not listed return an empty string, which SetBuildingList takes as "show no type
	/// icon".
	/// </summary>
	private string GetTypeIconSpriteName(Sisters.BuildingCategory category)
	{
		switch(category)
		{
		case Sisters.BuildingCategory.produce_resource_food:
			return "icon-food";
		case Sisters.BuildingCategory.produce_resource_wood:
			return "icon-wood";
		case Sisters.BuildingCategory.produce_resource_gold:
			return "icon-gold";
		case Sisters.BuildingCategory.produce_resource_stone:
			return "icon-stone";
		case Sisters.BuildingCategory.produce_soldier_militia:
			return "icon-military-militia";
		case Sisters.BuildingCategory.produce_soldier_spearman:
			return "icon-military-spearman";
		case Sisters.BuildingCategory.produce_soldier_archer:
			return "icon-military-archer";
		case Sisters.BuildingCategory.produce_soldier_cavalry:
			return "icon-military-cavaly";
		}
		return string.Empty;
	}
	#endregion PRIVATE FUNCTIONS
}


public class ExteriorChangeListCell : MonoBehaviour
{
	[SerializeField] UISprite thumbnail;
	[SerializeField] UISprite thumbnailLight;

	[SerializeField] UISprite civIcon;
	[SerializeField] UILabel civName;
	[SerializeField] GameObject unlockArea;

	[SerializeField] ResourceInfo resourceInfo;
	
	[SerializeField] UIButtonAOE button;

	/// <summary>
	/// Kept by Setup for OnClick, which needs the target civilization and the building.
	/// </summary>
	DataModel.ICivilization civilization;
	DataModel.IBuilding building;
	/// <summary>
	/// Cached by Setup so the resource-buying dialog can be given the same cost that is on display.
	/// </summary>
	DataModel.ResourceSet changeCost;
	
	
	#region UI MEMBERS
	[System.Serializable]
	public struct ResourceInfo
	{
		public UILabel WoodCostLabel;
		public UILabelAOE WoodCostLabelAOE;
		public UILabel FoodCostLabel;
		public UILabelAOE FoodCostLabelAOE;
		public UILabel GoldCostLabel;
		public UILabelAOE GoldCostLabelAOE;
		public UILabel StoneCostLabel;
		public UILabelAOE StoneCostLabelAOE;
	}
	#endregion UI MEMBERS
	
	/// <summary>
	/// Must run before OnClick. Besides filling the row, it stores the civilization, the building
	/// and the change cost that the click path uses.
	/// </summary>
	public void Setup(DataModel.ICivilization civInfo, DataModel.IBuilding buildingInfo, UIAtlas thumbAtlas, string techSpriteName)
	{
		civilization = civInfo;
		building = buildingInfo;
			
		thumbnail.atlas = thumbAtlas;
		thumbnail.spriteName = DMUtility.GetBuildingGraphic(building.BuildingClassId, civInfo.Age, civInfo.CivilizationID, civInfo.CivilizationID,civInfo.Age);
		thumbnailLight.spriteName = techSpriteName;
		
		civIcon.spriteName = DMUtility.CivilizationToIconName(civInfo.CivilizationID);
		civName.text = civInfo.Name;
		// The unlock area shows when the building is locked for this civilization.
		// TryExteriorChange tests the same lock first.
		unlockArea.SetActive(building.IsLockedForExteriorChange(civInfo.CivilizationID));


		var playerService = Model.Instance.D.PlayerService;
		var city = Model.Instance.D.City;

		changeCost = city.GetExteriorChangeCost(building);

		resourceInfo.WoodCostLabel.text = changeCost.Wood.ToString();		
		resourceInfo.FoodCostLabel.text = changeCost.Food.ToString();		
		resourceInfo.GoldCostLabel.text = changeCost.Gold.ToString();		
		resourceInfo.StoneCostLabel.text = changeCost.Stone.ToString();
		
		// For whole numbers, adding 1 makes "greater than" mean "at least": with 200 wood, a cost
		// of 200 gives 201 > 200, which is dark brown, while 199 wood gives a warning.
		resourceInfo.WoodCostLabelAOE.FontColor = (playerService.Wood + 1 > changeCost.Wood) ? UILabelAOE.FontColorType.DarkBrown : UILabelAOE.FontColorType.Warning;
		resourceInfo.FoodCostLabelAOE.FontColor = (playerService.Food + 1 > changeCost.Food) ? UILabelAOE.FontColorType.DarkBrown : UILabelAOE.FontColorType.Warning;
		resourceInfo.GoldCostLabelAOE.FontColor = (playerService.Gold + 1 > changeCost.Gold) ? UILabelAOE.FontColorType.DarkBrown : UILabelAOE.FontColorType.Warning;
		resourceInfo.StoneCostLabelAOE.FontColor = (playerService.Stone + 1 > changeCost.Stone) ? UILabelAOE.FontColorType.DarkBrown : UILabelAOE.FontColorType.Warning;
	}

	public void OnClick()
	{
		TryExteriorChange(building, civilization.CivilizationID);
	}
	
	#region PRIVATE FUNCTIONS
	/// <summary>
	/// The lock check wins over the status. A locked target only shows an info dialog. Otherwise an
	/// Available status asks for confirmation, and any other status goes to the error handler.
	/// </summary>
	private void TryExteriorChange(DataModel.IBuilding buildData, int civilizationId)
	{
		var confirmState = building.GetStatusExteriorChange();
		if(building.IsLockedForExteriorChange(civilizationId))
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_CHANGE_BUILDING_NOT_SELECT_DES"),
			                    UICommonDialog.ButtonStyle.Positive,
			                    DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_CHANGE_BUILDING_NOT_SELECT_OK"),
			                    null, true);
		}
		else if(confirmState == DataModel.ExteriorChangeStatus.Available)
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_CHANGE_BUILDING_CIVILIZATION_DES"),
			                    UICommonDialog.ButtonStyle.Negative,
			                    DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_CHANGE_BUILDING_CIVILIZATION_NO"),
			                    UICommonDialog.ButtonStyle.Positive,
			                    DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_CHANGE_BUILDING_CIVILIZATION_OK"),
			                     (index) => {
			                     	// The exterior is changed only when the dialog reports index
			                     	// 1. After the change, the resource labels are refreshed and
			                     	// the UI stack is cleared back to its root.
			                     	if (index == 1) 
			                     	{
			                     		Home.HomeCtrl.Instance.ObjManager.ChangeBuildingExterior(buildData.BuildingId, civilizationId);
			                     		UISceneManager.Instance.ResourcesUI.RefreshLabels();
			                     		UISceneManager.Instance.RemoveUntilRoot();
			                     	}
			                     });
		}
		else
		{
			ExteriorChangeErrorHandler(confirmState, buildData, civilizationId);
		}
	}
	
	/// <summary>
	/// NotAvailableBuilding, and any status not listed, does nothing. On ResourceNotEnough the
	/// buying dialog is opened with the cached cost, and its callback runs TryExteriorChange again,
	/// so the status is checked afresh after buying.
	/// </summary>
	private void ExteriorChangeErrorHandler(DataModel.ExteriorChangeStatus status, DataModel.IBuilding buildData, int civilizationId)
	{
		switch(status)
		{
			
			case DataModel.ExteriorChangeStatus.NotAvailableBuilding:
				break;
			case DataModel.ExteriorChangeStatus.ResourceNotEnough:
				Home.Util.OpenSimpleBuyingResourceDialog(Home.Util.ResourceBuyingMode.Building, changeCost, () =>
				{
					TryExteriorChange(buildData, civilizationId);
				});
				break;
		}
	}
	#endregion PRIVATE FUNCTIONS
}


public class SoldierListItem : JITContentCell
{
	public int CellIndex;

	public UILabel num;
	public UILabel nameLabel;
	public UISprite thumbnailSprite;
	public UISprite soldierTypeSprite;
	
	SoldierListContentBase.SoldierShowType currType;
	/// <summary>
	/// Setting this switches between the two bars: BasicInfo shows only the cost bar, and any other
	/// type shows only the status bar.
	/// </summary>
	public SoldierListContentBase.SoldierShowType CurrType
	{
		get { return currType; }
		set { currType = value;
			costBar.SetActive(currType == SoldierListContentBase.SoldierShowType.BasicInfo);
			statuBar.SetActive(currType != SoldierListContentBase.SoldierShowType.BasicInfo);
		}
	}
	public UILabel food;
	public UILabel wood;
	public UILabel stone;
	public UILabel gold;
	public UILabel time;

	protected int classId;
	
	public event System.Action<DataModel.ISoldier,System.Action, System.Action, DataModel.IProduceSoldierBuilding> OnExecuteCallback;
	public event System.Action<DataModel.ISoldier> OnDetailCallback;

	
	
	[SerializeField]
	UILabel hp;
	[SerializeField]
	UILabel atk;
	[SerializeField]
	UILabel def;
	[SerializeField]
	UILabel rngeDef;
	[SerializeField]
	UILabel speed;
	[SerializeField]
	UILabel atkRnge;
	[SerializeField]
	UILabel interval;
	
	[SerializeField]
	UILabel description;
	 
	[SerializeField]
	GameObject	statuBar;
	[SerializeField]
	GameObject costBar;
	[SerializeField]
	UISprite civIcon;

	[SerializeField]
	UISprite levelLight;
	[SerializeField]
	UILabel ageLabel;
	[SerializeField]
	UILabel costLabel;
	[SerializeField]
	GameObject unitWarningObj;
	[SerializeField]
	UILabel unitWarnLabel;

	[SerializeField]
	UIButtonAOE uiButton;
	[SerializeField]
	StatusUpIcon statusUpIcon;

	public override int Index
	{ get; set; }

	public float FadeOtherDuration = 0.3f;

	UIAtlas atlas;
	
	DataModel.ISoldier soldier;
	DataModel.IProduceSoldierBuilding building;
	
	/// <summary>
	/// Collects, per resource, how much more the current cost needs than the player holds. It is
	/// reset to zero in every Setup and added to by CompareLabel.
	/// </summary>
	DataModel.ResourceSet notEngoughResSet;

	SoldierListContentBase.SoldierListInfoType viewType;
	/// <summary>
	/// Last count written to the num label. Starting at -1 makes the first UpdateNum write the
	/// label for any count that is not negative.
	/// </summary>
	private int prevNum = -1;

	/// <summary>
	/// Units of this class still in training, as last seen by CheckTranningStatue. OnExecuteClick
	/// uses it to block the action in the owner view.
	/// </summary>
	int inTranningSoldierNum;
	
	public int SoliderID
	{
		// Returns 0 while no soldier has been set up.
		get { return soldier != null ? soldier.ID : 0; }
	}

	/// <summary>
	/// The order matters here: classId and soldier are stored before PrepUpperHalf, because it and
	/// UpdateNum read them. The warning object is hidden and the training count is zeroed before
	/// the view-specific checks run.
	/// </summary>
	public void Setup(int idx, int classId, SoldierListContentBase.SoldierListInfoType vtype, DataModel.ISoldierTypeData soldierData ,SoldierListContentBase.SoldierShowType type, DataModel.IProduceSoldierBuilding building=null)
	{
		var service = Model.Instance.D;
		var soldierInfo = service.DeckService.GetSoldier(classId);
		viewType = vtype;
		uiButton.isEnabled = true;
		notEngoughResSet = new DataModel.ResourceSet(0,0,0,0);

		unitWarningObj.SetActive(false);
		
		CellIndex = idx;
		inTranningSoldierNum = 0;
		// Assigned through the property, so the cost and status bars switch at once.
		CurrType = type;

		this.classId = classId;
		this.building = building;
		this.soldier = soldierInfo;
		
		PrepUpperHalf();
		// stat
		hp.text = DMUtility.UINumberFormatter(soldierInfo.Health, isZeroStop: true);
		atk.text = DMUtility.UINumberFormatter(soldierInfo.Attack, isZeroStop: true);
		def.text = DMUtility.UINumberFormatter(soldierInfo.Defense, isZeroStop: true);
		rngeDef.text = DMUtility.UINumberFormatter(soldierInfo.RangeDefense, isZeroStop: true);
		speed.text = DMUtility.UINumberFormatter(soldierInfo.MoveSpeed, isZeroStop: true);
		atkRnge.text = DMUtility.UINumberFormatter(soldierInfo.MaxAttackRange, isZeroStop: true);
		interval.text = DMUtility.UINumberFormatter(soldierInfo.AttackSpeed, decimalPoint: 2, isZeroStop: true);

		DataModel.ResourceSet resCost;
		// The cost source depends on what is given. A building gives its own cost and period for
		// the class. With no building and no soldierData, the cost and time are zero. Otherwise
		// soldierData's cost and period are used.
		if (building != null)
		{
			resCost = building.GetCost(classId);
			time.text = TimeFormat.BuildingTime(building.GetPeriod(classId));
		}
		else if (soldierData == null)
		{
			resCost = new DataModel.ResourceSet(0,0,0,0);
			time.text = TimeFormat.BuildingTime(0);
		}
		else
		{
			resCost = soldierData.Cost;
			time.text = TimeFormat.BuildingTime(soldierData.Period);
		}

		statusUpIcon.Setup(soldier);
		food.text = resCost.Food.ToString();
		wood.text = resCost.Wood.ToString();
		stone.text = resCost.Stone.ToString();
		gold.text = resCost.Gold.ToString();
		
		// The description is reset to its normal text and color before CheckCivCharge, which may
		// replace both with a warning.
		description.text = soldier.ShortDescription;
		description.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.DarkBrown;
		
		
		
		costLabel.text = DMUtility.UINumberFormatter(soldierInfo.ProductionCost,isZeroStop:true);
		
		SetSoldierLevelAndAge(soldier.Technology.Level, soldier.Technology.Age);
		CheckCivCharge();
		
		// The training view colors each cost against the player's stock and checks troop capacity.
		// The owner view instead shows how many of this class are still in training.
		if (viewType == SoldierListContentBase.SoldierListInfoType.TRANING) {
			CompareLabel(food, resCost.Food, service.City.Player.Food, DataModel.ResourceType.FOOD);
			CompareLabel(wood, resCost.Wood, service.City.Player.Wood, DataModel.ResourceType.WOOD);
			CompareLabel(stone, resCost.Stone, service.City.Player.Stone, DataModel.ResourceType.STONE);
			CompareLabel(gold, resCost.Gold, service.City.Player.Gold, DataModel.ResourceType.GOLD);

			CheckUnitStatue();
		}
		else if (viewType  == SoldierListContentBase.SoldierListInfoType.OWNER)
		{
			CheckTranningStatue();
		}
	}

	public void OnClosedClick()
	{
		uiButton.isEnabled = true;
	}
	
	public void OnDetailClick()
	{
		if(OnDetailCallback != null) OnDetailCallback(soldier);
	}
	
	/// <summary>
	/// Runs the same capacity test as CheckUnitStatue, so the action is refused even if the warning
	/// was shown earlier. On success it passes UpdateNum and OnClosedClick, so the receiver can
	/// refresh the count and re-enable the button.
	/// </summary>
	public void OnExecuteClick()
	{	
		if (viewType == SoldierListContentBase.SoldierListInfoType.TRANING)
		{
			var city = Model.Instance.D.City;
			var soldierLimit = city.SoldierCapacity;
			var soldierNum = city.SoldierCount;
			var soldierNumNotReady = city.GetNumberSoldiersNotReady();
			if ((soldierNum + soldierNumNotReady) >= soldierLimit)
			{
				UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_LIMIT_KEEP_SOLDIER_DES"),
				                    UICommonDialog.ButtonStyle.Positive,
				                    DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_LIMIT_KEEP_SOLDIER_OK"),
				                    (type) => {}, true);
				
				return;
			}			
		}
		else if (viewType == SoldierListContentBase.SoldierListInfoType.OWNER)
		{
			// Uses the cached training count, which Update keeps current in the owner view.
			if (inTranningSoldierNum > 0)
			{
				UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_NOT_DISMIS_TRAINING_DES"),
				                    UICommonDialog.ButtonStyle.Positive,
				                    DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_NOT_DISMIS_TRAINING_OK"),
				                    (type) => {}, true);
				
				return;
			}	
		}
		
		if(OnExecuteCallback != null) OnExecuteCallback(soldier, UpdateNum ,OnClosedClick, building);
	}
	
	/// <summary>
	/// The civilization icon is hidden first. It is shown only for a technology owned by exactly
	/// one civilization, and only when the soldier's type differs from its mapped battle category.
	/// If that civilization is not the player's current one and the view is not ALL, the
	/// description becomes a warning.
	/// </summary>
	void CheckCivCharge() {
		civIcon.gameObject.SetActive(false);
		var tech = soldier.Technology;
		
		if (tech != null) {
			List<int> civID = new List<int>();
			civID.AddRange(tech.BelongsToCivilizations);

			var category = DataModelImplements.DeckService.BattleSoldierCategory[soldier.SoldierType];
			var isImprove = (int)category != (int)soldier.SoldierType;
			if (civID.Count == 1 && isImprove)
			{
				civIcon.gameObject.SetActive(true);
				civIcon.spriteName = DMUtility.CivilizationToIconName(civID[0]);
				
				if(Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID != civID[0] &&  viewType != SoldierListContentBase.SoldierListInfoType.ALL)
				{
					description.text = DMUtility.GetDicMappedString("CITY_LIST_SOLDIER_PRODUCE_UNIQUE_SOLDIER");
					description.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Warning;
					
				}
			}
			
		}
	}

	void SetSoldierLevelAndAge(int lv, int Age) 
	{	
		// The level fills the sprite name, so level 2 gives "bg-tech-thumb-light-lv2".
		levelLight.spriteName = string.Format("bg-tech-thumb-light-lv{0}",lv);

		ageLabel.gameObject.SetActive(true);
		ageLabel.text = DMUtility.GetDicMappedString("COMMON_AGE") + " " + DMUtility.AgeToRomanNum(Age);
	}
	
	/// <summary>
	/// Returns early when the count has not changed since the last call, so calling it every frame
	/// is cheap. A count of 0 or less hides the warning. Exactly 1 uses the singular text key and
	/// more uses the plural one. For example, 3 in training shows the plural line formatted with 3.
	/// </summary>
	public void CheckTranningStatue()
	{	
		// This local shadows the field. The field is only updated after the comparison.
		var inTranningSoldierNum = Model.Instance.D.City.GetNumberSoldiersNotReady(classId);
		
		if (this.inTranningSoldierNum == inTranningSoldierNum) {	return;	}
		this.inTranningSoldierNum = inTranningSoldierNum;

		if (this.inTranningSoldierNum <= 0)
		{
			if (unitWarningObj.activeSelf)
			{
				unitWarningObj.SetActive(false);
			}
			return ;
		}
		
		string warningText = DMUtility.GetDicMappedString("CITY_LIST_POOL_SOLDIER_ACTION_PRODUCE_SOLDIER");
	
		if (this.inTranningSoldierNum <= 1)  
		{
			warningText += System.Environment.NewLine + string.Format(DMUtility.GetDicMappedString("CITY_LIST_POOL_SOLDIER_ACTION_PRODUCE_SOLDIER_NUMBER"), inTranningSoldierNum);
		}
		else
		{
			warningText += System.Environment.NewLine + string.Format(DMUtility.GetDicMappedString("CITY_LIST_POOL_SOLDIER_ACTION_PRODUCE_SOLDIER_NUMBERS"), inTranningSoldierNum);
		}
		unitWarnLabel.text = warningText;

		unitWarningObj.SetActive(true);
	}


	/// <summary>
	/// Warns when ready plus not-ready soldiers reach the capacity. With a capacity of 50, 45 ready
	/// and 5 training make 50, which shows the warning, while 49 in total hides it.
	/// </summary>
	public void CheckUnitStatue()
	{
		var city = Model.Instance.D.City;
		var soldierLimit = city.SoldierCapacity;
		
		var soldierNum = city.SoldierCount;
		var soldierNumNotReady = city.GetNumberSoldiersNotReady();

		if ((soldierNum + soldierNumNotReady) < soldierLimit)
		{
			if (unitWarningObj.activeSelf)
			{
				unitWarningObj.SetActive(false);
			}
		}
		else
		{
			unitWarnLabel.text = DMUtility.GetDicMappedString("CITY_LIST_POOL_SOLDIER_MARGINAL_UNIT_SIZE");
			unitWarningObj.SetActive(true);
		}	
	}
	
	/// <summary>
	/// A selected row has its button disabled. OnClosedClick or Retire enables it again.
	/// </summary>
	public void Selected(bool isSelected)
	{
		uiButton.isEnabled = !isSelected;
	}
	
	public void GrayoutImmediate(bool isGrayout)
	{
		uiButton.SetBrightnessImmediate(!isGrayout);
		uiButton.isEnabled = !isGrayout;
	}
	
	public void Retire()
	{
		uiButton.isEnabled = true;
		uiButton.SetBrightnessImmediate(true);
	}

	// UTIL
	private void CompareLabel(UILabel label, int current, int target, DataModel.ResourceType type)
	{
		if (target >= current) {
			label.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.DarkBrown;
		} else {
			label.GetComponent<UILabelAOE>().FontColor = UILabelAOE.FontColorType.Warning;
			switch(type)
			{
			case DataModel.ResourceType.FOOD:
				notEngoughResSet += new DataModel.ResourceSet(current-target,0,0,0);
				break;
			case DataModel.ResourceType.GOLD:
				notEngoughResSet += new DataModel.ResourceSet(0,0,0,current-target);
				break;
			case DataModel.ResourceType.STONE:
				notEngoughResSet += new DataModel.ResourceSet(0,0,current-target,0);
				break;
			case DataModel.ResourceType.WOOD:
				notEngoughResSet += new DataModel.ResourceSet(0,current-target,0,0);
				break;
			}
		}
	}
	
	protected void PrepUpperHalf()
	{
		// The unit atlas is loaded on first use and kept in the field for later setups.
		if ( null == atlas)
		{
			atlas = ResourceManager.Get<GameObject>("ui-units.unity3d|units").GetComponent<UIAtlas>();
		}
		
		thumbnailSprite.atlas = atlas;
		thumbnailSprite.spriteName = soldier.Graphic2d;
		thumbnailSprite.enabled = true;
		
		nameLabel.text = soldier.Name;
		
		soldierTypeSprite.spriteName = Sisters.EnumExtension.ToSpriteIconName(soldier.SoldierCategory);

		// Ends the upper-half fill by writing the unit count, so the row shows a count right after
		// Setup.
		UpdateNum();
	}
	
	public void UpdateNum()
	{
		int count = Model.Instance.D.City.GetSoldierCount(classId); 
		// Skips the label write when the count matches the last one written. This keeps the call
		// from Update cheap.
		if (prevNum == count) { return ;}
		
		num.text = count.ToString();
		prevNum = count;
	}
	
	/// <summary>
	/// Each frame, the owner view re-polls the training count, and every view refreshes the unit
	/// count. Both calls return early when nothing has changed.
	/// </summary>
	void Update()
	{
		if (viewType  == SoldierListContentBase.SoldierListInfoType.OWNER)
		{
			CheckTranningStatue();
		}

		UpdateNum();
	}
}
