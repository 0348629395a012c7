/*
 * Tints and scales a button's widgets and label effect colors toward per-state targets, easing
 * over animDuration in unscaled time. Commands made of an immediate flag, a bright flag and a
 * state go through LoadCommand. It keeps the running command in current, at most one queued
 * command in next, and the last settled one in currentState. Awake snapshots each widget's and
 * label's base color, and each target color is that base multiplied by the state's tint. Update
 * advances progress and hands leftover time to the queued command, while OnDisable restores the
 * base colors and drops all commands.
 */
using UnityEngine;
using System;

public class UIButtonAnimation : MonoBehaviour
{
	private Transform mainTrans;

	public Transform MainTrans {
		get {
			return this.mainTrans;
		}
		set {
			// Changing the target restores the old widgets' colors and drops the label
			// subscriptions, then rescans the new transform.
			if (!this.mainTrans.Equals(value)) {
				this.mainTrans = value;
				this.ClearComponent();
				this.Awake();
			}
		}
	}

	public bool changeScale = true;
	public bool changeColor = true;

	// animation settings
	private float animDuration = 0.05f;
	/// <summary>
	/// Uniform scale used for Pressed; Hover and Normal go back to 1.
	/// </summary>
	private float pressedScale = 1.05f;
	private Color brightNormal = Color.white;
	private Color brightHover = Color.white;
	private Color brightPressed = Color.white;
	/// <summary>
	/// The dark tints halve RGB and keep alpha, so a base color of (1, 0.8, 0.6, 1) becomes (0.5,
	/// 0.4, 0.3, 1).
	/// </summary>
	private Color darkNormal = new Color(0.5f, 0.5f, 0.5f, 1);
	private Color darkHover = new Color(0.5f, 0.5f, 0.5f, 1);
	private Color darkPressed = new Color(0.5f, 0.5f, 0.5f, 1);

	public float AnimDuration {
		get {
			return this.animDuration;
		}
		set {
			this.animDuration = value;
		}
	}

	public float PressedScale {
		get {
			return this.pressedScale;
		}
		set {
			this.pressedScale = value;
		}
	}

	public Color BrightNormal {
		get {
			return this.brightNormal;
		}
		set {
			this.brightNormal = value;
		}
	}

	public Color BrightHover {
		get {
			return this.brightHover;
		}
		set {
			this.brightHover = value;
		}
	}

	public Color BrightPressed {
		get {
			return this.brightPressed;
		}
		set {
			this.brightPressed = value;
		}
	}

	public Color DarkNormal {
		get {
			return this.darkNormal;
		}
		set {
			this.darkNormal = value;
		}
	}

	public Color DarkHover {
		get {
			return this.darkHover;
		}
		set {
			this.darkHover = value;
		}
	}

	public Color DarkPressed {
		get {
			return this.darkPressed;
		}
		set {
			this.darkPressed = value;
		}
	}

	public class Command
	{
		public readonly bool immediate;
		public readonly bool bright;
		public readonly UIButtonEvent.State state;

		public Command (bool immediate, bool bright, UIButtonEvent.State state)
		{
			this.immediate = immediate;
			this.bright = bright;
			this.state = state;
		}
	}

	public void Init ()
	{
		this.Awake ();
	}

	public void FetchColor ()
	{
		this.FetchComponentColor ();
	}

	public void LoadCommand (bool immediate, bool bright, UIButtonEvent.State state)
	{
		this.LoadCommand (new Command (immediate, bright, state));
	}

	public void LoadCommand (Command cmd)
	{
		// Immediate commands jump to their end state in one Sample and leave nothing running. They
		// stay in currentState so FetchComponentColor can reapply them.
		if (cmd.immediate) {
			this.currentState = this.current;
			this.current = cmd;
			this.next = null;
			this.SetupPath ();
			this.Sample (1);

			this.currentState = this.current;
			this.current = null;
		} else {
			// next is only ever filled by the Trail case below, with a non-Pressed command, so
			// comparing it with cmd never yields Trail. Replace drops it, and cmd is then matched
			// against current.
			if (null != this.next) {
				switch (CheckResult (this.next, cmd)) {
				case LoadResult.Absorbed:
					return;
				case LoadResult.Replace:
					this.next = null;
					break;
				case LoadResult.Trail:
					throw new UnityException ("shouldnt happen");
				default:
					throw new UnityException ("shouldnt happen");
				}
			}

			if (null != this.current) {
				switch (CheckResult (this.current, cmd)) {
				case LoadResult.Absorbed:
					break;
				// Replace restarts from whatever the widgets show right now, so an interrupted
				// animation continues without a jump.
				case LoadResult.Replace:
					this.currentState = this.current;
					this.current = cmd;
					this.SetupPath ();
					this.progress = 0;
					break;
				case LoadResult.Trail:
					// Leaving Pressed waits for the press animation to finish, and Update then
					// starts this command.
					this.next = cmd;
					break;
				default:
					throw new UnityException ("shouldnt happen");
				}
			} else {
				this.currentState = this.current;
				this.current = cmd;
				this.SetupPath ();
				this.progress = 0;
			}
		}
	}

	public enum LoadResult
	{
		Absorbed,
		Replace,
		Trail,
	}

	/// <summary>
	/// Compares a running or queued command a with a new one b. The same state and brightness is
	/// Absorbed. A brightness change or any move into Pressed is Replace, leaving Pressed is Trail,
	/// and any other state change is Replace.
	/// </summary>
	private LoadResult CheckResult (Command a, Command b)
	{
		if (a.state == b.state) {
			if (a.bright == b.bright) {
				return LoadResult.Absorbed;
			} else {
				return LoadResult.Replace;
			}
		} else {
			if (b.state == UIButtonEvent.State.Pressed) {
				return LoadResult.Replace;
			} else if (a.state == UIButtonEvent.State.Pressed) {
				return LoadResult.Trail;
			} else {
				return LoadResult.Replace;
			}
		}
	}

	private void SetupPath ()
	{
		this.SaveStartParams ();

		switch (this.current.state) {
		case UIButtonEvent.State.Pressed:
		{
			this.targetScale = pressedScale;
			this.targetColor = this.current.bright ? this.brightPressed : this.darkPressed;
			break;
		}
		case UIButtonEvent.State.Hover:
		{
			this.targetScale = 1;
			this.targetColor = this.current.bright ? this.brightHover : this.darkHover;
			break;
		}
		case UIButtonEvent.State.Normal:
		{
			this.targetScale = 1;
			this.targetColor = this.current.bright ? this.brightNormal : this.darkNormal;
			break;
		}
		}
	}

	private void SaveStartParams ()
	{
		// Start values are read from the live widgets rather than the base colors, so each path
		// begins at the current look. Only x of the scale is read because Sample sets all three
		// axes equal.
		this.startScale = this.mainTrans.localScale.x;

		// The buffers are reallocated only when the widget or label count has changed.
		if (null == this.startColors || this.startColors.Length != this.widgetsLength) {
			this.startColors = new Color[this.widgetsLength];
		}

		if (null == this.startEffectColors || this.startEffectColors.Length != this.labelsLength) {
			this.startEffectColors = new Color[this.labelsLength];
		}

		for (int i = 0; i < this.widgetsLength; i++) {
			this.startColors [i] = this.widgets [i].color;
		}

		for (int i = 0; i < this.labelsLength; i++) {
			if (null != this.labels [i].Label) {
				this.startEffectColors [i] = this.labels [i].Label.effectColor;
			}
		}
	}

	private Color GetWidgetColor (int index, Color col)
	{
		// Per-channel product, so a white target tint keeps the base color unchanged.
		return this.defaultColors [index] * col;
	}

	private Color GetLabelEffectColor (int index, Color col)
	{
		return this.defaultEffectColors [index] * col;
	}

	private void Sample (float t)
	{
		if (this.changeScale) {
			// t runs from 0 to 1; at t = 0.5, easing from scale 1 to 1.05 gives 1.025.
			this.mainTrans.localScale = Vector3.one * Mathf.Lerp (this.startScale, this.targetScale, t);
		}

		if (this.changeColor) {
			for (int i = 0; i < this.widgetsLength; i++) {
				this.widgets [i].color = Color.Lerp (this.startColors [i], this.GetWidgetColor (i, this.targetColor), t);
			}

			for (int i = 0; i < this.labelsLength; i++) {
				if (null != this.labels [i].Label) {
					this.labels [i].Label.effectColor = Color.Lerp (this.startEffectColors [i], this.GetLabelEffectColor (i, this.targetColor), t);
				}
			}
		}
	}

	// widgets
	private int widgetsLength;
	private UIWidget[]	widgets;
	private void SaveWidgetColor ()
	{
		UIWidget widgetComponent = this.mainTrans.GetComponent<UIWidget>();
		UIWidget[]	widgetsComponent = this.mainTrans.GetComponentsInChildren<UIWidget>( true );

		// Labels stay unless their UILabelAOE opts out, and other widgets stay unless a
		// UIButtonAnimationParam says they don't accept color effects.
		widgetsComponent = Array.FindAll (widgetsComponent, (w) => {
			if (w is UILabel) {
				UILabelAOE lbl = w.GetComponent<UILabelAOE>();
				return lbl == null || lbl.isAcceptEffectButtonAnimation;
			}
			else {
				UIButtonAnimationParam param = w.GetComponent<UIButtonAnimationParam>();
				return param == null || param.IsAcceptColorEffect;
			}
		});

		this.widgetsLength = widgetsComponent.Length;

		bool isWidget = null != widgetComponent;
		if (isWidget) {
			this.widgetsLength += 1;
		}

		this.widgets = new UIWidget[this.widgetsLength];
		this.defaultColors = new Color[this.widgetsLength];
		// If the root has its own widget, it goes to slot 0 and slot i holds filtered child i-1.
		// Without one, slot i holds child i.
		for (int i = 0; i < this.widgetsLength; i++) {
			if (i == 0) {
				this.widgets [i] = isWidget ? widgetComponent : widgetsComponent [i];
			} else {
				this.widgets [i] = isWidget ? widgetsComponent [i - 1] : widgetsComponent [i];
			}

			this.defaultColors [i] = this.widgets [i].color;
		}
	}

	// labels
	private int labelsLength;
	private UILabelAOE[]	labels;
	private void SaveLabelColor ()
	{
		UILabelAOE labelComponent = this.mainTrans.GetComponent<UILabelAOE>();
		UILabelAOE[]	labelsComponent = this.mainTrans.GetComponentsInChildren<UILabelAOE>( true );

		labelsComponent = Array.FindAll (labelsComponent, (l) => {
			// Only children are filtered; a label on the root itself is always kept.
			return l.isAcceptEffectButtonAnimation == true;
		});

		this.labelsLength = labelsComponent.Length;

		bool isLabel = null != labelComponent;
		if (isLabel) {
			this.labelsLength += 1;
		}

		this.labels = new UILabelAOE[this.labelsLength];
		this.defaultEffectColors = new Color[this.labelsLength];
		for (int i = 0; i < this.labelsLength; i++) {
			if (i == 0) {
				this.labels [i] = isLabel ? labelComponent : labelsComponent [i];
			} else {
				this.labels [i] = isLabel ? labelsComponent [i - 1] : labelsComponent [i];
			}

			// A label's color change refreshes the stored base colors, and ClearComponent removes
			// this subscription.
			this.labels [i].onColorChange += this.FetchColor;

			if (null != this.labels [i].Label) {
				this.defaultEffectColors [i] = this.labels [i].Label.effectColor;
			}
		}
	}

	private void FetchComponentColor ()
	{
		for (int i = 0; i < this.widgetsLength; i++) {
			// Sprites keep the base color captured at scan time; only other widgets and label
			// effect colors are re-read.
			if (this.widgets [i] is UISprite) {
				continue;
			}
			this.defaultColors [i] = this.widgets [i].color;
		}

		for (int i = 0; i < this.labelsLength; i++) {
			if (null != this.labels [i].Label) {
				this.defaultEffectColors [i] = this.labels [i].Label.effectColor;
			}
		}

		if (null != this.currentState) {
			// Reapplies the last settled state at once, on top of the refreshed base colors.
			this.LoadCommand (new Command (true, this.currentState.bright, this.currentState.state));
		}
	}

	private void ClearComponent ()
	{
		// initDone is false when nothing was scanned or the scan was already cleared. Resetting it
		// lets Awake scan again.
		if (!this.initDone) {
			return;
		}
		this.initDone = false;

		for (int i = 0; i < this.widgetsLength; i++) {
			this.widgets [i].color = this.defaultColors [i];
		}

		for (int i = 0; i < this.labelsLength; i++) {
			this.labels [i].onColorChange -= this.FetchColor;

			if (null != this.labels [i].Label) {
				this.labels [i].Label.effectColor = this.defaultEffectColors [i];
			}
		}
	}

	private void RestoreComponentColor ()
	{
		for (int i = 0; i < this.widgetsLength; i++) {
			this.widgets [i].color = this.defaultColors [i];
		}

		for (int i = 0; i < this.labelsLength; i++) {
			if (null != this.labels [i].Label) {
				this.labels [i].Label.effectColor = this.defaultEffectColors [i];
			}
		}
	}

	private Color[] defaultColors;
	private Color[] defaultEffectColors;
	
	#region life-cycle

	private Command currentState;//the state on previous frame
	private Command	current;
	private Command	next;

	private bool initDone = false;//initialize completed
	private float startScale;
	private float targetScale;
	private Color[] startColors;
	private Color[] startEffectColors;
	private Color targetColor;
	private float progress;

	void Awake ()
	{
		if (this.initDone)
			return;
		// The guard lets Init and Unity's own Awake call run the scan only once between clears.
		this.initDone = true;

		if (this.mainTrans == null) {
			this.mainTrans = this.transform;
		}

		SaveLabelColor();
		SaveWidgetColor();
	}

	void Start ()
	{
	}

	void Update ()
	{
		if (null == this.current)
			return;

		// With animDuration 0.05 and a 0.08 s frame, progress gains 1.6. The end state is sampled
		// and 0.6 carries over. If a command was queued, its path starts from that end state and
		// is sampled at 0.6.
		this.progress += Time.unscaledDeltaTime / this.animDuration;
		for (; ; ) {
			if (1 >= this.progress) {
				this.Sample (progress);
				return;
			} else {
				this.Sample (1);
				this.progress -= 1;

				this.currentState = this.current;
				this.current = this.next;
				this.next = null;
				if (null == this.current) {
					return;
				} else {
					this.SetupPath ();
				}
			}
		}
	}

	void OnEnable ()
	{
	}

	void OnDisable ()
	{
		// Disabling restores the base colors and forgets all commands, so re-enabling starts with
		// no state.
		this.RestoreComponentColor ();

		this.next = null;
		this.currentState = null;
		this.current = null;
	}
	#endregion//life-cycle
}
