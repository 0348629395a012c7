/*
 * Pan and zoom camera for the technology tree, built on CameraBaseCtrl. SetUp records the bounds
 * of the tree content and hands its size to the base, then places the camera at a given or default
 * position and scale. CalulateBounds adds margins around the content that shrink as the zoom
 * grows. Gesture handlers forward to the base but let the owner veto pinches, filter swipes and
 * hear press and touch-up events through the public delegates.
 */
using System;
using UnityEngine;
using Sisters;

public class TechnologyTreeCameraCtrl : CameraBaseCtrl {

	public Action<bool> PressAction;
	public Func<bool> SwipeAction;
	public Func<bool> PinchAction;
	public Action TouchUpAction;
	
	/// <summary>
	/// Content bounds from SetUp, used for the default position and for bounds calculation.
	/// </summary>
	private Bounds targetBounds;

	/// <summary>
	/// Extra space allowed beyond the content at minimum zoom. At MaxScale it shrinks to a third.
	/// </summary>
	private float hMargin = 590f;
	private float vMargin = 192f;
	
	/// <summary>
	/// Gap kept between the content edge and the screen edge at the default starting position.
	/// </summary>
	private float hInitMargin = 120f;
	private float vInitMargin = 64f;

	public override float MaxScale {
		get { return 3f; }
	}

	public override float MinScale {
		get { return 1f; }
	}

	public override float CameraPosZ {
		get { return 0f; }
	}
	
	public override float InertiaAnimDuration {
		get { return 2f; }
	}

	/// <summary>
	/// Input and movement are processed only while TechnologyTreeScreen is the current screen.
	/// </summary>
	protected override void Update() {
		if (!Utility.IsCurrentScreen<TechnologyTreeScreen>()) {
			return;
		}
		
		base.Update();
	}
	
	/// <summary>
	/// SetUp must come first, because InitCamera returns early until the base reports IsSetUp.
	/// </summary>
	public void SetUp(Vector3 size, Vector3 center, float? scl, Vector3? pos) {
		targetBounds = new Bounds(center, size);
		
		base.SetUp(targetBounds.size.x, targetBounds.size.y, center, 1f);

		InitCamera(scl, pos);
	}

	public void InitCamera(float? scl, Vector3? pos) {
		if (!IsSetUp) {
			return;
		}
		
		// A null scale means 1, and a null position means the top-left default from
		// GetInitCameraPosition.
		float s = scl ?? 1f;
		var p = pos ?? GetInitCameraPosition();
		
		Move(p, s, true);
	}
	
	public void MovePosition(Vector3 pos, bool immediate = false) {
		Move(pos, scale, immediate);
	}
	
	public void MoveScale(float sc, bool immediate = false) {
		Move(position, sc, immediate);
	}
	
	/// <summary>
	/// Aligns the content's left edge and top edge with the screen, inset by the init margins,
	/// using half the screen scaled by rootScale. x is clamped to at least 0 and y to at most 0.
	/// </summary>
	private Vector3 GetInitCameraPosition() {
		return new Vector3(
			Mathf.Max(targetBounds.min.x - hInitMargin + Screen.width * rootScale / 2f, 0f),
			Mathf.Min(targetBounds.max.y + vInitMargin - Screen.height * rootScale / 2f, 0f)
		);
	}

	/// <summary>
	/// r runs from 0 at MinScale to 1 at MaxScale. At scale 2, r is 0.5 and the horizontal margin
	/// lerps from 590 to 196.7, giving 393.3, so the width is content width + 786.7.
	/// </summary>
	protected override void CalulateBounds(float? baseScale=null, float? baseWidth=null, float? baseHeight=null) {
		float s = scale;
		if (baseScale != null) {
			s = baseScale.Value;
		}
		float r = (s - MinScale) / (MaxScale - MinScale);
		
		float w = targetBounds.size.x + Mathf.Lerp(hMargin, hMargin / MaxScale, r) * 2;
		float h = targetBounds.size.y + Mathf.Lerp(vMargin, vMargin / MaxScale, r) * 2;
		
		base.CalulateBounds(s, w, h);
	}
	
	protected override void OnTouchUp(Gesture gesture) {
		base.OnTouchUp(gesture);
		
		if (TouchUpAction != null) {
			TouchUpAction();
		}
	}
	
	/// <summary>
	/// A handler returning false blocks the pinch. With no handler, pinching always proceeds.
	/// </summary>
	protected override void OnPinch(Gesture gesture) {
		if (PinchAction != null) {
			if (!PinchAction()) {
				return;
			}
		}
		
		base.OnPinch(gesture);
	}

	/// <summary>
	/// PressAction receives true when a swipe starts and false when it ends, each time after the
	/// base handler.
	/// </summary>
	protected override void OnSwipeStart(Gesture gesture) {
		base.OnSwipeStart(gesture);
		
		if (PressAction != null) {
			PressAction(true);
		}
	}

	protected override void OnSwipeEnd(Gesture gesture) {
		base.OnSwipeEnd(gesture);
		
		if (PressAction != null) {
			PressAction(false);
		}
	}

	/// <summary>
	/// The optional SwipeAction is passed to the base so the base can consult it while swiping.
	/// </summary>
	protected override void OnSwipe(Gesture gesture) {
		base.OnSwipeCore(gesture, SwipeAction);
	}
}
