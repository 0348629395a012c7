// Stand-in for the Unity engine: Debug (to the console), Application (data folders under
// GAME_DATA_DIR, level loading through the scene builders that EngineHost holds, the screenshot
// written as a blank PNG), PlayerPrefs kept in a file, Resources (blank placeholders, no asset
// files exist, but the text resources that ship under Resources/ beside the program), Screen,
// Input (nothing pressed), Physics ray casts against box and sphere colliders, Gizmos, and the
// editor attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WP8Player = 20 }
	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Delete = 127,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
	}
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Logging.Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogFormat(Object context, string format, params object[] args) { LogFormat(format, args); }
		public static void LogWarning(object message) { Logging.Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { LogWarningFormat(format, args); }
		public static void LogError(object message) { Logging.Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { LogErrorFormat(format, args); }
		public static void LogException(Exception exception) { Logging.Write(LogType.Exception, exception); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
		public static void Break() { }
	}

	static class Logging
	{
		internal static void Write(LogType type, object message)
		{
			Exception ex = message as Exception;
			string text = ex != null ? ex.GetType().Name + ": " + ex.Message : message == null ? "Null" : message.ToString();
			string stack = ex != null ? ex.StackTrace ?? "" : "";
			if (EngineHost.EchoLog)
			{
				TextWriter w = type == LogType.Log ? Console.Out : Console.Error;
				w.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text + (ex != null ? "\n" + ex : ""));
			}
			if (EngineHost.Log != null) EngineHost.Log(type, text, stack);
			if (Application.s_callback != null) Application.s_callback(text, stack, type);
			Application.LogCallback ev = Application.s_received;
			if (ev != null) ev(text, stack, type);
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback s_callback, s_received;
		internal static string s_pendingLevel, s_level = "";
		internal static int s_levelIndex;

		public static void RegisterLogCallback(LogCallback handler) { s_callback = handler; }
		public static event LogCallback logMessageReceived { add { s_received += value; } remove { s_received -= value; } }

		static string Dir(string sub)
		{
			string root = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
			if (string.IsNullOrEmpty(root)) root = Path.Combine(Path.GetTempPath(), "GameData");
			string d = Path.Combine(root, sub);
			Directory.CreateDirectory(d);
			return d;
		}
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string temporaryCachePath { get { return Dir("cache"); } }
		public static string streamingAssetsPath { get { return Dir("StreamingAssets"); } }
		public static string dataPath { get { return Dir("Data"); } }

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// This stub gives fixed values for the platform, the language and network reachability,
		/// unlike Unity, which reports the device the game runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; }

		public static string loadedLevelName { get { return s_level; } }
		public static int loadedLevel { get { return s_levelIndex; } }
		// The level is built at the start of the next frame, as the engine does.
		public static void LoadLevel(string name) { s_pendingLevel = name; }
		public static void LoadLevel(int index) { s_pendingLevel = EngineHost.SceneName(index); }
		internal static void ProcessPendingLoad()
		{
			string name = s_pendingLevel;
			s_pendingLevel = null;
			if (name != null) EngineHost.LoadScene(name);
		}

		/// <summary>
		/// This stub only logs the address, unlike Unity, which hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		// Writes the screen's picture as a PNG file, as the engine does (a name alone under
		// persistentDataPath); nothing is drawn, so it is a black one of the screen's size.
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.Combine(persistentDataPath, filename);
			Debug.Log("CaptureScreenshot: " + path + " (blank: nothing is drawn)");
			int row = 1 + 3 * Screen.width;	// a filter byte, then RGB
			MemoryStream pixels = new MemoryStream();
			using (var z = new System.IO.Compression.ZLibStream(pixels, System.IO.Compression.CompressionLevel.Optimal, true))
				z.Write(new byte[row * Screen.height], 0, row * Screen.height);
			using (FileStream png = File.Create(path))
			{
				png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				PngChunk(png, "IHDR", BigEndian((uint)Screen.width).Concat(BigEndian((uint)Screen.height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
				PngChunk(png, "IDAT", pixels.ToArray());
				PngChunk(png, "IEND", new byte[0]);
			}
		}
		static void PngChunk(Stream png, string type, byte[] data)
		{
			byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			png.Write(BigEndian((uint)data.Length), 0, 4);
			png.Write(body, 0, body.Length);
			png.Write(BigEndian(~crc), 0, 4);
		}
		static byte[] BigEndian(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
		public static void Quit()
		{
			// Unlike Unity, which shuts the player down, this only sets the flag, sends
			// OnApplicationQuit and saves the prefs. The flag makes later calls do nothing.
			if (EngineHost.QuitRequested) return;
			EngineHost.QuitRequested = true;
			Engine.SendToAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}
	}

	// Kept in persistentDataPath/PlayerPrefs.txt: one "type<TAB>key<TAB>value" line each, escaped.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = Unescape(p[1]), v = Unescape(p[2]);
						if (p[0] == "i") s_values[k] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (p[0] == "f") s_values[k] = float.Parse(v, CultureInfo.InvariantCulture);
						else s_values[k] = v;
					}
				return s_values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		internal static void Drop() { s_values = null; }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save()
		{
			if (s_values == null) return;
			File.WriteAllLines(FilePath, s_values.Select(p =>
				(p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t" +
				Escape(p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture))), Encoding.UTF8);
		}
	}

	// No asset files exist: every path gives a blank placeholder of the asked type, the same one for
	// the same path, but a text resource that ships with the build (Resources/PATH.* beside the
	// program, from src/Resources) is read from its file. A prefab is an inactive-in-scene template
	// that Instantiate copies.
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		internal static void Drop() { s_cache.Clear(); }

		public static Object Load(string path) { return Load(path, GuessType(path)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			if (path == null) return null;
			string key = type.FullName + ":" + path;
			Object o;
			if (s_cache.TryGetValue(key, out o) && o) return o;
			// Unlike Unity, which gives null for a path with no asset, this never gives null for a
			// non-null path. It falls back to a placeholder, and a cached object that has been
			// destroyed is replaced by a new one.
			return s_cache[key] = Shipped(path, type) ?? Placeholder(path, type);
		}
		static Object Shipped(string path, Type type)
		{
			if (type != typeof(TextAsset)) return null;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}
		// What the host laid out for an asset (EngineHost.RegisterAsset): for "bundle|name" where
		// the bundle's file name begins with that bundle (the longest such), else for the name.
		internal static Object Placeholder(string path, Type type, string bundle = "")
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object)) type = typeof(GameObject);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name, true) { m_placeholder = true, m_prefab = true };
				Action<GameObject> fill = EngineHost.s_assets.Where(p => p.Key == name || p.Key.EndsWith("|" + name) && bundle.StartsWith(p.Key.Substring(0, p.Key.Length - name.Length - 1)))
					.OrderByDescending(p => p.Key.Length).Select(p => p.Value).FirstOrDefault();
				if (fill != null) { go.m_placeholder = false; fill(go); }
				return type == typeof(GameObject) ? (Object)go : go.GetComponent(type);
			}
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
		/// <summary>
		/// This stub unloads nothing and only returns a new AsyncOperation.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		// An untyped load is read from its folder name: materials and animator controllers, else a prefab.
		static Type GuessType(string path)
		{
			string p = path.ToLowerInvariant();
			if (p.Contains("material")) return typeof(Material);
			if (p.Contains("motion") || p.EndsWith("-con") || p.Contains("controller")) return typeof(RuntimeAnimatorController);
			if (p.Contains("texture")) return typeof(Texture2D);
			return typeof(GameObject);
		}
	}


	// A bundle file that exists opens; what is loaded from it is a blank placeholder, as from Resources.
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();
		AssetBundle() { }
		public static AssetBundle CreateFromFile(string path)
		{
			if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
			return new AssetBundle { name = Path.GetFileName(path) };
		}
		public Object Load(string name, Type type)
		{
			if (m_destroyed) return null;
			Object o;
			string key = type.FullName + ":" + name;
			if (!m_loaded.TryGetValue(key, out o) || !o) m_loaded[key] = o = Resources.Placeholder(name, type, this.name);
			return o;
		}
		/// <summary>
		/// Unlike Unity, which gives every asset in the bundle, this stub gives only the objects
		/// already loaded from it that are not destroyed.
		/// </summary>
		public Object[] LoadAll() { return m_loaded.Values.Where(o => o).ToArray(); }
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in m_loaded.Values) Object.DestroyImmediate(o);
			m_loaded.Clear();
			m_destroyed = true;
		}
	}

	public static class Screen
	{
		internal static int s_width = 1280, s_height = 720;
		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		public static int sleepTimeout { get; set; }
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	// No input device: nothing is pressed and there are no touches; the pointer is where the host last
	// touched (EngineHost.Touch), and the finger lifts there in the next frame.
	public static class Input
	{
		internal static Vector3 s_pointer;
		internal static int s_lifted = -1;
		public static Vector3 mousePosition { get { return s_pointer; } }
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == s_lifted; }
		public static bool GetKeyDown(KeyCode key) { return false; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider ? collider.GetComponent<Rigidbody>() : null; } }
	}

	// Ray casts against the enabled box and sphere colliders of active objects (boxes axis-aligned).
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
			hit = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { return Raycast(new Ray(origin, direction), out hit, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), maxDistance, layerMask); }
		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Engine.FindObjects(typeof(Collider)).Cast<Collider>())
			{
				float d;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.Intersect(ray, out d) || d > maxDistance) continue;
				Vector3 p = ray.GetPoint(d);
				// As in Collider.Raycast, the normal runs from the bounds centre to the hit point,
				// not along the surface as in Unity.
				hits.Add(new RaycastHit { point = p, distance = d, normal = (p - c.bounds.center).normalized, collider = c });
			}
			// Unlike Unity, whose RaycastAll returns hits in no set order, this stub sorts them
			// nearest first. Raycast relies on that order to take the closest hit.
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	// Not the engine's: names the concrete component a blank prefab holds where an abstract base class
	// is asked for and no class is named after the prefab (e.g. a screen root's panel), and the one a
	// part of a blank prefab holds (e.g. a widget), where that differs.
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class PlaceholderComponentAttribute : Attribute
	{
		public readonly Type Type, Part;
		public PlaceholderComponentAttribute(Type type, Type part = null) { Type = type; Part = part; }
	}
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
		public AddComponentMenu(string menuName, int order) { }
	}
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) { menuItem = itemName; } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
}
