/*
 * Builds asset paths for skill, weapon, battle and generic effects and hands out effect wrapper
 * objects for them, reusing wrappers already disposed. Each getter resolves its key through
 * CheckEffectPrevLoad, which chooses between the path converted into the Effects.unity3d bundle
 * and the raw key, and reserves or queues a synchronous load for it. GetCacheEffect and
 * AddCacheEffect share cachedEffect, keyed by that resolved path. Load preregisters a batch of
 * paths once the effect bundle is cached and reports completion through onLoaded, with nowLoading
 * blocking overlapping batches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Daughters;

public class EffectLoader : MonoBehaviour {
	/// <summary>
	/// {0} is the effect type name and {1} a suffix or number, e.g. type X with suffix "_a" gives
	/// "Effects/Skill/X/X_a_prefab".
	/// </summary>
	private static readonly string EF_SKILL_PATH = "Effects/Skill/{0}/{0}{1}_prefab";
	private static readonly string EF_SKILL_BUFF_PATH = "Effects/Skill/{0}/db{1}_prefab";
	private static readonly string EF_SKILL_TARGET_EFFECT_PATH = "Effects/Skill/{0}/ef{1}_prefab";
	private static readonly string EF_WEAPON_PATH = "Effects/Weapon/{0}/{0}{1}_prefab";
	private static readonly string EF_BATTLE_PATH = "Effects/Battle/{0}/{0}_prefab";

	/// <summary>
	/// Converted bundle paths that should be taken from the effect bundle; it is filled by Load and
	/// by CheckEffectPrevLoad, and CheckEffectPrevLoad reads it.
	/// </summary>
	private List<string> effectList = new List<string>();
	private bool nowLoading = false;
	private System.Action onLoaded;

	/// <summary>
	/// Per resolved path, every wrapper created so far; wrappers are added and never removed, so a
	/// list grows by one whenever no disposed wrapper of the requested type is free.
	/// </summary>
	private IDictionary<string, List<EffectBase>> cachedEffect = new Dictionary<string, List<EffectBase>>();

	public static EffectLoader Instance { get; private set; }

	void Awake() {
		Instance = this;
	}

	public static string GenerateSkillEffectPath(Sisters.SkillEffectType type) {
		// Passes an empty suffix, so type X gives "Effects/Skill/X/X_prefab" before the bundle
		// name conversion.
		var path =  string.Format (EF_SKILL_PATH, type, string.Empty);
		return Utility.ConvAssetBundleName ("Effects.unity3d", path, false);
	}

	////////////////////////////////////////////
	////////////
	////////////  スキルエフェクト 取得
	////////////
	public BattleEffect GetSkillEffectResource (
		Sisters.SkillEffectType type,
		SkillEffectNameType nameType,
		SkillEffectNameSuffix suffixType = SkillEffectNameSuffix.none) {

		// The none type yields null, so callers must handle a missing effect.
		if (type == Sisters.SkillEffectType.none)
			return null;

		var suffix = string.Empty;
		switch (suffixType) {
		case SkillEffectNameSuffix.a: suffix = "_a"; break;
		case SkillEffectNameSuffix.b: suffix = "_b"; break;
		case SkillEffectNameSuffix.c: suffix = "_c"; break;
		}

		string path = string.Empty;
		// Removes every non-digit, so the Buff and Other paths use only the digits of the type
		// name.
		Regex r = new Regex(@"[^0-9]");
		switch (nameType) {
		case SkillEffectNameType.Skill:
			path = string.Format (EF_SKILL_PATH, type, suffix);
			break;
		case SkillEffectNameType.Buff:
			// For a type name such as "abc12" the digits are "12", giving
			// "Effects/Skill/abc12/db12_prefab".
			path = string.Format (EF_SKILL_BUFF_PATH, type, r.Replace (type.ToString (), string.Empty));
			break;
		case SkillEffectNameType.Other:
			path = string.Format (EF_SKILL_TARGET_EFFECT_PATH, type, r.Replace (type.ToString (), string.Empty));
			break;
		default:
			path = string.Format (EF_SKILL_PATH, type);
			break;
		}

		// The built path is only a key; GetResource still resolves it against the bundle and the
		// cache.
		return GetResource(path);
	}
		
	////////////////////////////////////////////
	////////////
	////////////  武器エフェクト 取得
	////////////
	public BattleEffect GetWeaponEffectResource (Sisters.WeaponEffectType type, string aOption) {
		// aOption is inserted as given into the {1} slot, directly after the type name.
		string path = string.Format (EF_WEAPON_PATH, type, aOption);
		return GetResource(path);
	}

	////////////////////////////////////////////
	////////////
	////////////  バトル共通エフェクト 取得
	////////////
	public BattleEffect GetBattleEffectResource (Sisters.SkillEffectType type) {
		string path = string.Format (EF_BATTLE_PATH, type);
		return GetResource(path);
	}

	////////////////////////////////////////////
	////////////
	////////////  ターゲットエフェクト 取得
	////////////
	public BattleTargetEffect GetTargetEffectResource (string path) {
		// Not cached: each call creates a new wrapper, after reserving the path or queuing a
		// synchronous load of it.
		if(!ResourceManager.ReserveIfContains(path)) {
			ResourceManager.AddLoadRequest(path, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
		}
		return new BattleTargetEffect (path, CategoryEnum.Battle);
	}

	////////////////////////////////////////////
	////////////
	////////////  パーティクル 取得
	////////////
	public Particle GetParticleEffectResource (string key) {
		// Same reuse pattern as GetResource, but only disposed wrappers of type Particle count as
		// free.
		var path = CheckEffectPrevLoad (key);

		Particle effect = GetCacheEffect<Particle>(path);
		if (effect != null) {
			return effect;
		}

		effect = new Particle (path, CategoryEnum.Battle);
		AddCacheEffect (path, effect);
		return effect;
	}

	////////////////////////////////////////////
	////////////
	////////////  バトルエフェクト 取得
	////////////
	public BattleEffect GetBattleEffect(string key) {
		return GetResource(key);
	}

	////////////////////////////////////////////
	////////////
	////////////  Effect Apiエフェクト 取得
	////////////
	public Effect GetEffect (string key) {
		var path = CheckEffectPrevLoad (key);

		Effect effect = GetCacheEffect<Effect>(path);
		if (effect != null) {
			return effect;
		}

		effect = new Effect (path, CategoryEnum.Battle);
		AddCacheEffect (path, effect);
		return effect;
	}

	////////////////////////////////////////////
	////////////
	////////////  NGUIEffect 取得
	////////////
	public NGUITweenEffect GetNGUIEffect (string key) {
		var path = CheckEffectPrevLoad (key);

		NGUITweenEffect effect = GetCacheEffect<NGUITweenEffect>(path);
		if (effect != null) {
			return effect;
		}

		effect = new NGUITweenEffect (path, CategoryEnum.Battle);
		AddCacheEffect (path, effect);
		return effect;
	}

	////////////////////////////////////////////
	////////////
	////////////  エフェクト読込
	////////////
	public struct LoadTargetInfo {
		public string Path;
		public int ReserveCount;

		public LoadTargetInfo(string path, int reserveCount) {
			Path = path;
			ReserveCount = reserveCount;
		}
	}

	/// <summary>
	/// A call made while an earlier batch is still loading is ignored, including its callback.
	/// </summary>
	public void Load(LoadTargetInfo[] effectPathList, System.Action onLoaded) {
		if(nowLoading) return;

		effectList.Clear();
		int pathLen = effectPathList.Length;
		if(pathLen > 0) {
			for(int i = 0; i < pathLen; i++) {
				var info = effectPathList[i];
				// Entries with ReserveCount 1 stay out of effectList, so they are not taken from
				// the bundle in preference to their raw path.
				if(info.ReserveCount == 1)
					continue; // デフォルトロード対象
				effectList.Add(info.Path);
			}
		}

		// 必ずエフェクトバンドルを保持しておく
		ResourceManager.CacheAssetBundle (new string[]{ "Effects.unity3d" }, LifeTimeEnum.OnLevelChange, (type, key) => { 

			// Runs after Effects.unity3d is cached: count-1 entries are queued by raw path, and
			// all others get CreateAvailable with their count on the path that CheckEffectPrevLoad
			// resolves.
			for(int i = 0; i < pathLen; i++) {
				var info = effectPathList[i];
				if(info.ReserveCount == 1) {
					// リソースキャッシュ時にバンドルがない場合はデフォルトリソースをロード
					ResourceManager.AddLoadRequest(info.Path, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
				}
				else
					ResourceManager.CreateAvailable(CheckEffectPrevLoad(info.Path), CategoryEnum.Battle, info.ReserveCount);
			}
			// 個別リソースをチェックして、なければ取りにいくリソースリストにまわす

			ResourceLoadedCallback(type, key);
		});

		// The callback stored here is the one ResourceLoadedCallback runs; nowLoading stays true
		// until then.
		this.onLoaded = onLoaded;
		nowLoading = true;
	}

	public BattleEffect GetResource(string key) {
		var path = CheckEffectPrevLoad (key);

		// Reuses a disposed BattleEffect for this path if one exists; otherwise it creates one and
		// appends it to the cache.
		BattleEffect effect = GetCacheEffect<BattleEffect>(path);
		if (effect != null) {
			return effect;
		}

		effect = new BattleEffect (path, CategoryEnum.Battle);
		AddCacheEffect (path, effect);
		return effect;
	}

	/// <summary>
	/// Returns the key the resource is reserved under, which is the converted bundle path when the
	/// bundle holds it or the raw key otherwise.
	/// </summary>
	private string CheckEffectPrevLoad(string key) {
		var convKey = Utility.ConvAssetBundleName ("Effects.unity3d", key, false);

		// エフェクト用アセットバンドルが読み込まれた場合に追加
		if(ResourceManager.Contains("Effects.unity3d")) {
			// Once the bundle is loaded, a converted path that cannot be reserved is queued and
			// recorded, so the check below prefers it.
			if(!ResourceManager.ReserveIfContains(convKey)) {
				ResourceManager.AddLoadRequest (convKey, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
				effectList.Add (convKey);
			}
		}

		// 優先指定のエフェクトバンドルがある場合はそちらを使用する
		if(effectList.Contains(convKey)) {
			if (ResourceManager.ReserveIfContains (convKey)) {
				return convKey;
			}
		}

		// Fallback: the raw key is reserved or queued for a synchronous load.
		if (!ResourceManager.ReserveIfContains (key)) {
			ResourceManager.AddLoadRequest (key, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);
		}
		return key;
	}

	/// <summary>
	/// The type and key reported by the cache callback are ignored; the callback only runs onLoaded
	/// and ends the loading state.
	/// </summary>
	void ResourceLoadedCallback(System.Type type, string key) {
		if(onLoaded != null) {
			onLoaded();
		}
		nowLoading = false;
	}

	T GetCacheEffect<T>(string path) where T : EffectBase {
		if (cachedEffect.ContainsKey (path)) {
			// Only wrappers marked IsAlreadyDispose count as free, so a wrapper still in use is
			// never handed out twice; the first match in insertion order wins.
			return cachedEffect [path].Find (ef => ef.IsAlreadyDispose && ef is T) as T;
		}
		return null;
	}


	void AddCacheEffect(string path, EffectBase effect) {
		if (!cachedEffect.ContainsKey (path)) {
			cachedEffect.Add (path, new List<EffectBase> ());
		}

		// Replaces a null list stored under an existing key so that Add below always has a list.
		if (cachedEffect [path] == null) {
			cachedEffect [path] = new List<EffectBase> ();
		}

		cachedEffect [path].Add(effect);
	}

	public enum SkillEffectNameType {
		Skill = 0,
		Buff  = 1,
		Other = 2,
	}

	public enum SkillEffectNameSuffix {
		none = 0,
		a    = 1,
		b    = 2,
		c    = 3,
	}
}
