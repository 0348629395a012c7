/*
 * Tutorial step that resumes the battle, takes the first player workshop, and in LateUpdate waits
 * for it to enter the producing state. It then waits half a second more of frame time before
 * pausing, setting IsComplete and firing the callback once. If no player workshop exists, the step
 * stays in its first phase.
 */
using BattleModel;
using System;
using UnityEngine;

public sealed class TutorialBattleWaitSpawnWeaponCommand : AbstractTutorialCommand
{
	private Action callback;

	private bool isComplete;

	private bool isHideWait;

	private BattleWorkshopModel workshop;

	private float time;

	private readonly float completeTime = 0.5f;

	public TutorialBattleWaitSpawnWeaponCommand(Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		this.callback = callback;
		isComplete = false;
	}

	public override bool NeedPreventDefault
	{
		get
		{
			return true;
		}
	}

	public override bool IsComplete
	{
		get
		{
			return isComplete;
		}
	}

	public override bool IsChangeSceen
	{
		get
		{
			return false;
		}
	}

	public override void SetUp()
	{
		base.SetUp();
		BattleMainModel.Instance.BattleResume();
		foreach (BattleBuildingModel buildingModel in BattleBuildingModel.BuildingModels)
		{
			if (buildingModel is BattleWorkshopModel && buildingModel.IsPlayerGroup())
			{
				workshop = (buildingModel as BattleWorkshopModel);
				break;
			}
		}
	}

	public override bool Complete()
	{
		if (base.Complete())
		{
			return true;
		}
		return false;
	}

	public override void LateUpdate()
	{
		base.LateUpdate();
		if (!isComplete)
		{
			if (!isHideWait)
			{
				SpawnWait();
			}
			else
			{
				HideWait();
			}
		}
	}

	private void SpawnWait()
	{
		// The workshop is matched by its action status alone, so one already producing at SetUp
		// passes on the first LateUpdate.
		if (workshop != null && workshop.BuildingActionStatus == BattleBuildingModel.ActionStatus.Producting)
		{
			isHideWait = true;
		}
	}

	private void HideWait()
	{
		if (time >= completeTime && !isComplete)
		{
			BattleMainModel.Instance.BattlePause();
			isComplete = true;
			if (callback != null)
			{
				callback();
			}
		}
		// time only advances in the second phase, so the 0.5 second delay starts once production
		// has been seen.
		time += Time.deltaTime;
	}
}
