/*
 * Keeps a battle tutorial step open while the battle runs, until the first sortying enemy hero has
 * died. The constructor picks that hero. SetUp resumes the battle and sets a zero tap area. Update
 * checks the hero's death on each call and then calls the callback. Complete pauses the battle
 * again, but only when the base completion succeeds.
 */
using System;
using BattleModel;
using Battle;
using DataModel;
using UnityEngine;

/// <summary>
/// タワー破壊まで待つ
/// </summary>
public sealed class TutorialBattleWaitWarTowerCommand : AbstractTutorialCommand
{
    Action callback;
    readonly BattleHeroModel enemyTargetHeroModel;

    public TutorialBattleWaitWarTowerCommand(Action callback, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
        : base(node, button, effectRoot, 0)
    {
        this.callback = callback;

        // Takes the first hero in HeroModels that is both sortying and in the enemy group; any
        // later match is ignored.
        foreach (var heroModel in BattleHeroModel.HeroModels)
        {
            if (heroModel.IsSortying() &&
                heroModel.IsEnemyGroup())
            {
                this.enemyTargetHeroModel = heroModel;
                break;
            }
        }

        // Construction fails here when no hero matches, so a built command always has a target
        // hero.
        if (this.enemyTargetHeroModel == null)
        {
            throw new UnityException("enemy target hero model is not found...");
        }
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

        // No end flag is kept, so the callback runs on every Update call for as long as the hero
        // stays dead and this command keeps being updated.
        if (null == enemyTargetHeroModel || enemyTargetHeroModel.ParameterModel.IsDead)
        {
            if (null != callback)
            {
                callback();
            }
        }
    }
}
