/*
 * Stages a siege-weapon scene behind a fade. The player's first weapon is force-moved to a point
 * 120 units along negative x from the first enemy garrison. The camera snaps to that point and the
 * battle is advanced by a zero-time step. The weapon's display path is then cleared, and the
 * callback runs after the fade-in. The constructor throws if either model is missing.
 */
using BattleModel;
using System;

using UnityEngine;

public class TutorialBattleSetWarWeaponCommand : AbstractTutorialCommand {

    private System.Action callback;

    private readonly BattleWeaponModel TargetWeaponModel;
    private readonly BattleBuildingModel TargetEnemyBuildingModel;

    /// <summary>
    /// Offset from the enemy garrison's centre. A garrison at (500, 0, 300) gives a destination of
    /// (380, 0, 300).
    /// </summary>
    private readonly Vector3 weaponOffset = new Vector3(-120.0f, 0.0f, 0.0f);

    public TutorialBattleSetWarWeaponCommand(System.Action callback, ITutorialNode node, UIButtonAOE button, UnityEngine.Transform effectRoot) : 
        base(node, button, effectRoot, 0) {

        this.callback = callback;

        foreach (var model in BattleWeaponModel.WeaponModels) {

            if (model.IsPlayerGroup() && this.TargetWeaponModel == null) {

                this.TargetWeaponModel = model;
                break;
            }
        }

        // The enemy target is the first enemy-group entry among the garrison values, stored as a
        // building model.
        foreach (var e in BattleGarrisonModel.Garrisons.Values) {

            if (e.IsEnemyGroup() && this.TargetEnemyBuildingModel == null) {

                this.TargetEnemyBuildingModel = e;
                break;
            }
        }

        if (this.TargetWeaponModel == null) {

            throw new UnityEngine.UnityException("target weapon model is not found...");
        }

        if (this.TargetEnemyBuildingModel == null) {

            throw new UnityEngine.UnityException("target enemy building model is not found...");
        }
    }

    public override bool NeedPreventDefault { get { return true; } }
    public override bool IsComplete { get { return true; } }
    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp() {

        base.SetUp();

        Fade.Instance.FadeOut(isfadeIn => {

            // Hides the footer only when a footer instance exists.
            if (Battle.UI.BattleUIFooter.Instance != null) {

                Battle.UI.BattleUIFooter.Instance.HideFooterWindow();
            }

            var enemyPos = this.TargetEnemyBuildingModel.CenterPosition;
            var pos = enemyPos + this.weaponOffset;
            // The destination is assigned after the command is constructed. The camera snaps to
            // that destination rather than to the garrison itself.
            var weaponSortieCommand = new Battle.ForceMoveCommand(this.TargetWeaponModel);
            weaponSortieCommand.TargetPosition = pos;
            new Battle.CameraMoveForTargetCommand(pos, Battle.CameraMoveForTargetCommand.MoveTime.Immediate);

            // A zero-time step with the battle resumed, after which it is paused again.
            BattleMainModel.Instance.BattleResume(false);
            BattleMainModel.Instance.Execute(0.0f);
            BattleMainModel.Instance.BattlePause();

            var model = Battle.DisplayObject.GetDisplayObject(this.TargetWeaponModel);
            // Clears the weapon display object's path after that step.
            var path = model.Path;
            path.Clear();

            Fade.Instance.FadeIn(isfadeOut => {

                if (this.callback != null) {

                    this.callback();
                }
            });
        });

        SetTapArea(UnityEngine.Vector3.zero, UnityEngine.Vector3.zero);
    }    
}
