/*
 * Wraps a spawned effect object whose particle systems and animators are collected in Initialize,
 * and drives them together through play, stop, pause, resume and seek. Initialize takes the
 * longest particle duration or first-layer animator state length as the duration, sets loopCount
 * to 1 when nothing loops, and then leaves the object paused and inactive. Play, Stop, Pause and
 * Resume do nothing until isInit is set. IsEnd combines particle state, animator normalized time
 * and elapsed time against the duration to decide when a finite effect has finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルエフェクト基底クラス
/// </summary>
public class BattleEffect
	: EffectBase
{
	/// <summary>
	/// Filled in Initialize with every particle system under the object, including inactive ones.
	/// </summary>
	private IList<ParticleSystem>	particles;
	private IList<Animator>			animators;
	/// <summary>
	/// The largest of all particle durations and first-layer animator state lengths; IsEnd divides
	/// elapsedTime by it to count finished passes.
	/// </summary>
	private float					duration;
	private Renderer[]				effectRenderer;

	public BattleEffect(string path, Daughters.CategoryEnum category) : base(path, category) {}

	/// <summary>
	/// 再生時間
	/// </summary>
	public float Duration { get { return duration; } }
	/// <summary>
	/// レンダラーのリスト
	/// </summary>
	public Renderer[] Renderers
	{
		get
		{
			// Filled lazily on first access; while the object is missing an empty array is cached,
			// and the else branch fills it again once the object exists.
			if (effectRenderer == null)
			{
				effectRenderer = (go != null) ? go.GetComponentsInChildren<Renderer>() : new Renderer[0];
			}
			else
			{
				if (go != null && effectRenderer.Length == 0)
				{
					effectRenderer = go.GetComponentsInChildren<Renderer>();
				}
			}
			return effectRenderer;
		}
	}

	/// <summary>
	/// 再生
	/// </summary>
	public override void Play()
	{
		if (!isInit) return;
		base.Play();
		SetActive(true);
		foreach (var particle in particles)
		{
			particle.Play(true);
		}
		foreach (var animator in animators)
		{
			// Replays the first-layer state, or the next state when a transition is under way;
			// speed goes back to 1 in case Pause left it at 0.
			var stateInfo = GetAnimatorStateInfo(animator, 0);
			animator.speed = 1;
			animator.Play(stateInfo.nameHash);
		}
	}

	/// <summary>
	/// 指定したEventで再生
	/// </summary>
	/// <param name="eventName">イベント名</param>
	public override void Play(string eventName)
	{
		if (!isInit) return;
		// The event name is ignored, so this plays the whole effect.
		Play();
	}

	/// <summary>
	/// 停止
	/// </summary>
	public override void Stop()
	{
		if (!isInit) return;
		base.Stop();
		foreach (var particle in particles)
		{
			// Destroyed particle systems compare equal to null in Unity, so they are skipped here.
			if (particle == null) continue;
			particle.Stop(true);
		}
		foreach (var animator in animators)
		{
			animator.StopPlayback();
		}
		// Deactivated only after particles and animators have been told to stop.
		SetActive(false);
	}

	/// <summary>
	/// 一時休止
	/// </summary>
	public override void Pause()
	{
		if (!isInit) return;
		if (isPause) return;
		// An inactive object is not paused, so isPause stays false and a later Resume returns
		// early.
		if (!go.activeSelf) return;
		isPause = true;
		foreach (var particle in particles)
		{
			particle.Pause(true);
		}

		foreach (var animator in animators)
		{
			animator.speed = 0;
		}
	}

	/// <summary>
	/// 再開
	/// </summary>
	public override void Resume()
	{
		if (!isInit) return;
		if (!isPause) return;
		if (!go.activeSelf) return;
		isPause = false;
		foreach (var particle in particles)
		{
			particle.Play(true);
		}
		foreach (var animator in animators)
		{
			animator.speed = 1;
		}
	}

	/// <summary>
	/// 指定時間へ移動
	/// </summary>
	/// <param name="seekTime">移動先の時間</param>
	public void Seek(float seekTime)
	{
		// Must only be called after Initialize, because particles and animators are created there.
		foreach (var particle in particles)
		{
			// The same value sets the particle time in seconds and, below, the animator's
			// normalized time, where 1.0 is one full pass of the state.
			particle.time = seekTime;
		}
		foreach (var animator in animators)
		{
			var stateInfo = GetAnimatorStateInfo(animator, 0);
			animator.speed = 1;
			animator.Play(stateInfo.nameHash, -1, seekTime);
		}
	}

	/// <summary>
	/// エフェクト再生中か
	/// </summary>
	/// <returns>result</returns>
	public override bool IsEnd()
	{
		if (!isInit) return true;
		// A negative loopCount means the effect loops endlessly, so it never reports an end.
		if (loopCount < 0) return false;
		foreach (var particle in particles)
		{
			// Because && binds tighter than ||, this reads as paused, or non-looping and still
			// playing; a playing looping system does not hold the effect open.
			if (particle.isPaused || particle.loop == false && particle.isPlaying)
			{
				return false;
			}
		}
		var checker = true;
		foreach (var anim in animators)
		{
			if (loopCount > -1)
			{
				var stateInfo = GetAnimatorStateInfo(anim, 0);
				// The integer part of normalizedTime counts finished passes. For example, 2.4
				// gives 2, which with a loopCount of 3 keeps the effect running.
				currentCount = (int)(stateInfo.normalizedTime);
				if (currentCount < loopCount)
				{
					checker = false;
					continue;
				}
			}
			else
			{
				checker = false;
			}
		}
		if (!checker) return checker;
		// Example: with a duration of 2 s, elapsedTime 5.1 and loopCount 3, the count is 2 and the
		// result is false; it becomes true once elapsedTime reaches 6.
		currentCount = (int)(elapsedTime / duration);
		if (currentCount < loopCount)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// クローン作成
	/// </summary>
	/// <returns>result</returns>
	public override EffectBase Clone()
	{
		// The new instance carries none of this instance's collected components or playback state.
		return new BattleEffect(path, category);
	}

	/// <summary>
	/// 廃棄
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		// Cleared so that Renderers collects the renderers again on its next access.
		effectRenderer = null;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="parent">親となるオブジェクトのTransform</param>
	protected override void Initialize(Transform parent)
	{
		base.Initialize(parent);
		effectRenderer = go.GetComponentsInChildren<Renderer>();
		particles = new List<ParticleSystem>();
		animators = new List<Animator>();
		var isLoop = false;

		// パーティクルのTransform取得
		var particleObjs = go.GetComponentsInChildren<ParticleSystem>(true);
		foreach (var particle in particleObjs)
		{
			// The longest component sets the duration, so a 1.5 s particle system and a 3 s
			// animator state give 3 s.
			duration = Mathf.Max(duration, particle.duration);
			// A single looping particle system or animator state is enough to mark the whole
			// effect as looping.
			if (isLoop == false) isLoop = particle.loop;
			particles.Add(particle);
		}

		// アニメーターのTransform取得
		var animatorObjs = go.GetComponentsInChildren<Animator>(true);
		foreach (var anim in animatorObjs)
		{
			var stateInfo = GetAnimatorStateInfo(anim, 0);
			duration = Mathf.Max(duration, stateInfo.length);
			if (isLoop == false) isLoop = stateInfo.loop;
			animators.Add(anim);
		}
		if (duration == 0 && animatorObjs == null)
		{
			throw new Exception("ParticleSystem or Animatorがアタッチされていません。。");
		}

		// ループ指定がなかったら１回再生
		if (isLoop == false)
		{
			loopCount = 1;
		}
		// 停止中にする
		isPause = false;
		Pause();
		SetActive(false);
	}

	/// <summary>
	/// Reads the target state during a transition, so callers see the state that will remain rather
	/// than the one fading out.
	/// </summary>
	private AnimatorStateInfo GetAnimatorStateInfo(Animator animator, int index)
	{
		if (animator.IsInTransition(index))
			return animator.GetNextAnimatorStateInfo(index);
		else
			return animator.GetCurrentAnimatorStateInfo(index);
	}
}
