/*
 * Fires projectile particles by hand from the first particle system of the spawned object. When a
 * hit-effect path is given, it also schedules a hit burst at the target position after each shot's
 * lifetime. Emit sets the object up lazily, emits the requested count and queues a HitEffectInfo.
 * Update counts each queued entry down by frame time and emits the hit particles at its position
 * once the count is used up. Both systems keep emission off outside these explicit calls, and
 * Pause and Resume act on both sets of particles.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleThrowEffect : EffectBase
{
	/// <summary>
	/// A pending hit burst: where to emit it and how many seconds remain before it fires.
	/// </summary>
	private class HitEffectInfo
	{
		public Vector3 EmitPos { get; private set; }
		public float EmitTime { get; set; }

		public HitEffectInfo(Vector3 emitPos, float emitTime)
		{
			EmitPos = emitPos;
			EmitTime = emitTime;
		}
	}

	/// <summary>
	/// Entries are added by Emit and removed by Update once their hit burst has been emitted.
	/// </summary>
	private List<HitEffectInfo> hitEffectList = new List<HitEffectInfo>();

	/// <summary>
	/// エフェクトに持つパーティクルのリスト
	/// </summary>
	private ParticleSystem[] particles;
	protected Renderer[] effectRenderer;
	private string hitEffectPath;
	private ParticleSystem[] hitParticles;

	public BattleThrowEffect(string effectPath, string hitEffectPath, Daughters.CategoryEnum category)
		: base(effectPath, category)
	{
		this.hitEffectPath = hitEffectPath;
	}

	/// <summary>
	/// ParticleSystemの配列
	/// </summary>
	protected ParticleSystem[] Particles { get { if (!isInit) { Initialize(BattleEffectManager.Instance.transform); } return particles; } private set { particles = value; } }
	/// <summary>
	/// 再生時間
	/// </summary>
	public float Duration { get; protected set; }
	/// <summary>
	/// レンダラーのリスト
	/// </summary>
	public Renderer[] Renderers { get { return effectRenderer ?? (effectRenderer = this.Target.GetComponentsInChildren<Renderer>()); } }
	/// <summary>
	/// 弾速
	/// </summary>
	public float Speed { get { if (Particles == null || Particles.Length == 0)return 0; return Particles[0].startSpeed; } }
	/// <summary>
	/// 重力
	/// </summary>
	public float Gravity { get { if (Particles == null || Particles.Length == 0)return 0; return Particles[0].gravityModifier; } }

	public void Emit(int emitCount, Vector3 emitPos, Vector3 targetPos, Vector3 velocity,float lifeTime)
	{
		if (!isInit)
		{
			Initialize(BattleEffectManager.Instance.transform);
		}
		// Nothing is emitted and no hit is queued for a zero or negative count or when no particle
		// system exists.
		if (emitCount <= 0 || Particles == null || Particles.Length == 0) return;
		var ps = Particles[0];
		// Emission is switched on only around these manual Emit calls and switched off again
		// straight after.
		ps.enableEmission = true;
		for (var n = 0; n < emitCount; ++n)
		{
			// Every particle in the burst gets the same position, velocity and lifetime, in white.
			ps.Emit(emitPos, velocity, ps.startSize, lifeTime, Color.white);
		}
		ps.enableEmission = false;
		// Each call queues one hit entry, whatever emitCount is, and times it by the lifetime
		// given to the projectiles.
		if (hitParticles != null)
		{
			hitEffectList.Add(new HitEffectInfo(targetPos, lifeTime));
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		base.Update();
		// While the effect is paused, pending hit countdowns are frozen.
		if (!isInit || isPause) return;

		// Walks backwards so that RemoveAt does not shift entries that have not been visited yet.
		for (var n = hitEffectList.Count - 1; n >= 0; --n)
		{
			var hitEffect = hitEffectList[n];
			// The check runs before the decrement, so an entry fires on the frame after its time
			// drops to zero or below. For example, 0.03 s at 0.016 s per frame fires on the third
			// frame.
			if (hitEffect.EmitTime <= 0)
			{
				EmitHitEffect(hitEffect.EmitPos);
				hitEffectList.RemoveAt(n);
			}
			else
			{
				// Uses scaled frame time, so the countdown follows Time.timeScale.
				hitEffect.EmitTime -= Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// 一時中断
	/// </summary>
	public override void Pause()
	{
		if (!isInit || isPause) return;
		isPause = true;
		foreach (var particle in Particles)
		{
			particle.Pause(true);
		}

		if (hitParticles != null)
		{
			foreach (var particle in hitParticles)
			{
				particle.Pause(true);
			}
		}
	}

	/// <summary>
	/// 再開
	/// </summary>
	public override void Resume()
	{
		if (!isInit || !isPause) return;
		isPause = false;
		foreach (var particle in Particles)
		{
			particle.Play(true);
		}
		if (hitParticles != null)
		{
			foreach (var particle in hitParticles)
			{
				particle.Play(true);
			}
		}
	}

	/// <summary>
	/// エフェクト再生中か
	/// </summary>
	/// <returns>result</returns>
	public override bool IsEnd()
	{
		if (!isInit) return true;
		
		// Once initialized, this effect never reports itself finished.
		return false;
	}

	/// <summary>
	/// クローン作成
	/// </summary>
	/// <returns>result</returns>
	public override EffectBase Clone()
	{
		// The clone keeps the hit-effect path, so it will spawn its own hit object when it is set
		// up.
		return new BattleThrowEffect(path, hitEffectPath, category);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="parent">親となるオブジェクトのTransform</param>
	protected override void Initialize(Transform parent)
	{
		base.Initialize(parent);
		if (hitEffectPath != null)
		{
			// The hit effect is spawned as a separate object under the same parent as the main
			// effect.
			var effectObj = ResourceManager.Spawn(hitEffectPath, parent, category, true);
			hitParticles = effectObj.GetComponentsInChildren<ParticleSystem>(true);
		}
		var isLoop = false;

		// パーティクルのTransform取得
		Particles = go.GetComponentsInChildren<ParticleSystem>(true);
		foreach (var particle in Particles)
		{
			Duration = Mathf.Max(Duration, particle.duration);
			if (isLoop == false) isLoop = particle.loop;
		}

		// Only the first system is switched off, because Emit and EmitHitEffect use only index 0.
		if (Particles.Length > 0) Particles[0].enableEmission = false;
		if (hitParticles != null && hitParticles.Length > 0) hitParticles[0].enableEmission = false;

		// ループ指定がなかったら１回再生
		if (isLoop == false)
		{
			loopCount = 1;
		}
		// 停止中にする
		isPause = false;
		// Unlike BattleEffect, this is left active and unpaused, so manual emissions show at once.
		SetActive(true);
	}

	private void EmitHitEffect(Vector3 emitPos)
	{
		if (hitParticles == null || hitParticles.Length == 0) return;
		var ps = hitParticles[0];
		ps.enableEmission = true;
		// The hit burst has no velocity and uses the hit system's own start size, lifetime and
		// colour.
		ps.Emit(emitPos, Vector3.zero, ps.startSize, ps.startLifetime, ps.startColor);
		ps.enableEmission = false;
	}
}
