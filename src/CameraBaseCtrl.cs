using System;
using UnityEngine;

/// <summary>
/// Orthographic camera over a flat board (world map, technology tree): one-finger drag pans,
/// pinch zooms, and the camera centre is kept so that the view stays inside the board.
/// scale is the view size factor: at scale 1 the view is the screen in UI units, at scale 2 it
/// shows twice as much, so MinScale is the closest view. The camera sits under the UI root,
/// where orthographic size 1 shows the root's full height, so its orthographic size is scale.
/// </summary>
public class CameraBaseCtrl : MonoBehaviour
{
	/// <summary>
	/// Length of an animated Move in seconds.
	/// </summary>
	private const float MoveDuration = 0.5f;

	[SerializeField]
	private Camera targetCamera;

	private float boardWidth;
	private float boardHeight;
	private Vector3 boardCenter;
	private Vector2 minPosition;
	private Vector2 maxPosition;
	private bool isEventSet;

	private bool isMoving;
	private bool isInertia;
	private bool isFocusMove;
	private float moveTime;
	private float moveDuration;
	private Vector3 moveFromPosition;
	private Vector3 moveToPosition;
	private float moveFromScale;
	private float moveToScale;
	private Action onMoveFinished;

	private Vector2 lastTouchPosition;
	private Vector3 swipeVelocity;
	private float pinchSign;

	/// <summary>
	/// True from a touch start until the touch becomes a swipe or a pinch, so a release that
	/// still sees it was a tap.
	/// </summary>
	protected bool isTouchStart;

	/// <summary>
	/// UI units per screen pixel at scale 1, taken from the UI root at SetUp.
	/// </summary>
	protected float rootScale = 1f;

	/// <summary>
	/// Zoom range; the base allows none, the boards set their own.
	/// </summary>
	public virtual float MaxScale { get { return 1f; } }
	public virtual float MinScale { get { return 1f; } }
	public virtual float CameraPosZ { get { return 0f; } }

	/// <summary>
	/// Seconds that the glide started by MoveInertia takes to come to rest.
	/// </summary>
	public virtual float InertiaAnimDuration { get { return 1f; } }

	public float scale { get; private set; }
	public Vector3 position { get; private set; }
	public bool IsSetUp { get; private set; }

	public Camera TargetCamera
	{
		get { return targetCamera; }
	}

	/// <summary>
	/// View size in UI units at MaxScale and at MinScale.
	/// </summary>
	public Vector2 MaxViewSize
	{
		get { return ViewSize(MaxScale); }
	}

	public Vector2 MinViewSize
	{
		get { return ViewSize(MinScale); }
	}

	/// <summary>
	/// Starts on a board of width x height centred on center, at initScale (kept within
	/// MinScale..MaxScale), and starts listening to touches.
	/// </summary>
	public void SetUp(float width, float height, Vector3 center, float initScale)
	{
		boardWidth = width;
		boardHeight = height;
		boardCenter = center;
		UIRoot root = NGUIToolsAOE.GetUIRootComponent();
		rootScale = root != null ? root.pixelSizeAdjustment : 1f;
		isMoving = false;
		onMoveFinished = null;
		scale = Mathf.Clamp(initScale, MinScale, MaxScale);
		CalulateBounds();
		position = Clip(new Vector3(center.x, center.y, CameraPosZ));
		IsSetUp = true;
		SetUpEvent(true);
		Apply();
	}

	/// <summary>
	/// Stops listening and drops any running move; SetUp must run again before the next use.
	/// </summary>
	public virtual void Remove()
	{
		SetUpEvent(false);
		IsSetUp = false;
		isMoving = false;
		onMoveFinished = null;
	}

	public void SetUpEvent(bool enable)
	{
		if (enable == isEventSet)
		{
			return;
		}
		isEventSet = enable;
		if (enable)
		{
			EasyTouch.On_TouchStart += HandleTouchStart;
			EasyTouch.On_TouchUp += HandleTouchUp;
			EasyTouch.On_SwipeStart += HandleSwipeStart;
			EasyTouch.On_Swipe += HandleSwipe;
			EasyTouch.On_SwipeEnd += HandleSwipeEnd;
			EasyTouch.On_PinchIn += HandlePinchIn;
			EasyTouch.On_PinchOut += HandlePinchOut;
		}
		else
		{
			EasyTouch.On_TouchStart -= HandleTouchStart;
			EasyTouch.On_TouchUp -= HandleTouchUp;
			EasyTouch.On_SwipeStart -= HandleSwipeStart;
			EasyTouch.On_Swipe -= HandleSwipe;
			EasyTouch.On_SwipeEnd -= HandleSwipeEnd;
			EasyTouch.On_PinchIn -= HandlePinchIn;
			EasyTouch.On_PinchOut -= HandlePinchOut;
		}
	}

	/// <summary>
	/// Moves the centre to target and the zoom to targetScale, both kept within bounds. snap jumps
	/// there at once; otherwise the camera travels for half a second, easing in and out when focus
	/// is set and slowing down towards the end otherwise. Returns whether the position changes.
	/// </summary>
	public bool Move(Vector3 target, float targetScale, bool snap = false, bool focus = false)
	{
		return StartMove(target, targetScale, snap, focus, null);
	}

	/// <summary>
	/// Zooms out to MaxScale around the current centre; onComplete runs once the zoom has ended.
	/// </summary>
	public void ZoomOut(bool immediate, bool isEasing, Action onComplete)
	{
		StartMove(position, MaxScale, immediate, isEasing, onComplete);
	}

	/// <summary>
	/// Lets the camera glide on from the last swipe speed and slow to rest over
	/// InertiaAnimDuration. A glide starts at the swipe speed, so it covers a third of speed times
	/// duration.
	/// </summary>
	public void MoveInertia()
	{
		if (!IsSetUp || isMoving || swipeVelocity.sqrMagnitude < 1f)
		{
			return;
		}
		Vector3 target = Clip(position + swipeVelocity * (InertiaAnimDuration / 3f));
		swipeVelocity = Vector3.zero;
		BeginAnimation(target, scale, InertiaAnimDuration, false, null);
		isInertia = true;
	}

	/// <summary>
	/// Works out the range of the camera centre for a zoom (default: the current one) over a board
	/// of baseWidth x baseHeight (default: the board given to SetUp): the view stays inside the
	/// board, and a view wider or taller than the board stays on its centre line.
	/// </summary>
	protected virtual void CalulateBounds(float? baseScale = null, float? baseWidth = null, float? baseHeight = null)
	{
		Vector2 view = ViewSize(baseScale ?? scale);
		float halfX = Mathf.Max(0f, ((baseWidth ?? boardWidth) - view.x) / 2f);
		float halfY = Mathf.Max(0f, ((baseHeight ?? boardHeight) - view.y) / 2f);
		minPosition = new Vector2(boardCenter.x - halfX, boardCenter.y - halfY);
		maxPosition = new Vector2(boardCenter.x + halfX, boardCenter.y + halfY);
	}

	protected virtual void Update()
	{
		if (!IsSetUp || !isMoving)
		{
			return;
		}
		moveTime += Time.deltaTime;
		float t = Mathf.Clamp01(moveTime / moveDuration);
		// Focus moves ease in and out; other moves and glides start fast and ease out.
		float e = isFocusMove ? t * t * (3f - 2f * t) : 1f - (1f - t) * (1f - t) * (1f - t);
		position = Vector3.Lerp(moveFromPosition, moveToPosition, e);
		scale = Mathf.Lerp(moveFromScale, moveToScale, e);
		Apply();
		if (t < 1f)
		{
			return;
		}
		isMoving = false;
		isInertia = false;
		CalulateBounds();
		Action callback = onMoveFinished;
		onMoveFinished = null;
		if (callback != null)
		{
			callback();
		}
	}

	protected virtual void OnDestroy()
	{
		SetUpEvent(false);
	}

	protected virtual void OnTouchStart(Gesture gesture)
	{
		isTouchStart = true;
		// A finger on the board stops a glide, but not a move the code asked for.
		if (isInertia)
		{
			isMoving = false;
			isInertia = false;
		}
	}

	protected virtual void OnTouchUp(Gesture gesture)
	{
	}

	protected virtual void OnSwipeStart(Gesture gesture)
	{
		isTouchStart = false;
		lastTouchPosition = gesture.position;
		swipeVelocity = Vector3.zero;
	}

	protected virtual void OnSwipeEnd(Gesture gesture)
	{
	}

	protected virtual void OnSwipe(Gesture gesture)
	{
		OnSwipeCore(gesture, null);
	}

	/// <summary>
	/// Pans by the finger's travel since the last swipe event, so the board follows the finger.
	/// When canSwipe answers false, the board stays and the travel is dropped. Swipes do nothing
	/// while a move the code asked for is running.
	/// </summary>
	protected void OnSwipeCore(Gesture gesture, Func<bool> canSwipe)
	{
		Vector2 delta = gesture.position - lastTouchPosition;
		lastTouchPosition = gesture.position;
		isTouchStart = false;
		if (!IsSetUp || (isMoving && !isInertia))
		{
			return;
		}
		if (canSwipe != null && !canSwipe())
		{
			return;
		}
		isMoving = false;
		isInertia = false;
		Vector3 before = position;
		position = Clip(position - new Vector3(delta.x, delta.y, 0f) * (rootScale * scale));
		if (Time.deltaTime > 0f)
		{
			swipeVelocity = (position - before) / Time.deltaTime;
		}
		Apply();
	}

	/// <summary>
	/// Pinching in (fingers closing) zooms out, pinching out zooms in; a pinch as long as the
	/// screen height doubles or halves the scale, within MinScale..MaxScale.
	/// </summary>
	protected virtual void OnPinch(Gesture gesture)
	{
		isTouchStart = false;
		if (!IsSetUp || (isMoving && !isInertia) || Screen.height <= 0)
		{
			return;
		}
		isMoving = false;
		isInertia = false;
		float factor = Mathf.Pow(2f, pinchSign * gesture.deltaPinch / Screen.height);
		scale = Mathf.Clamp(scale * factor, MinScale, MaxScale);
		CalulateBounds();
		position = Clip(position);
		Apply();
	}

	private bool StartMove(Vector3 target, float targetScale, bool snap, bool focus, Action onComplete)
	{
		if (!IsSetUp)
		{
			return false;
		}
		float s = Mathf.Clamp(targetScale, MinScale, MaxScale);
		CalulateBounds(s);
		Vector3 to = Clip(target);
		bool moved = (to - position).sqrMagnitude > 0f;
		if (snap)
		{
			isMoving = false;
			onMoveFinished = null;
			position = to;
			scale = s;
			Apply();
			if (onComplete != null)
			{
				onComplete();
			}
			return moved;
		}
		// The bounds stay those of the current zoom until the move ends.
		CalulateBounds();
		BeginAnimation(to, s, MoveDuration, focus, onComplete);
		return moved;
	}

	private void BeginAnimation(Vector3 to, float toScale, float duration, bool focus, Action onComplete)
	{
		moveFromPosition = position;
		moveToPosition = to;
		moveFromScale = scale;
		moveToScale = toScale;
		moveTime = 0f;
		moveDuration = Mathf.Max(duration, 0.0001f);
		isFocusMove = focus;
		isMoving = true;
		isInertia = false;
		onMoveFinished = onComplete;
	}

	private Vector2 ViewSize(float s)
	{
		return new Vector2(Screen.width, Screen.height) * (rootScale * s);
	}

	private Vector3 Clip(Vector3 p)
	{
		return new Vector3(Mathf.Clamp(p.x, minPosition.x, maxPosition.x), Mathf.Clamp(p.y, minPosition.y, maxPosition.y), CameraPosZ);
	}

	private void Apply()
	{
		if (targetCamera == null)
		{
			return;
		}
		targetCamera.transform.localPosition = position;
		targetCamera.orthographicSize = scale;
	}

	private void HandleTouchStart(Gesture gesture)
	{
		OnTouchStart(gesture);
	}

	private void HandleTouchUp(Gesture gesture)
	{
		OnTouchUp(gesture);
	}

	private void HandleSwipeStart(Gesture gesture)
	{
		OnSwipeStart(gesture);
	}

	private void HandleSwipe(Gesture gesture)
	{
		OnSwipe(gesture);
	}

	private void HandleSwipeEnd(Gesture gesture)
	{
		OnSwipeEnd(gesture);
	}

	private void HandlePinchIn(Gesture gesture)
	{
		pinchSign = 1f;
		OnPinch(gesture);
	}

	private void HandlePinchOut(Gesture gesture)
	{
		pinchSign = -1f;
		OnPinch(gesture);
	}
}
