// Stand-in for the NGUI toolkit: input and controls (UICamera, UIEventListener, UIWidgetContainer,
// UIButton, UIToggle, UIProgressBar, UISlider, UIInput, UIPopupList,
// UIDragScrollView). Events travel as in NGUI: UICamera sends OnPress/OnClick/OnDrag/... to the
// touched GameObject through the engine's SendMessage, and the controls raise their
// EventDelegate lists. UICamera.Click/Drag/Type let a host act as a touch or a keyboard.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Turns touches into messages to GameObjects and keeps the state of the current touch.</summary>
public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }
	public enum ClickNotification { None, Always, BasedOnDelta }

	/// <summary>State of one finger (or the mouse) while its events are sent.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject last;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public ClickNotification clickNotification = ClickNotification.Always;
		public bool dragStarted;
	}

	public static List<UICamera> list = new List<UICamera>();

	public static Vector2 lastTouchPosition = Vector2.zero;
	public static Vector3 lastWorldPosition = Vector3.zero;
	public static RaycastHit lastHit;
	public static UICamera current;
	public static Camera currentCamera;
	public static ControlScheme currentScheme = ControlScheme.Touch;
	public static int currentTouchID = -100;
	public static MouseOrTouch currentTouch;
	public static GameObject hoveredObject;

	/// <summary>Width of a drag, in screen pixels, under which a release still counts as a click.</summary>
	public float touchClickThreshold = 40f;

	static GameObject mSelected;
	static int mTouches;
	Camera mCam;

	public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

	public static Camera mainCamera { get { UICamera mouse = list.Count > 0 ? list[0] : null; return mouse != null ? mouse.cachedCamera : null; } }

	/// <summary>Number of fingers down.</summary>
	public static int touchCount { get { return mTouches; } }

	public static bool isDragging { get { return currentTouch != null && currentTouch.dragStarted; } }

	/// <summary>The object that has the keyboard focus; changing it sends OnSelect(false) and OnSelect(true).</summary>
	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = null;
			if (old != null) Notify(old, "OnSelect", false);
			mSelected = value;
			if (value != null) Notify(value, "OnSelect", true);
		}
	}

	/// <summary>Sends funcName (with obj as its argument, none when obj is null) to the scripts of go.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	static void BeginTouch(GameObject go, Vector2 pos)
	{
		currentTouchID = 0;
		currentScheme = ControlScheme.Touch;
		current = list.Count > 0 ? list[0] : null;
		currentCamera = current != null ? current.cachedCamera : Camera.main;
		lastTouchPosition = pos;
		if (go != null) lastWorldPosition = go.transform.position;
		currentTouch = new MouseOrTouch { pos = pos, current = go, last = go, pressed = go };
		++mTouches;
		Notify(go, "OnPress", true);
		if (currentTouch != null && go != null && mSelected != go) selectedObject = go;
	}

	static void EndTouch(bool click)
	{
		MouseOrTouch t = currentTouch;
		GameObject go = t.pressed;
		if (t.dragStarted)
		{
			Notify(t.dragged, "OnDragEnd", null);
			t.dragStarted = false;
		}
		Notify(go, "OnPress", false);
		if (click && t.clickNotification != ClickNotification.None && t.current == go)
			Notify(go, "OnClick", null);
		mTouches = Mathf.Max(0, mTouches - 1);
		currentTouch = null;
		currentTouchID = -100;
	}

	/// <summary>Taps go the way a finger would: OnPress(true), OnPress(false), OnClick.</summary>
	public static void Click(GameObject go)
	{
		BeginTouch(go, lastTouchPosition);
		EndTouch(true);
	}

	/// <summary>
	/// Presses go, drags the finger by delta (screen pixels) in the given number of steps and lifts
	/// it: OnPress, OnDragStart, OnDrag per step, OnDragEnd, OnPress(false), and OnClick when the
	/// drag stayed within the click threshold (BasedOnDelta) or the touch asked for it.
	/// </summary>
	public static void Drag(GameObject go, Vector2 delta, int steps)
	{
		BeginTouch(go, lastTouchPosition);
		MouseOrTouch t = currentTouch;
		steps = Mathf.Max(1, steps);
		for (int i = 0; i < steps && currentTouch == t; ++i)
		{
			Vector2 d = delta / steps;
			t.pos += d;
			t.delta = d;
			t.totalDelta += d;
			lastTouchPosition = t.pos;
			if (!t.dragStarted)
			{
				t.dragStarted = true;
				t.dragged = go;
				Notify(go, "OnDragStart", null);
			}
			Notify(go, "OnDrag", d);
		}
		if (currentTouch != t) return;
		float threshold = current != null ? current.touchClickThreshold : 40f;
		if (t.clickNotification == ClickNotification.BasedOnDelta && t.totalDelta.sqrMagnitude > threshold * threshold) t.clickNotification = ClickNotification.None;
		EndTouch(t.clickNotification != ClickNotification.None);
	}

	/// <summary>Types text into the selected input field; a new line submits it.</summary>
	public static void Type(string text)
	{
		UIInput input = mSelected != null ? NGUITools.Existing<UIInput>(mSelected) : null;
		if (input != null) input.Insert(text);
	}

	/// <summary>The first enabled UI camera is the current one until an event names another.</summary>
	void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
		if (currentCamera == null) { current = this; currentCamera = cachedCamera; }
	}

	void OnDisable()
	{
		list.Remove(this);
		if (current == this)
		{
			current = list.Count > 0 ? list[0] : null;
			currentCamera = current != null ? current.cachedCamera : null;
		}
	}
}

/// <summary>Turns the messages a GameObject receives into delegates.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public object parameter;
	public VoidDelegate onClick;
	public BoolDelegate onPress;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

/// <summary>Marks the scripts that hold widgets (buttons, toggles, bars).</summary>
public class UIWidgetContainer : MonoBehaviour { }

/// <summary>A clickable button: OnClick runs its onClick list while it is enabled.</summary>
public class UIButton : UIWidgetContainer
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>A button is enabled while the script is and its collider (if any) is.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = NGUITools.Existing<Collider>(gameObject);
			return col == null || col.enabled;
		}
		set
		{
			Collider col = NGUITools.Existing<Collider>(gameObject);
			if (col != null) col.enabled = value;
			else enabled = value;
		}
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

/// <summary>An on/off switch; toggles sharing a group behave as radio buttons.</summary>
public class UIToggle : UIWidgetContainer
{
	public delegate bool Validate(bool choice);

	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public bool instantTween;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public Validate validator;

	[SerializeField] bool mIsActive = true;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value) Set(value);
		}
	}

	public bool isColliderEnabled { get { Collider c = NGUITools.Existing<Collider>(gameObject); return c != null && c.enabled; } }

	/// <summary>Sets the state, switches the rest of the group off and runs onChange.</summary>
	public void Set(bool state)
	{
		if (validator != null && !validator(state)) return;
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mIsActive == state) return;
		if (group != 0 && state)
		{
			foreach (UIToggle t in list.ToArray())
				if (t != this && t.group == group) t.Set(false);
		}
		mIsActive = state;
		if (activeSprite != null)
		{
			if (instantTween || !NGUITools.GetActive(this)) activeSprite.alpha = state ? 1f : 0f;
			else TweenAlpha.Begin(activeSprite.gameObject, 0.15f, state ? 1f : 0f);
		}
		UIToggle prev = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = prev; }
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	/// <summary>Takes the starting state without raising onChange.</summary>
	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mIsActive = startsActive;
		if (activeSprite != null) activeSprite.alpha = mIsActive ? 1f : 0f;
	}

	void OnClick() { if (enabled && isColliderEnabled && UICamera.currentTouch != null) value = !value; }
}

/// <summary>A bar filled to value (0..1) along its fill direction.</summary>
public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public delegate void OnDragFinished();

	public static UIProgressBar current;

	public OnDragFinished onDragFinished;
	public Transform thumb;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;
	[SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;

	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public UIWidget backgroundWidget { get { return mBG; } set { if (mBG != value) { mBG = value; ForceUpdate(); } } }
	public UIWidget foregroundWidget { get { return mFG; } set { if (mFG != value) { mFG = value; ForceUpdate(); } } }
	public FillDirection fillDirection { get { return mFill; } set { if (mFill != value) { mFill = value; ForceUpdate(); } } }

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			ForceUpdate();
			if (current == null && NGUITools.GetActive(this) && EventDelegate.IsValid(onChange))
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}

	/// <summary>Alpha of the bar's widgets (foreground, background and thumb).</summary>
	public float alpha
	{
		get
		{
			if (mFG != null) return mFG.alpha;
			if (mBG != null) return mBG.alpha;
			return 1f;
		}
		set
		{
			if (mFG != null) mFG.alpha = value;
			if (mBG != null) mBG.alpha = value;
			if (thumb != null)
			{
				UIWidget w = NGUITools.Existing<UIWidget>(thumb.gameObject);
				if (w != null) w.alpha = value;
			}
		}
	}

	protected bool isHorizontal { get { return mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft; } }
	protected bool isInverted { get { return mFill == FillDirection.RightToLeft || mFill == FillDirection.TopToBottom; } }

	/// <summary>Shows the value on the foreground (fill amount or draw region) and moves the thumb.</summary>
	public virtual void ForceUpdate()
	{
		float v = value;
		if (mFG != null)
		{
			UIBasicSprite sprite = mFG as UIBasicSprite;
			if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
			{
				sprite.fillDirection = isHorizontal ? UIBasicSprite.FillDirection.Horizontal : UIBasicSprite.FillDirection.Vertical;
				sprite.invert = isInverted;
				sprite.fillAmount = v;
			}
			else if (isHorizontal) mFG.drawRegion = isInverted ? new Vector4(1f - v, 0f, 1f, 1f) : new Vector4(0f, 0f, v, 1f);
			else mFG.drawRegion = isInverted ? new Vector4(0f, 1f - v, 1f, 1f) : new Vector4(0f, 0f, 1f, v);
		}
		if (thumb != null && (mFG != null || mBG != null))
		{
			UIWidget w = mBG != null ? mBG : mFG;
			Vector3[] c = w.worldCorners;
			float f = isInverted ? 1f - v : v;
			Vector3 pos = isHorizontal ? Vector3.Lerp(Vector3.Lerp(c[0], c[1], 0.5f), Vector3.Lerp(c[2], c[3], 0.5f), f)
				: Vector3.Lerp(Vector3.Lerp(c[0], c[3], 0.5f), Vector3.Lerp(c[1], c[2], 0.5f), f);
			thumb.position = pos;
		}
	}

	protected virtual void Start() { ForceUpdate(); }
}

/// <summary>A progress bar that a thumb can drag.</summary>
public class UISlider : UIProgressBar
{
	void OnPress(bool pressed) { if (!pressed && onDragFinished != null) onDragFinished(); }
}

/// <summary>A text field: it keeps its value, validates typed characters and raises onChange and onSubmit.</summary>
public class UIInput : MonoBehaviour
{
	public enum Validation { None, Integer, Float, Alphanumeric, Username, Name, Filename }

	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public static UIInput current;

	public UILabel label;
	public Validation validation = Validation.None;
	public int characterLimit;
	public Color activeTextColor = Color.white;
	public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
	public OnValidate onValidate;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue;
	[System.NonSerialized] protected string mDefaultText = "";
	[System.NonSerialized] protected Color mDefaultColor = Color.white;
	[System.NonSerialized] protected bool mDoInit = true;

	/// <summary>Text shown while the field is empty.</summary>
	public string defaultText
	{
		get { if (mDoInit) Init(); return mDefaultText; }
		set { if (mDoInit) Init(); mDefaultText = value; UpdateLabel(); }
	}

	public string text { get { return value; } set { this.value = value; } }

	public string value
	{
		get { if (mDoInit) Init(); return mValue ?? ""; }
		set
		{
			if (mDoInit) Init();
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			ExecuteOnChange();
		}
	}

	public bool isSelected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (!value) { if (isSelected) UICamera.selectedObject = null; }
			else UICamera.selectedObject = gameObject;
		}
	}

	protected void Init()
	{
		mDoInit = false;
		if (label != null)
		{
			mDefaultText = label.text;
			mDefaultColor = label.color;
		}
	}

	protected void ExecuteOnChange()
	{
		if (current != null || !EventDelegate.IsValid(onChange)) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}

	/// <summary>Shows the value (the default text while empty and not selected) on the label.</summary>
	public void UpdateLabel()
	{
		if (label == null) return;
		if (mDoInit) Init();
		bool selected = isSelected;
		string v = mValue ?? "";
		if (string.IsNullOrEmpty(v) && !selected)
		{
			label.text = mDefaultText;
			label.color = mDefaultColor;
		}
		else
		{
			label.text = v;
			label.color = selected ? activeTextColor : mDefaultColor;
		}
	}

	/// <summary>Adds typed text at the end: each character passes validation and the limit; a new line submits.</summary>
	public void Insert(string text)
	{
		if (mDoInit) Init();
		System.Text.StringBuilder sb = new System.Text.StringBuilder(mValue ?? "");
		foreach (char c0 in text)
		{
			if (c0 == '\n' || c0 == '\r')
			{
				value = sb.ToString();
				Submit();
				return;
			}
			if (c0 == '\b') { if (sb.Length > 0) sb.Length -= 1; continue; }
			if (characterLimit > 0 && sb.Length >= characterLimit) continue;
			char c = c0;
			if (onValidate != null) c = onValidate(sb.ToString(), sb.Length, c);
			else if (validation != Validation.None) c = Validate(sb.ToString(), sb.Length, c);
			if (c != 0) sb.Append(c);
		}
		value = sb.ToString();
	}

	/// <summary>The built-in validations.</summary>
	protected char Validate(string text, int pos, char ch)
	{
		switch (validation)
		{
			case Validation.Integer: return char.IsDigit(ch) || (ch == '-' && pos == 0 && !text.Contains("-")) ? ch : (char)0;
			case Validation.Float: return char.IsDigit(ch) || (ch == '-' && pos == 0 && !text.Contains("-")) || (ch == '.' && !text.Contains(".")) ? ch : (char)0;
			case Validation.Alphanumeric: return char.IsLetterOrDigit(ch) && ch < 128 ? ch : (char)0;
			case Validation.Username: return (char.IsLetterOrDigit(ch) && ch < 128) || ch == '_' ? char.ToLowerInvariant(ch) : (char)0;
			case Validation.Name: return char.IsLetter(ch) || ch == ' ' || ch == '\'' ? (pos == 0 || text[pos - 1] == ' ' ? char.ToUpperInvariant(ch) : ch) : (char)0;
			case Validation.Filename: return System.Array.IndexOf(System.IO.Path.GetInvalidFileNameChars(), ch) >= 0 ? (char)0 : ch;
		}
		return ch;
	}

	/// <summary>Runs onSubmit with this input as current.</summary>
	public void Submit()
	{
		if (!NGUITools.GetActive(this) || current != null) return;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = null; }
	}

	protected virtual void OnSelect(bool isSelected)
	{
		if (mDoInit) Init();
		UpdateLabel();
	}

	protected virtual void Start() { if (mDoInit) Init(); UpdateLabel(); }
}

/// <summary>A drop-down list of strings; choosing one sets value and raises onChange.</summary>
public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}

/// <summary>Passes presses and drags on an item to the scroll view it belongs to.</summary>
public class UIDragScrollView : MonoBehaviour
{
	/// <summary>Found in the parents when not set.</summary>
	[System.NonSerialized] public UIScrollView scrollView;

	UIScrollView Target { get { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); return scrollView; } }

	void OnPress(bool pressed)
	{
		if (Target != null && enabled && NGUITools.GetActive(gameObject)) scrollView.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (Target != null && NGUITools.GetActive(this)) scrollView.Drag();
	}
}
