/*
 * Points the tutorial effect at the scene node's back button while every button in the node's
 * target list is disabled. Completion runs the back button's onClick delegates and turns the
 * listed buttons back on. SetUp and Complete share buttonList, so the buttons re-enable only
 * through a successful Complete. The node must be a UISceneNode with a back button.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class TutorialCloseScreenForSecretboxCommand : AbstractTutorialCommand
{
    /// <summary>
    /// Buttons disabled in SetUp and re-enabled in Complete; it is set to null once they are
    /// restored.
    /// </summary>
    IList<UIButtonAOE> buttonList;

    UIButtonAOE target;
    public TutorialCloseScreenForSecretboxCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot) : base(node, button, effectRoot)
    {
    }

    public override bool NeedPreventDefault { get { return false; } }

    public override bool IsComplete { get { return true; } }

    public override bool IsChangeSceen { get { return true; } }

    public override void SetUp()
    {
        base.SetUp();

        UISceneNode sceneNode = this.node as UISceneNode;

        if (!sceneNode.hasButton)
        {
            throw new UnityException("this node has not back button..");
        }

        // GetTarget must return an IList<UIButtonAOE>, because the loop below iterates it
        // directly.
        buttonList = sceneNode.GetTarget() as IList<UIButtonAOE>;

        foreach (UIButtonAOE button in buttonList)
        {
            button.isEnabled = false;
        }

        this.target = sceneNode.BackButton.GetComponentInChildren<UIButtonAOE>();


        Vector3 pos = this.target.transform.localPosition;
        // Adds every ancestor's localPosition up to and including the UI root.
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
            // The back button's handlers run before the list buttons are re-enabled.
            EventDelegate.Execute(this.target.buttonEvent.onClick);

            foreach (UIButtonAOE button in buttonList)
            {
                button.isEnabled = true;
            }
            // Clearing the reference after restoring means the list is used only once per SetUp.
            buttonList = null;
            return true;
        }
        return false;
    }
}
