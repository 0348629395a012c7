/*
 * Drives a number spinner for training soldiers of one class at a production building. The
 * spinner's starting value is the largest count allowed by the pool vacancy, the building's
 * training limit and the player's resources. UpdateNumCallback clamps the chosen number, prices it
 * and flags a full pool. The click handler shows an error, a resource-buying dialog, or a
 * confirmation that starts training, closes the screens and calls the completion callback.
 */
using System;
using UnityEngine;

public class SoldierForTrainSpinner : ISoldierCountSpinner
{
	private DataModel.IProduceSoldierBuilding building = null;
	private DataModel.ISoldier soldier = null;
	private Action onCompleteCallback;
	private Action onActiveCallback;
	private Action onCloseCallback;

	/// <summary>
	/// This constructor leaves onCloseCallback unset, so OnClosedClick does nothing for objects
	/// built this way.
	/// </summary>
	public SoldierForTrainSpinner(DataModel.IProduceSoldierBuilding building, int classId, Action completeCallback = null)
	{
		this.building = building;

		if (completeCallback == null)
		{
			completeCallback = () => { };
		}
		onCompleteCallback = completeCallback;

		this.soldier = Model.Instance.D.DeckService.GetSoldier(classId);
	}

	public SoldierForTrainSpinner(){}

	public void Show(Action callback = null)
	{
		onActiveCallback = callback;

		// スピナーをだす
		UISceneManager.Instance.AddScreen(
			"Prefabs/SceneHome/UI/NodeSpinner",
			new TransitionBottom(),
			Daughters.CategoryEnum.Home,
			(obj) =>
			{
				SetupSpinner(obj.GetComponent<NodeSpinner>());
			});
	}

	public void OnActiveCallback()
	{
		if(onActiveCallback != null)
		{
			onActiveCallback();
		}
	}

	public void Setup(DataModel.IProduceSoldierBuilding building, int classId, Action completeCallback, Action closeCallback)
	{
		this.building = building;

		if (completeCallback == null)
		{
			completeCallback = () => { };
		}
		onCompleteCallback = completeCallback;
		onCloseCallback = closeCallback;

		this.soldier = Model.Instance.D.DeckService.GetSoldier(classId);
	}

	public void SetupSpinner(NodeSpinner spinner)
	{
		int totalSoldiers = Model.Instance.D.City.SoldierPoolVacancy;
		// The cap is the smaller of the building's training limit and the free pool slots; for
		// example, a limit of 10 and 4 free slots gives 4.
		int maxTrain = Mathf.Min(building.LimitTraining, totalSoldiers);

		int defaultMaxNum = this.GetTrainableSoldierNumber(maxTrain, building.GetCost(soldier.ID));

		if (!Model.Instance.D.PlayerService.IsTutorialClear)
		{
			// Before the tutorial is cleared, the start value ignores resources and uses the full
			// cap.
			defaultMaxNum = maxTrain;
		}

		spinner.Setup(
			NodeSpinner.ModeEnum.Resources,
			NodeSpinner.ButtonType.Positive,
			"icon-square-train",
			DMUtility.GetDicMappedString("CITY_BUILDING_DETAIL_MILITARY_UNIT_PRODUCE"),
			DMUtility.GetDicMappedString("CITY_BUILDING_CONFIRM_PRODUCE_MILITARY_UNIT_PRODUCE_TITLE"),
			DMUtility.GetDicMappedString("CITY_BUILDING_CONFIRM_PRODUCE_MILITARY_UNIT_POOL_SOLDIER_CURRENT"), "x " + Model.Instance.D.City.GetSoldierCount(soldier.ID),
			this,
			defaultMaxNum,
			1,
			maxTrain,
			false,
			true);
	}

	public int UpdateNumCallback(NodeSpinner spinner)
	{
		DataModel.DataModelComposition d = Model.Instance.D;
		int flag = 0;

		int totalSoldiers = d.City.SoldierPoolVacancy;

		// With a full pool the NO_ROOM flag is set, and OnSpinnerClick shows the pool limit
		// error.
		if (totalSoldiers == 0)
		{
			// With no free pool slots, maxTrain becomes 0, so currentNum is clamped to 0 and the
			// plus button turns off.
			flag |= NodeSpinner.NO_ROOM;
		}

		int maxTrain = Mathf.Min(building.LimitTraining, totalSoldiers);

		// Keeps the chosen number inside 0..maxTrain; for example, 7 becomes 4 when the cap is 4.
		spinner.currentNum = Mathf.Clamp(spinner.currentNum, 0, maxTrain);

		// The total cost is the per-soldier cost times the count; the ResourceSet multiply
		// operator is assumed.
		spinner.CostRes = building.GetCost(soldier.ID) * spinner.currentNum;

		// The plus button is toggled only when its state must change, disabled at the cap and
		// enabled below it.
		if (spinner.currentNum == maxTrain && spinner.IsPlusButtonEnable)
		{
			spinner.IsPlusButtonEnable = false;
		}
		else if (spinner.currentNum < maxTrain && !spinner.IsPlusButtonEnable)
		{
			spinner.IsPlusButtonEnable = true;
		}

		return flag;
	}

	public void OnSpinnerClick(NodeSpinner spinner)
	{
		int flag = spinner.UpdateNumLabels();

		// The pool check comes first, so a full pool shows the limit error even when resources are
		// also short.
		if (spinner.CheckFlag(flag, NodeSpinner.NO_ROOM))
		{
			var type = UICommonDialog.ButtonStyle.Positive;

			UICommonDialog.Show(
				DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_LIMIT_KEEP_SOLDIER_DES"),
				type,
				DMUtility.GetDicMappedString("CITY_ERROR_DIALOG_LIMIT_KEEP_SOLDIER_OK"),
				( (btnType) =>
				{
				}),
				true
			);
		}
		else if (spinner.CheckFlag(flag, NodeSpinner.RESOURCE_INSUFFICIENT))
		{
			Home.Util.OpenSimpleBuyingResourceDialog(
				Home.Util.ResourceBuyingMode.TrainSoldier,
				spinner.CostRes,
				() =>
				{
					// After a purchase, the whole click is retried, so the flags are evaluated
					// again against the new resources.
					OnSpinnerClick(spinner);
				});
		}
		else
		{
			spinner.ButtonEventEnable = false;

			bool isPositiveClick = false;
			string message = DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_PRODUCE_SOLDIER_DES");
			UICommonDialog.Show(
				string.Format(message, soldier.Name, spinner.currentNum),
				UICommonDialog.ButtonStyle.Negative, DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_PRODUCE_SOLDIER_NO"),
				UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("CITY_DIALOG_BUILDING_CONFIRM_PRODUCE_SOLDIER_OK"),
				(int btnType) =>
				{
					spinner.ButtonEventEnable = true;

					if (btnType == (int)(UICommonDialog.ButtonType.Positive))
					{
						building.StartTraining(soldier.ID, spinner.currentNum);
						// A local push notification is posted for the training end reported by the
						// city after training starts.
						LocalPushService.Post(Model.Instance.D.City.GetBuildingSoldiersTrainingEnd());
						Home.HomeCtrl.Instance.TrainSoldier(building.BuildingId, true);
						UISceneManager.Instance.ResourcesUI.RefreshLabels();
						isPositiveClick = true;
					}
				},
				true,
				() =>
				{
					// Screens are closed and completion is called only after the dialog finishes,
					// and only if Positive was chosen.
					if (isPositiveClick == true)
					{
						UISceneManager.Instance.RemoveUntilRoot(false);
						onCompleteCallback();
					}
				}
			);
		}
	}

	public void OnClosedClick()
	{
		if (onCloseCallback != null)
		{
			onCloseCallback();
		}
	}

	/// <summary>
	/// Lowers maxTrain to the count each resource can pay for, using integer division. Resources
	/// with zero cost are skipped, which also avoids dividing by zero. For example, with a cap of
	/// 20, a cost of 50 food and 10 gold, and 300 food and 1000 gold held, the result is min(20, 6,
	/// 100) = 6.
	/// </summary>
	private int GetTrainableSoldierNumber(int maxTrain, DataModel.ResourceSet soldierCost)
	{
		int count = maxTrain;
		DataModel.IPlayerService playerService = Model.Instance.D.PlayerService;

		if(soldierCost.Food > 0)
		{
			count = Math.Min(count, playerService.Food / soldierCost.Food);
		}

		if(soldierCost.Wood > 0)
		{
			count = Math.Min(count, playerService.Wood / soldierCost.Wood);
		}

		if(soldierCost.Gold > 0)
		{
			count = Math.Min(count, playerService.Gold / soldierCost.Gold);
		}

		if(soldierCost.Stone > 0)
		{
			count = Math.Min(count, playerService.Stone / soldierCost.Stone);
		}

		return count;
	}
}
