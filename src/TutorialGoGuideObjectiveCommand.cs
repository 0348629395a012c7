/*
 * Guides the player to the guide-objective button on the home screen. Other home and header
 * buttons and object picking stay disabled while this step runs. Unlike the clone-based steps, it
 * enables the real button and adds the given callback to its onClick, so a real tap invokes the
 * callback. Complete restores the disabled UI, removes the callback, and then runs the button's
 * remaining onClick delegates.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class TutorialGoGuideObjectiveCommand : AbstractTutorialCommand
{
	UIButtonAOE target;

    /// <summary>
    /// Added to the button's onClick in SetUp and removed in Complete before the handlers run, so
    /// the Execute call there does not invoke it.
    /// </summary>
    EventDelegate.Callback callback;

    public TutorialGoGuideObjectiveCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot, EventDelegate.Callback callback) : base(node, button, effectRoot)
	{
        this.callback = callback;
    }

	public override bool NeedPreventDefault { get { return false; } }

	public override bool IsComplete { get { return true; } }

    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp()
	{
		base.SetUp();
        if (Home.HomeCtrl.Instance == null)
		{
			throw new UnityException("HomeCtrl instance is null...");
		}
		if (HomeTopUI.Instance == null)
		{
			throw new UnityException("HomeTopUI is null...");
		}
		Home.HomeCtrl.Instance.EventStart();
        Home.HomeCtrl.Instance.IsPickObjectEnable = false;

        // All home top buttons are disabled first; the target is switched back on below, so it is
        // the only home top button enabled.
        HomeTopUI.ButtonAllDisable();
        HeaderUI header = UISceneManager.Instance.ResourcesUI;
        header.MenuButton.isEnabled = false;
        header.CivButton.isEnabled = false;

        this.target = HomeTopUI.Instance.GuideObjectiveButton;
        this.target.isEnabled = true;

		Vector3 pos = target.transform.localPosition;
		for (Transform objTrans = this.target.transform; objTrans != UISceneManager.Instance.Root.transform; objTrans = objTrans.parent)
		{
			pos += objTrans.parent.localPosition;
		}

		this.ShowEffect(
			pos,
			Quaternion.Euler(0, 0, 0));

        // The tap area is zero size, and the effect is shown without a cloned button.
        this.SetTapArea(Vector3.zero, Vector3.zero);

        // Adding the callback to the real button lets an actual tap invoke it.
        EventDelegate.Add(target.buttonEvent.onClick, callback);
    }

	public override bool Complete()
	{
		if (base.Complete())
		{
			Home.HomeCtrl.Instance.EventEnd();
            Home.HomeCtrl.Instance.IsPickObjectEnable = true;

            // Complete restores the home top buttons with RestoreStock and re-enables the header
            // buttons that SetUp disabled.
            HomeTopUI.RestoreStock();
            HeaderUI header = UISceneManager.Instance.ResourcesUI;
            header.MenuButton.isEnabled = true;
            header.CivButton.isEnabled = true;
            // Removing the callback before Execute keeps it from firing a second time through this
            // forwarded click.
            EventDelegate.Remove(target.buttonEvent.onClick, callback);
            EventDelegate.Execute(this.target.buttonEvent.onClick);
			return true;
		}
		return false;
	}
}
