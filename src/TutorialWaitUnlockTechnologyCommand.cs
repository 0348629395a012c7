/// <summary>
/// Waits until the player unlocks a given technology in the tech tree and its unlock animation has
/// finished, then fires a callback once. SetUp reads the tree tile from index 0 and the tree
/// controller from index 2 of the node's target list. It looks up the technology by ID and resolves
/// its cell, throwing if no usable cell exists. Update checks IsComplete every frame. Default tap
/// handling is not prevented, so the tree can be scrolled.
/// </summary>
public sealed class TutorialWaitUnlockTechnologyCommand : AbstractTutorialCommand
{
    private TechnologyTreeCtrl targetCtrl;
    private TechnologyTreeCell target;
    private System.Action callback;

    private bool isEnd;

    private readonly long TargetTechnologyID;

    public TutorialWaitUnlockTechnologyCommand(long targetTechnologyID, System.Action callback,
        ITutorialNode node, UIButtonAOE button, UnityEngine.Transform effectRoot)
        : base(node, button, effectRoot)
    {
        TargetTechnologyID = targetTechnologyID;
        this.callback = callback;
    }
    /// <summary>
    /// タップ時にデフォルトの処理を継続するかどうか
    /// ※ターゲットのスクロールビューを操作できるようにするため指とオブジェクトが重なっている時(スワイプの開始時デフォルトの処理を抜けないとスワイプされないため)
    /// </summary>
    public override bool NeedPreventDefault
    {
        get { return false; }
    }

    /// <summary>
    /// 次へ進めるかどうか
    /// </summary>
    public override bool IsComplete
    {
        // False before SetUp resolves target. After that, it needs the technology unlocked and no
        // unlock animation playing on the tree controller.
        get { return target != null && target.TechInfo.Technology.IsUnlocked && !targetCtrl.IsUnlockAnimation; }
    }

    /// <summary>
    /// 画面を遷移させる処理かどうか
    /// </summary>
    public override bool IsChangeSceen { get { return false; } }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public override void SetUp()
    {
        base.SetUp();

        // The target list must have at least three entries, and index 1 is not read here.
        var tree = node.GetTarget() as System.Collections.Generic.List<object>;
        var tile = tree[0] as TechnologyTreeTileCtrl;
        targetCtrl = tree[2] as TechnologyTreeCtrl;

        // ターゲットの開発を取得する
        DataModel.ITechnology tech
            = Model.Instance.D.City.TechnologyTree.GetTechnology((int)TargetTechnologyID);

        target = tile.GetCellCtrl(tech) as TechnologyTreeCell;

        if (target == null)
        {
            // Also reached when the tile returns a cell that is not a TechnologyTreeCell, since
            // the as cast yields null.
            throw new UnityEngine.UnityException("try to setup a unclickable tile in tutorial");
        }

        SetTapArea(UnityEngine.Vector3.zero, UnityEngine.Vector3.zero);
    }

    /// <summary>
    /// 終了時処理
    /// </summary>
    public override bool Complete()
    {
        // Returns exactly what the base completion returns.
        if (base.Complete())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 毎フレーム更新
    /// </summary>
    public override void Update()
    {
        base.Update();

        // isEnd keeps the callback from firing on later frames while the condition stays true.
        if (!isEnd && IsComplete)
        {
            isEnd = true;

            if (callback != null)
            {
                callback();
            }
        }
    }
}
