/*
 * Tutorial step that waits until the first sortied player hero is within its maximum attack range
 * of its manually chosen target. The constructor throws unless the hero, its display object and a
 * manual target exist. It also switches that target, cast to a hero, into tutorial attack mode.
 * SetUp resumes the battle, Update follows the hero with the camera and checks the distance each
 * frame, and Complete pauses the battle.
 */
using BattleModel;
using System;
using UnityEngine;

public sealed class TutorialBattleWaitMoveTargetHeroCommand : AbstractTutorialCommand
{
	private Action callback;

	private int menuIndex;

	private readonly BattleHeroModel TargetHeroModel;

	private readonly Battle.Hero TargetHeroObject;

	private bool isEnd;

	public TutorialBattleWaitMoveTargetHeroCommand(Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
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
		(TargetHeroObject.ManualTarget as Battle.Hero).ChangeTutorialAtkMode();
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
		new Battle.CameraMoveForTargetCommand(TargetHeroModel.ModelKey, Battle.CameraMoveForTargetCommand.MoveTime.Immediate);
		BattleHeroModel heroModel = TargetHeroObject.HeroModel;
		// The range is read from the model every frame, so changes to the hero's maximum attack
		// range take effect.
		float attackRange = TargetHeroObject.HeroModel.ModelMaxAttackRange;
		BattleBasicModel battleBasicModel = null;
		if (TargetHeroObject.ManualTarget != null)
		{
			battleBasicModel = TargetHeroObject.ManualTarget.ModelAdaptor.BattleDataModel;
		}
		// The step also ends if the hero no longer has a manual target or that target has no data
		// model, so a lost target cannot hold the tutorial open.
		if (battleBasicModel == null || heroModel.CheckDistance(battleBasicModel.ModelKey, attackRange))
		{
			if (callback != null)
			{
				callback();
			}
			isEnd = true;
		}
	}
}
