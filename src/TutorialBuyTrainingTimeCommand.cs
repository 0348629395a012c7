/*
 * Points the tutorial effect at the button stored at index 4 of the node's target list and shows a
 * clone of it. When the step completes, it runs that button's onClick delegates. SetUp resolves
 * the button and its position in root space; Complete acts only after the base completion
 * succeeds.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class TutorialBuyTrainingTimeCommand : AbstractTutorialCommand
{
    UIButtonAOE target;
    public TutorialBuyTrainingTimeCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot) : base(node, button, effectRoot)
    {
    }

    public override bool NeedPreventDefault { get { return true; } }

    public override bool IsComplete { get { return true; } }

    public override bool IsChangeSceen { get { return true; } }

    public override void SetUp()
    {
        base.SetUp();

        // The target list needs at least five entries, and entry 4 must be a UIButtonAOE;
        // otherwise indexing throws or target is null.
        List<object> targetList = node.GetTarget() as List<object>;
        this.target = targetList[4] as UIButtonAOE;

        Vector3 pos = target.transform.localPosition;
        // Sums ancestor localPositions up to and including the UI root, which places the effect in
        // root space.
        for (Transform objTrans = this.target.transform; objTrans != UISceneManager.Instance.Root.transform; objTrans = objTrans.parent)
        {
            pos += objTrans.parent.localPosition;
        }

        this.CloneTarget(this.target);

        this.ShowEffect(
            pos,
            Quaternion.Euler(0, 0, 180f));
    }

    public override bool Complete()
    {
        if (base.Complete())
        {
            // Runs the real button's onClick handlers only when base.Complete returned true.
            EventDelegate.Execute(this.target.buttonEvent.onClick);
            return true;
        }
        return false;
    }
}
