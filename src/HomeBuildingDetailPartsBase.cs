/*
 * Drives a building detail dialog for either a building already in the city or a building type
 * picked from the build list. One of two Setup overloads fills either TargetObject or
 * BuildTargetObject. Initialize then hides every button, fills the shared name, thumbnail, count
 * and size display, and shows the button group that matches the building's status. Demolish,
 * exterior, build and level-up clicks check a status first, then act, ask for confirmation, or
 * open an error or purchase dialog whose callback retries the action. Some dialog callbacks only
 * set flags or store a retry delegate, which ActiveScreen consumes when this screen is active
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DataModel;
using DataModel.BuildingClasses;

using Home;

using Sisters;

using UnityEngine;

using Daughters;


public class HomeBuildingDetailPartsBase : DetailDialogItem
{
	/// <summary>
	/// Set by the first Setup overload for an existing building; the second overload sets it to
	/// null, and much of the code branches on that null.
	/// </summary>
	protected Home.BuildingObject TargetObject { get; private set; }
	/// <summary>
	/// Set by the second Setup overload for a building type chosen from the build list; it is null
	/// whenever TargetObject is set.
	/// </summary>
	protected IBuildingClassData BuildTargetObject { get; private set; }

	[SerializeField]
	protected UILabel buildingNameLabel;

	[SerializeField]
	List<UIButtonAOE> BuildingButtons;
	[SerializeField]
	List<UIButtonAOE> NormalButtons;
	[SerializeField]
	List<UIButtonAOE> LevelUpCheckButtons;
	[SerializeField]
	List<UIButtonAOE> RemovingButtons;
	[SerializeField]
	List<UIButtonAOE> BuildingListButtons;

	[SerializeField]
	UISmartGrid buttonGrid;

	[SerializeField]
	UIButtonAOE buildButton;
	[SerializeField]
	UIButtonAOE demolishButton;
	[SerializeField]
	UIButtonAOE exteriorButton;

	/// <summary>
	/// Union of the five inspector button lists with duplicates removed, rebuilt by SetupButtons so
	/// DisableAllButton can hide every button once.
	/// </summary>
	List<UIButtonAOE> buttons;
	Action<IBuildingClassData, bool, Action> onBuildClickCallback;

	/// <summary>
	/// Retry action stored by a virtual-money purchase callback; ActiveScreen runs it once and
	/// clears it.
	/// </summary>
	Action returnFromSimpleShop;
	bool isLevelUpCheck;
	/// <summary>
	/// Set by the MAX_LEVEL and LOCKED error dialogs so that ActiveScreen reopens the build menu.
	/// </summary>
	bool isReturnBuildMenu;
	/// <summary>
	/// Set when the sale-ended dialog closes; ActiveScreen then removes this screen.
	/// </summary>
	bool isReturnBack;
	/// <summary>
	/// Discount state captured at Setup, so ExecuteBuild can tell when a sale has ended while the
	/// dialog was open.
	/// </summary>
	bool isInitDiscounted;

	/// <summary>
	/// Shows an existing building. With isLevelUpCheck set, an AVAILABLE building shows the
	/// level-up check buttons instead of the normal ones. SetupButtons must run before Initialize,
	/// because Initialize hides the buttons it collects.
	/// </summary>
	public void Setup(Home.BuildingObject targetObject, bool isLevelUpCheck = false)
	{
		TargetObject = targetObject;
		BuildTargetObject = null;
		this.isLevelUpCheck = isLevelUpCheck;
		isInitDiscounted = false;
		SetupButtons();
		Initialize();
	}

	/// <summary>
	/// Shows a build-list entry. The callback receives the building data, the discount flag
	/// captured here, and an action that returns to the root screen.
	/// </summary>
	public void Setup(IBuildingClassData buildTarget, Action<IBuildingClassData, bool, Action> onBuildClickCallback)
	{
		TargetObject = null;
		BuildTargetObject = buildTarget;
		isInitDiscounted = buildTarget.IsDiscounted;
		SetupButtons();
		this.onBuildClickCallback = onBuildClickCallback;
		Initialize();
	}

	public void OnDemolishClick()
	{
		ExecuteDemolish();
	}

	public void OnExteriorChangeClick()
	{
		ExecuteExteriorChange();
	}

	public void OnBuildClick()
	{
		ExecuteBuild();
	}

	/// <summary>
	/// Wonder-category buildings need a confirmation first; only the button with index 1 goes on to
	/// ExecuteLevelUp, and every other category proceeds at once.
	/// </summary>
	public void OnLevelUpClick()
	{
		IBuilding target = TargetObject.BuildData;
		var category = target.BuildingCategory;
		if(category == BuildingCategory.wonder)
		{
			UICommonDialog.Show(
				DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_GEM_LEVELUP_DES"),
				UICommonDialog.ButtonStyle.Negative,
				DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_GEM_LEVELUP_NO"),
				UICommonDialog.ButtonStyle.Positive,
				DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_GEM_LEVELUP_OK"),
				(int index) => {
				if (index == 1)
				{
					ExecuteLevelUp();
				}
				});
		}
		else
		{
			ExecuteLevelUp();
		}

	}

	/// <summary>
	/// Consumes the flags and the stored retry that dialog callbacks left behind, so the follow-up
	/// runs only after this screen is current again.
	/// </summary>
	public override void ActiveScreen()
	{
		if(isReturnBuildMenu)
		{
			// The build menu is preloaded for the building's category before this screen is
			// replaced, and the new menu is set up with the same building.
			HomeBuildMenuUI.Preload(TargetObject.BuildData.BuildingCategory,
				() => {
					UISceneManager.Instance.RemoveScreen(false);
					UISceneManager.Instance.AddScreen(
						"Prefabs/SceneHome/UI/BuildMenu/BuildMenuUI",
						new TransitionBottom(),
						Daughters.CategoryEnum.Home,
						(GameObject go) => {
							var buildMenu = go.GetComponent<HomeBuildMenuUI>();
							buildMenu.Setup(TargetObject);
						});
				});
		}
        if (isReturnBack)
        {
            UISceneManager.Instance.RemoveScreen(false);
        }
		if(returnFromSimpleShop != null)
		{
			returnFromSimpleShop();
			returnFromSimpleShop = null;
		}
	}

	/// <summary>
	/// Clears the per-use state so a reused instance starts from the next Setup; the Destory hook
	/// runs first so subclasses can release their own parts.
	/// </summary>
	public override void OnUnspawn()
	{
		base.OnUnspawn();

		Destory();
		BuildTargetObject = null;
		isLevelUpCheck = false;
		buttons = null;
		onBuildClickCallback = null;
	}

	/// <summary>
	/// Fills the name, thumbnail, atlas, built/limit count and site-area icon for both modes. An
	/// existing building uses its own class, graphic civilization and age, while a build-list entry
	/// uses the player's current civilization and age.
	/// </summary>
	protected virtual void InitializeCommon()
	{
		buildingNameLabel.text = TargetObject != null ? TargetObject.BuildData.Name : BuildTargetObject.Name;

		int badgeId = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
		int civId = 0;
		int buildingClassId = 0;
		int buildingAge = 1;
		BuildingCategory buildCategory;
		var planet = Model.Instance.D.City;
		var age = planet.PlayerCivilization.CurrentCivilization.Age;
		if (TargetObject != null)
		{
			var target = TargetObject.BuildData;
			buildingClassId = target.BuildingClassId;
			civId = target.CivilizationGraphicId;
			buildCategory = TargetObject.BuildData.BuildingCategory;

			// For HomeTownCenterDetailParts, buildingAge stays at 1 instead of taking the
			// building's civilization age.
			if ((this is HomeTownCenterDetailParts) == false)
			{
				buildingAge = target.CivilizationAge;
			}
		}
		else
		{
			buildingClassId = BuildTargetObject.BuildingClassID;
			civId = planet.PlayerCivilization.CurrentCivilization.CivilizationID;
			buildCategory = BuildTargetObject.BuildingCategory;
			buildingAge = planet.PlayerCivilization.CurrentCivilization.Age;
		}

		thumbnailSprite.spriteName = DMUtility.GetBuildingGraphic(buildingClassId, buildingAge, civId, badgeId, age);

		HeadTitle = "CITY_BUILDING_DETAIL_TITLE";

		string bundleName = DMUtility.GetBuildingAssetBundleName(buildingClassId, buildingAge, civId);
		string atlasName = DMUtility.GetBuildingAtlasName(buildingClassId, buildingAge, civId);
		string assetBundlePath = DMUtility.AssetBundlePathOf(bundleName, atlasName);

		// When the bundle is already held, the atlas is set at once; otherwise SetAtlas runs as
		// the callback of an asynchronous long-lived load.
		if (ResourceManager.ReserveIfContains(assetBundlePath))
		{
			SetAtlas(typeof(GameObject), assetBundlePath);
		}
		else
		{
			ResourceManager.AddLoadRequest<GameObject>(
				assetBundlePath,
				Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.Long,
				SetAtlas);
		}

		// Expand objects have no built/limit count.
		if (buildCategory != BuildingCategory.expand_object)
        {
            var buildNowNum = Model.Instance.D.City.GetNumberBuilt(buildingClassId);
			var limitNum = Model.Instance.D.City.GetBuildingLimitNum(buildingClassId);
			SetCountLabel(buildNowNum, limitNum);
		}

		var buildingSize = Model.Instance.D.City.GetBuildingSize(buildingClassId);

        // The size fills both placeholders, so a size of 3 gives "icon-site-area-3x3".
        siteAreaIcon.spriteName = string.Format("icon-site-area-{0}x{0}", buildingSize);
        siteAreaIcon.gameObject.SetActive(true);
	}

	protected virtual void InitializeBuilding()
	{
		foreach (var btn in BuildingButtons)
		{
			btn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the normal buttons and sets the demolish and exterior buttons from the building's
	/// current statuses.
	/// </summary>
	protected virtual void InitializeNormal()
	{
		foreach (var btn in NormalButtons)
		{
			btn.gameObject.SetActive(true);
		}

		var target = TargetObject.BuildData;

		var removeStatus = target.GetStatusRemove();
		if (demolishButton != null)
		{
            // Both statuses lead to a confirmation in ExecuteDemolish, so the button is bright.
            // IMPOSSIBLE hides it, and any other status leaves it visible but dimmed, so a click
            // opens the explanation from RemoveBuildingErrorHandler.
            if (removeStatus == RemoveStatus.AVAILABLE
                    || removeStatus == RemoveStatus.RESOURCE_DESTROY_CHECK)
            {
                demolishButton.gameObject.SetActive(true);
                demolishButton.SetBrightnessImmediate(true);
            }
            else if (removeStatus == RemoveStatus.IMPOSSIBLE)
            {
                demolishButton.gameObject.SetActive(false);
            }
            else
            {
                demolishButton.gameObject.SetActive(true);
                demolishButton.SetBrightnessImmediate(false);
            }
		}

		if (exteriorButton != null)
		{
			var targetBuilding = TargetObject.BuildData;
			// A dimmed exterior button stays clickable; ExecuteExteriorChange then shows the level
			// error dialog.
			if (targetBuilding.GetStatusExteriorChange() == ExteriorChangeStatus.LevelNotEnough)
			{
				exteriorButton.SetBrightnessImmediate(false);
			}
			else
			{
				exteriorButton.SetBrightnessImmediate(true);
			}
		}
	}

	protected virtual void InitializeLevelUpCheck()
	{
		foreach(var btn in LevelUpCheckButtons)
		{
			btn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Left empty, so a building that is raising its level shows none of the base class's buttons
	/// unless a subclass overrides this.
	/// </summary>
	protected virtual void InitializeRaisingLevel()
	{

	}

	protected virtual void InitializeRemoving()
	{
		foreach (var btn in RemovingButtons)
		{
			btn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the build-list buttons. The build button is bright unless the built count equals the
	/// limit: 3 built of 3 dims it and turns the count warning-colored, while 2 of 3 stays bright.
	/// </summary>
	protected virtual void InitializeBuildingList()
	{
		foreach (var btn in BuildingListButtons)
		{
			btn.gameObject.SetActive(true);
		}

		var fontColor = UILabelAOE.FontColorType.LightBrown;
		int bClassID = BuildTargetObject.BuildingClassID;
		int nowNum = Model.Instance.D.City.GetNumberBuilt(bClassID);
		int limitNum = Model.Instance.D.City.GetBuildingLimitNum(bClassID);
		buildButton.bright = (nowNum != limitNum);

		if (!buildButton.bright)
		{
			fontColor = UILabelAOE.FontColorType.WarningLight;
		}
		SetCountLabelColor(fontColor);
	}

	protected virtual void Destory()
	{
	}

	/// <summary>
	/// Uses the building's own graphic civilization unless there is no TargetObject or isCurrent is
	/// true, in which case it uses the player's current civilization.
	/// </summary>
	protected void SetCivlizationIcon(UISprite civIconSprite, bool isCurrent = false)
	{
		var typeInt = TargetObject != null && isCurrent == false
			? TargetObject.BuildData.CivilizationGraphicId
			: Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;

		civIconSprite.spriteName = DMUtility.CivilizationToIconName(typeInt, 0);
	}

	/// <summary>
	/// Returns false after hiding the exterior button when the building does not support exterior
	/// changes, letting a subclass skip further exterior setup.
	/// </summary>
	protected bool InitializeExteriorButton()
	{
		var building = TargetObject.BuildData;
		if (building.GetStatusExteriorChange() == ExteriorChangeStatus.NotAvailableBuilding)
		{
			// 不可用の建物なので外観変更は非表示にする
			exteriorButton.gameObject.SetActive(false);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Both confirmation dialogs call RemoveBuildingStart, which acts only on the positive button;
	/// every other status is turned into an error dialog.
	/// </summary>
	protected virtual void ExecuteDemolish()
	{
		IBuilding targetBuilding = TargetObject.BuildData;
		RemoveStatus status = targetBuilding.GetStatusRemove();

		// AVAILABLE and RESOURCE_DESTROY_CHECK both lead to RemoveBuildingStart; only the confirmation
		// text differs.
		if (status == (int)RemoveStatus.AVAILABLE)
		{
			UICommonDialog.Show(
			DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_DEMOLISH_DES"),
			DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_DEMOLISH_OK"),
			DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_DEMOLISH_NO"),
			null,
			UICommonDialog.ButtonType.Positive | UICommonDialog.ButtonType.Negative,
			RemoveBuildingStart);
		}
		else if(status == RemoveStatus.RESOURCE_DESTROY_CHECK)
		{
			UICommonDialog.Show(
			DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_OVER_RESOURCE_BUILDING_DES"),
			DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_OVER_RESOURCE_BUILDING_OK"),
			DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_OVER_RESOURCE_BUILDING_NO"),
			null,
			UICommonDialog.ButtonType.Positive | UICommonDialog.ButtonType.Negative,
			RemoveBuildingStart);

		}
		else
		{
			RemoveBuildingErrorHandler(status);
		}
	}

	protected virtual void ExecuteExteriorChange()
	{
		var targetBuilding = TargetObject.BuildData;
		if (targetBuilding.GetStatusExteriorChange() == ExteriorChangeStatus.LevelNotEnough)
		{
			// 建物のレベルが足りない
			UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_CHANGE_BUILDING_NOT_CHANGE_DES"), UICommonDialog.ButtonType.Positive, null);
		}
		else
		{
			HomeHorizontalListUI.ShowExteriorChange(targetBuilding);
		}
	}

	/// <summary>
	/// The build status is read fresh on each call, so the retries from purchase and shorten
	/// dialogs check it again.
	/// </summary>
	protected virtual void ExecuteBuild()
	{
		int targetBuildingClassID = BuildTargetObject.BuildingClassID;
		BuildStatus buildStatus = Model.Instance.D.City.GetStatusBuild(targetBuildingClassID);

		if (buildStatus == BuildStatus.AVAILABLE)
		{
			// The entry was discounted at Setup but no longer is, so the sale-ended dialog sets
			// isReturnBack and the screen closes instead of building at the full price.
			if(isInitDiscounted && !BuildTargetObject.IsDiscounted)
			{
				UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_SALE_EVENT_END_DES"), UICommonDialog.ButtonType.Positive, t => isReturnBack = true);
			}
			else
			{
				StartCoroutine(WaitExecuteBuildCallback());
			}
		}
		else
		{
			BuildErrorHandler(buildStatus);
		}
	}

	/// <summary>
	/// Level-up goes ahead only when the status is AVAILABLE and the concurrent-build limit does
	/// not block it.
	/// </summary>
	protected virtual void ExecuteLevelUp()
	{
		IBuilding target = TargetObject.BuildData;
		RaiseLevelStatus upgradeStatus = target.GetStatusRaiseLevel();
		int? time = TargetObject.BuildData.PeriodRaiseLevel;

		// True only when the concurrent build slots are full and the level-up takes a positive
		// time. A PeriodRaiseLevel of 0 or no value leaves it false, so an instant level-up is not
		// blocked by full slots.
		bool isMaxSameTimeNull = Model.Instance.D.City.IsMaxSameTimeBuildNum() && time.HasValue && (time.HasValue && time.Value > 0);

		// The status enum is compared as int, so any status that maps to the same number as AVAILABLE
		// also passes this check.
		if (!isMaxSameTimeNull && upgradeStatus == (int)RaiseLevelStatus.AVAILABLE)
		{
			StartCoroutine(WaitExecuteLevelUp());
		}
		else
		{
			RaisingLevelErrorHandler(upgradeStatus);
		}
	}

	/// <summary>
	/// A null cost leaves all labels empty and disables the first level-up check button. Each cost
	/// above the player's amount turns warning-colored, e.g. a wood cost of 500 against 300 held.
	/// The time label reads PeriodRaiseLevel.Value, so a cost needs a period.
	/// </summary>
	protected void SetCommonLevelUpInfo(LevelUpInfo info)
	{
		var cost = TargetObject.BuildData.CostRaiseLevel;
		info.WoodCostLabel.text = cost != null ? cost.Value.Wood.ToString() : string.Empty;
		info.FoodCostLabel.text = cost != null ? cost.Value.Food.ToString() : string.Empty;
		info.GoldCostLabel.text = cost != null ? cost.Value.Gold.ToString() : string.Empty;
		info.StoneCostLabel.text = cost != null ? cost.Value.Stone.ToString() : string.Empty;

		info.LevelUpTimeLabel.text = cost != null ? TimeFormat.BuildingTime(TargetObject.BuildData.PeriodRaiseLevel.Value) : string.Empty;

		if (cost != null)
		{
			var playerRes = Model.Instance.D.City.Player;
			info.WoodCostLabelAOE.FontColor = cost.Value.Wood > playerRes.Wood ? UILabelAOE.FontColorType.WarningLight : UILabelAOE.FontColorType.LightBrown;
			info.FoodCostLabelAOE.FontColor = cost.Value.Food > playerRes.Food ? UILabelAOE.FontColorType.WarningLight : UILabelAOE.FontColorType.LightBrown;
			info.GoldCostLabelAOE.FontColor = cost.Value.Gold > playerRes.Gold ? UILabelAOE.FontColorType.WarningLight : UILabelAOE.FontColorType.LightBrown;
			info.StoneCostLabelAOE.FontColor = cost.Value.Stone > playerRes.Stone ? UILabelAOE.FontColorType.WarningLight : UILabelAOE.FontColorType.LightBrown;
		}

		LevelUpCheckButtons[0].isEnabled = cost != null;
	}

	/// <summary>
	/// Gem version of SetCommonLevelUpInfo: the cost is warning-colored when it exceeds the
	/// player's VirtualMoney, and a null cost leaves the labels empty and returns early.
	/// </summary>
	protected void SetCommonGemLevelUpInfo(GemLevelUpInfo info)
	{
		var cost = TargetObject.BuildData.CostGemRaiseLevel;
		info.GemCostLabel.text = cost != null ? cost.Value.ToString() : string.Empty;
		info.LevelUpTimeLabel.text = cost != null ? TimeFormat.BuildingTime(TargetObject.BuildData.PeriodRaiseLevel.Value) : string.Empty;
		if (cost == null)
		{
			return;
		}

		var playerRes = Model.Instance.D.City.Player;

		info.GemCostLabelAOE.FontColor = cost.Value > playerRes.VirtualMoney ? UILabelAOE.FontColorType.WarningLight : UILabelAOE.FontColorType.LightBrown;

		LevelUpCheckButtons[0].isEnabled = cost != null;
	}

	/// <summary>
	/// A build-list entry has no level yet, so it shows level 1 against the class's MaxLevel.
	/// </summary>
	protected void SetBuildingLevelLabel(UILabel levelLabel, UILabel maxLevelLabel)
	{
		if (TargetObject == null)
		{
			levelLabel.text = "1";
			maxLevelLabel.text = BuildTargetObject.MaxLevel.ToString();
		}
		else
		{
			levelLabel.text = TargetObject.BuildData.Level.ToString();
			maxLevelLabel.text = TargetObject.BuildData.MaxLevel.ToString();
		}
	}

	/// <summary>
	/// The light level defaults to 1 and is taken from LevelLimitTechnology only for an existing
	/// building that has one.
	/// </summary>
	protected void SetBuildingThumbLight()
	{
		var techLevel = 1;
		if (BuildTargetObject == null)
		{
			var def = TargetObject.BuildData.LevelLimitTechnology;
			if (def != null)
			{
				techLevel = def.Level;
			}
		}
		SetThumbnailLight(techLevel);
	}

	/// <summary>
	/// BuildingButtons is added as is, and each later list adds only buttons not yet present, so a
	/// button shared by two groups appears once.
	/// </summary>
	void SetupButtons()
	{
		buttons = new List<UIButtonAOE>();
		foreach (var btn in BuildingButtons)
		{
			buttons.Add(btn);
		}
		foreach (var btn in NormalButtons)
		{
			if (buttons.Contains(btn) == false)
			{
				buttons.Add(btn);
			}
		}
		foreach (var btn in LevelUpCheckButtons)
		{
			if (buttons.Contains(btn) == false)
			{
				buttons.Add(btn);
			}
		}
		foreach (var btn in RemovingButtons)
		{
			if (buttons.Contains(btn) == false)
			{
				buttons.Add(btn);
			}
		}
		foreach (var btn in BuildingListButtons)
		{
			if (buttons.Contains(btn) == false)
			{
				buttons.Add(btn);
			}
		}
	}

	void DisableAllButton()
	{
		foreach (var btn in buttons)
		{
			btn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The return flags are reset before anything else, so flags left by an earlier use cannot
	/// close or replace the screen. Hiding every button before the status switch leaves only the
	/// chosen group visible. A status outside the four cases shows no group.
	/// </summary>
	void Initialize()
	{
		isReturnBuildMenu = false;
		isReturnBack = false;
		DisableAllButton();
		InitializeCommon();

		if (TargetObject != null)
		{
			switch (TargetObject.BuildData.Status)
			{
				case BuildingStatus.UNDER_CONSTRUCTION:
					InitializeBuilding();
					break;
				case BuildingStatus.AVAILABLE:
					if (isLevelUpCheck)
					{
						InitializeLevelUpCheck();
					}
					else
					{
						InitializeNormal();
					}
					break;
				case BuildingStatus.RAISING_LEVEL:
					InitializeRaisingLevel();
					break;
				case BuildingStatus.REMOVING:
					InitializeRemoving();
					break;
			}
		}
		else
		{
			// 建物リストから建設を選択
			InitializeBuildingList();
		}

		if (buttonGrid != null)
		{
			buttonGrid.Reposition();
		}
	}

	/// <summary>
	/// Load callback; the type argument is ignored and the atlas component is read from the loaded
	/// GameObject.
	/// </summary>
	void SetAtlas(Type type, string name)
	{
		thumbnailSprite.atlas = ResourceManager.Get<GameObject>(name, Daughters.CategoryEnum.Default).GetComponent<UIAtlas>();
	}

	/// <summary>
	/// Polls at each end of frame until no NotificationBanner is the current screen, then hands off
	/// to the build callback.
	/// </summary>
	IEnumerator WaitExecuteBuildCallback()
	{
		WaitForEndOfFrame weof = new WaitForEndOfFrame();
		while (Utility.IsCurrentScreen<NotificationBanner>())
		{
			yield return weof;
		}

		if (onBuildClickCallback != null)
		{
			onBuildClickCallback(BuildTargetObject, isInitDiscounted, () =>
			{
				UISceneManager.Instance.RemoveUntilRoot(true);
			});
		}
	}

	/// <summary>
	/// Also waits for any UICommonDialog to leave, since the confirmation or overflow dialog that
	/// started this may still be current; then it starts the level-up and returns to the root
	/// screen.
	/// </summary>
	IEnumerator WaitExecuteLevelUp()
	{
		WaitForEndOfFrame weof = new WaitForEndOfFrame();
		while (Utility.IsCurrentScreen<NotificationBanner>())
		{
			yield return weof;
		}
		while (Utility.IsCurrentScreen<UICommonDialog>())
		{
			yield return weof;
		}

		TargetObject.OnLevelUpStart();
		UISceneManager.Instance.RemoveUntilRoot(true);
	}

	/// <summary>
	/// Each branch opens a dialog; the purchase and shorten branches retry ExecuteBuild, which
	/// checks the status again.
	/// </summary>
	void BuildErrorHandler(BuildStatus status)
	{
		switch (status)
		{
			case BuildStatus.MAX_SAME_TIME_BUILD_NUM:
				// Picks the building whose remaining time costs least to shorten. When resources
				// are also short, a combined dialog is opened with this class's build cost.
				var buildForShorten = Model.Instance.D.City.GetLowShortenCostBuilding();
				if (!Model.Instance.D.City.IsBuildCostEnough(BuildTargetObject.BuildingClassID))
				{
					var bCData = Model.Instance.D.City.GetAvailableBuildingClassData(BuildTargetObject.BuildingClassID);
					Home.Util.OpenBuildShortenResBuyDialog(buildForShorten,
						bCData.CostBuild, 
						(Action)(() =>
						{
							ExecuteBuild();
						}));
				}
				else
				{
					Home.Util.OpenMaxSameTimeBuildShortenDialog(buildForShorten,
						(Action)(() =>
						{
							ExecuteBuild();
						}));
				}
				return;
			case BuildStatus.RESOURCE_NOT_ENOUGH:
				// The virtual-money dialog's callback only stores the retry; ActiveScreen runs it
				// when this screen is active again.
				if (BuildTargetObject.IsCharged)
				{
					SimpleBuyingDialog.ShowVirtualMoney(BuildTargetObject.CostVirtualMoneyBuild,
					() => {
						returnFromSimpleShop = () => { ExecuteBuild(); };
					});
				}
				else
				{
					Home.Util.OpenSimpleBuyingResourceDialog(Home.Util.ResourceBuyingMode.Building, BuildTargetObject.CostBuild,
					(Action)(() =>
					{
						ExecuteBuild();
					}));
				}
				return;
			case BuildStatus.MAX_NUMBER_BUILT:
				// A null LimitOpenNextLevel means no further level raises the limit; otherwise
				// that level is formatted into the message.
				var lackLevel = BuildTargetObject.LimitOpenNextLevel;
				if (lackLevel == null)
				{
					UICommonDialog.Show(
						DMUtility.GetDicMappedString("CITY_ERROR_LIMIT_BUILDING_END_DES"),
						UICommonDialog.ButtonStyle.Positive,
						DMUtility.GetDicMappedString("CITY_ERROR_LIMIT_BUILDING_END_OK"),
						null);
				}
				else
				{
					UICommonDialog.Show(
						string.Format(DMUtility.GetDicMappedString("CITY_ERROR_LIMIT_BUILDING_LV_DES"), lackLevel),
						UICommonDialog.ButtonStyle.Positive,
						DMUtility.GetDicMappedString("CITY_ERROR_LIMIT_BUILDING_LV_OK"),
						null);
				}
				return;
			case BuildStatus.INSUFFICIENT_LEVEL:
				UICommonDialog.Show(
					DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_BUILDING_SHORTAGE_LEVEL_DES"),
					UICommonDialog.ButtonStyle.Positive,
					DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_BUILDING_SHORTAGE_LEVEL_OK"),
					null);
			break;
			default:
				UICommonDialog.Show("can't build. this is test dialog. [status:" + status + "]", UICommonDialog.ButtonType.Positive, null);
				break;
		}
	}

	/// <summary>
	/// Full concurrent slots with a positive level-up time take priority over the status. With no
	/// building to shorten, ExecuteLevelUp is called again directly; otherwise a shorten dialog,
	/// combined with a resource purchase when resources are short, retries the level-up.
	/// </summary>
	void RaisingLevelErrorHandler(RaiseLevelStatus status)
	{
		IBuilding target = TargetObject.BuildData;
		int? time = TargetObject.BuildData.PeriodRaiseLevel;

		if (Model.Instance.D.City.IsMaxSameTimeBuildNum() && time.HasValue)
		{
			if (time.HasValue && time.Value > 0)
			{
				IBuilding buildForShorten = Model.Instance.D.City.GetLowShortenCostBuilding();
				if (buildForShorten == null)
				{
					ExecuteLevelUp();
				}
				else if (status == RaiseLevelStatus.RESOURCE_NOT_ENOUGH)
				{
					Home.Util.OpenBuildShortenResBuyDialog(
						buildForShorten,
						target.CostRaiseLevel.Value,
						(Action)(() =>
					{
						ExecuteLevelUp();
					}));
				}
				else
				{
					Home.Util.OpenMaxSameTimeBuildShortenDialog(buildForShorten,
						(Action)(() =>
						{
							ExecuteLevelUp();
						}));
				}
				return;
			}
		}

		switch (status)
		{
			case RaiseLevelStatus.MAX_LEVEL:
				UICommonDialog.Show(
					DMUtility.GetDicMappedString("CITY_ERROR_BUILDING_LV_LIMIT_AGE_MAX_DES"),
					DMUtility.GetDicMappedString("CITY_ERROR_BUILDING_LV_LIMIT_AGE_MAX_OK"),
					null,
					null,
					UICommonDialog.ButtonType.Positive, 
					null,
					true,
					() => {
						isReturnBuildMenu = true;
					});
				break;
			case RaiseLevelStatus.LOCKED:
				// The age shown is one above the player's MaxAge, e.g. MaxAge 2 gives 3, formatted
				// by AgeToRomanNum.
				int nextLvNum = Model.Instance.D.City.PlayerCivilization.MaxAge + 1;
				string mess = string.Format(DMUtility.GetDicMappedString("CITY_ERROR_BUILDING_LV_LIMIT_AGE_DES"), DMUtility.AgeToRomanNum(nextLvNum));
				UICommonDialog.Show(
					mess,
					DMUtility.GetDicMappedString("CITY_ERROR_BUILDING_LV_LIMIT_AGE_OK"),
					null,
					null,
					UICommonDialog.ButtonType.Positive,
					null,
					true,
					() =>
					{
						isReturnBuildMenu = true;
					});
				break;
			case RaiseLevelStatus.RESOURCE_OVERFLOW:
				UICommonDialog.Show(
					DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_OVER_RESOURCE_BUILDING_DES"),
					DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_OVER_RESOURCE_BUILDING_OK"),
					DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_OVER_RESOURCE_BUILDING_NO"),
					null,
					UICommonDialog.ButtonType.Positive | UICommonDialog.ButtonType.Negative,
					(UICommonDialog.ButtonType t) => {
						if (t == UICommonDialog.ButtonType.Positive)
						{
							// Confirming starts the level-up coroutine directly instead of going
							// back through ExecuteLevelUp.
							StartCoroutine(WaitExecuteLevelUp());
						}
					});
				break;
			case RaiseLevelStatus.RESOURCE_NOT_ENOUGH:
				var costV = TargetObject.BuildData.CostGemRaiseLevel;
				// A positive gem cost opens the virtual-money purchase with a stored retry;
				// otherwise the normal resource cost is offered for purchase.
				if (costV != null && costV.Value > 0)
				{
					SimpleBuyingDialog.ShowVirtualMoney( costV.Value,
					() => {
							returnFromSimpleShop = () => { ExecuteLevelUp(); };
					});
				}
				else
				{
					Home.Util.OpenSimpleBuyingResourceDialog(Home.Util.ResourceBuyingMode.Building, TargetObject.BuildData.CostRaiseLevel.Value,
							(Action)(() =>
					{
						ExecuteLevelUp();
					}));
				}
				break;
			default:
				throw new System.Exception("Unexpected Error[Building LevelUp]::" + status);
		}
	}

	/// <summary>
	/// Only the positive button starts removal and returns to the root screen.
	/// </summary>
	void RemoveBuildingStart(UICommonDialog.ButtonType type)
	{
		if (type == UICommonDialog.ButtonType.Positive)
		{
			TargetObject.OnRemoveStart();
			UISceneManager.Instance.RemoveUntilRoot(true);
		}
	}

	/// <summary>
	/// Maps each listed status to a description and button key pair; any other status throws.
	/// </summary>
	void RemoveBuildingErrorHandler(RemoveStatus status)
	{
		string des = null;
		string ok = null;

		switch (status)
		{
			case RemoveStatus.LAST_ONE:
				des = "CITY_ERROR_DIALOG_NOT_DEMOLISH_LAST_ONE_DES";
				ok = "CITY_ERROR_DIALOG_NOT_DEMOLISH_LAST_ONE_OK";
				break;
			case RemoveStatus.RESOURCE_OVERFLOW:
				des = "CITY_ERROR_DIALOG_NOT_DEMOLISH_STORE_HOUSE_DES";
				ok = "CITY_ERROR_DIALOG_NOT_DEMOLISH_STORE_HOUSE_OK";
				break;
			case RemoveStatus.SOLDIER_TRAINING:
				des = "CITY_ERROR_DIALOG_NOT_DEMOLISH_SOLDIER_BUILDING_DES";
				ok = "CITY_ERROR_DIALOG_NOT_DEMOLISH_SOLDIER_BUILDING_OK";
				break;
			case RemoveStatus.SOLDIER_OVERFLOW:
				des = "CITY_ERROR_DIALOG_NOT_DEMOLISH_ARMY_HOUSING_DES";
				ok = "CITY_ERROR_DIALOG_NOT_DEMOLISH_ARMY_HOUSING_OK";
				break;

			default:
				throw new System.Exception("Unexpected Error[Building Remove]::" + status);
		}

		UICommonDialog.Show(DMUtility.GetDicMappedString(des), DMUtility.GetDicMappedString(ok), null, null, UICommonDialog.ButtonType.Positive, null);
	}

    /// <summary>
    /// Returns two entries: the level-up check buttons, or null when there are none, and the target
    /// building.
    /// </summary>
    public override object GetTarget()
    {
        return new List<object> { (LevelUpCheckButtons != null && LevelUpCheckButtons.Count > 0 ? LevelUpCheckButtons : null), TargetObject };
    }

	/// <summary>
	/// Inspector-assigned labels for a gem-priced level-up: the text label and its colored
	/// counterpart for the cost, plus the time.
	/// </summary>
	[Serializable]
	public struct GemLevelUpInfo
	{
		public UILabel GemCostLabel;
		public UILabelAOE GemCostLabelAOE;
		public UILabel LevelUpTimeLabel;
	}

	/// <summary>
	/// Inspector-assigned labels for a resource-priced level-up, pairing each text label with its
	/// UILabelAOE for the warning color.
	/// </summary>
	[Serializable]
	public struct LevelUpInfo
	{
		public UILabel WoodCostLabel;
		public UILabelAOE WoodCostLabelAOE;

		public UILabel FoodCostLabel;
		public UILabelAOE FoodCostLabelAOE;

		public UILabel GoldCostLabel;
		public UILabelAOE GoldCostLabelAOE;

		public UILabel StoneCostLabel;
		public UILabelAOE StoneCostLabelAOE;

		public UILabel LevelUpTimeLabel;
	}
}
