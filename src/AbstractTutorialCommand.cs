/*
 * Base for one tutorial step built around a UI button. A subclass's SetUp can copy the target
 * button onto the effect layer with CloneTarget and place a tap-hand effect with ShowEffect.
 * Complete removes both once IsComplete reports true. If Complete is called earlier, it only
 * resets the wait counter through Rollback and returns false, leaving the clone and effect in
 * place. Update, LateUpdate, Pause and Resume act only on the tap effect and do nothing while none
 * is shown. WaitTimeUpdate counts the optional wait down by frame time.
 */
using UnityEngine;

/// <summary>
/// チュートリアルの命令クラス
/// </summary>
public abstract class AbstractTutorialCommand
{
    /// <summary> チュートリアル実行しているノード </summary>
    protected ITutorialNode node;
    /// <summary> チュートリアル対象となっているボタン </summary>
    protected UIButtonAOE button;
    /// <summary> エフェクト表示する親となるTransform </summary>
    protected Transform effectRoot;
    /// <summary> タップさせる箇所に表示するエフェクト </summary>
    protected Effect tapEffect;
    /// <summary> 対象ボタンとなるもの </summary>
    protected GameObject cloneTarget;
    /// <summary> 待機時間 </summary>
    private float waitTime;
    /// <summary> 待機用カウンタ </summary>
    private float waitTimeCounter;

    /// <summary> デフォルトを殺す必要があるかどうか </summary>
    public abstract bool NeedPreventDefault { get; }
    /// <summary> チュートリアル内でシーン切り替えを行うかどうか </summary>
    public abstract bool IsChangeSceen { get; }
    /// <summary> コマンドを終了しているかどうか </summary>
    public abstract bool IsComplete { get; }

    /// <summary>
    /// タッチする箇所がスクリーン上にあるかどうか
    /// </summary>
    public virtual bool IsTapColliderOnScreen
    {
        get { return false; }
    }

    /// <summary>
    /// ウエイトが終了しているかどうか
    /// </summary>
    protected bool IsWaitEnd
    {
        // True once the counter reaches zero or below. WaitTimeUpdate stops decrementing at that
        // point, so this stays true until Rollback refills the counter.
        get { return this.waitTimeCounter <= 0.0f; }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="node">親となるノード</param>
    /// <param name="button">チュートリアル対象となっているボタン</param>
    /// <param name="effectRoot">エフェクト表示する親となるTransform</param>
    public AbstractTutorialCommand(ITutorialNode node, UIButtonAOE button, Transform effectRoot, int waitTime = 0)
    {
        this.node = node;
        this.button = button;
        this.effectRoot = effectRoot;
        // The raw wait is kept so that Rollback can rebuild the counter from it.
        this.waitTime = waitTime;
        // The wait is given in permillion units and turned into seconds here, and Rollback
        // restores it with the same conversion.
        this.waitTimeCounter = (float)DataModel.Permillion.ToRate(waitTime);
    }

    /// <summary>
    /// アップデート
    /// </summary>
    public virtual void Update()
    {
        // The effect exists only between ShowEffect and HideEffect, so outside that window there
        // is nothing to advance.
        if (this.tapEffect == null)
        {
            return;
        }
        this.tapEffect.Update();
    }

    /// <summary>
    /// レイトアップデート
    /// </summary>
    public virtual void LateUpdate()
    {
        if (this.tapEffect == null)
        {
            return;
        }
        this.tapEffect.LateUpdate();
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    public virtual void SetUp()
    {
    }

    /// <summary>
    /// 設定をリセットする
    /// </summary>
    public virtual void Rollback()
    {
        // Restarts the wait at its full length, so a step whose Complete was refused must count
        // its wait down again.
        this.waitTimeCounter = (float)DataModel.Permillion.ToRate((int)this.waitTime);
    }

    /// <summary>
    /// コマンドのクリーンアップ
    /// </summary>
    /// <returns>正常に処理が行われたかどうか</returns>
    public virtual bool Complete()
    {
        // A step that is not done keeps its clone and effect; only the wait is reset, and false
        // tells the caller nothing was cleaned up.
        if (!this.IsComplete)
        {
            this.Rollback();
            return false;
        }
        // The clone belongs to this command. Destroying it and clearing the field lets a later
        // CloneTarget start fresh.
        if (null != this.cloneTarget)
        {
            GameObject.Destroy(this.cloneTarget);
            this.cloneTarget = null;
        }
        this.HideEffect();
        // After the step ends, the original button's box collider is left with zero centre and
        // zero size.
        this.SetTapArea(Vector3.zero, Vector3.zero);
        return true;
    }

    /// <summary>
    /// 一時停止処理
    /// </summary>
    public void Pause()
    {
        if (this.tapEffect != null)
        {
            this.tapEffect.Pause();
        }
    }

    /// <summary>
    /// 一時停止解除処理
    /// </summary>
    public void Resume()
    {
        if (this.tapEffect != null)
        {
            this.tapEffect.Resume();
        }
    }

    /// <summary>
    /// タップ領域を設定します
    /// </summary>
    /// <param name="center">領域中心位置</param>
    /// <param name="size">領域サイズ</param>
    protected void SetTapArea(Vector3 center, Vector3 size)
    {
        // Requires the button's collider to be a BoxCollider. Any other collider type makes the
        // cast yield null, and the next line then throws.
        BoxCollider boxCollider = this.button.collider as BoxCollider;
        boxCollider.center = center;
        boxCollider.size = size;
    }

    /// <summary>
    /// エフェクト表示
    /// </summary>
    /// <param name="pos">座標</param>
    /// <param name="rotate">回転</param>
    protected void ShowEffect(Vector3 pos, Quaternion rotate)
    {
        // Shorthand for the default looping hand animation with no completion callback.
        this.ShowEffect(pos, rotate, "tuto001_anim", null);
    }

    /// <summary>
    /// エフェクト表示(アニメーション名設定付き)
    /// </summary>
    /// <param name="pos">座標</param>
    /// <param name="rotate">回転</param>
    /// <param name="animName">アニメーション名</param>
	/// <param name="animCallback">終了時コールバック</param>
    protected void ShowEffect(Vector3 pos, Quaternion rotate, string animName, System.Action animCallback)
    {
        if (this.tapEffect == null)
        {
            // Created once and reused by later calls until HideEffect disposes of it.
            this.tapEffect = new Effect("Prefabs/Tutorial/tuto001/tuto001", Daughters.CategoryEnum.Tutorial);
        }

        // By default the animation loops forever (-1) and waits. The two named animations instead
        // play once (0) without waiting.
        int loopCount = -1;
        bool needWait = true;
        switch (animName)
        {
            case "tuto002_anim":
            case "tuto003_anim":
                loopCount = 0;
                needWait = false;
                break;
            default:
                break;
        }

        // Every animation except tuto003_anim plays the guide-hand sound, including tuto002_anim.
        if (animName != "tuto003_anim")
        {
            SoundManager.Instance.PlaySE("Play_SE_BATTLE_GUIDEHAND");
        }
        this.tapEffect.Spawn(this.effectRoot, pos, Vector3.one, rotate);
        this.tapEffect.Play(animName, needWait, animCallback);
        this.tapEffect.SetLoopCount(loopCount);
        this.tapEffect.IsAutoDispose = true;
        // When a clone is shown, the effect must draw above it. For example, if the clone's
        // highest widget depth is 205 and the effect widget's depth is 100, AdjustDepth is called
        // with 206. An effect already above 205 is left alone.
        if (null != this.cloneTarget)
        {
            int maxDepth = this.GetMaxDepth(this.cloneTarget.GetComponent<UIButtonAOE>());
            UIWidget toUiWidget = this.tapEffect.Target.GetComponent<UIWidget>();
            if (null != toUiWidget && maxDepth >= toUiWidget.depth)
            {
                NGUIToolsAOE.AdjustDepth(this.tapEffect.Target, maxDepth + 1);
            }
        }
    }

    /// <summary>
    /// エフェクト非表示
    /// </summary>
    protected void HideEffect()
    {
        if (this.tapEffect == null)
        {
            return;
        }
        // Anchors are removed from the effect widget before disposal; this is skipped when the
        // effect has no spawned object.
        if (null != this.tapEffect.Target)
        {
            NGUIToolsAOE.RemoveAnchor(this.tapEffect.Target.GetComponent<UIWidget>());
        }
        this.tapEffect.Dispose();
        // Cleared so that the next ShowEffect builds a new effect.
        this.tapEffect = null;
    }

    /// <summary>
    /// 対象をクローンし、タップイベント以外を削除する
    /// </summary>
    /// <param name="target">クローンする対象</param>
    /// <param name="pos">クローンする座標</param>
    protected void CloneTarget(UIButtonAOE target, Vector3? pos = null)
    {
        // The collider collapsed first is the command's own button (this.button), not target.
        this.SetTapArea(Vector3.zero, Vector3.zero);

        // The copy is parented to effectRoot but keeps the source's scale and rotation. Without
        // pos it keeps the source's world position; with pos, that value is used as a local
        // position under effectRoot.
        this.cloneTarget = GameObject.Instantiate(target.gameObject);
        Transform transform = target.transform;
        Transform cloneTransform = this.cloneTarget.transform;
        cloneTransform.parent = this.effectRoot;
        cloneTransform.localScale = transform.localScale;
        if (!pos.HasValue)
        {
            cloneTransform.position = transform.position;
        }
        else
        {
            cloneTransform.localPosition = pos.Value;
        }
        cloneTransform.rotation = transform.rotation;


        // Strips every component except the transform, colliders and the NGUI button, sprite and
        // rect parts, so the copy still draws and takes taps but loses all other behaviour. Unity
        // defers Destroy to the end of the frame, so stripped components still exist until then.
        Component[] components = this.cloneTarget.GetComponents(typeof(Component));
        for (int i = 0; i < components.Length; i++)
        {
            if (
                components[i] is Transform
                || components[i] is Collider
                || components[i] is UIButtonAOE
                || components[i] is UIButtonAnimation
                || components[i] is UIButtonEvent
                || components[i] is UISprite
                || components[i] is UIRect
            )
            {
                continue;
            }
            GameObject.Destroy(components[i]);
        }

        // The copy is given depth 200. ShowEffect later lifts the hand above whatever depth the
        // copy ends up with.
        NGUIToolsAOE.AdjustDepth(this.cloneTarget, 200);

        UIButtonAOE cloneButton = this.cloneTarget.GetComponent<UIButtonAOE>();
        // The copy's click handlers are replaced with those of this.button, the command's button,
        // rather than those of target.
        cloneButton.buttonEvent.onClick.Clear();
        foreach (EventDelegate eDel in this.button.buttonEvent.onClick)
        {
            cloneButton.buttonEvent.onClick.Add(eDel);
        }
        // The copy is forced enabled and bright, so it looks active whatever state the original
        // was in.
        cloneButton.isEnabled = true;
        cloneButton.SetBrightnessImmediate(true);
    }

    /// <summary>
    /// ウエイト時間処理
    /// </summary>
    /// <returns>カウントが終了したかどうか</returns>
    protected bool WaitTimeUpdate()
    {
        // Counts down only while the counter is positive. For example, a 0.5 s counter at a steady
        // 1/60 s per frame reaches zero after about 30 frames and then stays at or below zero.
        if (this.waitTimeCounter > 0.0f)
        {
            this.waitTimeCounter -= Time.deltaTime;
        }
        return this.IsWaitEnd;
    }

    /// <summary>
    /// 最大Depthを取得
    /// </summary>
    /// <param name="target">対象</param>
    /// <returns>対象につけられる最大デプス</returns>
    private int GetMaxDepth(UIButtonAOE target)
    {
        // -1 means no widget was found. The search includes inactive children.
        int result = -1;
        UIWidget[] uiWidgets = target.GetComponentsInChildren<UIWidget>(true);
        for (int i = 0, imax = uiWidgets.Length; i < imax; i++)
        {
            result = Mathf.Max(result, uiWidgets[i].depth);
        }

        if (result == -1)
        {
            UIWidget uiWidget = target.GetComponent<UIWidget>();
            if (null != uiWidget)
            {
                result = uiWidget.depth;
            }
        }

        // Remains -1 when the button carries no widget at all.
        return result;
    }
}
