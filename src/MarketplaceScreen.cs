/*
 * Marketplace screen where the player picks one resource to give and one to take. The amount given
 * moves in fixed lots, and the amount received is derived from the city's trade rate. Show
 * preloads the background texture through PreloadCommand, adds the screen and then calls Setup.
 * Setup snapshots the player's stock and the free storage for each resource, and every later clamp
 * checks against those snapshots. A trade calls TradeResource, refreshes the resource labels and
 * calls Setup again when the notification banner finishes. Choosing a giving type moves the taking
 * type off it when they clash and disables that taking button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Daughters;
using DataModel;
using ResourceType = DataModel.ResourceType;

public class MarketplaceScreen : UISceneNode
{
	/// <summary>
	/// UI Components
	/// </summary>
	[SerializeField] private UITextureBackground background;
	
	/// <summary>
	/// Sprite names swapped onto the selector sprites to mark them neutral or selected.
	/// </summary>
	[SerializeField] private string neutralButtonSprite;
	[SerializeField] private string selectedButtonSprite;

	[SerializeField] private UISprite givingWoodSprite;
	[SerializeField] private UISprite givingFoodSprite;
	[SerializeField] private UISprite givingGoldSprite;
	[SerializeField] private UISprite givingStoneSprite;
	[SerializeField] private UIButtonAOE givingMinusButton;
	[SerializeField] private UIButtonAOE givingPlusButton;

	[SerializeField] private UISprite takingWoodSprite;
	[SerializeField] private UISprite takingFoodSprite;
	[SerializeField] private UISprite takingGoldSprite;
	[SerializeField] private UISprite takingStoneSprite;
	[SerializeField] private UIButtonAOE takingWoodButton;
	[SerializeField] private UIButtonAOE takingFoodButton;
	[SerializeField] private UIButtonAOE takingGoldButton;
	[SerializeField] private UIButtonAOE takingStoneButton;

	[SerializeField] private UILabelAOE givingAmountLabel;
	[SerializeField] private UILabelAOE takingAmountLabel;
	[SerializeField] private UILabelAOE tradeRateLabel;

	[SerializeField] private UIButtonAOE tradeButton;

	private IDictionary<ResourceType, UISprite> givingSprites;
	private IDictionary<ResourceType, UISprite> takingSprites;
	private IDictionary<ResourceType, UIButtonAOE> takingButtons;
	
	/// <summary>
	/// Player stock taken at Setup, used as the upper bound on givingAmount.
	/// </summary>
	private IDictionary<ResourceType, int> owingResources;
	/// <summary>
	/// Free storage per resource: capacity minus stock, floored at 0. A capacity of 1000 with 1200
	/// held gives 0, so that resource cannot be taken.
	/// </summary>
	private IDictionary<ResourceType, int> takingLimit;
	
	/// Member Variables
	private string tradeRateTextTemplate;
	
	/// <summary>
	/// InitializeValue does not reset the selected types, so the current choice survives the Setup
	/// that follows a trade.
	/// </summary>
	private ResourceType givingType = ResourceType.WOOD;
	private int givingAmount;
	
	private ResourceType takingType = ResourceType.FOOD;
	private int takingAmount;

	private int tradeRate;
	
	/// <summary>
	/// Step sizes for long taps. Zero means the next long tap starts at minLot, and both are reset
	/// on every press event.
	/// </summary>
	private int additionAmount;
	private int subtractionAmount;
	private int minLot;
	/// <summary>
	/// minLot converted through the current trade rate. UpdateTakingAmount uses it to tell whether
	/// one more lot would overflow storage.
	/// </summary>
	private int takingMinLot;
	
	public override string Name
	{
		get { return "CITY_BUILDING_MARKETPLACE_TITLE"; }
	}

	public override UISceneAttributes Attributes
	{
		get { return UISceneAttributes.ButtonClose | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.SubRoot; }
	}

	public static void Show()
	{
		UISceneManager.Instance.ProcessLoadingIndicatorCommand(new PreloadCommand(), () => {
			UISceneManager.Instance.AddScreen("Prefabs/Marketplace/MarketplaceScreen", Daughters.CategoryEnum.Marketplace,
				(go) => {
					go.GetComponent<MarketplaceScreen>().Setup();
				});
		});
	}


	/// <summary>
	/// Setter
	/// </summary>
	private void Setup()
	{
		// Values come first because the type changes below read the resource snapshots and the
		// widget maps. Calling the change methods with the current types reapplies the selected
		// sprites and the disabled taking button after InitializeComponents reset everything to
		// neutral.
		InitializeValue();
		InitializeComponents();

		ChangeGivingType(givingType);
		ChangeTakingType(takingType);
	}
		
	private void InitializeValue()
	{
		givingAmount = 0;
		takingAmount = 0;
		tradeRateTextTemplate = DMUtility.GetDicMappedString("CITY_BUILDING_MARKETPLACE_RESOURCE_TRADE_RATIO_DES");

		additionAmount = 0;
		subtractionAmount = 0;
		
		minLot = Model.Instance.D.Constant.MARKETPLACE_GIVING_MIN_LOT;
		
		owingResources = new Dictionary<ResourceType, int> () {
			{ResourceType.WOOD, Model.Instance.D.PlayerService.Wood},
			{ResourceType.FOOD, Model.Instance.D.PlayerService.Food},
			{ResourceType.GOLD, Model.Instance.D.PlayerService.Gold},
			{ResourceType.STONE, Model.Instance.D.PlayerService.Stone},
		};
		
		takingLimit = new Dictionary<ResourceType, int> () {
			{ResourceType.WOOD, Math.Max(Model.Instance.D.City.Capacity.Wood - Model.Instance.D.PlayerService.Wood, 0)},
			{ResourceType.FOOD, Math.Max(Model.Instance.D.City.Capacity.Food - Model.Instance.D.PlayerService.Food, 0)},
			{ResourceType.GOLD, Math.Max(Model.Instance.D.City.Capacity.Gold - Model.Instance.D.PlayerService.Gold, 0)},
			{ResourceType.STONE, Math.Max(Model.Instance.D.City.Capacity.Stone - Model.Instance.D.PlayerService.Stone, 0)},
		};
	}

	private void InitializeComponents()
	{
		background.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-shop", CategoryEnum.Marketplace);
		
		givingSprites = new Dictionary<ResourceType, UISprite> () {
			{ResourceType.WOOD, givingWoodSprite},
			{ResourceType.FOOD, givingFoodSprite},
			{ResourceType.GOLD, givingGoldSprite},
			{ResourceType.STONE, givingStoneSprite}
		};
		
		takingSprites = new Dictionary<ResourceType, UISprite> () {
			{ResourceType.WOOD, takingWoodSprite},
			{ResourceType.FOOD, takingFoodSprite},
			{ResourceType.GOLD, takingGoldSprite},
			{ResourceType.STONE, takingStoneSprite}
		};
		
		takingButtons = new Dictionary<ResourceType, UIButtonAOE> () {
			{ResourceType.WOOD, takingWoodButton},
			{ResourceType.FOOD, takingFoodButton},
			{ResourceType.GOLD, takingGoldButton},
			{ResourceType.STONE, takingStoneButton}
		};
		
		// Every selector starts neutral and every taking button enabled, and ChangeGivingType then
		// disables the one matching the giving type.
		foreach (ResourceType resourceType in givingSprites.Keys)
		{
			givingSprites[resourceType].spriteName = neutralButtonSprite;
		}
		
		foreach (ResourceType resourceType in takingSprites.Keys)
		{
			takingSprites[resourceType].spriteName = neutralButtonSprite;
		}

		foreach (ResourceType resourceType in takingButtons.Keys)
		{
			takingButtons[resourceType].isEnabled = true;
			takingButtons[resourceType].SetBrightnessImmediate(true);
		}
	}
	
	private void ChangeGivingType(ResourceType newGivingType)
	{
		ResourceType prevGivingType = givingType;
		givingType = newGivingType;

		// Clamps the amount against the new resource's stock. The taking amount it computes uses
		// the old rate and is worked out again at the end of this method.
		UpdateGivingAmount();

		//changes button sprites
		givingSprites[prevGivingType].spriteName = neutralButtonSprite;
		givingSprites[givingType].spriteName = selectedButtonSprite;
		
		//changes taking button
		if (givingType == takingType)
		{
			if (givingType != ResourceType.WOOD)
				ChangeTakingType(ResourceType.WOOD);
			else
				ChangeTakingType(ResourceType.FOOD);
		}

		// The previous button is re-enabled before the new one is disabled, so when both types are
		// the same (as in Setup) the button ends up disabled.
		takingButtons[prevGivingType].isEnabled = true;
		takingButtons[prevGivingType].SetBrightnessImmediate(true);
		takingButtons[givingType].isEnabled = false;
		takingButtons[givingType].SetBrightnessImmediate(false);
		
		UpdateTradeRate();
		UpdateTakingAmount();
	}

	private void ChangeTakingType(ResourceType newTakingType)
	{
		ResourceType prevTakingType = takingType;
		takingType = newTakingType;
		
		takingSprites[prevTakingType].spriteName = neutralButtonSprite;
		takingSprites[takingType].spriteName = selectedButtonSprite;

		UpdateTradeRate();
		UpdateTakingAmount();
	}

	/// <summary>
	/// Trade Rate
	/// </summary>
	private void UpdateTradeRate()
	{
		tradeRate = Model.Instance.D.City.GetTradeRate(givingType, takingType);
		tradeRateLabel.Label.text = string.Format(tradeRateTextTemplate, (int)Permillion.ToPercenRate(tradeRate));
		// Example: with minLot 100 and a rate that Permillion.ToRate turns into 0.8, takingMinLot
		// is 80.
		takingMinLot = (int)(minLot * Permillion.ToRate(tradeRate));
	}

	/// <summary>
	/// Updaters
	/// </summary>
	private void UpdateGivingAmount()
	{
		int givingLimit = owingResources[givingType];
		
		// Removes whole lots until the amount fits the stock. With stock 250 and minLot 100, an
		// amount of 400 drops to 300 and then to 200.
		while (givingAmount > givingLimit)
		{
			givingAmount -= minLot;
		}
		
		if (givingAmount < 0)
		{
			givingAmount = 0;
		}
		
		givingAmountLabel.Label.text = givingAmount.ToString();
		
		UpdateTakingAmount();
	}
	
	private void UpdateTakingAmount()
	{
		// The cast truncates toward zero, so fractional amounts received are dropped.
		takingAmount = (int)(givingAmount * Permillion.ToRate(tradeRate));
		
		// When one more lot would overflow storage, giving is cut by lots until the taking amount
		// fits. Example: limit 150, rate 0.8, minLot 100, giving 200 gives taking 160, and 160 +
		// 80 > 150, so giving falls to 100 and taking to 80, and plus is disabled.
		if ((takingAmount + takingMinLot) > takingLimit[takingType])
		{
			while (takingAmount > takingLimit[takingType])
			{
				givingAmount -= minLot;

				takingAmount = (int)(givingAmount * Permillion.ToRate(tradeRate));
			}
			
			givingAmountLabel.Label.text = givingAmount.ToString();
			
			givingPlusButton.isEnabled = false;
			givingPlusButton.SetBrightnessImmediate(false);
		}
		else if ((givingAmount + minLot) > owingResources[givingType])
		{
			givingPlusButton.isEnabled = false;
			givingPlusButton.SetBrightnessImmediate(false);
		}
		else
		{
			givingPlusButton.isEnabled = true;
			givingPlusButton.SetBrightnessImmediate(true);
		}
		
		takingAmountLabel.Label.text = takingAmount.ToString();
		
		// At zero the trade button is only dimmed and stays clickable, and OnTradeButtonClick
		// answers that case with a dialog.
		if (givingAmount == 0)
		{
			givingMinusButton.isEnabled = false;
			givingMinusButton.SetBrightnessImmediate(false);
			tradeButton.SetBrightnessImmediate(false);
		}
		else
		{
			givingMinusButton.isEnabled = true;
			givingMinusButton.SetBrightnessImmediate(true);
			tradeButton.SetBrightnessImmediate(true);
		}
	}
	
	/// <summary>
	/// Event Handlers
	/// </summary>
	public void OnGivingWoodButtonClick()
	{
		ChangeGivingType(DataModel.ResourceType.WOOD);
	}
	
	public void OnGivingFoodButtonClick()
	{
		ChangeGivingType(DataModel.ResourceType.FOOD);
	}
	
	public void OnGivingGoldButtonClick()
	{
		ChangeGivingType(DataModel.ResourceType.GOLD);
	}
	
	public void OnGivingStoneButtonClick()
	{
		ChangeGivingType(DataModel.ResourceType.STONE);
	}
	
	public void OnTakingWoodButtonClick()
	{
		ChangeTakingType(DataModel.ResourceType.WOOD);
	}
	
	public void OnTakingFoodButtonClick()
	{
		ChangeTakingType(DataModel.ResourceType.FOOD);
	}
	
	public void OnTakingGoldButtonClick()
	{
		ChangeTakingType(DataModel.ResourceType.GOLD);
	}
	
	public void OnTakingStoneButtonClick()
	{
		ChangeTakingType(DataModel.ResourceType.STONE);
	}

	public void OnGivingMinusButtonClick()
	{
		givingAmount -= minLot;
		UpdateGivingAmount();
	}
	
	public void OnGivingMinusButtonLongTap()
	{
		if (subtractionAmount == 0)
			subtractionAmount = minLot;
		
		//About '10', over '10', change lot size
		else if (givingAmount % (subtractionAmount * 10) == 0)
			subtractionAmount = subtractionAmount * 10;

		givingAmount -= subtractionAmount;
		UpdateGivingAmount();
	}
	
	/// <summary>
	/// Runs on both press and release, since isDown is not checked, and resets both long-tap steps.
	/// </summary>
	public void OnGivingMinusButtonPress(bool isDown)
	{
		additionAmount = 0;
		subtractionAmount = 0;
	}
	
	public void OnGivingPlusButtonClick()
	{
		givingAmount += minLot;
		UpdateGivingAmount();
	}

	public void OnGivingPlusButtonLongTap()
	{
		if(additionAmount == 0)
			additionAmount = minLot;
		//About '10', over '10', change lot size
		else if( (givingAmount % (additionAmount * 10)) == 0)
			additionAmount = additionAmount * 10;

		givingAmount += additionAmount;
		UpdateGivingAmount();
	}
	
	public void OnGivingPlusButtonPress(bool isDown)
	{
		additionAmount = 0;
		subtractionAmount = 0;
	}
	
	public void OnTradeButtonClick()
	{
		if (givingAmount == 0) {
			UICommonDialog.Show(DMUtility.GetDicMappedString("CITY_ERROR_MARKETPLACE_SET_AMOUNT_DES"),
				UICommonDialog.ButtonStyle.Positive, 
				DMUtility.GetDicMappedString("CITY_ERROR_MARKETPLACE_SET_AMOUNT_OK"));
			return;
		}
		
		// Trades the displayed amounts. After the banner, Setup takes fresh snapshots of stock and
		// capacity.
		Model.Instance.D.City.TradeResource(givingType, givingAmount, takingType, takingAmount);
		UISceneManager.Instance.ResourcesUI.RefreshLabels();
		
		NotificationBanner.Show("CITY_BUILDING_MARKETPLACE_TRADE_FINISH_DES", Setup);
	}

	/// <summary>
	/// Counts the load requests it issues. isDone is true when every callback has fired, and also
	/// before Process runs, when both counts are zero.
	/// </summary>
	private class PreloadCommand : ILoadingIndicatorCommand
	{
		private int required;
		private int done;
		
		public bool isDone {
			get { return (required == done); }
		}
		
		public void Process()
		{
			// A texture that is already available is only reserved. Otherwise one asynchronous
			// load is queued, and its callback bumps done.
			if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-shop"))
			{ 
				required++;
				ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-shop", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, (type, name) => {
					done++;
				});
			}
		}
	}
}
