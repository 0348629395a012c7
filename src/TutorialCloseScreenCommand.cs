/*
 * Points the tutorial effect at the current scene node's back button and shows a clone of it. When
 * the step completes, it runs the back button's onClick delegates. SetUp needs the node to be a
 * UISceneNode that has a back button and throws otherwise. The effect is rotated 90 degrees about
 * z.
 */
using UnityEngine;

public sealed class TutorialCloseScreenCommand : AbstractTutorialCommand
{
    UIButtonAOE target;
    public TutorialCloseScreenCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot) : base(node, button, effectRoot)
    {
    }

    public override bool NeedPreventDefault { get { return true; } }

    public override bool IsComplete { get { return true; } }

    public override bool IsChangeSceen { get { return true; } }

    public override void SetUp()
    {
        base.SetUp();

        // The node must be a UISceneNode; any other node type leaves sceneNode null.
        UISceneNode sceneNode = this.node as UISceneNode;

        if (!sceneNode.hasButton)
        {
            throw new UnityException("this node has not back button..");
        }
        // Uses the first UIButtonAOE found on BackButton or its children.
        this.target = sceneNode.BackButton.GetComponentInChildren<UIButtonAOE>();
        

        Vector3 pos = this.target.transform.localPosition;
        // Adds every ancestor's localPosition up to and including the UI root to get the back
        // button's root-space position.
        for (Transform objTrans = this.target.transform; objTrans != UISceneManager.Instance.Root.transform; objTrans = objTrans.parent)
        {
            pos += objTrans.parent.localPosition;
        }

        this.CloneTarget(this.target);

        this.ShowEffect(
            pos,
            Quaternion.Euler(0, 0, 90f));
    }

    public override bool Complete()
    {
        if (base.Complete())
        {
            // Runs the back button's handlers only when base.Complete returned true.
            EventDelegate.Execute(this.target.buttonEvent.onClick);
            return true;
        }
        return false;
    }
}
