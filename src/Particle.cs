/*
 * Runs a prefab's ParticleSystems as one effect and uses EffectBase's elapsed time to count loops.
 * Initialize gathers the systems and takes the longest duration among them. When none of them
 * loops, it fixes the loop count at one, and in either case it then hides the object. Play, Stop,
 * Pause and Resume forward to every system. IsEnd, polled by the base Update, ends the effect once
 * enough durations have elapsed and no one-shot system is still playing.
 */
using Daughters;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パーティクルエフェクト管理クラス
/// </summary>
public class Particle : EffectBase
{
    /// <summary>パーティクルリスト</summary>
    private IList<ParticleSystem> particles;
    /// <summary>再生時間(秒)</summary>
    private float duration;

    /// <summary>ctor</summary>
    public Particle(string path, CategoryEnum category)
        : base(path, category)
    {
    }

    /// <summary>
    /// パーティクル再生
    /// </summary>
    public override void Play()
    {
        // Unlike the base, returns silently before initialisation instead of throwing.
        if (!isInit) { return; }
        base.Play();
        SetActive(true);
        foreach (var particle in particles) { particle.Play(true); }
    }

    /// <summary>
    /// パーティクル再生<br />
    /// エフェクトマネージャクラスでのシーケンス再生で使用されます.
    /// </summary>
    public override void Play(string eventName)
    {
        if (!isInit) { return; }
        // The event name is ignored, so sequence playback behaves like a plain Play.
        Play();
    }

    /// <summary>
    /// パーティクル停止
    /// </summary>
    public override void Stop()
    {
        if (!isInit) { return; }
        base.Stop();
        foreach (var particle in particles)
        {
            if (particle == null)
            {
                continue;
            }

            particle.Stop(true);
        }
        SetActive(false);
    }

    /// <summary>
    /// パーティクル一時停止
    /// </summary>
    public override void Pause()
    {
        if (!isInit) { return; }
        if (isPause || !go.activeSelf) { return; }
        isPause = true;
        foreach (var particle in particles) { particle.Pause(true); }
    }

    /// <summary>
    /// パーティクル再生解除
    /// </summary>
    public override void Resume()
    {
        if (!isInit) { return; }
        if (!isPause || !go.activeSelf) { return; }
        isPause = false;
        // Resumes by replaying, which also resets elapsedTime and the current count and plays the
        // start SE again.
        Play(string.Empty);
    }

    /// <summary>
    /// パーティクル再生終了判定
    /// </summary>
    public override bool IsEnd()
    {
        if (!isInit) { return true; }
        // A negative count means the effect never ends on its own. This is the default when any
        // system loops.
        if (loopCount < 0) { return false; }

        foreach (var particle in particles)
        {
            if (particle.isPaused)
            {
                return false;
            }
            else if (!particle.loop && particle.isPlaying)
            {
                return false;
            }
        }
        // Counts whole durations elapsed. With a duration of 2 and 5.1 seconds gone this is 2, so
        // a loop count of 3 keeps the effect playing.
        currentCount = (int)(elapsedTime / duration);
        if (currentCount < loopCount) { return false; }
        return true;
    }

    /// <summary>
    /// インスタンスの複製を作成します。
    /// </summary>
    /// <returns>クローンされたインスタンス</returns>
    public override EffectBase Clone()
    {
        return new Particle(this.path, category);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize(Transform parent)
    {
        base.Initialize(parent);
        this.particles = new List<ParticleSystem>();
        bool isLoop = false;
        ParticleSystem pt = go.GetComponent<ParticleSystem>();
        if (null != pt)
        {
            duration = Mathf.Max(duration, pt.duration);
            isLoop = pt.loop;
            this.particles.Add(pt);
        }
        var childs = go.GetComponentsInChildren<ParticleSystem>(true);
        foreach (var child in childs)
        {
            duration = Mathf.Max(duration, child.duration);
            if (!isLoop) { isLoop = child.loop; }
            this.particles.Add(child);
        }
        // Zero means no system with a positive duration was found.
        if (duration == 0) { throw new System.Exception("ParticleSystemがアタッチされていません。。"); }
        // With no looping system, one duration is enough to end the effect.
        if (!isLoop) { loopCount = 1; }
        this.Pause();
        this.SetActive(false);
    }
}
