/*
 * Points the tutorial effect at the technology button under the home top UI and shows a clone of
 * it. When the step completes, it runs that button's onClick delegates. SetUp turns off home
 * object picking, and Complete in this code does not turn it back on.
 */
using UnityEngine;

public sealed class TutorialGoTechnologyCommand : AbstractTutorialCommand
{
	UIButtonAOE target;
	public TutorialGoTechnologyCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot) : base(node, button, effectRoot)
	{
	}

	public override bool NeedPreventDefault { get { return true; } }

	public override bool IsComplete { get { return true; } }

    public override bool IsChangeSceen { get { return true; } }

    public override void SetUp()
	{
		base.SetUp();
        // Object picking is disabled for this step and is not restored in Complete.
        Home.HomeCtrl.Instance.IsPickObjectEnable = false;

        // The button is found by the child path "BottomRightAnchor/TechnologyButton" under
        // HomeTopUi, and its component is fetched by type name. The path must exist for target to
        // be set.
        this.target = (UIButtonAOE)Home.HomeCtrl.Instance.HomeTopUi.transform.Find("BottomRightAnchor/TechnologyButton").GetComponent("UIButtonAOE");

		Vector3 pos = target.transform.localPosition;
		// Adds every ancestor's localPosition up to and including the UI root.
		for (Transform objTrans = this.target.transform; objTrans != UISceneManager.Instance.Root.transform; objTrans = objTrans.parent)
		{
			pos += objTrans.parent.localPosition;
		}

		this.CloneTarget(this.target);

		this.ShowEffect (
			pos,
			Quaternion.Euler(0, 0, 180f));
	}

	public override bool Complete()
	{
		if (base.Complete())
		{
			// Runs the technology button's handlers only when base.Complete returned true.
			EventDelegate.Execute(this.target.buttonEvent.onClick);
			return true;
		}
		return false;
	}
}
