// Stand-in for the Unity engine: Behaviour, MonoBehaviour and its life cycle (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy), Invoke, coroutines and yield instructions, Time, and the
// frame loop and object registry that EngineHost drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set { if (m_enabled == value) return; m_enabled = value; if (this is MonoBehaviour) Engine.Refresh((MonoBehaviour)this); }
		}
		public bool isActiveAndEnabled { get { return m_enabled && (object)gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_running, m_started, m_startQueued;
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.Method(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
		}
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_root == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.m_name == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.s_invokes.RemoveAll(i => i.mb == this); }
		public void CancelInvoke(string methodName) { Engine.s_invokes.RemoveAll(i => i.mb == this && i.name == methodName); }
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	/// <summary>
	/// There is no physics step here, so a coroutine yielding this resumes on the next frame's
	/// pass, as after a null yield; Unity resumes it after FixedUpdate.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// It starts done, so a coroutine waiting on one resumes on the next frame; Unity's
		/// operations finish later.
		/// </summary>
		internal bool m_done = true;
		public bool isDone { get { return m_done; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal string m_name;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal float m_until;
		internal int m_stamp;
		internal bool m_done;
	}

	public static class Time
	{
		internal static float s_delta, s_unscaledDelta, s_time, s_real;
		internal static int s_frame;
		static float s_scale = 1f;
		public static float deltaTime { get { return s_delta; } }
		public static float unscaledDeltaTime { get { return s_unscaledDelta; } }
		public static float time { get { return s_time; } }
		/// <summary>
		/// This advances only by the frame steps the host passes in, not with the wall clock as in
		/// Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_real; } }
		public static int frameCount { get { return s_frame; } }
		/// <summary>
		/// Negative values become 0, and there is no upper limit; Unity accepts only 0 to 100.
		/// </summary>
		public static float timeScale { get { return s_scale; } set { s_scale = Mathf.Max(0f, value); } }
		/// <summary>
		/// This is kept only as a value: no FixedUpdate is ever called, unlike in Unity.
		/// </summary>
		public static float fixedDeltaTime { get; set; }
		/// <summary>
		/// This is fixed at Unity's default of a third of a second; Unity lets
		/// Time.maximumDeltaTime be set.
		/// </summary>
		internal const float MaximumDeltaTime = 0.3333333f;
		static Time() { Reset(); }
		internal static void Reset()
		{
			s_delta = s_unscaledDelta = s_time = s_real = 0f;
			s_frame = 0; s_scale = 1f; fixedDeltaTime = 0.02f;
		}
		internal static void Advance(float dt)
		{
			s_frame++;
			s_unscaledDelta = dt;
			s_delta = Mathf.Min(dt, MaximumDeltaTime) * s_scale;
			s_time += s_delta; s_real += dt;
		}
	}

	internal static class Engine
	{
		internal const int PlaceholderDepth = 2;
		[ThreadStatic] internal static GameObject s_constructingFor;
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Animator> s_animators = new List<Animator>();
		static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		internal class InvokeEntry { internal MonoBehaviour mb; internal string name; internal float at, repeat; }
		internal static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly Dictionary<string, MethodInfo[]> s_methods = new Dictionary<string, MethodInfo[]>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		static int s_phase;

		internal static void Register(GameObject go) { s_objects.Add(go); }
		internal static void Track(Component c)
		{
			if (c is MonoBehaviour) s_behaviours.Add((MonoBehaviour)c);
			else if (c is Animator) s_animators.Add((Animator)c);
		}
		internal static IEnumerable<GameObject> SceneObjects() { return s_objects.Where(g => !g.m_destroyed && g.InScene).ToList(); }

		internal static void ResetAll()
		{
			// As at quitting, live behaviours are disabled, then destroyed (NGUI's lists of roots and
			// panels empty, screens drop their statics).
			MonoBehaviour[] all = s_objects.ToArray().SelectMany(g => g.m_components.OfType<MonoBehaviour>().ToArray()).ToArray();
			foreach (MonoBehaviour mb in all)
				if (mb.m_running) { mb.m_running = false; Call(mb, "OnDisable"); }
			foreach (MonoBehaviour mb in all)
				if (mb.m_awoken) Call(mb, "OnDestroy");
			foreach (GameObject g in s_objects) { g.m_destroyed = true; foreach (Component c in g.m_components) c.m_destroyed = true; }
			s_objects.Clear(); s_behaviours.Clear(); s_animators.Clear(); s_startQueue.Clear(); s_coroutines.Clear(); s_destroyQueue.Clear(); s_invokes.Clear();
			s_phase = 0;
			Time.Reset();
		}

		// ---- components ----
		internal static Component CreateComponent(GameObject go, Type type)
		{
			GameObject prev = s_constructingFor;
			s_constructingFor = go;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				c.m_gameObject = go;
				return c;
			}
			catch (TargetInvocationException e) { throw e.InnerException; }
			finally { s_constructingFor = prev; }
		}

		internal static Component AddComponent(GameObject go, Type type, int depth)
		{
			if (type == typeof(Transform)) return go.transform;
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type '" + type + "'");
				return null;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if ((object)t != null && !t.IsAbstract && !go.m_components.Any(x => t.IsInstanceOfType(x) && !x.m_destroyed)) AddComponent(go, t, depth);
			Component c = CreateComponent(go, type);
			go.m_components.Add(c);
			Track(c);
			// Components added while this one is filled or wakes get fewer levels, so that mutual
			// references (A holds a B whose Awake adds an A) end.
			int nest = s_nest, levels = Math.Min(depth, PlaceholderDepth - nest);
			s_nest = PlaceholderDepth - levels + 1;
			try
			{
				// Unity's AddComponent makes no objects for a new component's null references.
				// Here they are filled in before Awake runs, because Refresh comes after this.
				FillPlaceholders(c, levels);
				if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
			}
			finally { s_nest = nest; }
			return c;
		}
		[ThreadStatic] static int s_nest;

		// What a missing prefab would have held: a fresh component of the asked type.
		internal static Component AddPlaceholderComponent(GameObject go, Type type)
		{
			type = Concrete(type) ?? PrefabComponent(go, type);
			return (object)type == null ? null : AddComponent(go, type, PlaceholderDepth);
		}

		// A blank prefab asked for an abstract component (a screen's base class) holds the concrete
		// class named after the prefab ("CommonDialog" -> UICommonDialog), as the prefab would have;
		// else the class usual for the prefab's root, or for a part of it.
		static Type PrefabComponent(GameObject go, Type type)
		{
			if (!type.IsAbstract || !typeof(MonoBehaviour).IsAssignableFrom(type)) return null;
			string name = go.name;
			if (name.EndsWith("(Clone)")) name = name.Substring(0, name.Length - 7);
			Type best = null;
			foreach (Type t in type.Assembly.GetTypes())
				if (!t.IsAbstract && type.IsAssignableFrom(t) && t.Name.EndsWith(name) && ((object)best == null || t.Name.Length < best.Name.Length))
					best = t;
			return best ?? Usual(type, !go.m_prefab);
		}

		static Type Usual(Type type, bool part)
		{
			PlaceholderComponentAttribute usual = (PlaceholderComponentAttribute)Attribute.GetCustomAttribute(type, typeof(PlaceholderComponentAttribute));
			return usual == null ? null : part && (object)usual.Part != null ? usual.Part : usual.Type;
		}

		static Type Concrete(Type type)
		{
			if (type == typeof(Renderer)) return typeof(MeshRenderer);
			if (type == typeof(Collider)) return typeof(BoxCollider);
			if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
			if (type.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(type)) return OnlyConcrete(type);
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract ? type : null;
		}

		// An abstract script with a single concrete class in its assembly can only be that one.
		static readonly Dictionary<Type, Type> s_only = new Dictionary<Type, Type>();
		static Type OnlyConcrete(Type type)
		{
			Type t;
			if (s_only.TryGetValue(type, out t)) return t;
			List<Type> all = type.Assembly.GetTypes().Where(x => !x.IsAbstract && type.IsAssignableFrom(x)).Take(2).ToList();
			return s_only[type] = all.Count == 1 ? all[0] : null;
		}

		// Null serialized fields of engine-object types get blank stand-ins (children named after the field;
		// an abstract component the class usual for a prefab's part), a component field the component its
		// class requires on the object, or the matching component of an ancestor within its prefab, where there is one;
		// null serialized lists and arrays come empty (a list of objects holds the children field0, field1, ...
		// that the host laid out), a null field of a plain serializable class holds a new
		// one (the serializer always makes it), a struct's fields are filled in turn, as from a prefab. New objects are made only while depth
		// lasts; assets (materials, textures), lists and ancestors' components at any depth.
		static void FillPlaceholders(Component c, int depth) { FillPlaceholders(c, c, depth, 0); }

		// target is the component or a serializable struct held in one of its fields (nest levels
		// down), whose engine-object fields are filled as the component's own.
		static void FillPlaceholders(Component c, object target, int depth, int nest)
		{
			for (Type t = target.GetType(); t.Assembly != typeof(Object).Assembly && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (ft.IsArray && Cloner.Serialized(f))
						f.SetValue(target, PlaceholderArray(c, f.Name, ft.GetElementType(), depth, (Array)f.GetValue(target)));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Cloner.Serialized(f) && f.GetValue(target) == null)
					{
						var list = (IList)Activator.CreateInstance(ft);
						Type et = ft.GetGenericArguments()[0];
						if (typeof(Object).IsAssignableFrom(et)) foreach (object o in PlaceholderArray(c, f.Name, et, 0, null)) list.Add(o);
						f.SetValue(target, list);
					}
					else if (!ft.IsPrimitive && !ft.IsEnum && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft) && ft.Assembly != typeof(Object).Assembly
						&& (ft.IsValueType || ft.GetConstructor(Type.EmptyTypes) != null) && nest < 4 && Cloner.Serialized(f))
					{
						object inner = f.GetValue(target) ?? Activator.CreateInstance(ft);
						if (ft.IsValueType) FillPlaceholders(c, inner, depth, nest + 1);
						f.SetValue(target, inner);
					}
					if (!typeof(Object).IsAssignableFrom(ft) || ft == typeof(Object) || !Cloner.Serialized(f) || f.GetValue(target) != null) continue;
					object v = null;
					if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
					{
						Type ct = ft == typeof(GameObject) || ft == typeof(Transform) ? null : Concrete(ft) ?? Usual(ft, true);
						if (ft != typeof(GameObject) && ft != typeof(Transform) && (object)ct == null) continue;
						// A reference within the prefab: a component that this one requires on its object, or
						// the matching component of an ancestor up to the prefab's root (on the object itself a
						// widget would stand for the child widgets its screen names; a prefab spawned under
						// another holds no reference to it).
						if (c.GetType().GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>().Any(r => new[] { r.m_Type0, r.m_Type1, r.m_Type2 }.Any(x => (object)x != null && ft.IsAssignableFrom(x))))
							v = c.gameObject.m_components.FirstOrDefault(x => !x.m_destroyed && ft.IsInstanceOfType(x));
						for (Transform a = c.gameObject.m_prefab ? null : c.transform.m_parent; (object)a != null && v == null && (object)ct != null; a = a.gameObject.m_prefab ? null : a.m_parent)
							v = a.gameObject.m_components.FirstOrDefault(x => !x.m_destroyed && ft.IsInstanceOfType(x));
						if (v != null) { f.SetValue(target, v); continue; }
						// The prefab's child of the field's name, where the host laid one out.
						GameObject g = Named(c.transform, f.Name);
						if (g == null && depth <= 0) continue;
						if (g == null) { g = new GameObject(f.Name, c.gameObject.m_asset) { m_placeholder = true }; g.transform.SetParent(c.transform, false); }
						v = ft == typeof(GameObject) ? (object)g : ft == typeof(Transform) ? (object)g.transform : g.GetComponent(ft) ?? AddComponent(g, ct, depth - 1);
					}
					else if (!ft.IsAbstract)
					{
						try { Object o = (Object)Activator.CreateInstance(ft, true); o.name = f.Name; v = o; }
						catch (MissingMethodException) { }
					}
					if (v != null) f.SetValue(target, v);
				}
		}

		static GameObject Named(Transform t, string name)
		{
			foreach (Transform c in t.m_children)
			{
				if (c.name == name && !c.m_destroyed) return c.gameObject;
				GameObject g = Named(c, name);
				if (g != null) return g;
			}
			return null;
		}

		// A null array of objects holds PlaceholderArrayLength blank children (field0, field1, ...), as many
		// as the code's fixed indexes reach, and one the code made holds blank children where it holds
		// null; a null array of values as many default values (the lists a prefab keeps beside each other
		// match); a null array of anything else comes empty. Where the host laid out children field0,
		// field1, ... the array holds those (of a plain serializable class, one for each, its fields
		// filled from that child as a nested field's are).
		const int PlaceholderArrayLength = 4;
		static Array PlaceholderArray(Component c, string name, Type et, int depth, Array a)
		{
			Type ct = et == typeof(GameObject) || et == typeof(Transform) ? et : Concrete(et);
			int laid = 0;
			while (Named(c.transform, name + laid) != null) laid++;
			if (a == null) a = Array.CreateInstance(et, laid > 0 ? laid : et.IsValueType || (object)ct != null && depth > 0 ? PlaceholderArrayLength : 0);
			for (int i = 0; i < a.Length && (object)ct != null && (depth > 0 || i < laid); i++)
			{
				if (a.GetValue(i) != null) continue;
				GameObject g = Named(c.transform, name + i);
				if (g == null) { g = new GameObject(name + i, c.gameObject.m_asset) { m_placeholder = true }; g.transform.SetParent(c.transform, false); }
				a.SetValue(ct == typeof(GameObject) ? (object)g : ct == typeof(Transform) ? (object)g.transform : g.GetComponent(ct) ?? AddComponent(g, ct, depth - 1), i);
			}
			for (int i = 0; i < a.Length && i < laid && (object)ct == null && !et.IsValueType && et.IsSerializable; i++)
			{
				if (a.GetValue(i) != null) continue;
				object inner = Activator.CreateInstance(et, true);
				FillPlaceholders(Named(c.transform, name + i).transform, inner, depth, 1);
				a.SetValue(inner, i);
			}
			return a;
		}

		internal static Type FindType(string name)
		{
			Type t;
			if (s_types.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				t = types.FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
				if ((object)t != null) break;
			}
			if ((object)t != null) s_types[name] = t;
			return t;
		}

		internal static List<GameObject> Subtree(GameObject go)
		{
			List<GameObject> list = new List<GameObject> { go };
			for (int i = 0; i < list.Count; i++) foreach (Transform c in list[i].m_transform.m_children) list.Add(c.gameObject);
			return list;
		}
		internal static IEnumerable<Component> ComponentsInChildren(GameObject go, Type type, bool includeInactive)
		{
			foreach (GameObject g in Subtree(go))
				if (includeInactive || g.activeInHierarchy || (g.m_asset || !g.InScene) && g.m_activeSelf)
					foreach (Component c in g.m_components.ToArray()) if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
		}
		internal static IEnumerable<Component> ComponentsInParent(GameObject go, Type type, bool includeInactive)
		{
			for (Transform t = go.m_transform; (object)t != null; t = t.m_parent)
				if (includeInactive || t.gameObject.activeInHierarchy || !t.gameObject.InScene)
					foreach (Component c in t.gameObject.m_components.ToArray()) if (type.IsInstanceOfType(c) && !c.m_destroyed) yield return c;
		}
		internal static IEnumerable<Object> FindObjects(Type type)
		{
			if (type == typeof(GameObject)) return SceneObjects().Where(g => g.activeInHierarchy).Cast<Object>().ToList();
			return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.m_components).Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).Cast<Object>().ToList();
		}

		// ---- reflection calls ----
		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo[] ms;
			if (s_methods.TryGetValue(key, out ms)) return ms;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition() && x.GetParameters().Length == m.GetParameters().Length))
						list.Add(m);
			return s_methods[key] = list.ToArray();
		}
		internal static MethodInfo Method(Type type, string name, object arg)
		{
			MethodInfo[] ms = Methods(type, name);
			if (arg == null) return ms.FirstOrDefault(m => m.GetParameters().Length == 0) ?? ms.FirstOrDefault();
			return ms.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
		}
		internal static bool Call(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = Method(mb.GetType(), name, arg);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				object r = m.Invoke(mb, args);
				// Any called method that returns an IEnumerator runs as a coroutine here, Awake
				// and Update included; Unity allows this only for some messages, such as Start,
				// and reports an error for Update.
				if (r is IEnumerator && mb) StartCoroutine(mb, (IEnumerator)r, name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}
		internal static void Send(IList<GameObject> gos, string name, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject g in gos)
				if (g.activeInHierarchy)
					foreach (MonoBehaviour mb in g.m_components.OfType<MonoBehaviour>().ToArray())
						if (!mb.m_destroyed) any |= Call(mb, name, value);
			if (!any && options == SendMessageOptions.RequireReceiver && gos.Count > 0)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- life cycle ----
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.m_destroyed || (object)mb.m_gameObject == null) return;
			bool active = mb.m_gameObject.activeInHierarchy;
			if (active && !mb.m_awoken)
			{
				mb.m_awoken = true;
				Call(mb, "Awake");
				if (mb.m_destroyed) return;
				active = mb.m_gameObject.activeInHierarchy;
			}
			bool run = active && mb.m_enabled;
			if (run && !mb.m_running)
			{
				mb.m_running = true;
				if (!mb.m_started && !mb.m_startQueued) { mb.m_startQueued = true; s_startQueue.Add(mb); }
				Call(mb, "OnEnable");
			}
			else if (!run && mb.m_running)
			{
				mb.m_running = false;
				Call(mb, "OnDisable");
			}
			if (!active) StopCoroutines(mb, c => true);
		}
		internal static void RefreshTree(GameObject go)
		{
			foreach (GameObject g in Subtree(go))
				foreach (MonoBehaviour mb in g.m_components.OfType<MonoBehaviour>().ToArray()) Refresh(mb);
		}
		internal static void SendToAll(string name, object arg)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_destroyed && mb.m_awoken && mb.m_gameObject.activeInHierarchy) Call(mb, name, arg);
		}

		// ---- destroy ----
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (!s_destroyQueue.Any(p => ReferenceEquals(p.Key, obj))) s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead."); return; }
			List<GameObject> gos = (object)go != null ? Subtree(go) : new List<GameObject>();
			List<Component> comps = (object)go != null ? gos.SelectMany(g => g.m_components).ToList() : (object)comp != null ? new List<Component> { comp } : new List<Component>();
			foreach (MonoBehaviour mb in comps.OfType<MonoBehaviour>()) if (mb.m_running) { mb.m_running = false; Call(mb, "OnDisable"); }
			foreach (MonoBehaviour mb in comps.OfType<MonoBehaviour>()) if (mb.m_awoken && !mb.m_destroyed) Call(mb, "OnDestroy");
			foreach (Component c in comps)
			{
				c.m_destroyed = true;
				if (c is MonoBehaviour)
				{
					MonoBehaviour mb = (MonoBehaviour)c;
					StopCoroutines(mb, x => true);
					s_invokes.RemoveAll(i => i.mb == mb);
					s_behaviours.Remove(mb);
				}
				if ((object)comp != null && (object)c.m_gameObject != null) c.m_gameObject.m_components.Remove(c);
			}
			foreach (GameObject g in gos) { g.m_destroyed = true; s_objects.Remove(g); }
			if ((object)go != null && (object)go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
			obj.m_destroyed = true;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (mb.m_destroyed || !mb.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = mb, m_root = routine, m_name = name };
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in s_coroutines.ToArray()) if (c.m_owner == mb && which(c)) Finish(c);
		}
		static void Finish(Coroutine co)
		{
			if (co.m_done) return;
			co.m_done = true;
			s_coroutines.Remove(co);
			foreach (Coroutine w in s_coroutines.ToArray()) if (w.m_wait == co && !w.m_done) Step(w);
		}
		static void Step(Coroutine co)
		{
			co.m_stamp = s_phase;
			co.m_wait = null;
			while (!co.m_done)
			{
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (co.m_done) return;
				if (!moved)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.m_stack.Push((IEnumerator)y); continue; }
				co.m_wait = y;
				if (y is WaitForSeconds) co.m_until = Time.time + ((WaitForSeconds)y).m_seconds;
				return;
			}
		}
		static bool Ready(Coroutine co, bool endOfFrame)
		{
			if (co.m_done || co.m_stamp >= s_phase) return false;
			object w = co.m_wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= co.m_until;
			if (w is Coroutine) return ((Coroutine)w).m_done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (Ready(co, endOfFrame) && co.m_owner && co.m_owner.m_gameObject.activeInHierarchy) Step(co);
		}

		// ---- invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
		{
			s_invokes.Add(new InvokeEntry { mb = mb, name = name, at = Time.time + time, repeat = repeat });
		}
		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				if (e.at > Time.time || !s_invokes.Contains(e)) continue;
				if (e.repeat > 0f) e.at += e.repeat; else s_invokes.Remove(e);
				// If there is no parameterless method of that name, a one-parameter one is called
				// with a default argument; Unity's Invoke calls only parameterless methods.
				if (e.mb && !Call(e.mb, e.name)) Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.name + " couldn't be called.");
			}
		}

		// ---- frame ----
		static void RunStarts()
		{
			while (s_startQueue.Count > 0)
			{
				MonoBehaviour[] batch = s_startQueue.ToArray();
				s_startQueue.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					mb.m_startQueued = false;
					if (mb.m_destroyed || !mb.m_running || mb.m_started) continue;
					mb.m_started = true;
					Call(mb, "Start");
				}
			}
		}
		static void RunUpdates(string name)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_running && mb.m_started && !mb.m_destroyed) Call(mb, name);
		}
		internal static void Frame(float dt)
		{
			// The host's input between frames belongs to the frame that ended: what it destroyed goes
			// before this frame's updates, as at the end of that frame.
			FlushDestroys();
			Application.ProcessPendingLoad();
			Time.Advance(dt);
			s_phase = Time.frameCount * 2;
			RunStarts();
			RunUpdates("Update");
			s_animators.RemoveAll(a => a.m_destroyed);
			foreach (Animator a in s_animators.ToArray()) a.Tick();
			RunInvokes();
			RunCoroutines(false);
			// Destruction waits until after the update loop (Update and the coroutines it resumes):
			// what they destroyed gets no LateUpdate.
			FlushDestroys();
			RunUpdates("LateUpdate");
			s_phase++;
			RunCoroutines(true);
			FlushDestroys();
		}

		static void FlushDestroys()
		{
			foreach (KeyValuePair<Object, float> p in s_destroyQueue.ToArray())
				if (p.Value <= Time.time) { s_destroyQueue.Remove(p); DestroyNow(p.Key); }
		}
	}
}
