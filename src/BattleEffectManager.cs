/*
 * Drives the battle scene's visual effects from one scene-wide instance: it spawns particle,
 * skill, UI and projectile effects, files each into a tracking list, and later expires, pauses,
 * resumes or disposes them by that list. Projectile requests wait in a timed queue until Update
 * fires them through lazily created emitters, which work out a launch vector from flight time and
 * distance. OnUpdate, which takes its own delta time, runs the self-expiring timers and drops
 * one-shot effects that have ended. Update also paces queued hero-skill cut-ins at least 1.8
 * seconds apart. Reset disposes everything tracked; Dispose also returns the object to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleEffectManager : MonoBehaviour
{

	#region throw effect
	/// <summary>
	/// Pending projectile request; a class rather than a struct, so decrementing ThrowTime on the
	/// list entry in Update changes the stored object in place.
	/// </summary>
	private class ThrowEffectInfo{
		public readonly ThrowEffectType EffectType;
		public readonly Vector3 ThrowPos;
		public readonly Vector3 TargetPos;
		
		/// <summary>
		/// Seconds left before the projectile is emitted; counts down in Update and fires once it
		/// is at or below zero.
		/// </summary>
		public float ThrowTime{ get; set;}
		
		public ThrowEffectInfo(ThrowEffectType effectType, Vector3 throwPos, Vector3 targetPos, float throwTime ){
			this.EffectType = effectType;
			this.ThrowPos = throwPos;
			this.TargetPos = targetPos;
			this.ThrowTime = throwTime;
		}
	}
	
	/// <summary>
	/// Inspector-set flight timing for one projectile kind; the chosen value is seconds per 100
	/// units of distance, scaled in EmitEffect.
	/// </summary>
	[System.Serializable]
	private class ThrowEffectSetting{
		public float Time;
		/// <summary>
		/// When true, RandomMin and RandomMax give the flight time for each shot and Time is
		/// ignored.
		/// </summary>
		public bool  UseRandomRange;
		public float RandomMin;
		public float RandomMax;
	}
	#endregion throw effect

	#region Fields

	public enum ThrowEffectType {
		arrow, crossbow, ax, scimitar, shell, largeCrossbow, stone, warWagon, buildingArrow
	}

	/// <summary>
	/// Projectile requests not yet emitted; filled by ReserveThrowEffect and drained in Update.
	/// </summary>
	private List<ThrowEffectInfo> throwEffectList = new List<ThrowEffectInfo>();
	
	[SerializeField] private ThrowEffectSetting arrowEffectSetting;
	[SerializeField] private ThrowEffectSetting crossbowEffectSetting;
	[SerializeField] private ThrowEffectSetting axEffectSetting;
	[SerializeField] private ThrowEffectSetting scimitarEffectSetting;
	[SerializeField] private ThrowEffectSetting shellEffectSetting;
	[SerializeField] private ThrowEffectSetting largeCrossbowEffectSetting;
	[SerializeField] private ThrowEffectSetting stoneEffectSetting;
	[SerializeField] private ThrowEffectSetting warwagonEffectSetting;
	[SerializeField] private ThrowEffectSetting buildingArrowEffectSetting;
	
	/// <summary>
	/// Emitters start null and are created on first use by the matching Shot or Throw method; Reset
	/// sets them back to null so the next shot creates a new one.
	/// </summary>
	private BattleThrowEffect arrowEmitter;
	private BattleThrowEffect crossbowEmitter;
	private BattleThrowEffect axEmitter;
	private BattleThrowEffect scimitarEmitter;
	private BattleThrowEffect shellEmitter;
	private BattleThrowEffect largeCrossbowEmitter;
	private BattleThrowEffect stoneEmitter;
	private BattleThrowEffect warWagonEmitter;
	private BattleThrowEffect buildingArrowEmitter;
	
	/// <summary>
	/// Every emitter built by CreateEmitter; Update ticks them each frame, PauseAll and ResumeAll
	/// reach them, and Reset disposes them.
	/// </summary>
	private List<BattleThrowEffect> effectList = new List<BattleThrowEffect>();
	
	/// <summary>
	/// Effects that end on their own; OnUpdate removes an entry and runs its callback once the
	/// effect reports IsEnd or its Target is gone, without calling Dispose itself.
	/// </summary>
	private List<UnspawnTimerEvent> oneShotEffectList = new List<UnspawnTimerEvent>();
	
	/// <summary>
	/// Target markers from PopTargetEffect; OnUpdate only drops entries whose Target is null, and
	/// Reset disposes the rest.
	/// </summary>
	private List<EffectBase> forcePlayEffectList = new List<EffectBase>();
	
	/// <summary>
	/// Timer entries that fire after a set time; OnUpdate runs the callback and disposes the
	/// effect, if any, once the elapsed time passes the limit.
	/// </summary>
	private List<UnspawnTimerEvent> unspawnTimerEventList = new List<UnspawnTimerEvent>();
	
	/// <summary>
	/// Prefab loaded in Start and instantiated by PopBuildingAreaOccupationEffect, so that method
	/// depends on Start having run.
	/// </summary>
	private UnityEngine.Object town003_l;
	
	#region hero skill CutIn
	/// <summary>
	/// One queued cut-in request; ExecuteHeroSkillCutin reads the flags to decide whether a dead or
	/// out-of-skill-time hero is still shown.
	/// </summary>
	private class SkillCutInQueueInfo
	{
		public readonly BattleModel.BattleHeroModel HeroModel;
		public readonly bool IsForceCutIn;
		public readonly bool IsShowInvokeEffect;
		public readonly string CustomDescription;

		public SkillCutInQueueInfo( BattleModel.BattleHeroModel heroModel,
		                           bool isForceCutIn = false
		                           , bool isShowInvokeEffect = false
		                           , string customDescription = null )
		{
			this.HeroModel = heroModel;
			this.IsForceCutIn = isForceCutIn;
			this.IsShowInvokeEffect = isShowInvokeEffect;
			this.CustomDescription = customDescription;
		}
	}
	
	/// <summary>
	/// Created in Start, so AddSkillCutinHero and the cut-in step in Update need Start to have run
	/// first.
	/// </summary>
	private Queue<SkillCutInQueueInfo> cutinHeroQueue;
	/// <summary>
	/// Seconds since the last cut-in began; a new one starts only once this reaches 1.8.
	/// </summary>
	private float cutinSecondsSinceLastExecuted;
	#endregion
	
	#endregion

	#region Accessors

	/// <summary>
	/// Set in Awake to the most recently awoken instance; the rest of the battle code reaches the
	/// manager through it.
	/// </summary>
	public static BattleEffectManager Instance{ get; private set;}

	#endregion
	
	#region Structs
	
	/// <summary>
	/// 自分で破棄するタイプのエフェクト用構造体
	/// </summary>
	private struct UnspawnTimerEvent
	{
		/// <summary>
		/// Elapsed time starts at zero. Because this is a struct, list indexing returns a copy, so
		/// code that advances ElaspedTime must write the copy back, as OnUpdate does.
		/// </summary>
		public UnspawnTimerEvent(EffectBase effect, float time , System.Action callback = null)
		{
			this.Effect		= effect;
			this.Time		= time;
			this.ElaspedTime = 0;
			this.Callback	= callback;
		}
		
		public EffectBase Effect;
		public float 		Time;
		public float 		ElaspedTime;
		public System.Action Callback;
	}
	
	#endregion	

	#region Messages
	void Awake()
	{
		// Any later instance overwrites this reference; Dispose checks it before returning the
		// object to the pool.
		Instance = this;
	}
	
	void Start ()
	{
		town003_l		= Resources.Load("Effects/Town/town040/town040_l_prefab"		); //建物戦カット
										
		// The cut-in timer also starts at 1.8, the threshold ExecuteHeroSkillCutin checks, so the
		// first queued cut-in plays without waiting.
		cutinHeroQueue = new Queue<SkillCutInQueueInfo>();
		
		//初期化
		cutinSecondsSinceLastExecuted = 1.8f;
	}
	
	void Update()
	{
		// While the battle is paused, projectile countdowns, emitter ticks and cut-in pacing all
		// stop, and so does the delta time they would have used.
		if(Battle.BattleBaseCtrl.Instance.IsPause)
		{
			return;
		}

		// Ticks every created emitter so their projectiles keep moving.
		for (int i = 0, max = effectList.Count; i < max; ++i) {
			effectList[i].Update();
		}

		// Walks backwards so RemoveAt does not skip the next entry. A request fires on the first
		// frame its countdown is already at or below zero. For example, with ThrowTime 0.05 and
		// frames of 0.033 s, it reads 0.017, then -0.016, then emits on the third frame. A request
		// with the default of 0 emits on the next Update.
		for (int i = throwEffectList.Count-1; 0 <= i; i--)
		{
			var info = throwEffectList[i];
			if (info.ThrowTime <= 0.0f) {
				// ここで、投擲情報の種類に合わせたエフェクトの処理に分岐
				ThrowEffectEmit( info.EffectType, info.ThrowPos, info.TargetPos );
				throwEffectList.RemoveAt(i);
			}
			else {
				info.ThrowTime -= Time.deltaTime;
			}
		}
		
		// Runs after the projectile work and uses the same frame delta.
		ExecuteHeroSkillCutin(Time.deltaTime);
	}
	#endregion

	#region Public Methods
	public static void Initialize()
	{
		// Loads the manager prefab synchronously with a level-change lifetime, then spawns it in
		// the Battle category. Instance is assigned when a BattleEffectManager on the spawned
		// object runs Awake.
		ResourceManager.AddLoadRequest("Prefabs/SceneBattle/BattleEffectManager", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
		ResourceManager.Spawn("Prefabs/SceneBattle/BattleEffectManager", null, Daughters.CategoryEnum.Battle, true);
	}
	
	public void ReserveThrowEffect(BattleEffectManager.ThrowEffectType type, Vector3 startPos, Vector3 targetPos, float throwTime = 0f )
	{
		// Adds a request that Update emits once throwTime has counted down to zero or below.
		if(throwEffectList == null) { return; }
		throwEffectList.Add(new ThrowEffectInfo(type,startPos,targetPos,throwTime));
	}
	
	public void Dispose()
	{
		// Reset runs first so every tracked effect and emitter is disposed before the object
		// itself goes back to the pool.
		Reset();
		
		// Unspawns only when Instance is still set and ResourceManager reports the object as pool
		// managed; otherwise the object is left as it is.
		if (Instance && ResourceManager.IsPoolManaged(gameObject)) {
			ResourceManager.Unspawn( gameObject );
		}
	}
	
	/// <summary>
	/// リソースの開放と配置したエフェクトの破棄を行います
	/// </summary>
	public void Reset()
	{
		// 寿命をもつエフェクトを削除
		if (effectList.Count > 0)
		{
			// Each list is walked from the end so RemoveAt keeps the remaining indices valid.
			// Effects already disposed are removed without a second Dispose. Emitters live in
			// effectList, so they are disposed here before their fields are nulled below.
			for (int i = effectList.Count-1; i > -1; i--)
			{
				var effect = effectList[i];
				if (!effect.IsAlreadyDispose) {
					effect.Dispose();
				}
				effectList.RemoveAt(i);
			}
		}
		
		arrowEmitter = crossbowEmitter = axEmitter = scimitarEmitter = shellEmitter = largeCrossbowEmitter = stoneEmitter = warWagonEmitter = buildingArrowEmitter = null;
		
		// 自分で破棄するタイプのエフェクトを削除
		if (unspawnTimerEventList.Count > 0)
		{
			for (int i = unspawnTimerEventList.Count-1; i > -1; i--)
			{
				var unspawnEvent = unspawnTimerEventList[i];
				// Timer entries from AddTimerEvent carry no effect, so the null check lets those
				// drop out without a Dispose call.
				if (unspawnEvent.Effect != null && unspawnEvent.Effect.IsAlreadyDispose == false) {
					unspawnEvent.Effect.Dispose();
				}
				unspawnTimerEventList.RemoveAt(i);
			}
		}

		// 一度きりのエフェクトを削除
		if (oneShotEffectList.Count > 0)
		{
			for (int i = oneShotEffectList.Count-1; i > -1; i--)
			{
				var unspawnEvent = oneShotEffectList[i];
				if (!unspawnEvent.Effect.IsAlreadyDispose) {
					unspawnEvent.Effect.Dispose();
				}
				oneShotEffectList.RemoveAt(i);
			}
		}
		
		// UIエフェクト用
		if(forcePlayEffectList.Count > 0)
		{
			for (int i = forcePlayEffectList.Count-1; i > -1; i--)
			{
				var effect = forcePlayEffectList[i];
				if (!effect.IsAlreadyDispose) {
					effect.Dispose();
				}
				forcePlayEffectList.RemoveAt(i);
			}
		}
	}
	
	public void OnUpdate(float deltaTime)
	{
		// An entry fires only once elapsed time is strictly greater than its limit. For example,
		// with a limit of 1.0 and steps of 0.5, it reads 0.5, then 1.0 (kept), then 1.5 (fired).
		// An entry with a limit of 0 fires on the first call with a positive delta.
		if (unspawnTimerEventList.Count > 0)
		{
			for (int i = unspawnTimerEventList.Count-1; i > -1; i--)
			{
				var unspawnEvent = unspawnTimerEventList[i];
				unspawnEvent.ElaspedTime += deltaTime;
				if(unspawnEvent.ElaspedTime > unspawnEvent.Time)
				{
					if(unspawnEvent.Callback != null)
					{
						// The callback runs before the effect is disposed, so it can still reach
						// the effect.
						unspawnEvent.Callback();
					}

					if( unspawnEvent.Effect != null )
					{
						unspawnEvent.Effect.Dispose();
					}
					unspawnTimerEventList.RemoveAt(i);
				}
				else
				{
					// Writes the advanced copy back into the list; without this, elapsed time
					// would never accumulate on the struct.
					unspawnTimerEventList[i] = unspawnEvent;
				}
			}
		}
		
		// 指定時間終了エフェクトのDisposeチェック
		if (oneShotEffectList.Count > 0)
		{
			for (int i = oneShotEffectList.Count-1; i > -1; i--)
			{
				var unspawnEvent = oneShotEffectList[i];
				// A destroyed target is treated like a finished effect, so callbacks still run
				// even if the object was removed elsewhere.
				if (unspawnEvent.Effect.Target == null || unspawnEvent.Effect.IsEnd())
				{
					if(unspawnEvent.Callback != null)
					{
						unspawnEvent.Callback();
					}
					oneShotEffectList.RemoveAt(i);
				}
			}
		}

		if (forcePlayEffectList.Count > 0)
		{
			for (int i = forcePlayEffectList.Count-1; i > -1; i--)
			{
				var effect = forcePlayEffectList[i];
				// Entries leave this list only once their target is gone; finished but still-alive
				// markers stay until Reset disposes them.
				if (effect.Target == null) {
					forcePlayEffectList.RemoveAt(i);
				}
			}
		}
	}

	public void PopSortieSmoke(Vector3 aPos)
	{
		// The spawned smoke is hidden from the Hierarchy window and disposed through the timer
		// list after 3 seconds.
		var effect = EffectLoader.Instance.GetParticleEffectResource( "Effects.unity3d|Effects/Battle/ba027/ba027_prefab" );
		if (effect != null)
		{
			effect.Spawn(null, aPos, Vector3.one, Quaternion.identity);
			effect.SetLayer(LayerConst.TransparentFX);
			effect.IsAutoDispose = true;
			effect.Play();
			effect.Target.hideFlags = HideFlags.HideInHierarchy;
			
			var spawnEvent = new UnspawnTimerEvent(effect, 3.0f);
			unspawnTimerEventList.Add(spawnEvent);
		}
	}
	
	/// <summary>
	/// クリティカルエフェクトを表示します
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="pos">位置</param>
	/// <param name="size">表示倍率</param>
	public void PopCriticalEffect(Transform parent, Vector3 pos, float size = 1.0f)
	{
		// Plays a single loop and is disposed by the timer list after 1 second. The sound is
		// attached to parent.gameObject, so a parent is needed whenever the effect loads.
		var effect = EffectLoader.Instance.GetParticleEffectResource( "Effects.unity3d|Effects/Battle/battleThum/ba062_prefab" );
		if (effect != null)
		{
			effect.Spawn(parent, pos, Vector3.one * size, Quaternion.identity);
			effect.SetLoopCount(1);
			effect.SetLayer(LayerConst.TransparentFX);
			effect.IsAutoDispose = true;
			effect.Play();

			var spawnEvent = new UnspawnTimerEvent(effect, 1.0f);
			unspawnTimerEventList.Add(spawnEvent);

			Battle.BattleSound.PlaySE( "Play_SE_BA_001", parent.gameObject );
		}
	}
	
	/// <summary>
	/// 建物エリアン占領エフェクトを表示
	/// </summary>
	/// <param name="aPos">A position.</param>
	public void PopBuildingAreaOccupationEffect(Vector3 aPos)
	{
		// Plain instantiation outside the effect system: Unity destroys it after 2 seconds, and it
		// sits in no tracking list, so Reset and PauseAll do not reach it.
		var instance = UnityEngine.Object.Instantiate(town003_l, aPos, Quaternion.identity ) as GameObject;
		Utility.SetLayerRecursively( instance, LayerConst.TransparentFX );
		
		instance.hideFlags = HideFlags.HideInHierarchy;
		
		Destroy(instance, 2);
		
	}
	
	/// <summary>
	/// ターゲットエフェクトを表示
	/// </summary>
	/// <param name="path">パス</param>
	/// <param name="parent">親</param>
	/// <param name="pos">ポジション</param>
	/// <param name="size">表示サイズ</param>
	public BattleTargetEffect PopTargetEffect( string path, Transform parent, Vector3 pos, Vector3 size )
	{
		// Sets scale after Spawn through the cached transform. The effect goes in the force-play
		// list, so it stays until its target is gone or Reset disposes it.
		var effect = EffectLoader.Instance.GetTargetEffectResource( path );
		if (effect != null)
		{
			effect.Spawn(parent, pos, null, null);
			effect.CachedTransform.localScale = size;
			Utility.SetLayerRecursively( effect.Target, LayerConst.TransparentFX );
			forcePlayEffectList.Add(effect);
		}
		return effect;
	}
	
	public BattleEffect PopHeroSkillEffect( Sisters.SkillEffectType aType,
	                                       Transform parent,
	                                       Vector3 aPos,
	                                       bool isWithinEyesight,
	                                       bool isPlaySound = true,
	                                       EffectLoader.SkillEffectNameType nameType = EffectLoader.SkillEffectNameType.Skill,
	                                       EffectLoader.SkillEffectNameSuffix suffixType = EffectLoader.SkillEffectNameSuffix.none,
	                                       EffectLoader.SkillEffectNameSuffix soundSuffixType = EffectLoader.SkillEffectNameSuffix.none,
	                                       System.Action callback = null )
	{
		// After Spawn, the position is also assigned as a world position and the local rotation is
		// reset. The one-shot entry carries the caller's callback, which OnUpdate invokes once the
		// effect ends.
		var effect = EffectLoader.Instance.GetSkillEffectResource( aType, nameType, suffixType );
		if (effect != null)
		{
			effect.Spawn(parent, aPos, null, null);
			effect.CachedTransform.position = aPos;
			effect.CachedTransform.localRotation = Quaternion.identity;
			Utility.SetLayerRecursively( effect.Target, LayerConst.TransparentFX );
			oneShotEffectList.Add(new UnspawnTimerEvent(effect,0,callback));
			
			// Sound plays only when the caller says the spot is within eyesight and sound is
			// wanted; the effect plays either way.
			if( isWithinEyesight && isPlaySound ){
				Battle.BattleSound.PlaySkillSE( aType, soundSuffixType );
			}
			effect.Play();
		}
		return effect;
	}

	public BattleEffect PopInvokeSkillEffect(bool isExtensive, Transform parent, Vector3 pos, bool isWithinEyesight, System.Action callback = null)
	{
		// isExtensive selects which of the two skill-invoke prefabs is loaded; otherwise this
		// follows the same spawn, register and play path as PopHeroSkillEffect.
		var path = isExtensive ? "Effects.unity3d|Effects/Skill/sk100/sk100_prefab" : "Effects.unity3d|Effects/Skill/sk000/sk000_prefab";
		var effect = EffectLoader.Instance.GetResource(path);
		if (effect != null)
		{
			effect.Spawn(parent, pos, null, null);
			effect.CachedTransform.position = pos;
			effect.CachedTransform.localRotation = Quaternion.identity;
			Utility.SetLayerRecursively(effect.Target, LayerConst.TransparentFX);
			oneShotEffectList.Add(new UnspawnTimerEvent(effect, 0, callback));

			effect.Play();
		}
		return effect;
	}
	
	/// <summary>
	/// スキル使用可能状態のエフェクトを表示
	/// </summary>
	public EffectBase PopHeroSkillAvailableEffect( Transform parent,
	                                              Vector3 pos,
	                                              Vector3? scale = null,
	                                              Quaternion? rotation = null )
	{
		// IsAutoDispose is set before Spawn, and the effect is limited to two loops. It is tracked
		// as a one-shot with no callback.
		var effect = EffectLoader.Instance.GetParticleEffectResource( "Effects.unity3d|Effects/Battle/ba067/ba067_prefab" );
		if (effect != null)
		{
			effect.IsAutoDispose = true;
			effect.Spawn(parent, pos, scale, rotation);
			
			effect.SetLoopCount(2);
			
			effect.SetLayer(LayerConst.TransparentFX);
			effect.Play();
			oneShotEffectList.Add(new UnspawnTimerEvent(effect,0,null));
		}
		return effect;
	}
	
	/// <summary>
	/// 武器エフェクト表示
	/// </summary>
	/// <param name="aType">A type.</param>
	/// <param name="parent">Parent.</param>
	/// <param name="aPos">A position.</param>
	public BattleEffect PopWeaponEffect( Sisters.WeaponEffectType aType,
	                                    Transform parent,
	                                    Vector3 aPos,
	                                    string aOption = "" )
	{
		// Spawns with identity local rotation and tracks the result as a one-shot with no
		// callback. The effect is not played here, so the caller decides when it starts.
		var effect = EffectLoader.Instance.GetWeaponEffectResource( aType, aOption );
		
		effect.Spawn(parent, aPos, null, null);
		effect.CachedTransform.localRotation = Quaternion.identity;
		Utility.SetLayerRecursively( effect.Target, LayerConst.TransparentFX );
		oneShotEffectList.Add(new UnspawnTimerEvent(effect,0,null));
		
		return effect;
	}
	
	/// <summary>
	/// バトルエフェクト表示
	/// </summary>
	/// <param name="aType">A type.</param>
	/// <param name="parent">Parent.</param>
	/// <param name="aPos">A position.</param>
	public BattleEffect PopBattleEffect( Sisters.SkillEffectType aType,
	                                    Transform parent,
	                                    Vector3 aPos )
	{
		// Same spawn and tracking as PopWeaponEffect, but the resource is chosen by skill effect
		// type.
		var effect = EffectLoader.Instance.GetBattleEffectResource( aType );
		
		effect.Spawn(parent, aPos, null, null);
		effect.CachedTransform.localRotation = Quaternion.identity;
		Utility.SetLayerRecursively( effect.Target, LayerConst.TransparentFX );
		oneShotEffectList.Add(new UnspawnTimerEvent(effect,0,null));
		
		return effect;
	}
	
	/// <summary>
	/// バトルエフェクトをパスを指定して表示
	/// </summary>
	public BattleEffect PopBattleEffect( string path,
	                                    Transform parent,
	                                    Vector3 aPos )
	{
		// The result is placed in no tracking list, so Reset, PauseAll and OnUpdate never touch it
		// and the caller owns its disposal.
		var effect = EffectLoader.Instance.GetBattleEffect( path );
		effect.Spawn(parent, aPos, null, null);
		effect.CachedTransform.localRotation = Quaternion.identity;
		return effect;
	}
	
	/// <summary>
	/// NGUIエフェクトをパスを指定して表示
	/// </summary>
	public NGUITweenEffect PopNGUIEffect( string path,
	                                     Transform parent,
	                                     Vector3 aPos )
	{
		// Like the path-based PopBattleEffect, the result is untracked and left to the caller.
		var effect = EffectLoader.Instance.GetNGUIEffect( path );
		effect.Spawn(parent, aPos, null, null);
		effect.CachedTransform.localRotation = Quaternion.identity;
		return effect;
	}
	
	/// <summary>
	/// エフェクトをパスを指定して表示
	/// </summary>
	public Effect PopEffect( string path,
	                        Transform parent,
	                        Vector3 aPos,
	                        Vector3? scale = null,
	                        Quaternion? rotation = null )
	{
		// A missing rotation falls back to identity, while a missing scale is passed on as null;
		// the result is untracked.
		var effect = EffectLoader.Instance.GetEffect(path);
		effect.Spawn(parent, aPos, scale, rotation.HasValue ? rotation : Quaternion.identity);
		return effect;
	}
	
	/// <summary>
	/// UIエフェクト表示
	/// </summary>
	public EffectBase PopUIEffect( EffectBase effect, Transform parent, Vector3 pos )
	{
		// The caller supplies an already created effect. It is tracked as a one-shot, and if its
		// target carries DestroyByTime, that component is disabled and its delay becomes a timer
		// entry, so disposal goes through OnUpdate and Reset instead of the component.
		effect.Spawn(parent, pos, null, null);
		
		oneShotEffectList.Add(new UnspawnTimerEvent(effect,0,null));
		
		var destroyByTime = effect.Target.GetComponent<DestroyByTime>();
		if(destroyByTime != null)
		{
			var destroyDelay = destroyByTime.time;
			destroyByTime.enabled = false;
			unspawnTimerEventList.Add(new UnspawnTimerEvent(effect,destroyDelay,null));
		}
		return effect;
	}
	
	/// <summary>
	/// エフェクトのライフ再設定
	/// </summary>
	/// <param name="effect">Effect.</param>
	public void UpdateEffectLife(EffectBase effect)
	{
		// Every timer entry for this effect is replaced by one with a zero limit, zero elapsed
		// time and no callback. The next OnUpdate with a positive delta then disposes the effect,
		// and any earlier callback is dropped.
		for (int i = 0, max = unspawnTimerEventList.Count; i != max; ++i)
		{
			var evt = unspawnTimerEventList[i];
			if(evt.Effect == effect)
			{
				unspawnTimerEventList[i] = new UnspawnTimerEvent(effect,0,null);
			}
		}
	}
	
	/// <summary>
	/// 建物のダメージ状態に応じたエフェクトを表示
	/// </summary>
	public BattleEffect PopBuildingDamageEffect( Transform aTransform, Battle.MilitaryCenter.BuildingDamageStatus status )
	{
		// Picks the prefab variant from the damage status: Small, Medium, Large and Destroyed map
		// to suffixes a, b, c and d.
		string path = string.Empty;
		switch (status)
		{
			case Battle.MilitaryCenter.BuildingDamageStatus.Small:
				path = string.Format("Effects.unity3d|Effects/Battle/ba050/ba050_{0}_prefab", "a");
				break;
			case Battle.MilitaryCenter.BuildingDamageStatus.Medium:
				path = string.Format("Effects.unity3d|Effects/Battle/ba050/ba050_{0}_prefab", "b");
				break;
			case Battle.MilitaryCenter.BuildingDamageStatus.Large:
				path = string.Format("Effects.unity3d|Effects/Battle/ba050/ba050_{0}_prefab", "c");
				break;
			case Battle.MilitaryCenter.BuildingDamageStatus.Destroyed:
				path = string.Format("Effects.unity3d|Effects/Battle/ba050/ba050_{0}_prefab", "d");
				break;
		}

		// Reuses the resource if ResourceManager already holds it; otherwise it queues a
		// synchronous load that lasts until the level changes.
		if( !ResourceManager.ReserveIfContains(path) )
		{
			ResourceManager.AddLoadRequest(path, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
		}

		// The effect is spawned at the local origin of the given transform and is not tracked, so
		// the caller owns it.
		var effect = new BattleEffect(path, Daughters.CategoryEnum.Battle);
		effect.Spawn(aTransform, Vector3.zero, null, null);
		return effect;
	}

	public void AddTimerEvent(float time, System.Action callback)
	{
		// A timer entry with no effect: OnUpdate only runs the callback once the time has passed.
		var evt = new UnspawnTimerEvent(null, time, callback);
		unspawnTimerEventList.Add(evt);
	}

	public void PauseAll()
	{
		// Force-play target markers are not paused; only emitters, one-shots and timer effects
		// are.
		for (int i = 0, max = effectList.Count; i < max; ++i) {
			var eff = effectList[i];
			eff.Pause();
		}

		for (int i = 0, max = oneShotEffectList.Count; i < max; ++i) {
			var evt = oneShotEffectList[i];
			// Pause is skipped for one-shots whose target is gone; such entries are still in the
			// list until the next OnUpdate removes them.
			if( evt.Effect.Target != null )
			{
				evt.Effect.Pause();
			}
		}

		for (int i = unspawnTimerEventList.Count-1; i > -1; i--)
		{
			var evt = unspawnTimerEventList[i];
			if (evt.Effect != null && evt.Effect.Target != null)
			{
				evt.Effect.Pause();
			}
		}
	}

	public void ResumeAll()
	{
		for (int i = 0, max = effectList.Count; i < max; ++i) {
			var eff = effectList[i];
			eff.Resume();
		}

		for (int i = 0, max = oneShotEffectList.Count; i < max; ++i) {
			var evt = oneShotEffectList[i];
			// Resume checks the disposed flag instead of the target, unlike PauseAll.
			if( !evt.Effect.IsAlreadyDispose )
			{
				evt.Effect.Resume();
			}
		}

		for (int i = unspawnTimerEventList.Count-1; i > -1; i--)
		{
			var evt = unspawnTimerEventList[i];
			if (evt.Effect != null && evt.Effect.Target != null)
			{
				evt.Effect.Resume();
			}
		}
	}
	
	public void AddUnspawnTimerEvent( EffectBase target, float time, System.Action callback = null )
	{
		// Hands an existing effect to the timer list, which disposes it after the given time and
		// runs the callback first.
		var evt = new UnspawnTimerEvent(target, time, callback);
		unspawnTimerEventList.Add(evt);
	}

	// ヒーロースキルカットインの追加
	public void AddSkillCutinHero( BattleModel.BattleHeroModel heroModel,
	                              bool forceCutIn,
	                              bool showInvokeEffect = false,
	                              string customDescription = null )
	{
		// A null model is ignored; the queue itself must already exist, which happens in Start.
		if(heroModel == null) {return;}

		cutinHeroQueue.Enqueue( new SkillCutInQueueInfo( heroModel, forceCutIn, showInvokeEffect, customDescription ) );
	}

	#endregion
	
	#region Private Methods

	private void ThrowEffectEmit(ThrowEffectType type, Vector3 startPos, Vector3 targetPos)
	{
        // Maps each projectile kind to its own launch method. Most of them go through EmitEffect
        // with their inspector timing; ax and scimitar instead travel flat at the emitter's speed.
        switch (type)
        {
            // 発射物
            case ThrowEffectType.arrow:
                {
                    ShotArrow(startPos, targetPos);
                    break;
                }
            case ThrowEffectType.crossbow:
                {
                    ShotCrossbow(startPos, targetPos);
                    break;
                }

            // 投擲物
            case ThrowEffectType.ax:
                {
                    ThrowAx(startPos, targetPos);
                    break;
                }
            case ThrowEffectType.scimitar:
                {
                    ThrowScimitar(startPos, targetPos);
                    break;
                }

            // 兵器物
            case ThrowEffectType.shell:
                {
                    ShotShell(startPos, targetPos);
                    break;
                }

            // バリスタ
            case ThrowEffectType.largeCrossbow:
                {
                    ShotLargeCrossbow(startPos, targetPos);
                    break;
                }

            // カタパルト
            case ThrowEffectType.stone:
                {
                    ThrowStone(startPos, targetPos);
                    break;
                }

            // 攻城兵器
            case ThrowEffectType.warWagon:
                {
                    ShotWarWagon(startPos, targetPos);
                    break;
                }

            // 建物
            case ThrowEffectType.buildingArrow:
                {
                    ShotBuildingArrow(startPos, targetPos);
                    break;
                }
        }
	}
	
	/// <summary>焼夷弾の発射演出</summary>
	private void ShotArrow(Vector3 shotPos, Vector3 targetPos)
	{
		// Created on first use; if CreateEmitter returns null, the field stays null and creation
		// is tried again on the next shot.
		if (arrowEmitter == null) 
			arrowEmitter = CreateEmitter("Effects.unity3d|Effects/Battle/ba003/ba003_prefab");
		
		EmitEffect( arrowEmitter, arrowEffectSetting, shotPos, targetPos );
	}
	
	/// <summary>連弩の発射演出</summary>
	private void ShotCrossbow(Vector3 shotPos, Vector3 targetPos)
	{
		if (crossbowEmitter == null) 
			crossbowEmitter = CreateEmitter("Effects.unity3d|Effects/Battle/ba006/ba006_prefab");
		
		EmitEffect( crossbowEmitter, crossbowEffectSetting, shotPos, targetPos );
	}
	
	/// <summary>手斧の投擲演出</summary>
	private void ThrowAx(Vector3 shotPos, Vector3 targetPos)
	{
		if (axEmitter == null) 
			axEmitter = CreateEmitter("Effects.unity3d|Effects/Battle/ba007/ba007_prefab");
		
		// Flying flat: the height difference is dropped, so the thrown weapon keeps its start
		// height and moves horizontally.
		Vector3 dir = targetPos - shotPos;
		dir.y = 0;
		
		float speed = axEmitter.Speed;
		// A speed of 0 is replaced by 1 so the travel time len/speed cannot divide by zero.
		if(speed == 0.0f)
		{
			speed = 1.0f;
		}
		// Travel time is horizontal distance over speed. For example, a difference of (30, 5, 40)
		// gives a length of 50, so at speed 10 the flight takes 5 seconds.
		float len = dir.magnitude;
		axEmitter.Emit( 1, shotPos, targetPos, dir.normalized * speed, len/speed);
	}
	
	/// <summary>曲刀の投擲演出</summary>
	private void ThrowScimitar(Vector3 shotPos, Vector3 targetPos)
	{
		if (scimitarEmitter == null) 
			scimitarEmitter = CreateEmitter("Effects.unity3d|Effects/Battle/ba008/ba008_prefab");
		
		// Same flat path as ThrowAx: the vertical offset is removed and travel time is horizontal
		// distance over emitter speed, with a zero speed treated as 1.
		Vector3 dir = targetPos - shotPos;
		dir.y = 0;
		
		float speed = scimitarEmitter.Speed;
		if(speed == 0.0f)
		{
			speed = 1.0f;
		}
		float len = dir.magnitude;
		scimitarEmitter.Emit( 1, shotPos, targetPos, dir.normalized * speed, len / speed);
	}
	
	/// <summary>大砲の発射演出</summary>
	private void ShotShell(Vector3 shotPos, Vector3 targetPos)
	{
		
		// Shell and the other siege kinds pass a second prefab path, loaded for the hit effect
		// alongside the projectile.
		if (shellEmitter == null)
			shellEmitter = CreateEmitter("Effects.unity3d|Effects/Weapon/we002/we002_a_prefab", "Effects.unity3d|Effects/Weapon/we002/we002_c_prefab");
		
		EmitEffect( shellEmitter, shellEffectSetting, shotPos, targetPos );
	}
	
	/// <summary>バリスタの発射演出</summary>
	private void ShotLargeCrossbow(Vector3 shotPos, Vector3 targetPos)
	{
		if (largeCrossbowEmitter == null) 
			largeCrossbowEmitter = CreateEmitter("Effects.unity3d|Effects/Weapon/we003/we003_b_prefab", "Effects.unity3d|Effects/Weapon/we003/we003_c_prefab" );

		EmitEffect( largeCrossbowEmitter, largeCrossbowEffectSetting, shotPos, targetPos );
	}
	
	/// <summary>カタパルトの投石演出</summary>
	private void ThrowStone(Vector3 shotPos, Vector3 targetPos)
	{
		if (stoneEmitter == null) 
			stoneEmitter = CreateEmitter("Effects.unity3d|Effects/Weapon/we004/we004_a_prefab" , "Effects.unity3d|Effects/Weapon/we004/we004_b_prefab" );

		EmitEffect( stoneEmitter, stoneEffectSetting, shotPos, targetPos );
	}

	/// <summary>攻城兵器の発射演出</summary>
	private void ShotWarWagon(Vector3 shotPos, Vector3 targetPos)
	{
		if (warWagonEmitter == null)
			warWagonEmitter = CreateEmitter("Effects.unity3d|Effects/Weapon/we006/we006_b_prefab", "Effects.unity3d|Effects/Weapon/we006/we006_c_prefab");

		EmitEffect(warWagonEmitter, warwagonEffectSetting, shotPos, targetPos);
	}


	/// <summary>建物の発射演出</summary>
	private void ShotBuildingArrow(Vector3 shotPos, Vector3 targetPos)
	{
		if (buildingArrowEmitter == null)
			buildingArrowEmitter = CreateEmitter("Effects.unity3d|Effects/Weapon/we005/we005_prefab");

		EmitEffect(buildingArrowEmitter, buildingArrowEffectSetting, shotPos, targetPos);
	}


	private void EmitEffect( BattleThrowEffect emitter, ThrowEffectSetting setting, Vector3 shotPos, Vector3 targetPos )
	{
		// 投擲時間の決定
		float time = 1.0f;
		// With the random range, each shot draws its own timing between RandomMin and RandomMax;
		// otherwise the fixed Time is used.
		if( setting.UseRandomRange ){
			time = UnityEngine.Random.Range( setting.RandomMin, setting.RandomMax );
		}
		else {
			time = setting.Time;
		}
		// A zero or negative timing logs an error and emits nothing, so the scaling below always
		// receives a positive value.
		if( time <= 0.0f ){
			Debug.LogError("[BattleEffectManager.EmitEffect] invalid flight time.");
			return;
		}
		
		var range = targetPos - shotPos;
		var distance = range.magnitude;
		// The inspector value is treated as seconds per 100 units. For example, Time 1.5 over a
		// distance of 200 gives a 3-second flight.
		time *= (distance*0.01f);
		// Emitter gravity is multiplied by 10 before the launch vector is computed, so the vector
		// matches that scaled gravity.
		var vec = CalcThrowingAngleToTime(shotPos, targetPos, emitter.Gravity*10.0f, distance, time );
		
		emitter.Emit( 1, shotPos, targetPos, vec, time );
	}

	/// <summary>指定時間で目標地点に付くように、ベクトル、角度、速度を返す</summary>
	Vector3 CalcThrowingAngleToTime(Vector3 shotPos, Vector3 targetPos, float gravity, float distance, float time)
	{
		// Finds the launch velocity that covers distance L in time T under gravity g and comes
		// back to launch height. The forward speed is L/T and the upward speed is gT/2, so A is
		// their combined magnitude and alpha the elevation angle. For example, L 100, T 2 and g 10
		// give 50 forward and 10 up, so A ≈ 51 and alpha = atan(0.2). The forward part follows the
		// shot-to-target direction, including any height difference.
		var range = targetPos - shotPos;
		float g = gravity;
		float L = distance;
		float T = time;
		float A = Mathf.Sqrt((L * L / T / T) + (g * g * T * T * (1.0f / 4.0f)));
		float alpha = Mathf.Atan(g * T * T / L * 0.5f);
		return (Vector3.up * Mathf.Sin(alpha) + range.normalized * Mathf.Cos(alpha)) * A;
	}

	/// <summary>エフェクトエミッタを作成する</summary>
	private BattleThrowEffect CreateEmitter(string emitterPath, string hitEmitterPath = null)
	{
		// Returns null without loading anything when no path is given or the Effects.unity3d
		// bundle is not yet known to ResourceManager.
		if (emitterPath == null)
		{
			return null;
		}
		
		if (!ResourceManager.Contains("Effects.unity3d"))
		{
			return null;
		}
		
		// Each path is reserved if already loaded, or queued for synchronous load until the level
		// changes; the hit path only when one is given.
		if( !ResourceManager.ReserveIfContains(emitterPath) )
		{
			ResourceManager.AddLoadRequest(emitterPath, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
		}

		if (hitEmitterPath != null)
		{
			if( !ResourceManager.ReserveIfContains(hitEmitterPath) )
			{
				ResourceManager.AddLoadRequest(hitEmitterPath, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange);
			}
		}
		
		var emitter = new BattleThrowEffect(emitterPath, hitEmitterPath, Daughters.CategoryEnum.Battle);
		// Registering here is what makes Update tick the emitter and Reset dispose it.
		effectList.Add(emitter);
		return emitter;
	}
	
	/// <summary>
	/// Does nothing while the queue is empty, so the timer does not grow between bursts. When 1.8
	/// seconds have passed since the last cut-in, entries are dequeued until one qualifies. A
	/// forced entry always qualifies; otherwise, dead heroes and heroes with no skill time left are
	/// dropped. If none qualify, the queue ends up empty and no cut-in starts.
	/// </summary>
	private void ExecuteHeroSkillCutin( float deltaTime )
	{
		if( cutinHeroQueue.Count == 0 ) {return;}

		cutinSecondsSinceLastExecuted += deltaTime;
		if( cutinSecondsSinceLastExecuted < 1.8f ){
			return;
		}

		Battle.Hero targetHero = null;
		bool IsShowInvokeEffect = true;
		string customeDescription = string.Empty;

		while( cutinHeroQueue.Count > 0 )
		{
			var heroInfo = cutinHeroQueue.Dequeue();

			var heroModel = heroInfo.HeroModel;
			if (heroModel == null) {continue;}

			// スキルかソウルブレイクか
			bool isForceCutIn = heroInfo.IsForceCutIn;

			if( isForceCutIn ){
				targetHero = Battle.Hero.GetHeroGameObject(heroModel);
				IsShowInvokeEffect = heroInfo.IsShowInvokeEffect;
				customeDescription = heroInfo.CustomDescription;
				break;
			}
			else {
				// スキル発動だが、死亡しているので出さない
				if( heroModel.ParameterModel.IsDead ){
					continue;
				}

				// スキルポイントが残っているか
				if( heroModel.IsSkillTimeRemain() || heroModel.HeroParam.IsSkillTimeZero ){
					targetHero = Battle.Hero.GetHeroGameObject(heroModel);
					IsShowInvokeEffect = heroInfo.IsShowInvokeEffect;
					customeDescription = heroInfo.CustomDescription;
					break;
				}
			}
		}

		// Also covers a qualifying model whose hero object is not found: nothing plays and the
		// timer stays as it was.
		if( targetHero == null ){
			return;
		}

		// カットイン処理開始
		targetHero.ShowSkillEffect( ()=>{
			if(cutinHeroQueue.Count == 0){
				cutinSecondsSinceLastExecuted = 1.8f;
			}
		}, true, IsShowInvokeEffect, customeDescription);
		
		// Starting a cut-in zeroes the timer, so the next queued entry waits 1.8 seconds unless
		// the completion callback has already found the queue empty.
		cutinSecondsSinceLastExecuted = 0.0f;
	}
	
	#endregion
}
