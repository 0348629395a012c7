/*
 * Ends the tutorial battle. SetUp blocks all taps and tells the battle controller that the
 * tutorial is over. The command reports itself complete immediately and signals a scene change.
 */
using UnityEngine;

public class TutorialBattleEndCommand : AbstractTutorialCommand
{
    public TutorialBattleEndCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot) : base(node, button, effectRoot, 0)
    {
    }

    public override bool NeedPreventDefault { get { return true; } }
    public override bool IsComplete { get { return true; } }
    public override bool IsChangeSceen { get { return true; } }

    public override void SetUp()
    {
        base.SetUp();
        SetTapArea(Vector3.zero, Vector3.zero);

        Battle.BattleBaseCtrl.NormalInstance.TutorialEnd();
    }
}
