// Stand-in for the Unity engine: Object, GameObject, Component and Transform (hierarchy, components,
// active state, Destroy, Instantiate as a copy, Find, SendMessage). The life cycle runs in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
#pragma warning disable SYSLIB0050 // IsSerializable / IsNotSerialized tell what the engine would serialize

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object
	{
		static int s_nextId;
		internal readonly int m_id = ++s_nextId;
		internal bool m_destroyed;
		string m_name = "";

		/// <summary>
		/// The name of a destroyed object can still be read and written in this stub, unlike Unity,
		/// which throws MissingReferenceException when a destroyed object's name is used.
		/// </summary>
		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string v) { m_name = v ?? ""; }
		public HideFlags hideFlags { get; set; }
		internal bool Alive { get { return !m_destroyed; } }

		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null) return (object)b == null || b.m_destroyed;
			if ((object)b == null) return a.m_destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.m_destroyed; }
		public override bool Equals(object o) { return o == null ? m_destroyed : ReferenceEquals(this, o); }
		public override int GetHashCode() { return m_id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) Engine.ScheduleDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// The allowDestroyingAssets argument is ignored, so an asset is destroyed just like a
		/// scene object. Unity refuses to destroy an asset and logs an error unless that argument
		/// is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (obj) Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			// For a child object, this stub marks the root of its hierarchy as kept. Unity only
			// honours DontDestroyOnLoad on root GameObjects, or components on them, and warns when
			// it is given a child.
			if ((object)go != null) go.transform.root.gameObject.m_dontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, false, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, true, position, rotation); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, false, position, rotation); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, worldPositionStays, null, null); }

		public static Object FindObjectOfType(Type type) { return Engine.FindObjects(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.FindObjects(type).ToList();
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
		public UnityException(string message, Exception inner) : base(message, inner) { }
	}
	public class MissingReferenceException : Exception
	{
		public MissingReferenceException() { }
		public MissingReferenceException(string message) : base(message) { }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true, m_dontDestroy, m_asset;
		// A blank stand-in for a missing prefab: GetComponent<T>() and Find add what is asked for;
		// m_prefab marks its root (the prefab or a copy of it), the rest are its blank parts.
		internal bool m_placeholder, m_prefab;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_asset = asset;
			m_transform = (Transform)Engine.CreateComponent(this, typeof(Transform));
			m_components.Add(m_transform);
			Engine.Register(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any integer is accepted as the layer in this stub. Unity only allows layers 0 to 31 and
		/// logs an error for a value outside that range.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		/// <summary>
		/// Any string becomes the tag here, and null falls back to "Untagged". Unity throws
		/// UnityException when the tag is not defined in the project's tag list.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf || m_destroyed) return false;
				Transform p = m_transform.m_parent;
				return (object)p == null ? !m_asset : p.gameObject.activeInHierarchy;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			// On a destroyed object this stub returns without doing anything. In Unity, calling
			// SetActive on a destroyed GameObject throws MissingReferenceException.
			if (m_activeSelf == value || m_destroyed) return;
			m_activeSelf = value;
			Engine.RefreshTree(this);
		}
		internal bool InScene { get { return !m_transform.root.gameObject.m_asset; } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type, Engine.PlaceholderDepth); }
		public Component AddComponent(string className) { Type t = Engine.FindType(className); return (object)t == null ? null : AddComponent(t); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return m_placeholder ? Engine.AddPlaceholderComponent(this, type) : null;
		}
		public Component GetComponent(string type) { Type t = Engine.FindType(type); return (object)t == null ? null : GetComponent(t); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return m_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (Component c in Engine.ComponentsInChildren(this, type, includeInactive)) return c;
			return m_placeholder && (includeInactive || m_activeSelf) ? Engine.AddPlaceholderComponent(this, type) : null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
		// A placeholder model asked for its renderers holds one (the mesh it would show).
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			Component[] found = Engine.ComponentsInChildren(this, type, includeInactive).ToArray();
			return found.Length == 0 && m_placeholder && type == typeof(Renderer) ? new[] { GetComponent(type) } : found;
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type)
		{
			foreach (Component c in Engine.ComponentsInParent(this, type, false)) return c;
			return m_placeholder ? Engine.AddPlaceholderComponent(this, type) : null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(new[] { this }, methodName, value, options); }
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.Send(Engine.Subtree(this).Where(g => g.activeInHierarchy).ToList(), methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in Engine.SceneObjects())
					if ((object)root.m_transform.m_parent == null && root.name == parts[0] && root.activeInHierarchy)
					{
						Transform t = root.m_transform.Find(parts[1]);
						if ((object)t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		// Legacy shortcuts of the engine's older versions.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		public Component() { m_gameObject = Engine.s_constructingFor; }

		internal override string GetName() { return (object)m_gameObject != null ? m_gameObject.name : base.GetName(); }
		internal override void SetName(string v) { if ((object)m_gameObject != null) m_gameObject.name = v; else base.SetName(v); }
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return (object)m_gameObject != null ? m_gameObject.m_transform : null; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
		public void GetComponents<T>(List<T> results) { m_gameObject.GetComponents(results); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { m_gameObject.GetComponentsInChildren(includeInactive, results); }
		public void GetComponentsInChildren<T>(List<T> results) { m_gameObject.GetComponentsInChildren(results); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type type) { return m_gameObject.GetComponentInParent(type); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName) { m_gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { m_gameObject.BroadcastMessage(methodName, value); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, options); }

		// Legacy shortcuts of the engine's older versions.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_pos, m_scale = Vector3.one;
		Quaternion m_rot = Quaternion.identity;

		protected Transform() { }
		public Vector3 localPosition { get { return m_pos; } set { m_pos = value; } }
		public Quaternion localRotation { get { return m_rot; } set { m_rot = value; } }
		public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }
		public Vector3 localEulerAngles { get { return m_rot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return (object)m_parent == null ? m_pos : m_parent.localToWorldMatrix.MultiplyPoint3x4(m_pos); }
			set { localPosition = (object)m_parent == null ? value : m_parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}
		public Quaternion rotation
		{
			get { return (object)m_parent == null ? m_rot : m_parent.rotation * m_rot; }
			set { localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return (object)m_parent == null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(m_pos, m_rot, m_scale);
				return (object)m_parent == null ? m : m_parent.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == (object)m_parent) return;
			for (Transform t = p; (object)t != null; t = t.m_parent) if ((object)t == this) return;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if ((object)m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p;
			if ((object)p != null) p.m_children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ps.x != 0f ? ws.x / ps.x : ws.x, ps.y != 0f ? ws.y / ps.y : ws.y, ps.z != 0f ? ws.z / ps.z : ws.z);
			}
			if (wasActive != gameObject.activeInHierarchy) Engine.RefreshTree(gameObject);
		}
		public Transform root { get { Transform t = this; while ((object)t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index)
		{
			// A blank prefab holds whatever child the code looks for.
			while (gameObject.m_placeholder && index >= m_children.Count && index >= 0)
				new GameObject("child" + m_children.Count, gameObject.m_asset) { m_placeholder = true }.m_transform.SetParent(this, false);
			// An index outside the children throws ArgumentOutOfRangeException from the list in
			// this stub, while Unity throws UnityException ("Transform child out of bounds"). On a
			// placeholder, a negative index still ends up here.
			return m_children[index];
		}
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_children) if (c.name == part && !c.m_destroyed) { next = c; break; }
				if ((object)next == null)
				{
					// A blank prefab holds whatever child the code looks for.
					if (!t.gameObject.m_placeholder || part.Length == 0) return null;
					GameObject g = new GameObject(part, t.gameObject.m_asset) { m_placeholder = true };
					g.m_transform.SetParent(t, false);
					next = g.m_transform;
				}
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 TransformVector(Vector3 v) { return localToWorldMatrix.MultiplyVector(v); }

		public void Translate(Vector3 v) { Translate(v, Space.Self); }
		public void Translate(Vector3 v, Space relativeTo) { position += relativeTo == Space.World ? v : TransformDirection(v); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Translate(Vector3 v, Transform relativeTo) { position += (object)relativeTo != null ? relativeTo.TransformDirection(v) : v; }
	}

	// Instantiate: copies a GameObject's hierarchy and components (serialized fields, shallow;
	// references into the copied hierarchy point at the copies).
	static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if ((object)srcGo == null) return CloneAsset(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyTree(srcGo, null, map, pairs);
			copy.name = srcGo.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			Transform t = copy.m_transform;
			if ((object)parent != null) t.SetParent(parent, worldStays);
			if (pos.HasValue) t.position = pos.Value;
			if (rot.HasValue) t.rotation = rot.Value;
			foreach (KeyValuePair<Component, Component> p in pairs) if (p.Value is MonoBehaviour) Engine.Refresh((MonoBehaviour)p.Value);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name, false);
			go.m_activeSelf = src.m_activeSelf;
			go.m_placeholder = src.m_placeholder;
			go.m_prefab = src.m_prefab;
			go.tag = src.tag; go.layer = src.layer; go.hideFlags = src.hideFlags;
			Transform t = go.m_transform, s = src.m_transform;
			if ((object)parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
			t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
			map[src] = go; map[s] = t;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component n = Engine.CreateComponent(go, c.GetType());
				go.m_components.Add(n);
				if (n is Behaviour) ((Behaviour)n).m_enabled = ((Behaviour)c).m_enabled;
				Engine.Track(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in s.m_children.ToArray()) if (!child.m_destroyed) CopyTree(child.gameObject, t, map, pairs);
			return go;
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (engine) { if (!f.IsNotSerialized) f.SetValue(dst, Remap(f.GetValue(src), map, 0, false)); }
					else if (Serialized(f)) f.SetValue(dst, Remap(f.GetValue(src), map, 0, true));
				}
			}
		}

		internal static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			// This check recurses without limit, so jagged arrays such as int[][] and nested lists
			// such as List<List<int>> count as serialized and get copied. Unity does not serialize
			// nested collections and leaves those fields out of a clone.
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
			return t.Assembly == typeof(Object).Assembly || t.IsSerializable;
		}

		static object Remap(object v, Dictionary<Object, Object> map, int depth, bool deep)
		{
			// A null field of a serializable class stays null in the copy. With plain
			// (non-SerializeReference) serialization, Unity replaces such a null with a new
			// default instance of the class, so a Unity clone holds a non-null object there.
			if (v == null) return null;
			Object o = v as Object;
			if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || depth > 8) return v;
			if (t.IsArray)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map, depth + 1, deep), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(Remap(e, map, depth + 1, deep));
				return l;
			}
			if (!deep && t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(HashSet<>)))
				return Activator.CreateInstance(t, v);
			if (!deep || !t.IsSerializable || typeof(Delegate).IsAssignableFrom(t)) return v;
			// A serializable class is copied by value (its other fields keep their initial values), a
			// serializable struct field by field over its copy (v, boxed apart from the original).
			object copy = v;
			if (!t.IsValueType)
				try { copy = Activator.CreateInstance(t, true); }
				catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(copy, Remap(f.GetValue(v), map, depth + 1, deep));
			return copy;
		}
	}
}
