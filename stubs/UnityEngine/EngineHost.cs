// Stand-in for the Unity engine: the host-facing entry, used only by the start program (player/) and
// the tests; it plays the part of the engine's player loop.
//   EngineHost.RegisterScene(name, build[, index])  a scene's builder creates its root objects; the index
//                                                   (default: registration order) is Application.loadedLevel
//   EngineHost.LoadScene(name)   loads now: destroys all objects not marked DontDestroyOnLoad, runs the
//                                builder (Application.LoadLevel asks for the same at the next frame)
//   EngineHost.Frame(dt)         one frame: pending level load, Time, Start, Update, Invoke, coroutines,
//                                LateUpdate, end-of-frame coroutines, Destroy
//   EngineHost.Pause(bool) / Focus(bool)   send OnApplicationPause / OnApplicationFocus
//   EngineHost.Reset()           drops every object, scene, pending call and setting (for tests)
//   EngineHost.Log               (type, message, stack trace) for every Debug/engine log line
//   EngineHost.EchoLog           write log lines to the console (default true)
//   EngineHost.QuitRequested     set by Application.Quit
//   EngineHost.SetScreenSize(w, h)
//   EngineHost.RegisterAsset(name, fill)   what an asset of that name holds (fill adds it; it is then no
//                                blank placeholder), e.g. the "model" of a bundle its mesh and collider;
//                                "bundle|name" for that asset of the bundles whose file names begin so
//   EngineHost.Touch(position)   the screen point of a touch: Input.mousePosition from then on
//   EngineHost.AddClip(animator or controller, state, function)  the (animator's) controller holds a
//                                clip of that state whose end calls function on the animator's object
//                                (an animation event)
// Data folders: Application.persistentDataPath etc. lie under $GAME_DATA_DIR (default: <temp>/GameData).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		static readonly Dictionary<string, int> s_indices = new Dictionary<string, int>();
		internal static readonly Dictionary<string, Action<GameObject>> s_assets = new Dictionary<string, Action<GameObject>>();
		public static Action<LogType, string, string> Log;
		public static bool EchoLog = true;
		public static bool QuitRequested;

		public static void RegisterScene(string name, Action build, int index = -1)
		{
			s_builders[name] = build;
			s_indices[name] = index >= 0 ? index : s_indices.Count;
		}
		internal static string SceneName(int index) { return s_indices.FirstOrDefault(p => p.Value == index).Key ?? ("#" + index); }

		public static void LoadScene(string name)
		{
			Action build;
			if (name == null || !s_builders.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject root in Engine.SceneObjects().Where(g => (object)g.transform.parent == null && !g.m_dontDestroy).ToList())
				Engine.DestroyNow(root);
			Application.s_level = name;
			Application.s_levelIndex = s_indices[name];
			build();
		}

		public static void Frame(float deltaTime) { Engine.Frame(deltaTime); }
		public static void Pause(bool paused) { Engine.SendToAll("OnApplicationPause", paused); }
		public static void Focus(bool focused) { Engine.SendToAll("OnApplicationFocus", focused); }
		public static void SetScreenSize(int width, int height) { Screen.s_width = width; Screen.s_height = height; }
		public static void RegisterAsset(string name, Action<GameObject> fill) { s_assets[name] = fill; }
		/// <summary>A finger touches the screen at position and lifts in the next frame (Input.GetMouseButtonUp).</summary>
		public static void Touch(Vector3 position) { Input.s_pointer = position; Input.s_lifted = Time.frameCount + 1; }
		public static void AddClip(Animator animator, string state, string function)
		{
			if (!animator.runtimeAnimatorController) animator.runtimeAnimatorController = new RuntimeAnimatorController();
			AddClip(animator.runtimeAnimatorController, state, function);
		}
		public static void AddClip(RuntimeAnimatorController controller, string state, string function)
		{
			var clip = new AnimationClip { name = state };
			clip.AddEvent(new AnimationEvent { time = clip.length, functionName = function });
			controller.m_clips = controller.m_clips.Concat(new[] { clip }).ToArray();
		}
		/// <summary>The host laid out go with all that it holds: no blank placeholder any more (asking it for what it lacks finds nothing).</summary>
		public static void Complete(GameObject go) { go.m_placeholder = false; }

		public static void Reset()
		{
			Engine.ResetAll();
			s_builders.Clear(); s_indices.Clear(); s_assets.Clear(); Input.s_pointer = Vector3.zero; Input.s_lifted = -1;
			Application.s_level = ""; Application.s_levelIndex = 0; Application.s_pendingLevel = null;
			Application.s_callback = null; Application.s_received = null;
			PlayerPrefs.Drop();
			Resources.Drop();
			QuitRequested = false;
			SetScreenSize(1280, 720);
		}
	}
}
