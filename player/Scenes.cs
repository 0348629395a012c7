// The start: what the scene and prefab files would hold. Each scene is built from the root objects
// its controller code implies, each with its scripts (named as in the build); the screens that the
// start opens get their script on the root of their prefab, as UISceneManager finds it there.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
	public static class Scenes
	{
		// "path: scripts" per object; a path "A/B" is child B of root A.
		static readonly Dictionary<string, string[]> scenes = new Dictionary<string, string[]> {
			{ "Opening", new[] { "Game: LocalizationFont CoroutineLauncher Game Model LoadDB", "UI Root/OpeningTop: OpeningTop", "OpeningCtrl: OpeningCtrl" } },
			{ "Cleanup", new[] { "Ctrl (Cleanup): CleanupCtrl" } },
			{ "Home", new[] { "Ctrl (Home): Home.HomeCtrl" } },
			{ "Battle", new[] { "Ctrl (Battle): Battle.BattleCtrl", "A*: AstarPath", "EasyTouch: EasyTouch" } },
			{ "SyncBattle", new[] { "Ctrl (SyncBattle): Battle.SyncBattle.Core.SyncBattleCtrl", "A*: AstarPath", "EasyTouch: EasyTouch" } },
			{ "RebootTrampoline", new[] { "RebootTrampoline: RebootController" } },
		};
		static readonly string[] uiRoot = { "UI Root: UIRoot", "UI Root/Camera: Camera UICamera" };

		static readonly Dictionary<string, string> prefabs = new Dictionary<string, string> {
			{ "Prefabs/Startup/Joga", "Joga" },
			{ "Prefabs/Startup/Title", "Title" },
			{ "Prefabs/Startup/LoadingStoryScreen", "LoadingStoryScreen" },
			{ "Prefabs/Startup/RegisterUI", "RegisterUI" },
			{ "Prefabs/Terms/TermsUI", "TermsCtrl" },
			{ "Prefabs/Dialogs/Common/CommonDialog", "UICommonDialog" },
			{ "Prefabs/Common/UI/LoadingScreen", "LoadingScreen" },
			{ "Prefabs/Common/UI/NotificationScreen", "NotificationScreen" },
			{ "Prefabs/Help/InquiryScreen", "InquiryScreen" },
			{ "Prefabs/Option/GraphicsQualitySettingDialog", "GraphicsQualitySettingDialog" },
		};

		public const float FrameTime = 1f / 30f;

		/// <summary>Selects the server stand-in and registers the scenes and prefabs.</summary>
		public static void Register()
		{
			ApiEndPoint.server = ApiEndPoint.Server.Localhost;
			foreach (var scene in scenes) {
				string name = scene.Key;
				string[] objects = uiRoot.Concat(scene.Value).ToArray();
				EngineHost.RegisterScene(name, () => Build(name, objects), (int)Enum.Parse(typeof(SceneName), name));
			}
			foreach (var prefab in prefabs) {
				GameObject go = Resources.Load<GameObject>(prefab.Key);
				Type type = Script(prefab.Value);
				if (type == null) UnityEngine.Debug.LogError("prefab " + prefab.Key + ": no script " + prefab.Value + " in the build");
				else if (go.GetComponents(type).Length == 0) go.AddComponent(type);
			}
		}

		// Scripts by name: the game's (with NGUI and the plug-ins) or the engine's.
		static Type Script(string name)
		{
			return typeof(UIRoot).Assembly.GetType(name) ?? typeof(Camera).Assembly.GetType("UnityEngine." + name);
		}

		static void Build(string scene, string[] objects)
		{
			Console.WriteLine("[scene] " + scene);
			var roots = new List<GameObject>();
			foreach (string line in objects) {
				string[] parts = line.Split(':');
				GameObject go = null;
				foreach (string name in parts[0].Split('/')) {
					Transform t = go == null ? roots.Select(r => r.transform).FirstOrDefault(r => r.name == name) : go.transform.Find(name);
					if (t != null) { go = t.gameObject; continue; }
					var child = new GameObject(name);
					if (go == null) { child.SetActive(false); roots.Add(child); } else child.transform.SetParent(go.transform, false);
					go = child;
				}
				foreach (string script in parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
					Type type = Script(script);
					if (type == null) UnityEngine.Debug.LogError("scene " + scene + ": no script " + script + " in the build");
					else go.AddComponent(type);
				}
			}
			foreach (GameObject root in roots) root.SetActive(true);
		}

		/// <summary>Runs frames of FrameTime, paced to the clock as the engine is (replies come in real time).</summary>
		public static void Run(int frames)
		{
			var clock = Stopwatch.StartNew();
			for (int i = 0; i < frames && !EngineHost.QuitRequested; i++) {
				EngineHost.Frame(FrameTime);
				int wait = (int)((i + 1) * FrameTime * 1000 - clock.ElapsedMilliseconds);
				if (wait > 0) Thread.Sleep(wait);
			}
		}

		/// <summary>The open screens, the current one first.</summary>
		public static IEnumerable<UISceneNode> Screens()
		{
			UISceneNode current = UISceneManager.Instance.Current;
			return Object.FindObjectsOfType<UISceneNode>().OrderBy(n => n == current ? 0 : 1);
		}

		static IEnumerable<MethodInfo> Handlers(MonoBehaviour mb)
		{
			return mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.Where(m => m.Name.StartsWith("On") && m.Name.Contains("Click") && m.GetParameters().Length == 0 && m.ReturnType == typeof(void));
		}

		/// <summary>
		/// Clicks the named object of the open screens (or of the scene) as a finger would, so its
		/// button or toggle acts; else calls the OnClick handler of that name on an open screen.
		/// </summary>
		public static bool Tap(string name)
		{
			GameObject go = Screens().SelectMany(n => Tree(n.transform)).FirstOrDefault(g => g.name == name && g.activeInHierarchy)
				?? GameObject.Find(name);
			if (go != null) {
				UICamera.Click(go);
				return true;
			}
			foreach (UISceneNode node in Screens())
				foreach (MonoBehaviour mb in node.GetComponents<MonoBehaviour>()) {
					MethodInfo m = Handlers(mb).FirstOrDefault(h => h.Name == name);
					if (m == null) continue;
					try { m.Invoke(mb, null); } catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException); }
					return true;
				}
			return false;
		}

		static IEnumerable<GameObject> Tree(Transform t)
		{
			yield return t.gameObject;
			for (int i = 0; i < t.childCount; i++) foreach (GameObject g in Tree(t.GetChild(i))) yield return g;
		}

		// Queries that add nothing: on a placeholder, GetComponentInParent would add what it asks for.
		static bool InButton(Transform t)
		{
			for (; t != null; t = t.parent) if (t.GetComponents<UIButton>().Length > 0) return true;
			return false;
		}

		/// <summary>Each open screen: its labels and buttons with their text, and its click handlers.</summary>
		public static void Print(System.IO.TextWriter w)
		{
			foreach (UISceneNode node in Screens()) {
				w.WriteLine("screen " + node.Name + (node == UISceneManager.Instance.Current ? " (current)" : ""));
				foreach (UILabel label in node.GetComponentsInChildren<UILabel>())
					if (!string.IsNullOrEmpty(label.text) && !InButton(label.transform))
						w.WriteLine("  label " + label.name + ": " + label.text.Replace("\n", " / "));
				foreach (UIButton button in node.GetComponentsInChildren<UIButton>()) {
					UILabel label = button.GetComponentsInChildren<UILabel>().FirstOrDefault(l => !string.IsNullOrEmpty(l.text));
					w.WriteLine("  button " + button.name + (label != null ? ": " + label.text : ""));
				}
				var handlers = node.GetComponents<MonoBehaviour>().SelectMany(Handlers).Select(m => m.Name).Distinct().ToList();
				if (handlers.Count > 0) w.WriteLine("  tap " + string.Join(", ", handlers));
			}
		}
	}
}
