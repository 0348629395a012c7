/*
 * Offers to buy a building's missing resources with gems and at once shorten its construction or
 * level-up. Show first preloads the thumbnail atlas bundle behind a loading indicator. It then
 * adds the dialog screen and calls Init, which copies the costs, building and callbacks into
 * fields and fills the labels. OnPurchaseButtonClicked checks storage capacity, the same-time
 * build limit and the gem balance in turn before it shortens time, buys the resources and runs
 * onPurchased once. isShow is set only when the dialog turns active, so onTurnedHidden runs on
 * hide only after the dialog was really shown.
 */
using System;
using Home;
using UnityEngine;

public class BuildShortenResBuyDialog : UISceneNode
{
	/// <summary>
	/// Counts queued loads against finished ones. If the bundle needs no load, required stays 0 and
	/// isDone is true at once.
	/// </summary>
	private class PreloadCommand : ILoadingIndicatorCommand
	{
		private readonly string atlasBundleName;

		private int required;

		private int done;

		public bool isDone
		{
			get
			{
				return done == required;
			}
		}

		public PreloadCommand(string atlasBundleName)
		{
			this.atlasBundleName = atlasBundleName;
		}

		public void Process()
		{
			// Only when ReserveIfContains returns false is one asynchronous load queued and
			// counted. Each queued load later raises done through LoadComplete.
			if (!ResourceManager.ReserveIfContains(atlasBundleName))
			{
				required++;
				ResourceManager.AddLoadRequest<GameObject>(atlasBundleName, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.Medium, LoadComplete);
			}
		}

		/// <summary>
		/// Ignores the loaded type and name; it only advances the finished count.
		/// </summary>
		private void LoadComplete(Type t, string n)
		{
			done++;
		}
	}

	[SerializeField] private UILabel costValue;

	[SerializeField] private UILabel currentValue;

	[SerializeField] private UILabel woodLabel;

	[SerializeField] private UILabel foodLabel;

	[SerializeField] private UILabel goldLabel;

	[SerializeField] private UILabel stoneLabel;

	[SerializeField] private UILabel shortenLabel;

	[SerializeField] private UILabel description;

	[SerializeField] private UIButtonAOE closeButton;

	[SerializeField] private UISprite thumbnailSprite;

	private int costGem;

	private int currentGem;

	private DataModel.ResourceSet costRes;

	private Action onPurchased;

	/// <summary>
	/// Show passes false, so dialogs opened through Show stay on screen after a purchase.
	/// </summary>
	private bool isAutoClose;

	private Action onTurnedHidden;

	private bool isShow;

	private DataModel.IBuilding shortenBuilding;

	/// <summary>
	/// Snapshot of the building status taken in Init. It only picks the error text, while the
	/// purchase switch reads the live Status.
	/// </summary>
	private Sisters.BuildingStatus shortenBuildingStatus;

	public override string Name
	{
		get
		{
			return "ResourcePurchase";
		}
	}

	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.StrongDialog;
		}
	}

	/// <summary>
	/// Init runs only after the loading indicator reports the preload command done, so the atlas
	/// named by atlasBundleName can be fetched in Init.
	/// </summary>
	public static void Show(DataModel.IBuilding shortenBuilding, DataModel.ResourceSet resCost, int totalGemCost, string atlasBundleName, string spriteName, Action onPurchased, Action onTurnedHidden = null)
	{
		PreloadCommand command = new PreloadCommand(atlasBundleName);
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, delegate
		{
			UISceneManager.Instance.AddScreen("Prefabs/SceneHome/UI/BuildShortenResBuyDialog", new TransitionDialog(), Daughters.CategoryEnum.Common, delegate(GameObject go)
			{
				BuildShortenResBuyDialog component4 = go.GetComponent<BuildShortenResBuyDialog>();
				string dicMappedString = DMUtility.GetDicMappedString("CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_TEXT");
				// Title is "Name Lv.Level", and the gem balance is read once here from
				// VirtualMoney.
				component4.Init(shortenBuilding, shortenBuilding.Name + " Lv." + shortenBuilding.Level, string.Format(dicMappedString, shortenBuilding.Name, shortenBuilding.Level), resCost, totalGemCost, Model.Instance.D.PlayerService.VirtualMoney, onPurchased, false, onTurnedHidden, atlasBundleName, spriteName);
			});
		});
	}

	public void Init(DataModel.IBuilding shortenBuilding, string shortenBuildingName, string description, DataModel.ResourceSet resource, int costGem, int currentGem, Action onPurchased, bool isAutoClose = true, Action onTurnedHidden = null, string thumnailAtlasName = null, string thumnailSpriteName = null)
	{
		this.costGem = costGem;
		this.currentGem = currentGem;
		costRes = resource;
		this.onPurchased = onPurchased;
		this.shortenBuilding = shortenBuilding;
		shortenBuildingStatus = shortenBuilding.Status;
		costValue.text = costGem.ToString();
		currentValue.text = currentGem.ToString();
		woodLabel.text = resource.Wood.ToString();
		// Each resource label starts in the warning colour and turns dark brown when its amount is
		// zero. For example, Wood 0 is shown dark brown and Wood 150 in warning colour.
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
		shortenLabel.text = shortenBuildingName;
		this.description.text = description;
		this.isAutoClose = isAutoClose;
		this.onTurnedHidden = onTurnedHidden;
		// Fetches the atlas that Show preloaded under the same bundle name.
		thumbnailSprite.atlas = ResourceManager.Get<GameObject>(thumnailAtlasName, Daughters.CategoryEnum.Default).GetComponent<UIAtlas>();
		thumbnailSprite.spriteName = thumnailSpriteName;
		// Cleared here and set in OnActive, so a hide before activation skips onTurnedHidden.
		isShow = false;
	}

	/// <summary>
	/// Checks run in order: resource purchase status, then the same-time build limit, then the gem
	/// balance. Only when all pass does the purchase go through.
	/// </summary>
	public void OnPurchaseButtonClicked()
	{
		DataModel.BuyResourceStatus statusBuyResource = Model.Instance.D.PlayerService.GetStatusBuyResource(costRes);
		if (statusBuyResource == DataModel.BuyResourceStatus.NOT_AVAILABLE || statusBuyResource == DataModel.BuyResourceStatus.CAPACITY_OVER)
		{
			UICommonDialog.Show(DMUtility.GetDicMappedString("COMMON_DIALOG_ERROR_LIGHT_BUY_STOREHOUSE_UPGRADE_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("COMMON_DIALOG_ERROR_LIGHT_BUY_STOREHOUSE_UPGRADE_OK"), delegate
			{
			});
		}
		else if (!Model.Instance.D.City.IsMaxSameTimeBuildNum())
		{
			// Reached when the city is not at its maximum of simultaneous builds; the text is
			// chosen from the status captured at Init.
			if (shortenBuildingStatus == Sisters.BuildingStatus.RAISING_LEVEL)
			{
				UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_BUILDING_LEVEL_UP_FINISHED_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_BUILDING_LEVEL_UP_FINISHED_OK"));
			}
			else
			{
				UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_BUILDING_FINISHED_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_BUILDING_FINISHED_OK"));
			}
		}
		else if (costGem > currentGem)
		{
			// Uses the balance captured at Init. For example, a cost of 50 with 30 gems opens the
			// virtual money purchase for 50.
			SimpleBuyingDialog.ShowVirtualMoney(costGem);
		}
		else
		{
			// Any status other than UNDER_CONSTRUCTION keeps the level-up type.
			ShortenType type = ShortenType.RasingLevel;
			switch (shortenBuilding.Status)
			{
			case Sisters.BuildingStatus.UNDER_CONSTRUCTION:
				type = ShortenType.Building;
				break;
			case Sisters.BuildingStatus.RAISING_LEVEL:
				type = ShortenType.RasingLevel;
				break;
			}
			// Time is shortened on the data and the scene object first; the resources are bought
			// and the header labels refreshed after.
			shortenBuilding.ShortenTime();
			BuildingObject buildingObject = Home.HomeCtrl.Instance.ObjManager.GetBuildingObject(shortenBuilding.BuildingId);
			buildingObject.OnShortenTime(type);
			Model.Instance.D.PlayerService.BuyResource(costRes);
			UISceneManager.Instance.ResourcesUI.RefreshLabels();
			if (onPurchased != null)
			{
				onPurchased();
				// Cleared after the call so a repeated click cannot run the callback twice.
				onPurchased = null;
			}
			if (isAutoClose)
			{
				UISceneManager.Instance.RemoveUntilRoot();
				UISceneManager.Instance.ResourcesUI.RemoveHeader(false);
			}
		}
	}

	public void OnCancelButtonClicked()
	{
		UISceneManager.Instance.RemoveScreen();
	}

	public override void OnBackKey()
	{
		OnCancelButtonClicked();
	}

	protected override void OnHidden()
	{
		base.OnHidden();
		if (isShow && onTurnedHidden != null)
		{
			onTurnedHidden();
		}
	}

	protected override void OnShowing()
	{
		base.OnShowing();
		// The close button stays disabled and dimmed until the tutorial is cleared.
		bool isTutorialClear = Model.Instance.D.PlayerService.IsTutorialClear;
		closeButton.isEnabled = isTutorialClear;
		closeButton.SetBrightnessImmediate(isTutorialClear);
	}

	protected override void OnActive()
	{
		base.OnActive();
		isShow = true;
	}
}
