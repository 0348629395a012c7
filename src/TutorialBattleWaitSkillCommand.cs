/*
 * Tutorial step that resumes the battle and waits for the first sortied player hero's manual
 * target to leave the battle. The constructor throws unless the hero, its display object and a
 * manual target exist. Update checks the target each frame, and Complete pauses the battle.
 */
using BattleModel;
using System;
using UnityEngine;

public sealed class TutorialBattleWaitSkillCommand : AbstractTutorialCommand
{
	private Action callback;

	private int menuIndex;

	private readonly BattleHeroModel TargetHeroModel;

	private readonly Battle.Hero TargetHeroObject;

	public TutorialBattleWaitSkillCommand(Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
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
		BattleBasicModel battleBasicModel = null;
		if (TargetHeroObject.ManualTarget != null)
		{
			battleBasicModel = TargetHeroObject.ManualTarget.ModelAdaptor.BattleDataModel;
		}
		// The target counts as gone when the hero has no manual target, the target has no data
		// model, or that model no longer has a display object. No flag is set here, so the
		// callback is called on each Update for as long as this condition holds.
		if ((battleBasicModel == null || Battle.DisplayObject.GetDisplayObject(battleBasicModel) == null) && callback != null)
		{
			callback();
		}
	}
}
