// Stand-in for the NGUI toolkit: its shared helpers (BetterList, EventDelegate, RealTime,
// NGUITools, NGUIMath, NGUIText, AnimationOrTween, UIDrawCall) and the placeholder atlas and font.
// Written from what src/ calls; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>A growable array with its buffer and size open to the caller.</summary>
public class BetterList<T> : IEnumerable<T>
{
	public T[] buffer;
	public int size;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	void Grow()
	{
		T[] b = new T[buffer == null ? 32 : Math.Max(buffer.Length << 1, 32)];
		if (buffer != null && size > 0) Array.Copy(buffer, b, size);
		buffer = b;
	}

	public void Add(T item) { if (buffer == null || size == buffer.Length) Grow(); buffer[size++] = item; }

	public void Insert(int index, T item)
	{
		if (index < 0 || index >= size) { Add(item); return; }
		if (size == buffer.Length) Grow();
		Array.Copy(buffer, index, buffer, index + 1, size - index);
		buffer[index] = item;
		++size;
	}

	public int IndexOf(T item) { return buffer == null ? -1 : Array.IndexOf(buffer, item, 0, size); }
	public bool Contains(T item) { return IndexOf(item) >= 0; }

	public bool Remove(T item)
	{
		int i = IndexOf(item);
		if (i < 0) return false;
		RemoveAt(i);
		return true;
	}

	public void RemoveAt(int index)
	{
		if (index < 0 || index >= size) return;
		--size;
		Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	public T Pop() { if (size == 0) return default(T); T v = buffer[--size]; buffer[size] = default(T); return v; }
	public void Clear() { size = 0; }
	public void Release() { size = 0; buffer = null; }

	public T[] ToArray() { T[] a = new T[size]; if (size > 0) Array.Copy(buffer, a, size); return a; }
	public void Sort(Comparison<T> comparer) { if (size > 1) Array.Sort(buffer, 0, size, Comparer<T>.Create(comparer)); }

	public IEnumerator<T> GetEnumerator() { for (int i = 0; i < size; ++i) yield return buffer[i]; }
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
}

/// <summary>A callback held either as a delegate or as a behaviour plus a method name.</summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>One argument of a named method; Execute passes its value.</summary>
	[Serializable]
	public class Parameter
	{
		public object value;
		public Type expectedType = typeof(void);
		public Parameter() { }
		public Parameter(object value) { this.value = value; }
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	public bool oneShot;

	[NonSerialized] Callback mCachedCallback;
	[NonSerialized] MethodInfo mMethod;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mMethod = null; mParameters = null; mCachedCallback = null; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; mMethod = null; mParameters = null; mCachedCallback = null; } }

	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				MethodInfo m = Method;
				ParameterInfo[] pi = m != null ? m.GetParameters() : new ParameterInfo[0];
				mParameters = new Parameter[pi.Length];
				for (int i = 0; i < pi.Length; ++i)
					mParameters[i] = new Parameter { expectedType = pi[i].ParameterType };
			}
			return mParameters;
		}
	}

	MethodInfo Method
	{
		get
		{
			if (mMethod == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
			{
				for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == mMethodName && m.ReturnType == typeof(void)) { mMethod = m; break; }
			}
			return mMethod;
		}
	}

	public bool isValid { get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }

	public bool isEnabled
	{
		get
		{
			if (mCachedCallback != null) return true;
			return mTarget != null && mTarget.enabled;
		}
	}

	void Set(Callback call)
	{
		mCachedCallback = call;
		if (call != null)
		{
			mTarget = call.Target as MonoBehaviour;
			mMethodName = call.Method.Name;
		}
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mCachedCallback = null;
		mMethod = null;
		mParameters = null;
		mTarget = target;
		mMethodName = methodName;
	}

	/// <summary>Calls the delegate; false when there is nothing to call.</summary>
	public bool Execute()
	{
		if (mCachedCallback != null) { mCachedCallback(); return true; }
		MethodInfo m = Method;
		if (m == null) return false;
		Parameter[] ps = parameters;
		object[] args = new object[ps.Length];
		for (int i = 0; i < ps.Length; ++i)
		{
			object v = ps[i].value;
			Type et = ps[i].expectedType;
			args[i] = v == null && et.IsValueType ? Activator.CreateInstance(et) : v;
		}
		try { m.Invoke(mTarget, args); }
		catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		Callback cb = obj as Callback;
		if (cb != null) return mCachedCallback != null ? mCachedCallback.Equals(cb) : (mTarget == (cb.Target as MonoBehaviour) && mMethodName == cb.Method.Name);
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (ReferenceEquals(d, this)) return true;
		if (mCachedCallback != null || d.mCachedCallback != null) return mCachedCallback != null && mCachedCallback.Equals(d.mCachedCallback);
		return mTarget == d.mTarget && mMethodName == d.mMethodName;
	}

	public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }
	public override string ToString() { return mTarget != null ? mTarget.GetType() + "/" + mMethodName : mMethodName; }

	/// <summary>Runs every valid delegate of the list in order; one-shot ones are taken out.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// Those the list held as it began: what one runs may change the list (a pooled cell's click
		// set anew), which counts from the next call.
		foreach (EventDelegate d in list.ToArray())
		{
			if (d == null) continue;
			d.Execute();
			if (d.oneShot) list.Remove(d);
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null)
			foreach (EventDelegate d in list)
				if (d != null && d.isValid) return true;
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate d = new EventDelegate(callback);
		list.Clear();
		list.Add(d);
		return d;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(callback)) return d;
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null) return;
		foreach (EventDelegate d in list)
			if (d != null && d.Equals(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
		return false;
	}
}

/// <summary>Time that ignores the time scale.</summary>
public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

namespace AnimationOrTween
{
	public enum Trigger { OnClick, OnHover, OnPress, OnHoverTrue, OnHoverFalse, OnPressTrue, OnPressFalse, OnActivate, OnActivateTrue, OnActivateFalse, OnDoubleClick, OnSelect, OnSelectTrue, OnSelectFalse, None }
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

/// <summary>Draw-call settings kept by panels and widgets; nothing is drawn.</summary>
public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }

	Material mDynamicMaterial;

	/// <summary>The draw call's own material, which widgets may set shader values on.</summary>
	public Material dynamicMaterial
	{
		get
		{
			if (mDynamicMaterial == null) mDynamicMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
			return mDynamicMaterial;
		}
	}
}

/// <summary>One sprite of an atlas, in atlas pixels.</summary>
[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;

	public bool hasBorder { get { return (borderLeft | borderRight | borderTop | borderBottom) != 0; } }
	public bool hasPadding { get { return (paddingLeft | paddingRight | paddingTop | paddingBottom) != 0; } }

}

/// <summary>
/// Placeholder atlas: it holds sprite entries by name. A name it does not know yet gets a new
/// entry, so that a sprite name set by the code always resolves.
/// </summary>
public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[SerializeField] float mPixelSize = 1f;

	public const int DefaultSpriteSize = 64;

	public Material spriteMaterial
	{
		get
		{
			if (material == null) material = new Material(Shader.Find("Unlit/Transparent Colored"));
			if (material.mainTexture == null) material.mainTexture = new Texture2D(1024, 1024);
			return material;
		}
		set { material = value; }
	}

	public Texture texture { get { return spriteMaterial.mainTexture; } }

	public float pixelSize
	{
		get { return mPixelSize; }
		set { mPixelSize = Mathf.Clamp(value, 0.25f, 4f); }
	}

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }

	/// <summary>The sprite of this name; an unknown name gets a fresh default-size entry.</summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData s in mSprites)
			if (s != null && s.name == name) return s;
		UISpriteData sd = new UISpriteData { name = name, width = DefaultSpriteSize, height = DefaultSpriteSize };
		mSprites.Add(sd);
		return sd;
	}

}

/// <summary>Placeholder bitmap font: a size and the atlas its glyphs would come from.</summary>
public class UIFont : MonoBehaviour
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] Material mMat;
	[SerializeField] int mDynamicFontSize = 16;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : mMat; } set { mMat = value; } }
}

/// <summary>Text settings shared by labels.</summary>
public static class NGUIText
{
	public enum SymbolStyle { None, Normal, Colored }

	/// <summary>The text without [RRGGBB], [-], [b] ... markup.</summary>
	public static string StripSymbols(string text)
	{
		if (string.IsNullOrEmpty(text)) return text;
		System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length);
		for (int i = 0; i < text.Length; )
		{
			int skip = ParseSymbol(text, i);
			if (skip > 0) { i += skip; continue; }
			sb.Append(text[i++]);
		}
		return sb.ToString();
	}

	/// <summary>Length of a markup tag that starts at index, or 0.</summary>
	public static int ParseSymbol(string text, int index)
	{
		if (text[index] != '[') return 0;
		int end = text.IndexOf(']', index);
		if (end < 0) return 0;
		string tag = text.Substring(index + 1, end - index - 1).ToLowerInvariant();
		if (tag == "-" || tag == "b" || tag == "/b" || tag == "i" || tag == "/i" || tag == "u" || tag == "/u" || tag == "s" || tag == "/s" || tag == "sub" || tag == "/sub" || tag == "sup" || tag == "/sup" || tag == "c" || tag == "/c" || tag == "/url") return end - index + 1;
		if (tag.StartsWith("url=")) return end - index + 1;
		if (tag.Length == 6 || tag.Length == 8)
		{
			foreach (char ch in tag) if (!Uri.IsHexDigit(ch)) return 0;
			return end - index + 1;
		}
		return 0;
	}
}

/// <summary>Hierarchy helpers over the engine's GameObject/Transform tree.</summary>
public static class NGUITools
{
	/// <summary>
	/// The component of type T that go already has, or null. Searches use this rather than
	/// GetComponent, which on an engine placeholder object would add a fresh one.
	/// </summary>
	internal static T Existing<T>(GameObject go) where T : Component
	{
		T[] all = go.GetComponents<T>();
		return all.Length > 0 ? all[0] : null;
	}

	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }
	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		if (go == null) return;
		go.SetActive(state);
	}

	public static GameObject AddChild(GameObject parent) { return AddChild(parent, true); }

	public static GameObject AddChild(GameObject parent, bool undo)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	/// <summary>A copy of the prefab placed under parent with an identity local transform.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null) { go.name = prefab.name; Attach(parent, go); }
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);
		T widget = AddChild<T>(go);
		widget.width = 100;
		widget.height = 100;
		widget.depth = depth;
		return widget;
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static T FindInParents<T>(GameObject go) where T : Component { return go == null ? null : FindInParents<T>(go.transform); }

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = Existing<T>(t.gameObject);
			if (comp != null) return comp;
		}
		// A blank prefab's list looks above it for a panel of a kind of its own (its scroll view's),
		// which the prefab always holds: where none is laid out, a blank part between the list and
		// its parent holds it, and the list holds only its cells (its screen sets its protocol).
		if (trans == null || trans.parent == null || typeof(T) == typeof(UIPanel) || !typeof(UIPanel).IsAssignableFrom(typeof(T))) return null;
		Transform above = trans.parent.Find(trans.name + "Panel");
		if (above == null) return null;
		trans.SetParent(above, false);
		EngineHost.Complete(trans.gameObject);
		return above.GetComponent<T>();
	}

	public static GameObject GetRoot(GameObject go)
	{
		if (go == null) return null;
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera cam = Camera.main;
		if (cam != null && (cam.cullingMask & mask) != 0) return cam;
		foreach (Camera c in Camera.allCameras)
			if (c != null && (c.cullingMask & mask) != 0) return c;
		return null;
	}

	/// <summary>One more than the highest widget depth under go.</summary>
	public static int CalculateNextDepth(GameObject go)
	{
		if (go == null) return 0;
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	/// <summary>Shifts the depth of the panels (or, without panels, widgets) under go.</summary>
	public static int AdjustDepth(GameObject go, int adjustment)
	{
		if (go == null) return 0;
		UIPanel[] panels = go.GetComponentsInChildren<UIPanel>(true);
		if (panels.Length > 0)
		{
			foreach (UIPanel p in panels) p.depth = p.depth + adjustment;
			return 1;
		}
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
		foreach (UIWidget w in widgets) w.depth = w.depth + adjustment;
		return widgets.Length > 0 ? 2 : 0;
	}

}

/// <summary>Maths used by the widgets: pivots, bounds, springs and texture coordinates.</summary>
public static class NGUIMath
{
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	/// <summary>Pixel rect (y measured from the top) to 0..1 texture coordinates.</summary>
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		Rect final = rect;
		if (width != 0f && height != 0f)
		{
			final.xMin = rect.xMin / width;
			final.xMax = rect.xMax / width;
			final.yMin = 1f - rect.yMax / height;
			final.yMax = 1f - rect.yMin / height;
		}
		return final;
	}

	/// <summary>Share of the way covered in deltaTime when closing in at the given strength (per second).</summary>
	public static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		return 1f - Mathf.Exp(-strength * deltaTime);
	}

	public static float SpringLerp(float from, float to, float strength, float deltaTime) { return Mathf.Lerp(from, to, SpringLerp(strength, deltaTime)); }
	public static Vector2 SpringLerp(Vector2 from, Vector2 to, float strength, float deltaTime) { return Vector2.Lerp(from, to, SpringLerp(strength, deltaTime)); }
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime) { return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime)); }
	public static Quaternion SpringLerp(Quaternion from, Quaternion to, float strength, float deltaTime) { return Quaternion.Slerp(from, to, SpringLerp(strength, deltaTime)); }

	/// <summary>
	/// The velocity (distance per 1/60 s) decays as exp(-strength * t); returns the distance
	/// covered over deltaTime and leaves the decayed velocity behind.
	/// </summary>
	public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		float decay = Mathf.Exp(-strength * deltaTime);
		Vector3 covered = velocity * (60f * (1f - decay) / strength);
		velocity = velocity * decay;
		return covered;
	}

	public static Vector2 SpringDampen(ref Vector2 velocity, float strength, float deltaTime)
	{
		Vector3 v = velocity;
		Vector3 r = SpringDampen(ref v, strength, deltaTime);
		velocity = v;
		return r;
	}

	/// <summary>
	/// Offset that brings the rect (min, max) inside the area; on an axis where the rect is
	/// larger than the area, the offset makes the rect cover the area instead.
	/// </summary>
	public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		return new Vector2(Constrain(minRect.x, maxRect.x, minArea.x, maxArea.x), Constrain(minRect.y, maxRect.y, minArea.y, maxArea.y));
	}

	static float Constrain(float min, float max, float areaMin, float areaMax)
	{
		if (max - min > areaMax - areaMin)
		{
			if (min > areaMin) return areaMin - min;
			if (max < areaMax) return areaMax - max;
			return 0f;
		}
		if (min < areaMin) return areaMin - min;
		if (max > areaMax) return areaMax - max;
		return 0f;
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans, false, true); }
	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) { return CalculateRelativeWidgetBounds(trans, trans, considerInactive, true); }
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) { return CalculateRelativeWidgetBounds(relativeTo, content, false, true); }
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive) { return CalculateRelativeWidgetBounds(relativeTo, content, considerInactive, true); }

	/// <summary>
	/// Bounds of the widgets under content (content itself and, with considerChildren, its
	/// children) in relativeTo's local space; inactive ones only with considerInactive.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive, bool considerChildren)
	{
		if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		Vector3 vMin = Vector3.zero, vMax = Vector3.zero;
		Matrix4x4 toLocal = relativeTo.worldToLocalMatrix;
		Collect(content, toLocal, considerInactive, considerChildren, ref any, ref vMin, ref vMax);
		if (!any) return new Bounds(Vector3.zero, Vector3.zero);
		Bounds b = new Bounds(vMin, Vector3.zero);
		b.Encapsulate(vMax);
		return b;
	}

	static void Collect(Transform t, Matrix4x4 toLocal, bool considerInactive, bool considerChildren, ref bool any, ref Vector3 vMin, ref Vector3 vMax)
	{
		if (!considerInactive && !t.gameObject.activeSelf) return;
		UIWidget w = NGUITools.Existing<UIWidget>(t.gameObject);
		if (w != null && (w.enabled || considerInactive))
		{
			foreach (Vector3 c in w.worldCorners)
			{
				Vector3 v = toLocal.MultiplyPoint3x4(c);
				if (!any) { vMin = v; vMax = v; any = true; }
				else { vMin = Vector3.Min(vMin, v); vMax = Vector3.Max(vMax, v); }
			}
		}
		if (!considerChildren) return;
		for (int i = 0; i < t.childCount; ++i) Collect(t.GetChild(i), toLocal, considerInactive, true, ref any, ref vMin, ref vMax);
	}

}
