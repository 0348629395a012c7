/*
 * Points the tutorial effect at the button stored first in the node's target list and shows a
 * clone of it. When the step completes, it runs that button's onClick delegates. SetUp resolves
 * the button and its position in root space; Complete invokes the button only when the base
 * completion succeeds.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class TutorialBuyBuildingTimeCommand : AbstractTutorialCommand
{
    UIButtonAOE target;
    public TutorialBuyBuildingTimeCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot) : base(node, button, effectRoot)
    {
    }

    public override bool NeedPreventDefault { get { return true; } }

    public override bool IsComplete { get { return true; } }

    public override bool IsChangeSceen { get { return true; } }

    public override void SetUp()
    {
        base.SetUp();

        // GetTarget must return a List<object> with a UIButtonAOE at index 0. Otherwise target is
        // null, and the position lookup below needs it to be non-null.
        List<object> targetList = node.GetTarget() as List<object>;
        this.target = targetList[0] as UIButtonAOE;

        Vector3 pos = target.transform.localPosition;
        // Sums each ancestor's localPosition up to and including the UI root, so the effect lands
        // in root space. The button must sit under that root for the loop to stop.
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
            // Runs the real button's onClick handlers; when base.Complete returns false, nothing
            // is executed.
            EventDelegate.Execute(this.target.buttonEvent.onClick);
            return true;
        }
        return false;
    }
}
