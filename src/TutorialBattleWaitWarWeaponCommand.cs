/*
 * Keeps the battle running and the camera on the player's first weapon until the first enemy
 * garrison dies. It then plays the tutorial's last-condition destroy effect and reports through
 * the callback. The constructor picks the weapon and the garrison, and throws if either is
 * missing. Update keeps the camera on the weapon and counts down a delay after the garrison dies.
 * StartDestroyEffect builds the condition that drives the effect, and OnEffectEnd fires the
 * callback and sets isEnd, which stops all later Update work.
 */
using System;
using System.Collections.Generic;
using BattleModel;
using Battle;
using DataModel;
using UnityEngine;

/// <summary>
/// 守り陥落まで待つ
/// </summary>
public sealed class TutorialBattleWaitWarWeaponCommand : AbstractTutorialCommand
{
	Action callback;
    readonly BattleWeaponModel TargetWeaponModel;
    readonly BattleBuildingModel enemyTargetBuildingModel;
    bool isEnd;

    bool isStartBuildingDestroyEffect;
    /// <summary>
    /// Seconds to wait once the garrison is dead before the destroy effect starts. It only counts
    /// down while the garrison is dead, so at 60 fps (deltaTime about 0.0167) the effect begins
    /// roughly 90 frames after death.
    /// </summary>
    float effectStartDelay = 1.5f;

	public TutorialBattleWaitWarWeaponCommand(Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
        : base(node, button, effectRoot, 0)
	{
		this.callback = callback;

        // The null test in the condition always passes, because the loop breaks on the first
        // assignment. In effect this takes the first player-group weapon.
        foreach (var weaponModel in BattleWeaponModel.WeaponModels)
        {
            //自分の兵器
            if (weaponModel.IsPlayerGroup() &&
                this.TargetWeaponModel == null)
            {
                TargetWeaponModel = weaponModel;
                break; // とりあえず始めに見つかったものを対象にしよう
            }
        }

        if (this.TargetWeaponModel == null)
        {
            throw new UnityException("target weapon model is not found...");
        }

        // Same first-match rule for buildings: the first enemy-group entry among the Garrisons
        // dictionary's values.
        foreach (var model in BattleGarrisonModel.Garrisons.Values)
        {
            // 敵の建物
            if (model.IsEnemyGroup() &&
                this.enemyTargetBuildingModel == null)
            {
                enemyTargetBuildingModel = model;
                break;
            }
        }

        if (this.enemyTargetBuildingModel == null)
		{
			throw new UnityException("enemy target building model is not found...");
		}

        isStartBuildingDestroyEffect = false;
    }

    public override bool NeedPreventDefault { get { return true; } }
    
    public override bool IsComplete { get { return true; } }

    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp()
    {
        base.SetUp();
        BattleMainModel.Instance.BattleResume();
        this.SetTapArea(Vector3.zero, Vector3.zero);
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

    /// <summary>
    /// Update
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (isEnd)
        {
            return;
        }

        // A camera command aimed at the weapon's model key, with an immediate move, is created on
        // every Update until isEnd is set.
        new CameraMoveForTargetCommand(TargetWeaponModel.ModelKey, CameraMoveForTargetCommand.MoveTime.Immediate);

        if (null == enemyTargetBuildingModel || enemyTargetBuildingModel.ParameterModel.IsDead)
        {
            // This branch is reached on every frame while the garrison stays dead; the flag makes
            // the effect start only once.
            if (!isStartBuildingDestroyEffect)
            {
                effectStartDelay -= Time.deltaTime;
                if (effectStartDelay < 0)
                {
                    isStartBuildingDestroyEffect = true;
                    // 建築破壊演出開始
                    StartDestroyEffect();
                }
            }

        }
	}

    void StartDestroyEffect()
    {
        BattleWinLoseCondition loseCondition = null;
        List<ICampaignCondition> list = Model.Instance.D.BattleService.AsyncBattleWinConditions;
        // Picks the first win condition whose target type is enemy_garrison and builds the
        // condition from it together with its list index.
        for (int i = 0, count = list.Count; i < count; i++)
        {
            ICampaignCondition condition = list[i];
            if (condition.TargetType != Sisters.CampaignTargetType.enemy_garrison)
            {
                continue;
            }

            loseCondition = new BattleWinLoseCondition(condition, i);
            break;
        }

        // Hands the effect the garrison chosen in the constructor as the model to show.
        loseCondition.SendModel = enemyTargetBuildingModel;
        BattleBaseCtrl.NormalInstance.StartTutorialLastConditoionEffect(loseCondition, OnEffectEnd);
    }

    void OnEffectEnd()
    {
        if (null != callback)
        {
            callback();
        }

        // Setting isEnd after the callback makes every later Update return at once, which stops
        // the camera commands too.
        isEnd = true;
    }
}
