/*
 * Drives an NGUI prefab's UITweener components as one effect, on top of EffectBase's spawn, sound
 * and update cycle. Initialize collects every tweener below the spawned object and may hook the
 * finish callback onto the longest one. It then leaves the tweeners paused and the object hidden.
 * Play resets state in the base and plays every tween forward, Pause and Resume toggle the
 * tweeners' enabled flags, and Stop rewinds them and hides the object. The base Update polls
 * IsEnd, which reports the end once all tweens have disabled themselves.
 */
using Daughters;
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// NGUI TWEENエフェクト管理クラス
/// </summary>
public class NGUITweenEffect : EffectBase
{
    /// <summary>TWEENインスタンスリスト</summary>
    private IList<UITweener> tweens;
    /// <summary>TWEEN終了時処理</summary>
    private Action onFinish;

    /// <summary>
    /// WIDGET物理RECTクラス
    /// </summary>
    public UIWidget Widget
    {
        get { return widget; }
    }

    /// <summary>
    /// PANEL物理RECTクラス
    /// </summary>
    public UIPanel Panel
    {
        get { return panel; }
    }

    /// <summary>
    /// ctor
    /// </summary>
    /// <param name="path">resource of path</param>
    /// <param name="category">resource of category</param>
    public NGUITweenEffect(string path, CategoryEnum category)
        : base(path, category)
    {
    }

    /// <summary>
    /// 終了時実行処理を設定
    /// </summary>
    public void SetOnFinish(Action callback)
    {
        // Must be set before the first Play or Spawn, because Initialize is the only place that
        // attaches it to a tween.
        onFinish = callback;
    }

    /// <summary>
    /// TWEEN再生開始
    /// </summary>
    public override void Play()
    {
        if (!isInit) { throw new UnityException("non initialized. try again after set parent object"); }
        base.Play();
        SetActive(true);  // アタッチされているTWEENコンポーネントのPlay or PlayForward
        for (int i = 0, max = tweens.Count; i < max; i++)
        {
            // PlayForward re-enables each tweener, which also undoes the disabling done by Pause.
            tweens[i].PlayForward();
        }
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void Stop()
    {
        if (!isInit) { return; }
        base.Stop();
        // Rewinds each tween so the next Play starts from its first frame.
        for (int i = 0, max = tweens.Count; i < max; i++) { tweens[i].ResetToBeginning(); }
        SetActive(false);
    }

    /// <summary>
    /// TWEEN再生一時停止
    /// </summary>
    public override void Pause()
    {
        if (IsAlreadyDispose) { return; }
        if (!isInit) { throw new UnityException("non initialized. try again after set parent object"); }
        // Nothing happens while the object is hidden, so isPause keeps its value.
        if (!go.activeSelf) { return; }
        isPause = true;
        for (int i = 0, max = tweens.Count; i < max; i++)
        {
            tweens[i].enabled = false;
        }
    }

    /// <summary>
    /// 一時停止解除
    /// </summary>
    public override void Resume()
    {
        if (IsAlreadyDispose) { return; }
        if (!isInit) { throw new UnityException("non initialized. try again after set parent object"); }
        if (!go.activeSelf) { return; }
        isPause = false;
        for (int i = 0, max = tweens.Count; i < max; i++)
        {
            tweens[i].enabled = true;
        }
    }

    /// <summary>
    /// 再生終了判定(ポーズ中は終了としない)
    /// </summary>
    /// <returns>true : 再生終了 </returns>
    public override bool IsEnd()
    {
        if (IsAlreadyDispose)
        {
            return true;
        }

        if (!isInit)
        {
            throw new UnityException("non initialized. try again after set parent object");
        }

        if (isPause)
        {
            return false;
        }

        // A UITweener disables itself when it finishes, so the effect has ended once every
        // tween is disabled.
        for (int i = 0, max = tweens.Count; i < max; i++)
        {
            if (tweens[i].enabled)
            {
                return false;
            }
        }
        // An effect with no tweens never ends this way.
        return tweens.Count > 0;
    }

    /// <summary>
    /// インスタンスをクローン
    /// </summary>
    /// <returns>クローンされたインスタンス</returns>
    public override EffectBase Clone()
    {
        // The copy starts uninitialised and without the finish callback. It spawns its own object
        // on first use.
        return new NGUITweenEffect(this.path, category);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize(Transform parent)
    {
        base.Initialize(parent);
        this.tweens = new List<UITweener>();
        // Passing true also collects tweeners on inactive children.
        var tw = go.GetComponentsInChildren<UITweener>(true);
        if (tw != null && tw.Length > 0)
        {
            for (int i = 0, max = tw.Length; i < max; i++)
            {
                tweens.Add(tw[i]);
            }
        }
        if (onFinish != null)
        {
            (tweens as List<UITweener>).Sort((UITweener a, UITweener b) =>
            {
                // Orders tweens by delay plus duration, longest first, after rounding. For
                // example, totals of 2.6 and 1.4 round to 3 and 1, so the 2.6 tween comes first.
                return Mathf.RoundToInt((b.duration + b.delay)) - Mathf.RoundToInt((a.duration + a.delay));
            });
            // Clearing first leaves OnFinish as the only handler on the longest tween.
            this.tweens[0].onFinished.Clear();
            EventDelegate.Add(this.tweens[0].onFinished, OnFinish);
        }
        Pause();
        SetActive(false);
    }

    /// <summary>
    /// 終了時処理
    /// </summary>
    void OnFinish()
    {
        if (onFinish != null)
        {
            onFinish.Invoke();
        }
    }
}
