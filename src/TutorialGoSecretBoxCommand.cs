/*
 * Points the tutorial effect at the home screen's secret box button and shows a clone of it. When
 * the step completes, it runs that button's onClick delegates. SetUp throws if HomeCtrl or
 * HomeTopUI has no instance and calls EventStart; Complete calls EventEnd first and then forwards
 * the click.
 */
using UnityEngine;

public sealed class TutorialGoSecretBoxCommand : AbstractTutorialCommand
{
	UIButtonAOE target;
    public TutorialGoSecretBoxCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot) : base(node, button, effectRoot)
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
		// EventStart is paired with EventEnd in Complete, which runs only after base.Complete
		// succeeds.
		Home.HomeCtrl.Instance.EventStart();

        this.target = HomeTopUI.Instance.SecretBoxButton;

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
			// EventEnd runs before the secret box button's handlers.
			Home.HomeCtrl.Instance.EventEnd();
            EventDelegate.Execute(this.target.buttonEvent.onClick);
            return true;
		}
		return false;
	}
}
