/*
 * Build menu for a soldier-producing building. Under construction or during level-up it shows a
 * countdown; in the normal state it shows training progress. When soldiers are in training,
 * SetSoldierTrainInfo hides the normal buttons, reveals the shorten button and the training node,
 * and installs OnSoldierTrainUpdate as the update handler. That handler refreshes the ready count
 * and remaining time, and closes the menu once nothing is pending. Shortening on an available
 * building confirms a training shortening; in other states it shortens construction or level-up
 * through ExecShorten.
 */
using System.Collections.Generic;
using Home;
using Sisters;
using UnityEngine;

public class HomeSoldierTrainBuildMenuParts : HomeBuildMenuPartsBase
{
	[SerializeField] private GameObject trainNode;
	[SerializeField] private UIButtonAOE levelUpButton;
	[SerializeField] private UIButtonAOE shortenButton;
	[SerializeField] private UISprite soldierThumbLight;
	[SerializeField] private UISprite soldierThumb;
	[SerializeField] private UILabel soldierNameLabel;
	[SerializeField] private UILabel countLabel;
	[SerializeField] private UILabel soldierTrainRemainTime;

	private readonly string SoldierTrainKey = "CITY_BUILDING_MENU_REMAINING_TRAINING";

	protected override string BuildingInfoTitleLocalizeKey
	{
		get
		{
			return "CITY_BUILDING_MENU_BUILD_TIME";
		}
	}

	protected override string NormalInfoTitleLocalizeKey
	{
		get
		{
			return "CITY_BUILDING_MENU_SOLDIER_CONTENT_PRODUCE_SOLDIER_NUMBER";
		}
	}

	protected override string RaisingLevelInfoTitleLocalizeKey
	{
		get
		{
			return "CITY_BUILDING_MENU_LV_UP_TIME";
		}
	}

	public void OnShortenClick()
	{
		switch (TargetObject.BuildData.Status)
		{
		case BuildingStatus.AVAILABLE:
			DataModel.IProduceSoldierBuilding produceSoldierBuilding = Model.Instance.D.City.GetProduceSoldierBuilding(TargetObject.BuildData.BuildingId);
			// Nothing happens when no soldiers are pending.
			if (0 < produceSoldierBuilding.NumberNotReady)
			{
				// Training shortening costs nothing before the tutorial is cleared.
				int trainCost = ((!Model.Instance.D.PlayerService.IsTutorialClear) ? 0 : produceSoldierBuilding.CostShortenTime);
				UISceneManager.Instance.AddScreen("Prefabs/SceneHome/UI/ShorteningConfirmDialog", new TransitionDialog(), Daughters.CategoryEnum.Home, delegate(GameObject go)
				{
					go.GetComponent<ShorteningConfirmDialog>().Init((DataModel.IOtherBuilding)TargetObject.BuildData, trainCost, Model.Instance.D.PlayerService.VirtualMoney, delegate
					{
						// Checked again inside the confirm callback because training may end while
						// the dialog is open.
						if (0 < produceSoldierBuilding.NumberNotReady)
						{
							produceSoldierBuilding.ShortenTime();
							TargetObject.OnShortenTime(Home.ShortenType.Train);
							// Pending soldier notifications are cancelled and one is posted for
							// the city's new training end.
							LocalPushService.CancelSoldier();
							LocalPushService.Post(Model.Instance.D.City.GetBuildingSoldiersTrainingEnd());
							UISceneManager.Instance.ResourcesUI.RefreshLabels();
						}
					});
				});
			}
			break;
		default:
			// Any status other than AVAILABLE and UNDER_CONSTRUCTION is treated as a level-up
			// shortening.
			ExecShorten((TargetObject.BuildData.Status != BuildingStatus.UNDER_CONSTRUCTION) ? ShortenType.RasingLevel : ShortenType.Building);
			break;
		}
	}

	public void OnLevelUpClick()
	{
		OnCommonLevelUpClick<HomeSoldierTrainDetailParts>();
	}

	public void OnTrainClick()
	{
		DataModel.IProduceSoldierBuilding produceSoldierBuilding = Model.Instance.D.City.GetProduceSoldierBuilding(TargetObject.BuildData.BuildingId);
		// The training list opens only when no soldiers are pending; otherwise the click does
		// nothing.
		if (produceSoldierBuilding.NumberNotReady == 0)
		{
			UISceneManager.Instance.RemoveScreen(false);
			HomeHorizontalListUI.ShowTrainingSoldierList(produceSoldierBuilding);
		}
	}

	public override void OnDetailClick()
	{
		OpenDetailWindow<HomeSoldierTrainDetailParts>(false);
	}

	public void OnSoldierThumbClick()
	{
		// The build menu screen is removed before the detail dialog is added on top.
		UISceneManager.Instance.RemoveScreen();
		UISceneManager.Instance.AddScreen("Prefabs/SceneHome/UI/DetailDialog/DetailDialog", new TransitionBottom(), Daughters.CategoryEnum.Home, delegate(GameObject go)
		{
			DetailDialog dialog = go.GetComponent<DetailDialog>();
			DataModel.IProduceSoldierBuilding produceSoldierBuilding = Model.Instance.D.City.GetProduceSoldierBuilding(TargetObject.BuildData.BuildingId);
			SoldierViewDetailDialogItem soldierViewDetailDialogItem = dialog.Setup<SoldierViewDetailDialogItem>();
			soldierViewDetailDialogItem.Setup(produceSoldierBuilding, produceSoldierBuilding.SoldierTypeId, SoldierDetailDialogItem.Mode.Discontinue, false, -1);
		});
	}

	protected override void InitializeCommon()
	{
		// Hidden by default; SetSoldierTrainInfo reveals it only while soldiers are in training.
		trainNode.SetActive(false);
	}

	protected override void InitializeBuilding()
	{
		UpdateHandler = CreateUpdateTimeLabelHandler(BuildingStatus.UNDER_CONSTRUCTION);
		base.InitializeBuilding();
	}

	protected override void InitializeNormal()
	{
		base.InitializeNormal();
		SetSoldierTrainInfo();
		// The level-up button is handled after the training layout, which may already have hidden
		// all normal buttons.
		CtrlLevelUpButton(levelUpButton);
	}

	protected override void InitializeRaisingLevel()
	{
		UpdateHandler = CreateUpdateTimeLabelHandler(BuildingStatus.RAISING_LEVEL);
		base.InitializeRaisingLevel();
	}

	private void SetSoldierTrainInfo()
	{
		DataModel.IProduceSoldierBuilding produceSoldierBuilding = Model.Instance.D.City.GetProduceSoldierBuilding(TargetObject.BuildData.BuildingId);
		if (produceSoldierBuilding.NumberNotReady == 0)
		{
			shortenButton.gameObject.SetActive(false);
		}
		else
		{
			// Called once immediately so the count and time labels are filled before the first
			// update.
			OnSoldierTrainUpdate();
			BattleSoldierMaster soldierMaster = Model.Instance.D.DeckService.GetSoldierMaster(produceSoldierBuilding.SoldierTypeId);
			DataModel.ITechnology technology = Model.Instance.D.City.TechnologyTree.GetTechnology(soldierMaster.required_technology_m_id);
			// The backlight sprite comes from the category and level of the technology that the
			// soldier type requires.
			soldierThumbLight.spriteName = technology.Category.GetTechnologyBacklightName(technology.Level);
			soldierThumb.atlas = ResourceManager.Get<GameObject>(Utility.ConvAssetBundleName("ui-units", "units"), Daughters.CategoryEnum.Default).GetComponent<UIAtlas>();
			soldierThumb.spriteName = Model.Instance.D.DeckService.GetSoldierGraphicMaster(produceSoldierBuilding.SoldierTypeId).Graphic2D;
			soldierNameLabel.text = soldierMaster.Name;
			UpdateHandler = OnSoldierTrainUpdate;
			foreach (UIButtonAOE normalButton in NormalButtons)
			{
				normalButton.gameObject.SetActive(false);
			}
			shortenButton.gameObject.SetActive(true);
			trainNode.SetActive(true);
		}
		ButtonReposition();
	}

	private void OnSoldierTrainUpdate()
	{
		DataModel.IProduceSoldierBuilding produceSoldierBuilding = Model.Instance.D.City.GetProduceSoldierBuilding(TargetObject.BuildData.BuildingId);
		if (0 < produceSoldierBuilding.NumberNotReady)
		{
			// Shows the ready soldiers. For example, Number 10 with NumberNotReady 3 shows "7".
			countLabel.text = (produceSoldierBuilding.Number - produceSoldierBuilding.NumberNotReady).ToString();
			soldierTrainRemainTime.text = TimeFormat.BuildingTime(produceSoldierBuilding.RemainingTimeTotal);
		}
		else
		{
			// Once training ends the handler removes itself and closes the build menu, but only if
			// that menu is the current screen.
			UpdateHandler = null;
			if (Utility.IsCurrentScreen<HomeBuildMenuUI>())
			{
				(UISceneManager.Instance.Current as HomeBuildMenuUI).OnClose();
			}
		}
	}

	public override object GetGuideTarget()
	{
		// Two-entry list built from the normal buttons at indexes 1 and 2, with null when its
		// guard fails.
		return new List<object>
		{
			(NormalButtons.Count != 0) ? NormalButtons[1] : null,
			(NormalButtons.Count >= 2) ? NormalButtons[2] : null
		};
	}

	public override object GetTarget()
	{
		// Five slots in a fixed order: building, normal index 1, raising level, normal index 2,
		// and building again.
		return new List<object>
		{
			(BuildingButtons.Count != 0) ? BuildingButtons[0] : null,
			(NormalButtons.Count != 0) ? NormalButtons[1] : null,
			(RaisingLevelButtons.Count != 0) ? RaisingLevelButtons[0] : null,
			(NormalButtons.Count >= 2) ? NormalButtons[2] : null,
			(BuildingButtons.Count != 0) ? BuildingButtons[0] : null
		};
	}
}
