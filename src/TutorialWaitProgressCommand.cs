/*
 * Restarts the progress of the one building of the target class, then waits a fixed time before
 * firing a callback once. Update runs in two phases. The first phase looks up the building and its
 * scene object each frame until found, then calls RestartProgress. The second phase adds
 * Time.deltaTime to time until IsComplete, which compares time with completeTime. That duration
 * comes from a game constant converted with Permillion.ToRate. SetUp disables object picking and
 * sets an empty tap area.
 */
using DataModel;
using Home;
using UnityEngine;

/// <summary>
/// 建設終了するまで待つコマンド
/// </summary>
public sealed class TutorialWaitProgressCommand : AbstractTutorialCommand
{
    /// <summary>
    /// 経過時間
    /// </summary>
    private float time;

    /// <summary>
    /// ターゲットとなる建物のBuildClassID
    /// </summary>
    private readonly long TargetBuildClassID;

    /// <summary>
    /// 終了時に呼ばれるコールバック
    /// </summary>
    private readonly System.Action callback;
    
    /// <summary>
    /// 完了時間
    /// </summary>
    private float completeTime;

    private bool isStart;

    private bool isEnd;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="targetBuildClassID">ターゲットとなる建物のBuildClassID</param>
    public TutorialWaitProgressCommand(
        long targetBuildClassID, System.Action callback,
        ITutorialNode node, UIButtonAOE button, UnityEngine.Transform effectRoot)
        : base(node, button, effectRoot)
    {
        TargetBuildClassID = targetBuildClassID;
        this.callback = callback;
        // The converted constant is compared directly with elapsed Time.deltaTime, so it acts as a
        // duration in seconds.
        completeTime = (float)Permillion.ToRate(Model.Instance.D.Constant.TUTORIAL_CITY_BUILDING_TIME_RATE);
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
        // Strictly greater-than. With completeTime 0, the step completes once any time has
        // accumulated.
        get { return (completeTime < time) ; }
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

        // Picking is disabled so home objects cannot be tapped while waiting.
        HomeCtrl.Instance.IsPickObjectEnable = false;

        SetTapArea(UnityEngine.Vector3.zero, UnityEngine.Vector3.zero);
    }

    public override void Update()
    {
        base.Update();
        if (!isStart)
        {
            var buildings = Model.Instance.D.City.GetBuildingsByBuildingClassId((int)TargetBuildClassID);
            // With zero or several matching buildings, an error is logged and isStart is still
            // set. No progress restarts, but the timer runs.
            if (buildings.Count != 1)
            {
                Debug.LogError(string.Format("The specified building is not one. TargetBuildClassID={0}, BuildingCount={1}", TargetBuildClassID, buildings.Count));
                isStart = true;
                return;
            }

            IBuilding building = buildings[0];
            BuildingObject bo = HomeCtrl.Instance.ObjManager.GetBuildingObject(building.BuildingId);
            // If the scene object does not exist yet, isStart stays false and the lookup repeats
            // next frame.
            if (bo != null)
            {
                bo.GetComponent<BuildingCtrl>().RestartProgress(true);
                isStart = true;
            }
            return;
        }
        
        if (isEnd)
        {
            return;
        }

        // IsComplete is checked before this frame's delta is added. For example, with completeTime
        // 2 at 60 frames per second, time passes 2 after about 121 frames, and the callback fires
        // on the frame after that.
        if (IsComplete)
        {
            isEnd = true;
            if(callback != null)
            {
                callback();
            }
        }
        // Never reached on the start frames or after isEnd, so the timer counts only the waiting
        // phase.
        time += Time.deltaTime;
    } 

}
