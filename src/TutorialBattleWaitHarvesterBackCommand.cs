/*
 * Tutorial step that resumes the battle and waits until any harvester reports the End status. It
 * then waits two more seconds of frame time before pausing the battle, marking itself complete and
 * firing the callback. IsComplete follows that flag, so the step stays open during both waits.
 */
using BattleModel;
using System;
using UnityEngine;

public sealed class TutorialBattleWaitHarvesterBackCommand : AbstractTutorialCommand
{
	private Action callback;

	private bool isComplete;

	private bool isWaitEffect;

	private BattleHarvesterModel harvesterModel;

	private float time;

	private readonly float completeTime = 2f;

	public TutorialBattleWaitHarvesterBackCommand(Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		this.callback = callback;
		isWaitEffect = false;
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
			if (isWaitEffect)
			{
				ShowEffectWait();
			}
			else
			{
				HarvestWait();
			}
		}
	}

	private void HarvestWait()
	{
		// Every harvester is scanned each frame, and no particular one is tracked: the first one
		// found with End status switches the step to the timed phase. An empty list keeps the step
		// waiting.
		foreach (BattleHarvesterModel harvesterModel in BattleHarvesterModel.HarvesterModels)
		{
			if (harvesterModel.Status == BattleHarvesterModel.HarvesterStatus.End)
			{
				isWaitEffect = true;
				break;
			}
		}
	}

	private void ShowEffectWait()
	{
		// The !isComplete guard, together with the check in Update, limits the callback to a
		// single call.
		if (time >= completeTime && !isComplete)
		{
			isComplete = true;
			BattleMainModel.Instance.BattlePause();
			if (callback != null)
			{
				callback();
			}
		}
		time += Time.deltaTime;
	}
}
