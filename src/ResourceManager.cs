using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Daughters;

/// <summary>
/// Loads, caches and pools the game's resources (prefabs, textures, asset bundles) by path; see
/// Daughters.ResourceManagerImpl for the rules. Callbacks get the resource type and the key the
/// resource is held under.
/// </summary>
public static class ResourceManager
{
	/// <summary>
	/// Version of a bundle file for its download URL; by default the one in the bundle list, none
	/// for files the list does not name.
	/// </summary>
	public static Func<string, int?> VersionProviderFunc = bundleName =>
		BundleUrlManager.HasFileList && BundleUrlManager.GetFileList().Contains(bundleName) ? BundleUrlManager.GetVersion(bundleName) : null;

	private static ResourceManagerImpl Impl
	{
		get
		{
			EnsureCreation();
			return ResourceManagerImpl.Instance;
		}
	}

	/// <summary>
	/// Makes the manager's object on first use; later calls find it.
	/// </summary>
	public static void EnsureCreation()
	{
		if (ResourceManagerImpl.Instance == null)
		{
			new GameObject("ResourceManager").AddComponent<ResourceManagerImpl>();
		}
	}

	#region load

	public static void AddLoadRequest<T>(string loadPath, PriorityEnum loadPriority = PriorityEnum.Synchronous, LifeTimeEnum lifeTime = LifeTimeEnum.OnLevelChange, Action<Type, string> onCompleted = null) where T : UnityEngine.Object
	{
		Impl.AddLoadRequest(loadPath, typeof(T), loadPriority, lifeTime, onCompleted);
	}

	public static void AddLoadRequest<T>(string loadPath, LifeTimeEnum res, PriorityEnum pri, Action<Type, string> callbackToMainThread) where T : UnityEngine.Object
	{
		AddLoadRequest<T>(loadPath, pri, res, callbackToMainThread);
	}

	public static void AddLoadRequest(string loadPath, PriorityEnum loadPriority = PriorityEnum.Synchronous, LifeTimeEnum lifeTime = LifeTimeEnum.OnLevelChange, Action<Type, string> onCompleted = null)
	{
		AddLoadRequest<GameObject>(loadPath, loadPriority, lifeTime, onCompleted);
	}

	/// <summary>
	/// One request a path; onCompleted runs once for each of them.
	/// </summary>
	public static void AddLoadRequest<T>(IEnumerable<string> loadPaths, PriorityEnum loadPriority = PriorityEnum.Synchronous, LifeTimeEnum lifeTime = LifeTimeEnum.OnLevelChange, Action<Type, string> onCompleted = null) where T : UnityEngine.Object
	{
		foreach (string path in new List<string>(loadPaths))
		{
			AddLoadRequest<T>(path, loadPriority, lifeTime, onCompleted);
		}
	}

	public static void AddLoadRequest(IEnumerable<string> loadPaths, PriorityEnum loadPriority = PriorityEnum.Synchronous, LifeTimeEnum lifeTime = LifeTimeEnum.OnLevelChange, Action<Type, string> onCompleted = null)
	{
		AddLoadRequest<GameObject>(loadPaths, loadPriority, lifeTime, onCompleted);
	}

	/// <summary>
	/// True when the path is cached; it is then kept until used (and given lifeTime, if any).
	/// </summary>
	public static bool ReserveIfContains(string path, LifeTimeEnum? lifeTime = null)
	{
		return Impl.ReserveIfContains(path, lifeTime);
	}

	/// <summary>
	/// True when the path, or a bundle file of that name, is cached.
	/// </summary>
	public static bool Contains(string path)
	{
		return Impl.Contains(path);
	}

	public static T Get<T>(string path, CategoryEnum category = CategoryEnum.Default) where T : UnityEngine.Object
	{
		return Impl.Get<T>(path, category);
	}

	/// <summary>
	/// Holds whole bundle files for a category; onCompleted gets each name as given.
	/// </summary>
	public static void CacheAssetBundle(IEnumerable<string> bundleNames, CategoryEnum category, Action<Type, string> onCompleted)
	{
		Impl.CacheAssetBundle(bundleNames, category, LifeTimeEnum.OnLevelChange, false, onCompleted);
	}

	/// <summary>
	/// Holds whole bundle files for a lifetime; onCompleted gets each by its cache key,
	/// Daughters.Constants.prefixAssetBundle and the name.
	/// </summary>
	public static void CacheAssetBundle(IEnumerable<string> bundleNames, LifeTimeEnum lifeTime, Action<Type, string> onCompleted)
	{
		Impl.CacheAssetBundle(bundleNames, null, lifeTime, true, onCompleted);
	}

	/// <summary>
	/// Drops the cached resources of any of the categories, with their idle pooled copies.
	/// </summary>
	public static void KillByCategory(CategoryEnum category)
	{
		Impl.KillByCategory(category);
	}

	public static void KillByLifetime(LifeTimeEnum lifeTime)
	{
		Impl.KillByLifetime(lifeTime);
	}

	#endregion

	#region pool

	/// <summary>
	/// A pooled copy of the prefab under parent (loaded at once if needed). unloadUnused releases
	/// the prefab once no copy of it is in use any more.
	/// </summary>
	public static GameObject Spawn(string path, Transform parent = null, CategoryEnum category = CategoryEnum.Default, bool enabled = true, bool unloadUnused = false)
	{
		return Impl.Spawn(path, parent, category, enabled, unloadUnused);
	}

	public static void Unspawn(GameObject go)
	{
		Impl.Unspawn(go);
	}

	public static void Unspawn(Guid uniqueID)
	{
		Impl.Unspawn(uniqueID);
	}

	/// <summary>
	/// True for objects the pool made, in use or waiting in it.
	/// </summary>
	public static bool IsPoolManaged(GameObject go)
	{
		return Impl.IsPoolManaged(go);
	}

	/// <summary>
	/// True for pooled objects spawned and not yet returned.
	/// </summary>
	public static bool IsContainsUsed(GameObject go)
	{
		return Impl.IsContainsUsed(go);
	}

	public static void CreateAvailable(string path, CategoryEnum category, int count)
	{
		Impl.CreateAvailable(path, category, count);
	}

	public static void CleanupPool()
	{
		Impl.CleanupPool();
	}

	#endregion

	public static Coroutine LaunchCoroutine(IEnumerator routine)
	{
		return Impl.StartCoroutine(routine);
	}

	#region download

	/// <summary>
	/// Downloads the bundle files into the local cache, reporting (speed, bytes done, bytes in all,
	/// files done, files failed).
	/// </summary>
	public static void DownloadAssetBundles(ICollection<string> files, System.Action<long, long, long, long, long> onProgress)
	{
		Impl.StartCoroutine(Impl.DownloadAssetBundles(files, onProgress));
	}

	/// <summary>
	/// The files of the list that the local cache lacks at their current version.
	/// </summary>
	public static ICollection<string> CleanupDownloadList(ICollection<string> files)
	{
		return ResourceManagerImpl.CleanupDownloadList(files);
	}

	#endregion
}
