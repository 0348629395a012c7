/*
 * Points the tutorial effect at the root scene node's target button and shows a clone of it.
 * Meanwhile, picking home objects, the home top buttons and the header's menu and civ buttons are
 * all disabled. Complete turns picking back on and runs the target's onClick delegates. In this
 * code, the home top and header buttons are not re-enabled here.
 */
using UnityEngine;

public sealed class TutorialGoBuildingListCommand : AbstractTutorialCommand
{
	UIButtonAOE target;
	public TutorialGoBuildingListCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot) : base(node, button, effectRoot)
	{
	}

	public override bool NeedPreventDefault { get { return false; } }

	public override bool IsComplete { get { return true; } }

    public override bool IsChangeSceen { get { return true; } }

    public override void SetUp()
	{
		base.SetUp();
		// SetUp disables picking, which Complete re-enables after a successful base completion.
		Home.HomeCtrl.Instance.IsPickObjectEnable = false;
        HomeTopUI.ButtonAllDisable();
        HeaderUI header = UISceneManager.Instance.ResourcesUI;
        header.MenuButton.isEnabled = false;
		header.CivButton.isEnabled = false;
        // The root's target must be a UIButtonAOE; otherwise the as-cast yields null.
        this.target = UISceneManager.Instance.Root.GetTarget() as UIButtonAOE;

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
			// Picking is restored before the button's handlers run.
			Home.HomeCtrl.Instance.IsPickObjectEnable = true;
            EventDelegate.Execute(this.target.buttonEvent.onClick);
			return true;
		}
		return false;
	}
}
