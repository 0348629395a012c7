/*
 * Blocks all taps in SetUp. On the first Update it marks itself complete and invokes the callback.
 * Update does not check whether SetUp has run.
 */
using System;

public class TutorialBattleSetWarHerosCommand : AbstractTutorialCommand {

    private System.Action callback;

    private bool isComplete;

    public TutorialBattleSetWarHerosCommand(System.Action callback, ITutorialNode node, UIButtonAOE button, UnityEngine.Transform effectRoot) : 
        base(node, button, effectRoot, 0) {

        this.callback = callback;
        isComplete = false;
    }

    public override bool NeedPreventDefault { get { return true; } }
    public override bool IsComplete { get { return this.isComplete; } }
    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp() {

        base.SetUp();


        SetTapArea(UnityEngine.Vector3.zero, UnityEngine.Vector3.zero);
    }

    public override void Update() {

        base.Update();

        // The flag is raised before the callback runs, so the callback fires only once even if
        // later Updates follow.
        if (!isComplete) {

            isComplete = true;

            if (this.callback != null) {

                this.callback();
            }
        }
    }
}
