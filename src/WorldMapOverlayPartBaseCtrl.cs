/*
 * Drives one map pin's overlay button as a small state machine of Default, Current and NotCurrent,
 * placing it at the pin's PinX/PinY and moving between looks with short scale, alpha, blink and
 * shake tweens. Setup must run first, because it stores the pin data and the pin, map and list
 * controllers that the other methods read. Each state change first calls ResetAnim, which destroys
 * every running tween, so a change also stops any blink or shake.
 */
using UnityEngine;

public abstract class WorldMapOverlayPartBaseCtrl : MonoBehaviour {
	protected const float AnimDuration = 0.15f;

	private const float CurrentStateScaleSize = 1.25f;
	private const float NotCurrentStateAlpa = 0.50f;

	[SerializeField] private UIWidget MeWidget;
	[SerializeField] private UIAutoAdjustDepth MeAdjuster;
	[SerializeField] public UILabel Label;
	[SerializeField] private UIButtonAOE BaseButton;

	protected DataModel.IWorldMapPin Data;
	public UIWidget Widget { get { return MeWidget; } }

	protected WorldMapPinCtrl pinCtrl;
	protected WorldMapCtrl mapCtrl;
	protected WorldMapListCtrl listCtrl;

	protected State state = State.Default;

	protected bool IsCurrentWorldMap { get { return (UISceneManager.Instance.Current is WorldMapScreen); } }

	private GoTween currentScaleAnim;
	private GoTween currentAlphaAnim;
	private GoTweenChain currentBlinkAnim;
	private GoTween currentShakeAnim;

	//ボタンをブリンクさせる
	protected void StartBlinkAnim() {
		if (null != currentBlinkAnim) {
			currentBlinkAnim.destroy();
			currentBlinkAnim = null;
		}
		switch (state) {
			case State.Default:
				currentBlinkAnim = UIAnimationUtil.BlinkAnimation(MeWidget, 0.5f, 0.5f, 1.0f, 0.45f, false);
				break;
			case State.NotCurrent:
				currentBlinkAnim = UIAnimationUtil.BlinkAnimation(MeWidget, 0.5f, 0.5f, 0.50f, 0.20f, false);
				break;
		}
	}

	#region button event
	protected void OnPress() {
		// pinCtrl is null until Setup has run.
		pinCtrl.IsPressing = true;
	}
	#endregion

	/// <summary>
	/// ボタンを振るシェイクアニメーション
	/// </summary>
	public void Shake() {
		if (null != currentShakeAnim) {
			// The shake tween offsets the transform, so the position is restored from the pin data
			// before a running shake is dropped.
			SetPosition();
			currentShakeAnim.destroy();
			currentShakeAnim = null;
		}
		currentShakeAnim = this.transform.shake(0.2f, new Vector3(0.05f, 0.05f, 0.0f), GoShakeType.Position);
	}

	public virtual void Setup(DataModel.IWorldMapPin info, WorldMapPinCtrl pinCtrl, WorldMapCtrl mapCtrl, WorldMapListCtrl listCtrl, bool isFirstAnim = true) {
		this.pinCtrl = pinCtrl;
		this.mapCtrl = mapCtrl;
		this.listCtrl = listCtrl;
		this.Data = info;

		SetPosition();

		if (isFirstAnim) {
			ResetState();
		} else {
			state = State.Default;
			MeWidget.depth = 0;
			MeAdjuster.AdjustDepths();
			MeWidget.transform.localScale = Vector3.one;
			MeWidget.alpha = 0;
		}

		SetEnable(true);
	}

	public virtual void SetCurrentState() {
		// Returning early keeps repeated calls from restarting the scale-up and fade.
		if (state == State.Current)
			return;

		state = State.Current;
		// Depth 20 draws the current pin above the others at depth 0, and AdjustDepths runs after
		// each depth change.
		MeWidget.depth = 20;
		MeAdjuster.AdjustDepths();
		ResetAnim();
		currentScaleAnim = UIAnimationUtil.ScaleTo(MeWidget, Vector3.one * CurrentStateScaleSize, AnimDuration);
		currentAlphaAnim = UIAnimationUtil.AlphaTo(MeWidget, 1.0f, AnimDuration);
	}

	public virtual void SetNotCurrentState() {
		state = State.NotCurrent;

		MeWidget.depth = 0;
		MeAdjuster.AdjustDepths();
		ResetAnim();
		currentScaleAnim = UIAnimationUtil.ScaleTo(MeWidget, Vector3.one, AnimDuration);
		// Fades to half alpha, so a pin that is not current stays visible but dim.
		currentAlphaAnim = UIAnimationUtil.AlphaTo(MeWidget, NotCurrentStateAlpa, AnimDuration);
	}

	public virtual void ResetState() {
		state = State.Default;
		MeWidget.depth = 0;
		MeAdjuster.AdjustDepths();
		ResetAnim();
		currentScaleAnim = UIAnimationUtil.ScaleTo(MeWidget, Vector3.one, AnimDuration);
		currentAlphaAnim = UIAnimationUtil.AlphaTo(MeWidget, 1.0f, AnimDuration);
	}

	public virtual void ResetAnim() {
		if (null != currentScaleAnim) {
			currentScaleAnim.destroy();
			currentScaleAnim = null;
		}

		if (null != currentAlphaAnim) {
			currentAlphaAnim.destroy();
			currentAlphaAnim = null;
		}

		if (null != currentBlinkAnim) {
			currentBlinkAnim.destroy();
			currentBlinkAnim = null;
		}
		
		if (null != currentShakeAnim) {
			currentShakeAnim.destroy();
			currentShakeAnim = null;
		}
	}

	public virtual void SetEnable(bool isEnable) {
		BaseButton.isEnabled = isEnable;
	}

	#region private methods
	private void SetPosition() {
		Vector3 vec = Vector3.zero;
		vec.x = Data.PinX;
		vec.y = Data.PinY;
		transform.localPosition = vec;
	}
	#endregion

	protected enum State {
		Default,
		Current,
		NotCurrent,
	}
}
