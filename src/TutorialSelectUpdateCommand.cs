/*
 * Runs a tutorial step that highlights one unit's button, points an effect at it, and presses that
 * button when the step ends. The constructor takes the button from the node's target list. SetUp
 * works out the button's position relative to the scene root, clones the button, and shows a
 * flipped effect there. Complete fires the button's onClick handlers only when the base completion
 * succeeds.
 */
using UnityEngine;

/// <summary>
/// チュートリアル指定した部隊の出撃コマンド
/// </summary>
public sealed class TutorialSelectUpdateCommand : AbstractTutorialCommand
{
    private UIButtonAOE target;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public TutorialSelectUpdateCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot)
        : base(node, button, effectRoot)
    {
        // ターゲットとなるボタンを取得
        var re = node.GetTarget() as System.Collections.Generic.List<object>;
        // The node target must be a List<object> with at least two entries, and the second one is
        // used as the button. If the cast fails, re is null and this line throws.
        target = re[1] as UIButtonAOE;
    }

    /// <summary>
    /// タップ時にデフォルトの処理を継続するかどうか
    /// ※ターゲットのスクロールビューを操作できるようにするため指とオブジェクトが重なっている時(スワイプの開始時デフォルトの処理を抜けないとスワイプされないため)。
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
            // Adds each ancestor's local position until the scene root is reached, and the root's
            // own offset is included. Scale and rotation are ignored. For example, a button at
            // (10,0,0) under a panel at (5,0,0) under a root at (0,0,0) gives (15,0,0). If the
            // root is not an ancestor, t eventually becomes null and this throws.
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
            // 部隊のボタンを押して、スロットが出るようにする
            EventDelegate.Execute(target.buttonEvent.onClick);
            return true;
        }

        return false;
    }

}
