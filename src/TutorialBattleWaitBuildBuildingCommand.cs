/*
 * Tutorial step that resumes the battle and waits for the first player building under construction
 * to finish, then waits half a second more before pausing and reporting through the callback.
 * Update runs in two phases selected by isHideWait: BuildWait polls for completion, and HideWait
 * counts frame time. IsComplete stays false until the callback point.
 */
using BattleModel;
using System;
using UnityEngine;

public sealed class TutorialBattleWaitBuildBuildingCommand : AbstractTutorialCommand
{
	private Action callback;

	private bool isComplete;

	private BattleBuildingModel buildingModel;

	private bool isHideWait;

	private float time;

	private readonly float completeTime = 0.5f;

	public TutorialBattleWaitBuildBuildingCommand(Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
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
		// The building is chosen once, at SetUp. If no player building is under construction at
		// that moment, buildingModel stays null and the step never leaves the first phase.
		foreach (BattleBuildingModel buildingModel in BattleBuildingModel.BuildingModels)
		{
			if (buildingModel.IsConstruction() && buildingModel.IsPlayerGroup())
			{
				this.buildingModel = buildingModel;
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

	public override void Update()
	{
		base.Update();
		if (!isComplete)
		{
			if (!isHideWait)
			{
				BuildWait();
			}
			else
			{
				HideWait();
			}
		}
	}

	private void BuildWait()
	{
		if (buildingModel != null && buildingModel.IsCompletion())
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
		// time only grows in the second phase, so the 0.5 second delay is measured from the frame
		// after completion was first seen.
		time += Time.deltaTime;
	}
}
