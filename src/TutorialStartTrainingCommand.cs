/*
 * Runs a tutorial step that highlights the training button, draws a flipped effect on it, and
 * clicks it once the step completes. The node target itself is the button. SetUp sums local
 * offsets up to the scene root to place the effect and clones the button for selection. Complete
 * triggers onClick only after the base completion succeeds.
 */
using UnityEngine;

/// <summary>
/// チュートリアル訓練開始コマンド
/// </summary>
public sealed class TutorialStartTrainingCommand : AbstractTutorialCommand
{
    /// <summary>
    /// 教育ボタン
    /// </summary>
    private UIButtonAOE target;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public TutorialStartTrainingCommand(
        ITutorialNode node, UIButtonAOE button, Transform effectRoot)
        : base(node, button, effectRoot)
    {
        // If the node target is not a UIButtonAOE, target stays null and SetUp throws on its first
        // use.
        target = node.GetTarget() as UIButtonAOE;
    }

    /// <summary>
    /// タップ時にデフォルトの処理を継続するかどうか
    /// ※ターゲットのスクロールビューを操作できるようにするため指とオブジェクトが重なっている時(スワイプの開始時デフォルトの処理を抜けないとスワイプされないため)
    /// </summary>
    public override bool NeedPreventDefault
    {
        get { return true; }
    }

    /// <summary>
    /// 次へ進めるかどうか
    /// </summary>
    public override bool IsComplete
    {
        get { return true; }
    }

    /// <summary>
    /// 画面を遷移させる処理かどうか
    /// </summary>
    public override bool IsChangeSceen { get { return true; } }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public override void SetUp()
    {
        base.SetUp();

        // ボタンの位置を調整
        var targetPos = target.transform.localPosition;

        for (Transform t = target.transform; t != UISceneManager.Instance.Root.transform; t = t.parent)
        {
            // Builds the position relative to the root by summing parent local positions,
            // including the root's own. Rotation and scale are not applied.
            targetPos += t.parent.localPosition;
        }

        // ターゲットをクローン(選択用)
        CloneTarget(target);

        // エフェクトを作る
        ShowEffect(targetPos, Quaternion.Euler(0f, 0f, 180f));

    }

    /// <summary>
    /// 終了処理
    /// </summary>
    public override bool Complete()
    {
        if (base.Complete())
        {
            // ボタンを押す
            EventDelegate.Execute(target.buttonEvent.onClick);
            return true;
        }

        return false;
    }

}
