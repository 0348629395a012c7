/*
 * Tutorial step that resumes the battle and waits until the first sortied player hero's manual
 * target has dropped to half health or less. The constructor throws unless the hero, its display
 * object and a manual target exist. Update checks the target's health each frame, and Complete
 * pauses the battle.
 */
using BattleModel;
using System;
using UnityEngine;

public sealed class TutorialBattleWaitWarHeroCommand : AbstractTutorialCommand
{
	private Action callback;

	private readonly BattleHeroModel TargetHeroModel;

	private readonly Battle.Hero TargetHeroObject;

	private bool isEnd;

	public TutorialBattleWaitWarHeroCommand(Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		this.callback = callback;
		foreach (BattleHeroModel heroModel in BattleHeroModel.HeroModels)
		{
			if (heroModel.IsSortying() && heroModel.IsPlayerGroup())
			{
				TargetHeroModel = heroModel;
				break;
			}
		}
		if (TargetHeroModel == null)
		{
			throw new UnityException("target hero model is not found...");
		}
		Battle.DisplayObject displayObject = Battle.DisplayObject.GetDisplayObject(TargetHeroModel);
		TargetHeroObject = displayObject as Battle.Hero;
		if (null == TargetHeroObject)
		{
			throw new UnityException("target hero object is not found...");
		}
		if (null == TargetHeroObject.ManualTarget)
		{
			throw new UnityException("target hero manual target is null...");
		}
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
			return true;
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
		SetTapArea(Vector3.zero, Vector3.zero);
	}

	public override bool Complete()
	{
		if (base.Complete())
		{
			BattleMainModel.Instance.BattlePause();
			return true;
		}
		return false;
	}

	public override void Update()
	{
		base.Update();
		if (isEnd)
		{
			return;
		}
		BattleBasicModel battleBasicModel = null;
		if (TargetHeroObject.ManualTarget != null)
		{
			battleBasicModel = TargetHeroObject.ManualTarget.ModelAdaptor.BattleDataModel;
		}
		// HPPercent is compared as a fraction against 0.5: a value of 0.5 ends the step and 0.51
		// does not. A lost target also ends the step, and isEnd keeps the callback to one call.
		if (battleBasicModel == null || battleBasicModel.HPPercent <= 0.5)
		{
			if (callback != null)
			{
				callback();
			}
			isEnd = true;
		}
	}
}
