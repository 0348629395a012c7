/*
 * Waits for the home screen to enter the building-move state and then leave it, treating that as a
 * building having been started. Update polls HomeCtrl each frame: it first waits for MoveBuilding,
 * then for the status to change, and fires the callback once at that point. IsComplete checks the
 * same two-phase condition. Complete zooms the camera onto the last building in the object list
 * and pauses that building's progress. SetUp enables object picking and sets an empty tap area.
 */
using Home;

/// <summary>
/// 建設が起動するのを待つコマンド
/// </summary>
public sealed class TutorialWaitBuildCommand : AbstractTutorialCommand
{
    private readonly long TargetBuildID;

    private System.Action callback;


    /// <summary>
    /// 建設が起動したかどうか
    /// </summary>
    private bool isStart;

    /// <summary>
    /// 建物が終了するかどうか
    /// </summary>
    private bool isEnd;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="targetBuildID">ターゲットとなる建物のID</param>
    public TutorialWaitBuildCommand(
        long targetBuildID, System.Action callback,
        ITutorialNode node, UIButtonAOE button, UnityEngine.Transform effectRoot)
        : base(node, button, effectRoot)
    {
        TargetBuildID = targetBuildID;
        this.callback = callback;
    }

    /// <summary>
    /// タップ時にデフォルトの処理を継続するかどうか
    /// falseだとUIScrollViewの操作はできる
    ///                              UIDragScrollViewと、
    ///                              UIScrollViewの操作はできない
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
        // True only after MoveBuilding has been seen at least once and the status has since
        // changed to something else.
        get { return isStart && HomeCtrl.Instance.CurrentStatus != HomeCtrl.Status.MoveBuilding; }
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

        // Picking is turned on so the player can interact with home objects during this step.
        HomeCtrl.Instance.IsPickObjectEnable = true;

        // A zero-size tap area is set from the origin.
        SetTapArea(UnityEngine.Vector3.zero, UnityEngine.Vector3.zero);
    }

    /// <summary>
    /// 終了時処理
    /// </summary>
    public override bool Complete()
    {
        if (base.Complete())
        {
            var camera = HomeCtrl.Instance.CameraCtrl;
            var objManager = HomeCtrl.Instance.ObjManager;

            // 起動直後は列の最後の建物であることを利用して取得する
            int lastIdx = objManager.GetBuildingNum() - 1;

            // 建物へフォーカス
            var pos = objManager.GetBuildingPos(lastIdx);
            camera.ChangeZoomMoveForTarget(
                pos, camera.MinDistance, 350);

            // タップできないようにするためにコスト消費の動画を止める
            objManager.GetBuildingTarget(lastIdx).Ctrl.PauseProgress();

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

        // 開始チェック
        if (!isStart)
        {
            // 建設フラグが立ってたら開始
            isStart = HomeCtrl.Instance.CurrentStatus == HomeCtrl.Status.MoveBuilding;

            // 1回でも更新してもらえる条件で終了
            return;
        }

        // The start check above returns on the frame that sets isStart, so completion is checked
        // from the next frame on. isEnd then limits the callback to a single call.
        if (isEnd) return;

        if (IsComplete)
        {
            isEnd = true;

            if (callback != null)
            {
                callback();
            }
        }
    }
}
