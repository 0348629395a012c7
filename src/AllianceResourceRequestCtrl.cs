/*
 * Dialog that asks the player's alliance for one of four resources. Choosing a resource tab stores
 * the type and enables the request button. The request posts an assist_request message with that
 * type. The result is a banner that closes the dialog and hands the returned posts to
 * AfterResourceRequested, a cooldown dialog, or an alliance-not-found dialog that clears the cache
 * and returns to the root screen.
 */
using System;
using System.Collections.Generic;
using DataModel;
using Sisters;
using UnityEngine;

public class AllianceResourceRequestCtrl : UISceneNode
{
	/// <summary>
	/// Lookup of UILabel and UIButtonAOE children by name, built lazily by the Map property on
	/// first use.
	/// </summary>
	private ComponentMap _map;

	[SerializeField]
	private UITab woodButton;

	[SerializeField]
	private UITab foodButton;

	[SerializeField]
	private UITab goldButton;

	[SerializeField]
	private UITab stoneButton;

	/// <summary>
	/// Null means no resource chosen yet; OnEnable resets it so a choice from an earlier opening is
	/// not reused.
	/// </summary>
	private GameElementType? selectedResource;

	/// <summary>
	/// Called with the returned board posts after a successful request, then cleared, so one
	/// assignment runs at most once.
	/// </summary>
	public Action<IList<AllianceBbs>> AfterResourceRequested;

	public override string Name
	{
		get
		{
			return "ResourceRequestDialog";
		}
	}

	public override UISceneAttributes Attributes
	{
		get
		{
			return UISceneAttributes.StrongDialog;
		}
	}

	private ComponentMap Map
	{
		get
		{
			if (_map == null)
			{
				_map = new ComponentMap(base.transform, typeof(UILabel), typeof(UIButtonAOE));
			}
			return _map;
		}
	}

	public GameElementType SelectedResource
	{
		// The incoming value is never null, so every assignment enables and brightens the request
		// button.
		set
		{
			selectedResource = value;
			if (selectedResource.HasValue)
			{
				Map.GetItem<UIButtonAOE>("RequestButton").SetBrightnessImmediate(true);
				Map.GetItem<UIButtonAOE>("RequestButton").isEnabled = true;
			}
		}
	}

	public override void OnBackKey()
	{
		OnCancelClick();
	}

	protected override void Awake()
	{
		base.Awake();
		EventDelegate.Add(woodButton.buttonEvent.onClick, OnWoodButtonClick);
		EventDelegate.Add(foodButton.buttonEvent.onClick, OnFoodButtonClick);
		EventDelegate.Add(goldButton.buttonEvent.onClick, OnGoldButtonClick);
		EventDelegate.Add(stoneButton.buttonEvent.onClick, OnStoneButtonClick);
		EventDelegate.Add(Map.GetItem<UIButtonAOE>("RequestButton").GetComponent<UIButtonEvent>().onClick, OnRequestClick);
		EventDelegate.Add(Map.GetItem<UIButtonAOE>("CancelButton").GetComponent<UIButtonEvent>().onClick, OnCancelClick);
	}

	/// <summary>
	/// Removes the same handlers that Awake added, using the same lookups.
	/// </summary>
	private void OnDestroy()
	{
		EventDelegate.Remove(woodButton.buttonEvent.onClick, OnWoodButtonClick);
		EventDelegate.Remove(foodButton.buttonEvent.onClick, OnFoodButtonClick);
		EventDelegate.Remove(goldButton.buttonEvent.onClick, OnGoldButtonClick);
		EventDelegate.Remove(stoneButton.buttonEvent.onClick, OnStoneButtonClick);
		EventDelegate.Remove(Map.GetItem<UIButtonAOE>("RequestButton").GetComponent<UIButtonEvent>().onClick, OnRequestClick);
		EventDelegate.Remove(Map.GetItem<UIButtonAOE>("CancelButton").GetComponent<UIButtonEvent>().onClick, OnCancelClick);
	}

	/// <summary>
	/// Runs each time the dialog is enabled. It shows the same constant assist amount on all four
	/// labels, clears every tab, disables and dims the request button, and clears the selection.
	/// </summary>
	private void OnEnable()
	{
		string amountText = Model.Instance.D.Constant.ALLIANCE_MEMBER_ASSIST_RESOURCE.ToString();
		Map.GetItem<UILabel>("WoodAmountLabel").text = amountText;
		Map.GetItem<UILabel>("FoodAmountLabel").text = amountText;
		Map.GetItem<UILabel>("GoldAmountLabel").text = amountText;
		Map.GetItem<UILabel>("StoneAmountLabel").text = amountText;
		woodButton.DisableAll();
		Map.GetItem<UIButtonAOE>("RequestButton").isEnabled = false;
		Map.GetItem<UIButtonAOE>("RequestButton").bright = false;
		woodButton.Value = false;
		foodButton.Value = false;
		goldButton.Value = false;
		stoneButton.Value = false;
		selectedResource = null;
	}

	private void OnRequestClick()
	{
		// Sends an empty message of type assist_request carrying the selected type. The callbacks
		// handle, in order, success, cooldown (shown with the remaining assist-request time) and
		// alliance not found.
		Model.Instance.D.AllianceService.SendBbsMessage(string.Empty, AllianceActivity.assist_request, selectedResource, delegate(IList<AllianceBbs> bbsList)
		{
			NotificationBanner.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_DIALOG_COMPLETE_RESOURCE_REQUEST_DES"), delegate
			{
				UISceneManager.Instance.RemoveScreen(false);
				// Null-checked and cleared after the call, so a caller's handler fires only once.
				if (AfterResourceRequested != null)
				{
					AfterResourceRequested(bbsList);
					AfterResourceRequested = null;
				}
			}, true);
		}, delegate
		{
			UICommonDialog.Show(string.Format(Model.Instance.D.UIDicMapping.Get("ALLIANCE_ERROR_DIALOG_RESOURCE_REQUEST_AGAIN_DES"), TimeFormat.RemainTime(Model.Instance.D.AllianceService.GetAssistRequestCoolingDown())), UICommonDialog.ButtonType.Positive, delegate
			{
				UISceneManager.Instance.RemoveScreen(false);
			}, true, null);
		}, delegate
		{
			UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("ALLIANCE_ERROR_DIALOG_ALLIANCE_NOT_FOUND_DES"), UICommonDialog.ButtonType.Positive, delegate
			{
				// The alliance no longer exists, so cached alliance data is dropped and the screen
				// stack returns to the root.
				Model.Instance.D.AllianceService.ClearAllianceCache();
				UISceneManager.Instance.RemoveUntilRoot(true, false);
			}, true, null);
		}, null, null, null);
	}

	private void OnCancelClick()
	{
		UISceneManager.Instance.RemoveScreen(false);
	}

	private void OnWoodButtonClick()
	{
		SelectedResource = GameElementType.wood;
	}

	private void OnFoodButtonClick()
	{
		SelectedResource = GameElementType.food;
	}

	private void OnGoldButtonClick()
	{
		SelectedResource = GameElementType.gold;
	}

	private void OnStoneButtonClick()
	{
		SelectedResource = GameElementType.stone;
	}
}
