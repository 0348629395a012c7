/*
 * Points the tutorial effect at the home screen's deck button and shows a clone of it. When the
 * step completes, it runs the deck button's onClick delegates. SetUp throws if HomeCtrl or
 * HomeTopUI has no instance, then calls EventStart; Complete calls the matching EventEnd before
 * forwarding the click.
 */
using UnityEngine;

public sealed class TutorialGoDeckCommand : AbstractTutorialCommand
{
	UIButtonAOE target;
	public TutorialGoDeckCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot) : base(node, button, effectRoot)
	{
	}

	public override bool NeedPreventDefault { get { return true; } }

	public override bool IsComplete { get { return true; } }

    public override bool IsChangeSceen { get { return true; } }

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
		// EventStart here is paired with EventEnd in Complete, which runs only if base.Complete
		// succeeds.
		Home.HomeCtrl.Instance.EventStart();

        this.target = HomeTopUI.Instance.DeckButton;

		Vector3 pos = target.transform.localPosition;
		// Adds every ancestor's localPosition up to and including the UI root.
		for (Transform objTrans = this.target.transform; objTrans != UISceneManager.Instance.Root.transform; objTrans = objTrans.parent)
		{
			pos += objTrans.parent.localPosition;
		}

		this.CloneTarget(this.target);

		this.ShowEffect (
			pos,
			Quaternion.Euler(0, 0, 90f));
	}

	public override bool Complete()
	{
		if (base.Complete())
		{
			// EventEnd runs before the deck button's handlers.
			Home.HomeCtrl.Instance.EventEnd();
            EventDelegate.Execute(this.target.buttonEvent.onClick);
            return true;
		}
		return false;
	}
}
