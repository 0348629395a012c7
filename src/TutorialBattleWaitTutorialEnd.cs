/*
 * Final tutorial step. SetUp finds the enemy army's garrison, throwing if there is none, clears
 * the tap area and starts the tutorial pre-battle flow. Update waits until that garrison is dead,
 * then starts the last-condition effect, using the first win condition that targets an enemy
 * garrison. The effect's end handler pauses the battle and fires the callback. Unlike the other
 * wait steps, NeedPreventDefault is false here.
 */
using System;
using System.Collections.Generic;
using BattleModel;
using DataModel;
using UnityEngine;

public class TutorialBattleWaitTutorialEnd : AbstractTutorialCommand
{
	private BattleGarrisonModel enemyGarrison;

	private Action callback;

	private bool isStartBuildingDestroyEffect;

	public TutorialBattleWaitTutorialEnd(Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
		this.callback = callback;
		isStartBuildingDestroyEffect = false;
	}

	public override bool NeedPreventDefault
	{
		get
		{
			return false;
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
		enemyGarrison = BattleGarrisonModel.Get(BattleCondition.EnemyArmy.GroupID);
		if (enemyGarrison == null)
		{
			throw new UnityException("enemy garrison model is null...");
		}
		SetTapArea(Vector3.zero, Vector3.zero);
		Battle.BattleBaseCtrl.NormalInstance.TutorialPreBattleStart();
	}

	public override void Update()
	{
		// Once the effect has started, Update returns before base.Update, so the base class's
		// per-frame work stops too.
		if (isStartBuildingDestroyEffect)
		{
			return;
		}
		base.Update();
		// A null garrison reference is treated the same as a dead garrison.
		if (!(enemyGarrison == null) && !enemyGarrison.ParameterModel.IsDead)
		{
			return;
		}
		if (!isStartBuildingDestroyEffect)
		{
			isStartBuildingDestroyEffect = true;
			StartDestroyEffect();
		}
	}

	private void StartDestroyEffect()
	{
		BattleWinLoseCondition sendCondition = null;
		List<ICampaignCondition> asyncBattleWinConditions = Model.Instance.D.BattleService.AsyncBattleWinConditions;
		int i = 0;
		// The win conditions are searched in order, and the index passed along is the matching
		// condition's position in that list.
		for (int count = asyncBattleWinConditions.Count; i < count; i++)
		{
			ICampaignCondition campaignCondition = asyncBattleWinConditions[i];
			if (campaignCondition.TargetType == Sisters.CampaignTargetType.enemy_garrison)
			{
				sendCondition = new BattleWinLoseCondition(campaignCondition, i);
				break;
			}
		}
		sendCondition.SendModel = enemyGarrison;
		// OnEffectEnd is passed as the completion handler, so the pause and callback happen only
		// when the effect finishes.
		Battle.BattleBaseCtrl.NormalInstance.StartTutorialLastConditoionEffect(sendCondition, OnEffectEnd, true);
	}

	private void OnEffectEnd()
	{
		BattleMainModel.Instance.BattlePause();
		if (callback != null)
		{
			callback();
		}
	}
}
