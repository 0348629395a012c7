/*
 * Shows the win-condition panel and leaves default input handling active. Once the panel's closing
 * callback runs, Launcher.Launch is called with 0.2f. Its callback pauses the battle, marks the
 * command complete and invokes the callback. SetUp blocks taps as soon as it has started showing
 * the panel.
 */
using System;

public class TutorialBattleShowWinCondition : AbstractTutorialCommand {

    private System.Action callback;

    private bool isComplete;

    public TutorialBattleShowWinCondition(System.Action callback, ITutorialNode node, UIButtonAOE button, UnityEngine.Transform effectRoot) : 
        base(node, button, effectRoot, 0) {

        this.callback = callback;
        isComplete = false;
    }

    public override bool NeedPreventDefault { get { return false; } }
    public override bool IsComplete { get { return this.isComplete; } }
    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp() {

        base.SetUp();

        // The target effect controller is initialised before the panel is shown.
        TargetEffectCtrl.Instance.Init();
        BattleUICondition.Show(null, () => {
            Game.Instance.Launcher.Launch(0.2f, () => {

                // The battle is paused before isComplete is raised, so the next tutorial step
                // starts with the battle paused.
                BattleModel.BattleMainModel.Instance.BattlePause();

                isComplete = true;
                if (this.callback != null) {

                    this.callback();
                }
            });
        });                

        SetTapArea(UnityEngine.Vector3.zero, UnityEngine.Vector3.zero);
    }
}
