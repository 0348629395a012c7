/*
 * Points at the battle footer's build button and presses it for the player: SetUp clones the
 * button and shows the effect at its position, and Complete fires the button's onClick delegates.
 */
using UnityEngine;
using Battle.UI;

public sealed class TutorialBattleTapBuildButtonCommand: AbstractTutorialCommand
{
	private UIButtonAOE target;
	
	public TutorialBattleTapBuildButtonCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot)
		: base(node, button, effectRoot)
	{
	}
	
	public override bool NeedPreventDefault { get { return true; } }
	public override bool IsComplete { get { return true; } }
	public override bool IsChangeSceen { get { return false; } }
	
	public override void SetUp()
	{
		base.SetUp();
		
		target = BattleUIFooter.Instance.BuildButton;
		if (target != null) {
			var pos = target.transform.localPosition;
			// Adds the localPosition of each ancestor up to and including the root, ignoring
			// scale. For example, a button at (10, 0) under a parent at (0, -300) under a root at
			// (0, 0) gives (10, -300).
			for (var parent = target.transform; parent != UISceneManager.Instance.Root.transform; parent = parent.parent) {
				pos += parent.parent.localPosition;
			}
			
			CloneTarget(target);
			ShowEffect(pos, Quaternion.Euler(180, 180, 0));
		}
	}
	
	public override bool Complete()
	{
		if (base.Complete()) {
			EventDelegate.Execute(target.buttonEvent.onClick);
			return true;
		}
		return false;
	}
}
