/*
 * Drives a number spinner for dismissing soldiers of one type. Show adds the spinner screen and
 * fills it with the city's current count for that type. The click handler asks for confirmation,
 * removes the chosen number of soldiers, and then closes screens differently depending on how the
 * object was set up. When set up through Setup, the list path waits briefly before removing the
 * panel and showing the finish banner. A dialog-close callback runs the banner step only after a
 * positive choice has been recorded.
 */
using System;
using System.Collections;
using UnityEngine;

public class SoldierForDismissSpinner : ISoldierCountSpinner
{
	private int currentSoldierTypeId;
	private Action onDismissCustomCallback;
	private Action onCompleteCallback;
	private Action onActiveCallback;
	private Action onCloseCallback;
	private bool isCallFromSoldierList;

	/// <summary>
	/// The constructor does not set isCallFromSoldierList, so objects built this way take the
	/// RemoveUntilRoot path after a dismissal.
	/// </summary>
	public SoldierForDismissSpinner(int soldierTypeId, Action dissmissCustomCallback, Action completeCallback, Action closeCallback)
	{
		this.currentSoldierTypeId = soldierTypeId;
		this.onDismissCustomCallback = dissmissCustomCallback;
		if (completeCallback == null)
		{
			// A missing completion callback becomes an empty action, because the notification
			// banner receives it directly.
			completeCallback = () => { };
		}
		this.onCompleteCallback = completeCallback;
		this.onCloseCallback = closeCallback;
	}
	public SoldierForDismissSpinner(){}

	public void Setup(int soldierTypeId, Action dissmissCustomCallback, Action completeCallback, Action closeCallback)
	{
		// Marks the soldier-list path: one screen is removed and the banner is delayed through
		// waitToClearPanel.
		isCallFromSoldierList = true;
		this.currentSoldierTypeId = soldierTypeId;
		this.onDismissCustomCallback = dissmissCustomCallback;
		if(completeCallback == null)
		{
			completeCallback = () => { };
		}
		this.onCompleteCallback = completeCallback;
		this.onCloseCallback = closeCallback;
	}

	public void Show(Action callback = null)
	{
		onActiveCallback = callback;

		// スピナーをだす
		UISceneManager.Instance.AddScreen(
			"Prefabs/SceneHome/UI/NodeSpinner",
			new TransitionBottom(),
			Daughters.CategoryEnum.Home,
			(go) =>
			{
				SetupSpinner(go.GetComponent<NodeSpinner>());
			});
	}

	public void OnActiveCallback()
	{
		if(onActiveCallback != null)
		{
			onActiveCallback();
		}
	}

	public void SetupSpinner(NodeSpinner spinner)
	{
		// Count of this soldier type now in the city, shown in the label as "x N".
		int totalSoldier = Model.Instance.D.City.GetSoldierCount(currentSoldierTypeId);
		spinner.Setup(
			NodeSpinner.ModeEnum.Dismiss,
			NodeSpinner.ButtonType.Negative,
			"icon-square-dismiss-soldier", DMUtility.GetDicMappedString("CITY_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_REMOVE"),
			DMUtility.GetDicMappedString("CITY_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_PRODUCE_TITLE"),
			DMUtility.GetDicMappedString("CITY_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_POOL_SOLDIER_CURRENT"), "x " + totalSoldier,
			this,
			1,
			1,
			totalSoldier,
			true,
			false);
	}

	public int UpdateNumCallback(NodeSpinner spinner)
	{
		// Returns no flags, so dismissal raises neither the room error nor the resource error.
		return 0;
	}

	public void OnClosedClick()
	{
		if (onCloseCallback != null)
		{
			onCloseCallback();
		}
	}

	public void OnSpinnerClick(NodeSpinner spinner)
	{
		spinner.UpdateNumLabels();
		spinner.ButtonEventEnable = false;

		// Captured by both lambdas: the button handler sets it, and the close handler reads it to
		// decide whether the banner runs.
		bool isPositiveClick = false;
		var message = Model.Instance.D.UIDicMapping.Get("CITY_DIALOG_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_DES");
		var soldierName = Model.Instance.D.DeckService.GetSoldier(currentSoldierTypeId).Name;

		UICommonDialog.Show(
			string.Format(message,
			soldierName,
			spinner.currentNum),
			UICommonDialog.ButtonStyle.Negative,
			DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_NO"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_REMOVE_MILITARY_UNIT_OK"),
			(index) =>
			{
				spinner.ButtonEventEnable = true;
				// OKを選んだら
				if (index == 1)
				{
					// Soldiers are reduced first, then the field display and the spinner are reset
					// to zero before any screen is closed.
					Model.Instance.D.City.ReduceSoldiers(currentSoldierTypeId, spinner.currentNum);
					Home.HomeCtrl.Instance.ObjManager.UpdateSoldier();
					spinner.currentNum = 0;
					spinner.UpdateNumLabels();

					if (onDismissCustomCallback != null)
					{
						onDismissCustomCallback();
					}

					isPositiveClick = true;
					if (isCallFromSoldierList)
					{
						UISceneManager.Instance.RemoveScreen(false);
					}
					else
					{
						UISceneManager.Instance.RemoveUntilRoot(false);
					}
				}
				else
				{
					// Choosing No removes only the top screen.
					UISceneManager.Instance.RemoveScreen(false);
				}
			},
			false,
			() =>
			{
				if (isPositiveClick)
				{
					if (isCallFromSoldierList)
					{
						ResourceManager.LaunchCoroutine(waitToClearPanel());
					}
					else
					{
						NotificationBanner.Show(DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_FINISH_REMOVE_MILITARY_UNIT_DES"), onCompleteCallback, true);
					}
				}
			});
	}

	IEnumerator waitToClearPanel()
	{
		// A half-second wait runs before the panel is removed; then the banner is shown and the
		// close callback is called.
		yield return new WaitForSeconds(0.5f);
		UISceneManager.Instance.RemoveScreen(false);
		NotificationBanner.Show(DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_FINISH_REMOVE_MILITARY_UNIT_DES"), onCompleteCallback, true);
		onCloseCallback();
	}
}
