/*
 * Points the player at the spawn-hero ring-menu item at a given index. When the step completes, it
 * presses that item and advances the battle by a zero-time step. SetUp finds the button, sums
 * local offsets up to the UI root to place the effect, and clones the button above the tutorial
 * layer. Complete depends on the target found in SetUp.
 */
using Battle.UI;
using UnityEngine;

/// <summary>
/// ユニットを出撃させるコマンド 
/// </summary>
public sealed class TutorialBattleSpawnHeroCommand : AbstractTutorialCommand
{
    private readonly int menuIndex;

    private UIButtonAOE target;

    #region constructor

    public TutorialBattleSpawnHeroCommand(int menuIndex, ITutorialNode node, UIButtonAOE button, Transform effectRoot) 
        : base(node, button, effectRoot, 0)
    {
        this.menuIndex = menuIndex;
    }
    #endregion 



    #region AbstractTutorialCommand メソッド

    public override bool NeedPreventDefault { get { return true; } }
    public override bool IsComplete { get { return true; } }
    public override bool IsChangeSceen { get { return false; } }

    public override void SetUp()
    {
        base.SetUp();

        target = SpawnHeroRingMenu.Menu.GetButtonItem(this.menuIndex);

        if (target != null)
        {
            var trans = target.transform;
            var effectPos = trans.localPosition;

            // Each pass adds the parent's localPosition and then moves up one level, stopping at
            // the UI root. An item at (0, 40, 0) in a menu at (100, -50, 0) under a root at the
            // origin gives (100, -10, 0).
            for (; trans != UISceneManager.Instance.Root.transform; trans = trans.parent)
            {
                effectPos += trans.parent.localPosition;
            }


            CloneTarget(target);

            ShowEffect(effectPos, Quaternion.Euler(0F, 180F, 0F));
        }
    }

    public override bool Complete()
    {
        if (base.Complete())
        {
            // Invokes the item's onClick handlers, as a real tap would.
            EventDelegate.Execute(target.buttonEvent.onClick);

            // Resumes, runs Execute with zero time and pauses again, leaving the battle paused
            // after the spawn.
            BattleModel.BattleMainModel.Instance.BattleResume(false);
            BattleModel.BattleMainModel.Instance.Execute(0F);
            BattleModel.BattleMainModel.Instance.BattlePause();
            return true;
        }
        return false;
    }

    #endregion
}
