/*
 * Tutorial step that highlights the skill button of the hero ring menu and, when the step
 * completes, performs the skill for the first sortied player hero. The constructor resolves that
 * hero's display object up front and throws if there is no hero or display object. SetUp places
 * the highlight effect over the button. Complete then fires the button's click handlers and
 * advances the battle model by one zero-length step.
 */
using BattleModel;
using UnityEngine;

public sealed class TutorialBattleUseHeroSkillCommand : AbstractTutorialCommand
{
	private UIButtonAOE target;

	private readonly Battle.Hero targetHeroObject;

	public TutorialBattleUseHeroSkillCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		BattleHeroModel battleHeroModel = null;
		foreach (BattleHeroModel heroModel in BattleHeroModel.HeroModels)
		{
			if (heroModel.IsSortying() && heroModel.IsPlayerGroup())
			{
				battleHeroModel = heroModel;
				break;
			}
		}
		if (battleHeroModel == null)
		{
			throw new UnityException("is not sortie hero.");
		}
		Battle.DisplayObject displayObject = Battle.DisplayObject.GetDisplayObject(battleHeroModel);
		if (displayObject == null)
		{
			throw new UnityException("displayobject is null");
		}
		targetHeroObject = displayObject as Battle.Hero;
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
		target = Battle.UI.HeroRingMenu.Menu.GetSkillButton();
		if (!(target != null))
		{
			return;
		}
		Vector3 localPosition = target.transform.localPosition;
		// Adds the local positions of each parent up to the UI scene root, which gives the
		// button's offset in root space. Only translations are summed, so parent scale and
		// rotation are not applied.
		for (Transform transform = target.transform; transform != UISceneManager.Instance.Root.transform; transform = transform.parent)
		{
			localPosition += transform.parent.localPosition;
		}
		CloneTarget(target);
		ShowEffect(localPosition, Quaternion.Euler(0f, 180f, 0f));
	}

	public override bool Complete()
	{
		if (base.Complete())
		{
			EventDelegate.Execute(target.buttonEvent.onClick);
			targetHeroObject.OnDeviateOutOfSelect();
			// Re-applies the hero model's current attack target to the display hero after the
			// skill click has been handled.
			targetHeroObject.SetAttackTargets(targetHeroObject.HeroModel.AttackTarget);
			// Resuming, executing a zero-length step and pausing again lets the model process the
			// skill and target changes once, while the battle otherwise stays paused.
			BattleMainModel.Instance.BattleResume();
			BattleMainModel.Instance.Execute(0f);
			BattleMainModel.Instance.BattlePause();
			return true;
		}
		return false;
	}
}
