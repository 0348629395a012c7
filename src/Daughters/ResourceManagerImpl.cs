using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Jackpot.Network;

namespace Daughters
{
	/// <summary>
	/// The resource cache and object pool behind ResourceManager; one lives on its own GameObject
	/// across scenes until a reboot destroys it.
	/// Resources are keyed by path: "Prefabs/..." comes from Resources, "file.unity3d|asset" from the
	/// asset bundle file (kept under Constants.prefixAssetBundle + file), which is taken from the
	/// local bundle cache or downloaded from the bundle server into it.
	/// </summary>
	public class ResourceManagerImpl : MonoBehaviour
	{
		private class Entry : IItem, ITyped, ILifeTimedConsumer, ICategorizable, IReservable, IPrioritizable
		{
			public string Path { get; set; }
			public Type Type { get; set; }
			public LifeTimeEnum LifeTime { get; set; }
			public float TickStart { get; set; }
			public CategoryEnum Category { get; set; }
			public bool Reserved { get; set; }
			public PriorityEnum Priority { get; set; }
			public UnityEngine.Object Asset;
			public bool Loaded;
			public bool Loading;
			public bool UnloadUnused;
			public List<Action<Type, string>> Callbacks = new List<Action<Type, string>>();
		}

		/// <summary>
		/// Seconds an unused, unreserved resource of a timed lifetime stays cached.
		/// </summary>
		private static readonly Dictionary<LifeTimeEnum, float> Lifespans = new Dictionary<LifeTimeEnum, float>
		{
			{ LifeTimeEnum.Short, 10f }, { LifeTimeEnum.Medium, 60f }, { LifeTimeEnum.Long, 300f },
		};

		public static ResourceManagerImpl Instance { get; private set; }

		public bool IsReady { get; private set; }

		private readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();
		private readonly Dictionary<GameObject, PoolManaged> used = new Dictionary<GameObject, PoolManaged>();
		private readonly Dictionary<string, List<PoolManaged>> idle = new Dictionary<string, List<PoolManaged>>();
		private readonly Dictionary<string, Coroutine> bundleLoads = new Dictionary<string, Coroutine>();

		public static string CacheDirectory { get { return System.IO.Path.Combine(Application.persistentDataPath, "AssetBundles"); } }

		private void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
			IsReady = true;
		}

		private void OnDestroy()
		{
			if (Instance == this) { Instance = null; }
			foreach (var entry in entries.Values)
			{
				var bundle = entry.Asset as AssetBundle;
				if (bundle != null) { bundle.Unload(false); }
			}
		}

		private void Update()
		{
			// Timed lifetimes run out only for resources nobody holds, reserves or spawned.
			float now = Time.realtimeSinceStartup;
			var expired = entries.Values.Where(e => e.Loaded && !e.Reserved && Lifespans.ContainsKey(e.LifeTime)
				&& now - e.TickStart > Lifespans[e.LifeTime] && !IsPathUsed(e.Path)).ToList();
			foreach (var entry in expired) { Kill(entry); }
		}

		#region cache

		public void AddLoadRequest(string path, Type type, PriorityEnum priority, LifeTimeEnum lifeTime, Action<Type, string> onCompleted)
		{
			Entry entry;
			if (!entries.TryGetValue(path, out entry))
			{
				entry = new Entry { Path = path, Type = type, LifeTime = lifeTime, Priority = priority, Category = CategoryEnum.Invalid };
				entries.Add(path, entry);
			}
			else if (lifeTime > entry.LifeTime)
			{
				// A request for a longer life extends the cached one.
				entry.LifeTime = lifeTime;
			}
			entry.TickStart = Time.realtimeSinceStartup;
			if (onCompleted != null) { entry.Callbacks.Add(onCompleted); }

			if (priority == PriorityEnum.Synchronous)
			{
				if (!entry.Loaded) { LoadNow(entry); }
				Complete(entry);
			}
			else if (entry.Loaded)
			{
				StartCoroutine(CompleteNextFrame(entry));
			}
			else if (!entry.Loading)
			{
				entry.Loading = true;
				StartCoroutine(LoadLater(entry));
			}
		}

		private IEnumerator LoadLater(Entry entry)
		{
			yield return null;
			if (entry.Loaded || !entries.ContainsKey(entry.Path)) { entry.Loading = false; Complete(entry); yield break; }
			string bundleName = BundleOf(entry.Path);
			if (bundleName != null) { yield return StartCoroutine(EnsureBundle(bundleName)); }
			if (!entry.Loaded) { LoadNow(entry); }
			entry.Loading = false;
			Complete(entry);
		}

		private IEnumerator CompleteNextFrame(Entry entry)
		{
			yield return null;
			Complete(entry);
		}

		/// <summary>
		/// Runs the waiting callbacks once; an Immediate resource leaves the cache after them.
		/// </summary>
		private void Complete(Entry entry)
		{
			var callbacks = entry.Callbacks.ToList();
			entry.Callbacks.Clear();
			foreach (var callback in callbacks) { callback(entry.Type, entry.Path); }
			if (entry.LifeTime == LifeTimeEnum.Immediate && entries.ContainsKey(entry.Path) && entry.Callbacks.Count == 0)
			{
				Kill(entry);
			}
		}

		private void LoadNow(Entry entry)
		{
			string bundleName = BundleOf(entry.Path);
			if (bundleName == null)
			{
				entry.Asset = Resources.Load(entry.Path, entry.Type);
			}
			else
			{
				string assetName = entry.Path.Substring(bundleName.Length + Constants.separatorAssetBundle.Length);
				AssetBundle bundle = OpenBundle(bundleName);
				entry.Asset = bundle != null ? bundle.Load(assetName, entry.Type) : null;
				if (entry.Asset == null) { entry.Asset = Resources.Load(assetName, entry.Type); }
			}
			if (entry.Asset == null) { Debug.LogError("[ResourceManager] cannot load " + entry.Path); }
			entry.Loaded = true;
		}

		public bool ReserveIfContains(string path, LifeTimeEnum? lifeTime)
		{
			Entry entry = Find(path);
			if (entry == null) { return false; }
			entry.Reserved = true;
			entry.TickStart = Time.realtimeSinceStartup;
			if (lifeTime.HasValue) { entry.LifeTime = lifeTime.Value; }
			return true;
		}

		public bool Contains(string path)
		{
			return Find(path) != null;
		}

		/// <summary>
		/// The cached resource, loaded at once when it was never requested or has been released.
		/// Getting it ends its reservation.
		/// </summary>
		public T Get<T>(string path, CategoryEnum category) where T : UnityEngine.Object
		{
			Entry entry = Find(path);
			if (entry == null)
			{
				Debug.LogWarning("[ResourceManager] " + path + " was not loaded before Get");
				AddLoadRequest(path, typeof(T), PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange, null);
				entry = Find(path);
			}
			if (entry == null) { return null; }
			Touch(entry, category);
			T asset = entry.Asset as T;
			if (asset == null && entry.Asset is GameObject && typeof(Component).IsAssignableFrom(typeof(T)))
			{
				asset = ((GameObject)entry.Asset).GetComponent(typeof(T)) as T;
			}
			return asset;
		}

		private Entry Find(string path)
		{
			if (string.IsNullOrEmpty(path)) { return null; }
			Entry entry;
			if ((entries.TryGetValue(path, out entry) || entries.TryGetValue(Constants.prefixAssetBundle + path, out entry)) && entry.Loaded)
			{
				return entry;
			}
			return null;
		}

		private static void Touch(Entry entry, CategoryEnum category)
		{
			entry.Reserved = false;
			entry.TickStart = Time.realtimeSinceStartup;
			entry.Category |= category;
		}

		private void Kill(Entry entry)
		{
			entries.Remove(entry.Path);
			List<PoolManaged> list;
			if (idle.TryGetValue(entry.Path, out list))
			{
				foreach (var item in list) { if (item != null) { Destroy(item.gameObject); } }
				idle.Remove(entry.Path);
			}
			var bundle = entry.Asset as AssetBundle;
			if (bundle != null) { bundle.Unload(false); }
			entry.Asset = null;
		}

		public void KillByCategory(CategoryEnum category)
		{
			foreach (var entry in entries.Values.Where(e => (e.Category & category) != 0).ToList()) { Kill(entry); }
		}

		public void KillByLifetime(LifeTimeEnum lifeTime)
		{
			foreach (var entry in entries.Values.Where(e => e.LifeTime == lifeTime).ToList()) { Kill(entry); }
		}

		#endregion

		#region asset bundles

		/// <summary>
		/// The bundle file of a "file|asset" path, null for a Resources path.
		/// </summary>
		private static string BundleOf(string path)
		{
			int index = path.IndexOf(Constants.separatorAssetBundle, StringComparison.Ordinal);
			return index < 0 ? null : path.Substring(0, index);
		}

		public static string LocalPath(string bundleName)
		{
			return System.IO.Path.Combine(CacheDirectory, bundleName);
		}

		/// <summary>
		/// Holds whole bundles under prefixAssetBundle + bundle file. Each is reported with the name
		/// as given; by its cache key (with the prefix) when reportKey is set.
		/// </summary>
		public void CacheAssetBundle(IEnumerable<string> bundleNames, CategoryEnum? category, LifeTimeEnum lifeTime, bool reportKey, Action<Type, string> onCompleted)
		{
			foreach (string name in bundleNames.ToList())
			{
				StartCoroutine(CacheBundle(name, category, lifeTime, reportKey, onCompleted));
			}
		}

		private IEnumerator CacheBundle(string name, CategoryEnum? category, LifeTimeEnum lifeTime, bool reportKey, Action<Type, string> onCompleted)
		{
			string bundleName = BundleOf(name) ?? name;
			yield return StartCoroutine(EnsureBundle(bundleName));
			Entry entry;
			if (entries.TryGetValue(Constants.prefixAssetBundle + bundleName, out entry))
			{
				if (category.HasValue) { entry.Category |= category.Value; }
				if (lifeTime > entry.LifeTime) { entry.LifeTime = lifeTime; }
				entry.TickStart = Time.realtimeSinceStartup;
			}
			if (onCompleted != null) { onCompleted(typeof(AssetBundle), reportKey ? Constants.prefixAssetBundle + name : name); }
		}

		/// <summary>
		/// Makes the bundle entry, downloading the file first when the bundle list names it and the
		/// cache lacks it; parallel requests for one bundle wait for the first.
		/// </summary>
		private IEnumerator EnsureBundle(string bundleName)
		{
			string key = Constants.prefixAssetBundle + bundleName;
			yield return null;
			while (bundleLoads.ContainsKey(bundleName)) { yield return null; }
			if (Find(key) != null) { yield break; }
			if (!File.Exists(LocalPath(bundleName)) && BundleUrlManager.HasFileList && BundleUrlManager.GetFileList().Contains(bundleName))
			{
				var done = new bool[1];
				bundleLoads[bundleName] = StartCoroutine(Download(bundleName, ok => done[0] = true));
				while (!done[0]) { yield return null; }
				bundleLoads.Remove(bundleName);
			}
			OpenBundle(bundleName);
		}

		private AssetBundle OpenBundle(string bundleName)
		{
			string key = Constants.prefixAssetBundle + bundleName;
			Entry entry = Find(key);
			if (entry == null)
			{
				entry = new Entry { Path = key, Type = typeof(AssetBundle), LifeTime = LifeTimeEnum.OnLevelChange, Category = CategoryEnum.Invalid, Loaded = true };
				if (File.Exists(LocalPath(bundleName)))
				{
					entry.Asset = AssetBundle.CreateFromFile(LocalPath(bundleName));
				}
				else
				{
					// Held without a bundle, so waiting requests finish; its assets then come from
					// Resources (LoadNow).
					Debug.LogWarning("[ResourceManager] bundle not in the cache: " + bundleName);
				}
				entry.TickStart = Time.realtimeSinceStartup;
				entries[key] = entry;
			}
			return entry.Asset as AssetBundle;
		}

		/// <summary>
		/// Downloads one bundle of the bundle list into the cache, with its version beside it.
		/// </summary>
		private IEnumerator Download(string bundleName, Action<bool> onFinished)
		{
			Directory.CreateDirectory(CacheDirectory);
			var request = new HTTPRequest(BundleUrlManager.ResolveUrl(bundleName), HTTPMethod.Get, HTTPRequestType.Download);
			request.FileName = LocalPath(bundleName);
			WebClient client = WebClient.Create(request);
			while (!client.Completed) { yield return null; }
			bool ok = client.Error == null && File.Exists(LocalPath(bundleName));
			if (ok)
			{
				File.WriteAllText(LocalPath(bundleName) + ".version", Convert.ToString(BundleUrlManager.GetVersion(bundleName)));
			}
			else
			{
				Debug.LogError(string.Format("[ResourceManager] download of {0} failed: {1}", bundleName, client.Error));
				if (File.Exists(LocalPath(bundleName))) { File.Delete(LocalPath(bundleName)); }
			}
			onFinished(ok);
		}

		/// <summary>
		/// The files whose cached copy is missing or of another version.
		/// </summary>
		public static ICollection<string> CleanupDownloadList(ICollection<string> files)
		{
			var list = new List<string>();
			if (files == null) { return list; }
			foreach (string file in files)
			{
				string versionFile = LocalPath(file) + ".version";
				string version = Convert.ToString(BundleUrlManager.GetVersion(file));
				if (!File.Exists(LocalPath(file)) || !File.Exists(versionFile) || File.ReadAllText(versionFile) != version)
				{
					list.Add(file);
				}
			}
			return list;
		}

		/// <summary>
		/// Downloads the files one after another and reports (bytes a second, bytes done, bytes in
		/// all, files done, files failed) after each; a failed file counts as done, so the last report
		/// always has bytes done equal to bytes in all.
		/// </summary>
		public IEnumerator DownloadAssetBundles(ICollection<string> files, Action<long, long, long, long, long> onProgress)
		{
			var list = files == null ? new List<string>() : files.ToList();
			long total = list.Sum(f => BundleUrlManager.GetSize(f) ?? 0);
			long current = 0, count = 0, failed = 0;
			float start = Time.realtimeSinceStartup;
			foreach (string file in list)
			{
				bool success = false;
				yield return StartCoroutine(Download(file, ok => success = ok));
				current += BundleUrlManager.GetSize(file) ?? 0;
				count++;
				if (!success) { failed++; }
				long speed = (long)(current / Math.Max(0.001f, Time.realtimeSinceStartup - start));
				if (current < total) { onProgress(speed, current, total, count, failed); }
			}
			onProgress(0, total, total, count, failed);
		}

		#endregion

		#region pool

		public GameObject Spawn(string path, Transform parent, CategoryEnum category, bool enabled, bool unloadUnused)
		{
			Entry entry = Find(path);
			if (entry == null)
			{
				AddLoadRequest(path, typeof(GameObject), PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange, null);
				entry = Find(path);
			}
			var prefab = entry != null ? entry.Asset as GameObject : null;
			if (prefab == null)
			{
				Debug.LogError("[ResourceManager] no prefab to spawn: " + path);
				return null;
			}
			Touch(entry, category);
			entry.UnloadUnused |= unloadUnused;

			PoolManaged item = TakeIdle(path) ?? Create(path, prefab, enabled);
			GameObject go = item.gameObject;
			used[go] = item;
			Transform t = go.transform;
			t.parent = parent;
			if (parent != null)
			{
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
				go.layer = parent.gameObject.layer;
			}
			go.SetActive(enabled);
			foreach (var handler in go.GetComponents<MonoBehaviour>().OfType<IPoolManaged>()) { handler.OnSpawn(); }
			return go;
		}

		/// <summary>
		/// A copy of the prefab; a hidden one is copied from the prefab set inactive, so it neither
		/// wakes nor runs OnEnable/OnDisable before it is shown.
		/// </summary>
		private PoolManaged Create(string path, GameObject prefab, bool active)
		{
			bool prefabActive = prefab.activeSelf;
			if (!active) { prefab.SetActive(false); }
			var go = Instantiate(prefab);
			prefab.SetActive(prefabActive);
			go.name = prefab.name;
			var item = go.GetComponent<PoolManaged>() ?? go.AddComponent<PoolManaged>();
			item.UniqueID = Guid.NewGuid();
			item.Path = path;
			return item;
		}

		private PoolManaged TakeIdle(string path)
		{
			List<PoolManaged> list;
			if (!idle.TryGetValue(path, out list)) { return null; }
			list.RemoveAll(i => i == null);
			if (list.Count == 0) { return null; }
			var item = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			return item;
		}

		/// <summary>
		/// Returns a spawned object to its pool; an object the pool never made is destroyed.
		/// </summary>
		public void Unspawn(GameObject go)
		{
			if (go == null) { return; }
			PoolManaged item;
			if (!used.TryGetValue(go, out item))
			{
				if (!IsPoolManaged(go)) { Destroy(go); }
				return;
			}
			used.Remove(go);
			foreach (var handler in go.GetComponents<MonoBehaviour>().OfType<IPoolManaged>()) { handler.OnUnspawn(); }
			Entry entry;
			if (!entries.TryGetValue(item.Path, out entry))
			{
				// Its resource was released meanwhile, so there is no pool to go back to.
				Destroy(go);
				return;
			}
			go.SetActive(false);
			go.transform.parent = transform;
			if (!idle.ContainsKey(item.Path)) { idle[item.Path] = new List<PoolManaged>(); }
			idle[item.Path].Add(item);
			if (entry.UnloadUnused && !IsPathUsed(item.Path)) { Kill(entry); }
		}

		public void Unspawn(Guid id)
		{
			var go = used.Where(p => p.Value != null && p.Value.UniqueID == id).Select(p => p.Key).FirstOrDefault();
			if (go != null) { Unspawn(go); }
		}

		public bool IsPoolManaged(GameObject go)
		{
			if (go == null) { return false; }
			if (used.ContainsKey(go)) { return true; }
			var item = go.GetComponent<PoolManaged>();
			return item != null && item.Path != null && idle.ContainsKey(item.Path) && idle[item.Path].Contains(item);
		}

		public bool IsContainsUsed(GameObject go)
		{
			return go != null && used.ContainsKey(go);
		}

		private bool IsPathUsed(string path)
		{
			return used.Values.Any(i => i != null && i.Path == path);
		}

		/// <summary>
		/// Fills the pool of a path with inactive copies up to count.
		/// </summary>
		public void CreateAvailable(string path, CategoryEnum category, int count)
		{
			var prefab = Get<GameObject>(path, category);
			if (prefab == null) { return; }
			if (!idle.ContainsKey(path)) { idle[path] = new List<PoolManaged>(); }
			var list = idle[path];
			list.RemoveAll(i => i == null);
			while (list.Count < count)
			{
				var item = Create(path, prefab, false);
				item.transform.parent = transform;
				list.Add(item);
			}
		}

		/// <summary>
		/// Destroys the idle copies of every pool and forgets objects destroyed elsewhere.
		/// </summary>
		public void CleanupPool()
		{
			foreach (var list in idle.Values)
			{
				foreach (var item in list) { if (item != null) { Destroy(item.gameObject); } }
			}
			idle.Clear();
			foreach (var go in used.Keys.Where(g => g == null).ToList()) { used.Remove(go); }
		}

		#endregion
	}
}
