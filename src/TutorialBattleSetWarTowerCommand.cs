/*
 * Stages a watch-tower scene behind a fade. The first enemy hero is forced to sortie 70 units
 * along x from the player's first watch tower, and the camera snaps to the tower. The battle is
 * advanced by a zero-time step and paused again. The fade-in follows, and then the callback. The
 * constructor resolves both models and throws if either is missing. The command reports itself
 * complete from the start.
 */
using BattleModel;
using System;

using UnityEngine;

public class TutorialBattleSetWarTowerCommand : AbstractTutorialCommand {

    private System.Action callback;

    private readonly BattleWatchTowerModel TargetTowerModel;
    private readonly BattleHeroModel TargetEnemyHeroModel;

    /// <summary>
    /// Added to the tower's centre, so a tower at (200, 0, 100) places the hero at (270, 0, 100).
    /// </summary>
    private readonly Vector3 enemyHeroOffset = new Vector3(70.0f, 0.0f, 0.0f);

    public TutorialBattleSetWarTowerCommand(System.Action callback, ITutorialNode node, UIButtonAOE button, UnityEngine.Transform effectRoot) : 
        base(node, button, effectRoot, 0) {

        this.callback = callback;

        foreach (var model in BattleWatchTowerModel.WatchTowers) {

            if (model.IsPlayerGroup() && this.TargetTowerModel == null) {

                this.TargetTowerModel = model;
                break;
            }
        }

        foreach (var e in BattleHeroModel.HeroModels) {

            if (e.IsEnemyGroup() && this.TargetEnemyHeroModel == null) {

                this.TargetEnemyHeroModel = e;
                break;
            }
        }

        if (this.TargetTowerModel == null) {

            throw new UnityEngine.UnityException("target tower model is not found...");
        }

        if (this.TargetEnemyHeroModel == null) {

            throw new UnityEngine.UnityException("target enemy hero model is not found...");
        }
    }

    public override bool NeedPreventDefault { get { return true; } }
    public override bool IsComplete { get { return true; } }
    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp() {

        base.SetUp();

        // All staging happens inside the fade-out callback, so none of it takes effect until the
        // screen is covered.
        Fade.Instance.FadeOut(isfadeIn => {

            var towerPos = this.TargetTowerModel.CenterPosition;
            var pos = towerPos + this.enemyHeroOffset;
            new Battle.HeroForceSortieCommand(this.TargetEnemyHeroModel, pos, 0f);
            new Battle.CameraMoveForTargetCommand(towerPos, Battle.CameraMoveForTargetCommand.MoveTime.Immediate);
            // Resumes without a flag, runs Execute with zero time, and then pauses again. The
            // battle therefore stays paused after the staged sortie.
            BattleMainModel.Instance.BattleResume(false);
            BattleMainModel.Instance.Execute(0.0f);
            BattleMainModel.Instance.BattlePause();

            Fade.Instance.FadeIn(isfadeOut => {

                if (this.callback != null) {

                    this.callback();
                }
            });
        });

        // Runs as soon as the fade-out starts, before any of the staging callbacks.
        SetTapArea(UnityEngine.Vector3.zero, UnityEngine.Vector3.zero);
    }
}
