/*
 * Tutorial step that highlights one building button in the battle ring menu. SetUp finds the
 * button for the configured building type, copies it onto the effect layer and points the tap-hand
 * effect at it. IsComplete is always true, so Complete always cleans up. It then fires the real
 * button's click handlers itself and resumes the battle, calls Execute with 0 and pauses it again.
 */
using Sisters;
using UnityEngine;

/// <summary>
/// チュートリアル建物建設コマンド
/// </summary>
public sealed class TutorialBattleBuildBuildingCommand : AbstractTutorialCommand
{
    /// <summary> 建物ボタンタイプ </summary>
    private BattleBuildingType buildingType;

    /// <summary> 対象 </summary>
    private UIButtonAOE target;

    /// <summary> デフォルトを殺す必要があるかどうか </summary>
    public override bool NeedPreventDefault
    {
        get
        {
            return true;
        }
    }

    /// <summary> コマンドを終了しているかどうか </summary>
    public override bool IsComplete
    {
        get
        {
            return true;
        }
    }

    /// <summary> チュートリアル内でシーン切り替えを行うかどうか </summary>
    public override bool IsChangeSceen
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="buildingType">建物ボタンタイプ</param>
    /// <param name="node">親となるノード</param>
    /// <param name="button">チュートリアル対象となっているボタン</param>
    /// <param name="effectRoot">エフェクト表示する親となるTransform</param>
    public TutorialBattleBuildBuildingCommand(BattleBuildingType buildingType, ITutorialNode node, UIButtonAOE button, Transform effectRoot)
        : base(node, button, effectRoot)
    {
        this.buildingType = buildingType;
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    public override void SetUp()
    {
        base.SetUp();
        this.target = Battle.UI.BuildRingMenu.Menu.GetButtonItem(this.buildingType);
        // With no matching button, nothing is cloned and no effect is shown.
        if (null != this.target)
        {
            // 表示座標を取得する (UIRootの座標+自身の座標値)
            Vector3 pos = this.target.transform.localPosition;
            // Sums each ancestor's local position up to and including the UI root. For example, a
            // button at x=10 under a parent at (100,50), directly below a root at the origin, ends
            // at (110,50).
            for (Transform tr = this.target.transform; tr != UISceneManager.Instance.Root.transform; tr = tr.parent)
            {
                pos += tr.parent.localPosition;
            }
            this.target.SetBrightnessImmediate(true);
            this.CloneTarget(this.target);
            // The hand is turned 180 degrees about Y.
            this.ShowEffect(pos, Quaternion.Euler(0, 180, 0));
        }
    }

    /// <summary>
    /// コマンドのクリーンアップ
    /// </summary>
    /// <returns>正常に処理が行われたかどうか</returns>
    public override bool Complete()
    {
        if (base.Complete())
        {
            // Runs the original button's handlers, not the clone's.
            EventDelegate.Execute(this.target.buttonEvent.onClick);
            BattleModel.BattleMainModel.Instance.BattleResume(false);
            BattleModel.BattleMainModel.Instance.Execute(0f);
            BattleModel.BattleMainModel.Instance.BattlePause();
            
            return true;
        }
        return false;
    }
}
