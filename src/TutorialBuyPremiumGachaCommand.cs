/*
 * Points the tutorial effect at the button that the node returns as its target and shows a clone
 * of it. When the step completes, it runs that button's onClick delegates. SetUp computes the
 * button's position in UI-root space; Complete acts only when the base completion succeeds.
 */
using UnityEngine;

public sealed class TutorialBuyPremiumGachaCommand : AbstractTutorialCommand
{
    UIButtonAOE target;
    public TutorialBuyPremiumGachaCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot) : base(node, button, effectRoot)
    {
    }

    public override bool NeedPreventDefault { get { return true; } }

    public override bool IsComplete { get { return true; } }

    public override bool IsChangeSceen { get { return true; } }

    public override void SetUp()
    {
        base.SetUp();

        // The node's target must itself be a UIButtonAOE; any other object makes the as-cast yield
        // null.
        target = node.GetTarget() as UIButtonAOE;

        Vector3 pos = target.transform.localPosition;
        // Adds every ancestor's localPosition up to and including the root, so the button has to
        // be a descendant of the UI root.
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
            // Forwards the completed step to the real button's onClick handlers.
            EventDelegate.Execute(this.target.buttonEvent.onClick);
            return true;
        }
        return false;
    }
}
