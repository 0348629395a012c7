/*
 * Tutorial step that waits while the first sortied player hero walks to a manually ordered
 * position, with the camera kept on it. The constructor throws unless the hero, its display object
 * and a pending manual move position all exist. SetUp closes the hero ring menu and footer window
 * and resumes the battle. Update fires the callback once the move position has been cleared, and
 * Complete pauses the battle again.
 */
using BattleModel;
using System;
using UnityEngine;

public sealed class TutorialBattleWaitMoveHeroCommand : AbstractTutorialCommand
{
	private Action callback;

	private readonly BattleHeroModel TargetHeroModel;

	private readonly Battle.Hero TargetHeroObject;

	private bool isEnd;

	public TutorialBattleWaitMoveHeroCommand(Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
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
		// Update treats a missing move position as arrival. Without this check, the step would
		// finish on its first frame.
		if (!TargetHeroObject.ManualMovePosition.HasValue)
		{
			throw new UnityException("target hero manual move position is null...");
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
		if (Battle.UI.HeroRingMenu.Menu != null)
		{
			Battle.UI.HeroRingMenu.Menu.Close();
		}
		Battle.UI.BattleUIFooter.Instance.HideFooterWindow();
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
		if (!isEnd)
		{
			new Battle.CameraMoveForTargetCommand(TargetHeroModel.ModelKey, Battle.CameraMoveForTargetCommand.MoveTime.Immediate);
			// A cleared ManualMovePosition is taken to mean the ordered move has ended.
			if (!TargetHeroObject.ManualMovePosition.HasValue)
			{
				if (callback != null)
				{
					callback();
				}
				// Setting isEnd stops both the camera tracking and any further callbacks.
				isEnd = true;
			}
		}
	}
}
