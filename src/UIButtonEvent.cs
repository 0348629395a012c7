/*
 * Turns UICamera hover, press, drag and select callbacks into a button state (Normal, Hover,
 * Pressed), reported through onStateChange, and into click, press and long-tap delegate lists.
 * Clicks and press releases are gated by static flags shared by every button. These stay set for
 * lockTime seconds through coroutines started on the game launcher. The static current marks the
 * button whose delegates are running. When longTapDelay is zero or more and a long-tap delegate
 * exists, clicks come from quick releases in OnPressLongTap instead of OnClick.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UIButtonEvent : UIWidgetContainer
{
	public event Action<bool, State> onStateChange;

	[HideInInspector]
	public UIButtonAOE 	buttonRef;
	public float longTapDelay = -1.0f;
	public float longTapInterval = 0.25f;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onLongTap = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public bool isEnabledSound = true;

	private Collider	mCol;
	private bool colCacheExists;

	protected bool continuousPress;
	protected float pressStart;
	protected bool longTapStarted;

	[NonSerialized]
	protected State mState = State.Normal;

	private GameObject cachedGameObject;
	private float lockTime = 0.5f;

	public enum State {
		Normal = 1,
		Hover = 2,
		Pressed = 3,
	}

	private static bool	isClick = false;

	public static UIButtonEvent	current = null;

	public State GetState ()
	{
		return mState;
	}

	public bool SetState (bool immediate, State value)
	{
		// Returns true and notifies listeners only on a real change; immediate is passed through
		// to them.
		if (value != mState) {
			mState = value;

			if (null != this.onStateChange) {
				this.onStateChange (immediate, value);
			}

			return true;
		}
		return false;
	}

	public void SetLockTime (float time)
	{
		// Zero or negative times are ignored, keeping the 0.5 s default or the last valid value.
		if (0 >= time)
			return;

		this.lockTime = time;
	}

	public virtual bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			if (col != null && col.enabled) return true;
			return false;
		}
		set
		{
			if (this.isEnabled != value)
			{
				// Resets to Normal before toggling, when enabling as well as disabling.
				if (col != null) SetState(false, State.Normal);
				enabled = value;
			}
		}
	}
	
	// whether to long-tap is possible.
	private bool isEnabledLongTap {
		get {
			// The default delay of -1 turns long taps off.
			return 0 <= longTapDelay && 0 < onLongTap.Count;
		}
	}

	private Collider col
	{
		get {
			if (!this.colCacheExists) {
				this.mCol = this.collider;
			}
			return this.mCol;
		}
	}
	
	protected virtual void OnEnable ()
	{
		cachedGameObject = gameObject;
		if (!isEnabled)
		{
			SetState(true, State.Normal);
		}
		else
		{
			continuousPress = false;
			pressStart = 0;
			longTapStarted = false;

			// Controller selection or mouse hover of this object starts the button in Hover; any
			// other scheme starts it in Normal.
			if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
			{
				SetState(true, (UICamera.selectedObject == gameObject ? State.Hover : State.Normal));
			}
			else if (UICamera.currentScheme == UICamera.ControlScheme.Mouse)
			{
				SetState(true, (UICamera.hoveredObject == gameObject ? State.Hover : State.Normal));
			}
			else
			{
				SetState(true, State.Normal);
			}
		}
	}
	
	protected virtual void OnDisable ()
	{
		SetState(true, State.Normal);
	}
	
	protected virtual void OnHover (bool isOver)
	{
		if (!isEnabled) return;
		SetState(false, (isOver ? State.Hover : State.Normal));
	}
	
	protected virtual void OnClick ()
	{
		if ( null == UIButtonEvent.current && !this.isEnabledLongTap ) {
			if (isClick)
				return;

			// Clicks are ignored while the scene manager is busy. In skip mode its dialog state
			// must be Idle. Otherwise its state must be Idle and the current UI must not be
			// showing or hiding.
			if (UISceneManager.Instance.IsSkipUIState && UISceneManager.Instance.DialogState != UISceneManager.StateEnum.Idle
				|| !UISceneManager.Instance.IsSkipUIState && UISceneManager.Instance.State != UISceneManager.StateEnum.Idle
				|| !UISceneManager.Instance.IsSkipUIState && UISceneManager.Instance.Current != null && (UISceneManager.Instance.Current.Status == BasicUIState.Showing || UISceneManager.Instance.Current.Status == BasicUIState.Hiding))
				return;

			// Blocks clicks on every button until UnlockClick runs lockTime seconds later.
			isClick = true;
			UIButtonEvent.current = this;
			this.PlaySound();
			if (this.isEnabled) {
				EventDelegate.Execute(this.onClick);
			}
			UIButtonEvent.current = null;
			Game.Instance.Launcher.Launch(UnlockClick());
		}
	}

	public static bool IsPressOccured
	{
		get
		{
			return isPressOccured;
		}
	}

	private static bool isPressOccured = false;

	protected virtual void OnPress (bool isPressed)
	{
		if ( false == this.isEnabled || null == UICamera.currentTouch)
			return;

		if ( isPressed ) {
			this.SetState ( false, State.Pressed );
		}
		else {
			if ( UICamera.currentTouch.current == this.cachedGameObject ) {
				if ( UICamera.currentScheme == UICamera.ControlScheme.Controller ) {
					this.SetState ( false, State.Hover );
				}
				else if ( UICamera.currentScheme == UICamera.ControlScheme.Mouse && UICamera.hoveredObject == this.cachedGameObject) {
					this.SetState ( false, State.Hover );
				}
				else {
					this.SetState ( false, State.Normal );
				}
			}
			else {
				this.SetState ( false, State.Normal );
			}
		}

		this.ExecuteOnPress (isPressed);

		if ( this.isEnabledLongTap ) {
			this.OnPressLongTap ( isPressed );
		}
	}

	private void ExecuteOnPress (bool isPress)
	{
		// After a release, onPress is muted for all buttons until UnlockPress runs. Press-down
		// calls pass and don't set the flag.
		if (isPressOccured)
			return;

		if (!isPress)
			isPressOccured = true;

		// Each onPress delegate receives the press flag as its first parameter.
		foreach (EventDelegate ed in this.onPress)
			ed.parameters [0].value = isPress;

		EventDelegate.Execute (this.onPress);

		if (isPressOccured)
		{
			Game.Instance.Launcher.Launch(UnlockPress());
		}
	}

	private IEnumerator UnlockClick()
	{
		yield return new WaitForSeconds(lockTime);
		isClick = false;
	}
	
	private IEnumerator UnlockPress()
	{
		yield return new WaitForSeconds(lockTime);
		isPressOccured = false;
	}

	void OnPressLongTap (bool isPressed)
	{
		if ( isPressed ) {
			if ( false == this.continuousPress ) {
				this.continuousPress = true;
				this.pressStart = RealTime.time;
			}
		}
		else {
			// A release within longTapDelay, before any long tap has fired, counts as a click. For
			// example, with a delay of 0.5, a release after 0.3 s clicks.
			if (this.continuousPress && !this.longTapStarted && RealTime.time - this.pressStart <= this.longTapDelay && null == UIButtonEvent.current && this.isEnabled && !isClick) {
				UIButtonEvent.current = this;
				isClick = true;
				this.PlaySound ();
				EventDelegate.Execute (this.onClick);
				UIButtonEvent.current = null;
				Game.Instance.Launcher.Launch(UnlockClick());
				
			}

			this.continuousPress = false;
			this.longTapStarted = false;
		}
	}

	void Update ()
	{
		// The first long tap fires once the press lasts longer than longTapDelay, then again after
		// each longTapInterval. With a delay of 0.5 and an interval of 0.25, it fires just after
		// 0.5, 0.75 and 1.0 s, and so on.
		float delay = this.longTapStarted ? longTapInterval : longTapDelay;
		float raltime = RealTime.time;
		if ( this.continuousPress && delay < raltime - pressStart ) {
			if ( null == UIButtonEvent.current && this.isEnabled ) {
				UIButtonEvent.current = this;
				this.PlaySound ();
				EventDelegate.Execute (this.onLongTap);
				UIButtonEvent.current = null;
			}
			// The timer restarts even when the delegates were skipped.
			this.pressStart = raltime;
			this.longTapStarted = true;
		}
	}
	
	protected virtual void OnDragOver ()
	{
		if (!isEnabled || UICamera.currentTouch.pressed != gameObject) return;
		// Dragging back in restores Pressed only while a long-tap press is still tracked.
		if (continuousPress)
			SetState (false, State.Pressed);
	}
	
	protected virtual void OnDragOut ()
	{
		if (isEnabled && UICamera.currentTouch.pressed == cachedGameObject)
		{
			SetState (false, State.Normal);
			// Cancels the tracked press, so neither a long tap nor a release click follows.
			continuousPress = false;
		}
	}
	
	protected virtual void OnSelect (bool isSelected)
	{
		if (isEnabled)
		{
			// With a controller, selection acts as hover. Otherwise only deselection, with fewer
			// than two touches, clears hover.
			if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
			{
				OnHover(isSelected);
			}
			else if (isSelected == false && UICamera.touchCount < 2) OnHover(isSelected);
		}
	}

	private void PlaySound ()
	{
		if ((null != this.buttonRef) && this.isEnabledSound) {
			// The disabled sound plays when the button is off, and an empty event name plays
			// nothing.
			var buttonSoundEvent = this.isEnabled
				? this.buttonRef.GetEnabledSoundEffectEvent ()
					: this.buttonRef.GetDisabledSoundEffectEvent ();
			if (!string.IsNullOrEmpty (buttonSoundEvent)) {
				SoundManager.Instance.PlaySE (buttonSoundEvent);
			}
		}
	}
}
