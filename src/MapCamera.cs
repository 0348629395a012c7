/*
 * Drives a top-down map camera: it keeps the camera a set distance back along a fixed view
 * direction from a ground point, and moves it by instant jumps, timed moves, touch swipes with
 * decaying inertia, and pinch zoom. MoveForTarget, MoveAndZoomForTarget and ZoomForTarget either
 * apply their result at once when the duration is zero, or record start, target and timing state.
 * Update then advances auto zoom, the timed move and inertia, in that order, each frame. Positions
 * are clipped to a movable rectangle in a frame turned -45 degrees about the vertical axis and
 * shifted by the stored camera offset. Every zoom change also sets the sound distance level and
 * the global shadow distance.
 */
using UnityEngine;
using System;

////////////////////////////////////////////////
/// <summary>
/// マップカメラ.
/// </summary>
public class MapCamera : MonoBehaviour
{

	////////////////////////////////////////////////
	/// <summary>
	/// カメラ挙動状態.
	/// </summary>
	protected enum InertiaStatus
	{
		/// <summary>
		/// Scroll sets Accelerate while a drag actually moves the camera. TouchUp turns Accelerate
		/// into MoveStart, and InertiaUpdate promotes MoveStart to Moving on the same frame. Stop
		/// means no glide; a new touch also forces Stop.
		/// </summary>
		Accelerate,
		MoveStart,
		Moving,
		Stop,
	}

	////////////////////////////////////////////////
	/// Instance fields.

	// For position easing.
	private System.Action moveCompCallback;
	/// <summary>
	/// Start and target positions of the timed move that UpdatePosition interpolates between.
	/// </summary>
	private Vector3 startPosition;
	private Vector3 targetPosition;
	private float startTime;
	/// <summary>
	/// Duration of the timed move in milliseconds; it is compared against realtimeSinceStartup, so
	/// it ignores time scale.
	/// </summary>
	private int movingMSec;

	/// <summary>
	/// When true, the timed move converts the target into the rotated local frame and clips it;
	/// when false, the world position is set directly with no clipping.
	/// </summary>
	private bool moveForTargetClip = true;

	// For zoom easing.
	private bool isAutoZoom;
	private System.Action onAutoZoomComplete;
	/// <summary>
	/// Auto zoom state: the counter advances by deltaTime until it reaches autoZoomSec.
	/// UpdatePosition also reads the start and target distances to interpolate zoom during a timed
	/// move.
	/// </summary>
	private float autoZoomStartDistance;
	private float autoZoomTargetDistance;
	private float autoZoomSec;
	private float autoZoomCounter;

	// For Intertia.
	protected Vector3 normalizedDir;
	/// <summary>
	/// The inertia state machine is driven by touch handlers and Scroll, and advanced once per
	/// frame by InertiaUpdate.
	/// </summary>
	protected InertiaStatus inertiaStatus = InertiaStatus.Stop;
	protected bool canUpdatePosition;

	/// <summary>
	/// Local-frame displacement subtracted from the camera position each inertia frame; it is
	/// shrunk by CameraSpeedDown until it is small.
	/// </summary>
	private Vector3 diffMovePower = Vector3.zero;
	/// <summary>
	/// Compared against the squared magnitude, so inertia stops once the per-frame step is at or
	/// below 0.1 units.
	/// </summary>
	private const float InertiaStopVol = 0.01f;
	/// <summary>
	/// Camera position minus the ground target it looks at; ClipPosition shifts the region bounds
	/// by this amount so the clamp applies to the looked-at point.
	/// </summary>
	protected Vector3 cameraOffset;

	// For simple tap and swipe distinction.
	private const float IgnoreInertiaScrollDistance = 1f;
	/// <summary>
	/// Ground point under the finger when the swipe began, or zero when no swipe is active;
	/// MoveParallel measures drag distance from it.
	/// </summary>
	private Vector3 swipeStartPos;

	// Delegates.
	private Func<float, float, float, float, float> cameraEasing;

	/// <summary>
	/// True between the start of a swipe and its end or the finger lifting.
	/// </summary>
	private bool isSwape; //　スワイプングしているかするか
	/// <summary>
	/// Null until first read through GetMovableRegion, which fills in the default 240 by 240
	/// rectangle.
	/// </summary>
	protected Rect? movableRegion;
	protected Vector3? cameraRotation;
	private float cameraDistance;

	/// <summary>
	/// Target of the running timed move; a repeat call with the same target keeps the original
	/// start time instead of restarting the clock. FinishMove clears it.
	/// </summary>
	public Vector3? prevTargetPosition;

	/// <summary>
	/// Static, so the tap effect prefab loaded in Awake is shared by every instance.
	/// </summary>
	private static GameObject touchEffect;

	// For UI.
	private UIRoot uiRoot;
	/// <summary>
	/// Screen width over height, captured once in Awake and used by ScreenToNGUIScreen.
	/// </summary>
	private float aspectRatio;

	////////////////////////////////////////////////
	/// <summary>
	/// カメラ接地点算出用の平面.
	/// </summary>
	private static readonly Plane GROUND_PLANE = new Plane(Vector3.up, Vector3.zero);

	////////////////////////////////////////////////
	/// <summary>
	/// カメラ距離変更時のイベント.
	/// </summary>
	public event System.Action<float> OnCameraDistanceChanged;

	/// <summary>
	/// Default distance to model.
	/// </summary>
	/// <value>The default distance.</value>
	public virtual float DefaultDistance { get { return 500; } }

	/// <summary>
	/// Minimum distance to model.
	/// </summary>
	/// <value>The minimum distance.</value>
	public virtual float MinDistance { get { return 100; } }

	/// <summary>
	/// Maximum distance to model.
	/// </summary>
	/// <value>The max distance.</value>
	public virtual float MaxDistance { get { return 1000; } }

	/// <summary>
	/// Default shadow distance.
	/// </summary>
	/// <value>The default shadow distance.</value>
	public virtual float DefaultShadowDistance { get { return 500; } }

	/// <summary>
	/// Minimum shadow distance.
	/// </summary>
	/// <value>The minimum shadow distance.</value>
	public virtual float MinShadowDistance { get { return 100; } }

	/// <summary>
	/// Maximum shadow distance.
	/// </summary>
	/// <value>The max shadow distance.</value>
	public virtual float MaxShadowDistance { get { return 1000; } }

	/// <summary>
	/// Camera move speed down rate.
	/// </summary>
	protected virtual float CameraSpeedDown { get { return 0.875f; } }

	/// <summary>
	/// Movable region in map.
	/// </summary>
	protected virtual Rect? GetMovableRegion
	{
		// Subclasses can override to supply their own region; the rectangle's y axis is applied to
		// local z in ClipPosition.
		get
		{
			if (movableRegion == null)
				movableRegion = new Rect(0, 0, 240, 240);
			return movableRegion;
		}
	}

	/// <summary>
	/// Camera rotation.
	/// </summary>
	protected virtual Vector3? CameraRotation
	{
		get
		{
			// The default is pitch 30 and yaw 45; Awake turns it into normalizedDir, the fixed
			// viewing direction.
			if (cameraRotation == null)
				cameraRotation = new Vector3(30, 45, 0);
			return cameraRotation;
		}
	}

	public float CameraDistance
	{
		get { return cameraDistance; }
		protected set
		{
			// Exact equality skips the event, so setting the same distance again does not notify
			// listeners.
			if (cameraDistance == value) return;
			cameraDistance = value;
			if (OnCameraDistanceChanged != null)
				OnCameraDistanceChanged(cameraDistance);
		}
	}

	////////////////////////////////////////////////
	/// <summary>
	/// スクリーン中央の接地点.
	/// </summary>
	public Vector3 ScreenCenterGroundPoint
	{
		get
		{
			// Casts along the camera's forward axis onto the y = 0 plane; if the ray does not hit
			// the plane, the getter returns the origin, which cannot be told apart from a real hit
			// at the origin.
			var ray = new Ray(CachedTransform.position, CachedTransform.forward);
			float enter; // カメラから接地点までの距離
			if (GROUND_PLANE.Raycast(ray, out enter))
				return ray.GetPoint(enter);

			// 接地点が見つからない(ほぼ無い)
			return Vector3.zero;
		}
	}

	////////////////////////////////////////////////
	/// <summary>
	/// キャッシュしたTransform.
	/// </summary>
	private Transform mTransform;
	public Transform CachedTransform
	{
		// OnDisable clears the cache, so the transform is fetched again after re-enabling.
		get { return mTransform ?? (mTransform = base.transform); }
	}

	////////////////////////////////////////////////
	/// <summary>
	/// Zoom to the current target.
	/// </summary>
	/// <param name="distance">Target zoom distance.</param>
	/// <param name="zoomSec">Time zoom takes in seconds. Unit is second.</param>
	/// <param name="callback">Callback that called when zoom is complete.</param>
	public void ZoomForTarget(float distance, float zoomSec = 0f, System.Action callback = null)
	{
		// While an auto zoom runs, further requests are ignored rather than queued.
		if (isAutoZoom) return;

		if (zoomSec <= 0) {
			ChangeZoom(distance);
			if (callback != null) callback();
			return;
		}

		// UpdateAutoZoom picks up these values on the next frame; the callback is stored to be
		// invoked once when the zoom finishes.
		isAutoZoom = true;
		onAutoZoomComplete = callback;
		autoZoomStartDistance = CameraDistance;
		autoZoomTargetDistance = distance;
		autoZoomSec = zoomSec;
		autoZoomCounter = 0;
	}

	public void MoveForTarget(Vector3 target, int movingMSec = 0, Action callback = null, bool isClip = true, bool isDirect = false)
	{
		// Set status.
		startPosition = CachedTransform.position;
		// Replaces any pending completion callback from an earlier move, which will then never be
		// called.
		moveCompCallback = callback;

		// カメラから接地点を求めるために、カメラの3D座標を算出。
		targetPosition = target - normalizedDir * CameraDistance;
		// Cameraの現在位置とターゲットとのオフセットを求める。
		cameraOffset = targetPosition - target; //backup

		// Start and target distances are set equal, so a timed move from here keeps the zoom fixed
		// while UpdatePosition interpolates it.
		autoZoomStartDistance = CameraDistance;
		autoZoomTargetDistance = CameraDistance;

		//　直接座標指定なら変換後の座標で指定
		if(isDirect)
			targetPosition = target;

		// 移動時間0のときは即指定座標.
		if (movingMSec == 0)
		{
			// An immediate move is rotated into the local frame and clipped to the movable region,
			// the same path as a clipped timed move.
			CachedTransform.localPosition = ClipPosition(ConvWorldToLocal(targetPosition));

			if (callback != null)
				callback();
		}
		else
		{
			// 移動インターバルタイマーの初期化
			if (prevTargetPosition != targetPosition || prevTargetPosition == null)
			{
				// The clock only restarts for a new target, so calling this every frame with the
				// same target still lets the move complete.
				startTime = UnityEngine.Time.realtimeSinceStartup;
				prevTargetPosition = targetPosition;
			}

			canUpdatePosition = true;
			this.movingMSec = movingMSec;
			this.moveForTargetClip = isClip;
		}
	}

	////////////////////////////////////////////////
	/// <summary>
	/// スキップ時に即座にカメラを移動させるメソッド
	/// </summary>
	public void SkipCameraMove()
	{
		// Does nothing unless a timed move is in progress; otherwise it jumps straight to the end
		// state.
		if (!canUpdatePosition)
			return;
		FinishMove();
	}

	////////////////////////////////////////////////
	/// <summary>
	/// Move to the current target and zoom at same time for presentations.
	/// </summary>
	/// <param name="target">Target position.</param>
	/// <param name="zoomDistance">Target zoom distance.</param>
	/// <param name="movingMSec">Time move and zoom takes. Unit is millisecond.</param>
	/// <param name="isEasing">If set to <c>true</c> is easing.</param>
	/// <param name="callback">Callback that called when move is complete.</param>
	public void MoveAndZoomForTarget(Vector3 target, float zoomDistance, int movingMSec, bool isEasing = false, System.Action callback = null)
	{
		// Set status.
		startPosition = CachedTransform.position;
		// Any previous completion callback is dropped here as well.
		moveCompCallback = callback;

		// カメラから接地点を求めるために、カメラの3D座標を算出。
		targetPosition = target - normalizedDir * zoomDistance;
		// Cameraの現在位置とターゲットとのオフセットを求める。
		cameraOffset = targetPosition - target; // backup

		// Stops any drag inertia so that it does not fight the scripted move.
		inertiaStatus = InertiaStatus.Stop;
		autoZoomStartDistance = CameraDistance;
		autoZoomTargetDistance = zoomDistance;

		// Easing applies only to this move; FinishMove resets cameraEasing to null. When isEasing
		// is false, whatever easing is already set is left in place.
		if (isEasing)
			cameraEasing = CameraEase;

		// Update immediately if movingMSec is 0.
		if (movingMSec == 0)
		{
			CachedTransform.localPosition = ClipPosition(ConvWorldToLocal(targetPosition));
			// Zoom is applied after the position, so the immediate case places the camera at the
			// distance passed in while CameraDistance is clamped.
			ChangeZoom(zoomDistance);

			if (callback != null)
				callback();
		}
		else
		{
			if (prevTargetPosition != targetPosition || prevTargetPosition == null)
			{
				startTime = UnityEngine.Time.realtimeSinceStartup;
				prevTargetPosition = targetPosition;
			}

			this.movingMSec = movingMSec;
			canUpdatePosition = true;
			// Moves started here always set the world position directly, with no region clipping.
			moveForTargetClip = false;
		}
	}

	/// <summary>
	/// Zoom to the current target instantly.
	/// </summary>
	/// <param name="zoomAmount">Zoom amount.</param>
	public void ChangeZoom(float zoomAmount)
	{
		// Clamped into [MinDistance, MaxDistance], so a request of 50 with the defaults becomes
		// 100.
		CameraDistance = Mathf.Clamp(zoomAmount, MinDistance, MaxDistance);
		SoundManager.Instance.SetDistanceLevel(CameraDistance, MinDistance, MaxDistance);

		// With the defaults, a distance of 300 gives a rate of 200 / 900, about 0.22, and a shadow
		// distance of 900 * 0.22 + 100 = 300, so shadow distance tracks camera distance one to
		// one.
		var rate = (CameraDistance - MinDistance) / (MaxDistance - MinDistance);
		QualitySettings.shadowDistance = (MaxShadowDistance - MinShadowDistance) * rate + MinShadowDistance;
	}

	/// <summary>
	/// Convert world position to NGUI screen position.
	/// </summary>
	/// <returns>The to NGU screen.</returns>
	/// <param name="worldPosition">World position.</param>
	public Vector3 WorldToNGUIScreen(Vector3 worldPosition)
	{
		var screenPos = this.camera.WorldToScreenPoint(worldPosition);
		return ScreenToNGUIScreen(screenPos);
	}

	/// <summary>
	/// Convert screen position to NGUI screen position.
	/// </summary>
	/// <returns>The NGUI screen position.</returns>
	/// <param name="screenPos">Screen position.</param>
	public Vector3 ScreenToNGUIScreen(Vector3 screenPos)
	{

		var parentSpace = Vector3.zero;
		// Offsets from the screen center, each from -0.5 to 0.5; the center of the screen maps to
		// (0, 0, 0).
		var rateX = screenPos.x / Screen.width - 0.5f;
		var rateY = screenPos.y / Screen.height - 0.5f;
		var uiRoot = NGUIToolsAOE.GetUIRootComponent();

		// If the screen is wider than the UI root's manual resolution, height is the fixed axis
		// and the horizontal extent grows with the aspect ratio. Example: manual 1280 by 720 on a
		// 2:1 screen gives x = 720 * 2 * 0.5 = 720 at the right edge.
		if (aspectRatio > (float)uiRoot.manualWidth / (float)uiRoot.manualHeight)
		{
			// 上下にオマケがついてるとき
			var offsetY = uiRoot.manualHeight * rateY;
			var adAspectRatio = uiRoot.manualHeight * aspectRatio;
			var offsetX = adAspectRatio * rateX;
			parentSpace = new Vector3(offsetX, offsetY, 0f);
		}
		else
		{
			// 左右にオマケがついてるとき
			var offsetX = uiRoot.manualWidth * rateX;
			// Narrower screens fix the width instead and stretch the vertical extent by the
			// inverse aspect ratio.
			var adAspectRatio = uiRoot.manualWidth * (1f / aspectRatio);
			var offsetY = adAspectRatio * rateY;
			parentSpace = new Vector3(offsetX, offsetY, 0f);
		}
		return parentSpace;
	}

	////////////////////////////////////////////////

	////////////////////////////////////////////////

	////////////////////////////////////////////////
	/// <summary>
	/// 初期化処理.
	/// </summary>
	public virtual void Awake()
	{
		// Loaded into a static field, so each Awake reloads it for all instances.
		touchEffect = Resources.Load("Prefabs/Common/TapEffect/TapEffect") as GameObject;

		uiRoot = NGUIToolsAOE.GetUIRoot().GetComponent<UIRoot>();
		aspectRatio = (float)Screen.width / (float)Screen.height;
		// The direction must be computed before MoveForTarget, which uses it to place the camera
		// behind the target.
		var rotation = Quaternion.Euler(CameraRotation.Value);
		// カメラから接地点を求めるために、3D座標に変換する
		normalizedDir = Vector3.Normalize(rotation * Vector3.forward);

		CameraDistance = DefaultDistance;
		// Places the camera immediately so that it looks at the origin from the default distance.
		MoveForTarget(Vector3.zero, 0);
		// Overwrites the offset just computed by MoveForTarget with the resulting local position.
		cameraOffset = this.transform.localPosition;

		CameraDistance = DefaultDistance;
		// Overrides the shadow distance that ChangeZoom would derive; the initial distance is set
		// through the property, which does not call ChangeZoom.
		UnityEngine.QualitySettings.shadowDistance = DefaultShadowDistance;
	}

	////////////////////////////////////////////////

	////////////////////////////////////////////////

	////////////////////////////////////////////////
	/// <summary>
	/// 有効化.
	/// </summary>
	public virtual void OnEnable()
	{
		EasyTouch.On_SwipeStart += HandleEasyTouchOn_SwipeStart;
		EasyTouch.On_SwipeEnd += HandleEasyTouchOn_SwipeEnd;
		EasyTouch.On_Swipe += HandleEasyTouchOn_Swipe;
		EasyTouch.On_PinchIn += HandleEasyTouchOn_PinchIn;
		EasyTouch.On_PinchOut += HandleEasyTouchOn_PinchOut;
		EasyTouch.On_TouchStart += HandleEasyTouchOn_TouchStart;
		EasyTouch.On_TouchUp += HandleEasyTouchOn_TouchUp;
		EasyTouch.On_SimpleTap += HandleOn_SimpleTap;
	}

	////////////////////////////////////////////////
	/// <summary>
	/// 無効化.
	/// </summary>
	public virtual void OnDisable()
	{
		EasyTouch.On_SwipeStart -= HandleEasyTouchOn_SwipeStart;
		EasyTouch.On_SwipeEnd -= HandleEasyTouchOn_SwipeEnd;
		EasyTouch.On_Swipe -= HandleEasyTouchOn_Swipe;
		EasyTouch.On_PinchIn -= HandleEasyTouchOn_PinchIn;
		EasyTouch.On_PinchOut -= HandleEasyTouchOn_PinchOut;
		EasyTouch.On_TouchStart -= HandleEasyTouchOn_TouchStart;
		EasyTouch.On_TouchUp -= HandleEasyTouchOn_TouchUp;
		EasyTouch.On_SimpleTap -= HandleOn_SimpleTap;

		mTransform = null;
	}

	public virtual void Update()
	{

		// Zoom runs before the position update, so a timed move's zoom interpolation wins on a
		// frame when both run.
		UpdateAutoZoom(Time.deltaTime);
		UpdatePosition();

		InertiaUpdate();
	}
	////////////////////////////////////////////////
	/// <summary>
	/// 単タップ入力のハンドリング.
	/// </summary>
	/// <param name="gesture">ジェスチャー情報.</param>
	public virtual void HandleOn_SimpleTap(Gesture gesture)
	{
	}

	////////////////////////////////////////////////
	/// <summary>
	/// タッチ入力のハンドリング. （ドラッグ慣性制御用）.
	/// </summary>
	/// <param name="gesture">ジェスチャー情報.</param>
	public virtual void HandleEasyTouchOn_TouchStart(Gesture gesture)
	{
		// A new touch cancels any glide in progress.
		inertiaStatus = InertiaStatus.Stop;
	}

	////////////////////////////////////////////////
	/// <summary>
	/// タッチ終了のハンドリング. （ドラッグ慣性制御用）.
	/// </summary>
	/// <param name="gesture">ジェスチャー情報.</param>
	public virtual void HandleEasyTouchOn_TouchUp(Gesture gesture)
	{
		// Only a drag that was actually moving the camera starts inertia when the finger lifts.
		if (inertiaStatus == InertiaStatus.Accelerate)
			inertiaStatus = InertiaStatus.MoveStart;

		if (isSwape)
		{
			isSwape = false;
			swipeStartPos = Vector3.zero;
		}
	}

	////////////////////////////////////////////////
	public virtual void HandleEasyTouchOn_SwipeStart(Gesture gesture)
	{
		isSwape = true;

		// Records where on the ground the drag began; MoveParallel measures the whole drag from
		// this point.
		swipeStartPos = ScreenPointToGroundPoint(gesture.position);
	}

	////////////////////////////////////////////////
	public virtual void HandleEasyTouchOn_SwipeEnd(Gesture gesture)
	{
		isSwape = false;
		swipeStartPos = Vector3.zero;
	}

	////////////////////////////////////////////////
	public virtual void HandleEasyTouchOn_Swipe(Gesture gesture)
	{
		// Covers the case where a swipe event arrives without a preceding start event.
		if (!isSwape)
		{
			isSwape = true;
			swipeStartPos = ScreenPointToGroundPoint(gesture.position);
		}
	}

	////////////////////////////////////////////////
	/// <summary>
	/// ピンチイン入力のハンドリング.
	/// </summary>
	/// <param name="gesture">ジェスチャー情報.</param>
	public virtual void HandleEasyTouchOn_PinchIn(Gesture gesture)
	{
		// Pinch-in adds deltaPinch, moving the camera farther out; pinch-out subtracts it.
		if (!CanReceiveInput() || isAutoZoom) return;

		ChangeZoom(CameraDistance + gesture.deltaPinch);
		// Re-centers immediately on the ground point under the screen center, so the view stays on
		// the same spot at the new distance.
		MoveForTarget(ScreenCenterGroundPoint, 0);
	}

	////////////////////////////////////////////////
	/// <summary>
	/// ピンチアウト入力のハンドリング.
	/// </summary>
	/// <param name="gesture">ジェスチャー情報.</param>
	public virtual void HandleEasyTouchOn_PinchOut(Gesture gesture)
	{
		if (!CanReceiveInput() || isAutoZoom) return;

		ChangeZoom(CameraDistance - gesture.deltaPinch);
		MoveForTarget(ScreenCenterGroundPoint, 0);
	}

	protected void InertiaUpdate()
	{
		// A glide begins on the same frame that TouchUp or Scroll marks it.
		if (inertiaStatus == InertiaStatus.MoveStart)
			inertiaStatus = InertiaStatus.Moving;

		if (inertiaStatus == InertiaStatus.Moving)
		{
			// 加速度vを加減する
			Vector3 tmpPos = CachedTransform.localPosition - diffMovePower;
			CachedTransform.localPosition = ClipPosition(tmpPos);

			// Each frame multiplies the step by 0.875. A step of length 2 (squared 4) needs about
			// 23 frames to fall to a squared length of 0.01.
			if (Vector3.SqrMagnitude(diffMovePower) > InertiaStopVol)
			{
				diffMovePower *= CameraSpeedDown;
			}
			else
			{
				inertiaStatus = InertiaStatus.Stop;
				diffMovePower = Vector3.zero;
			}
		}
	}

	protected Vector3 ConvWorldToLocal(Vector3 target)
	{
		// Turns a vector -45 degrees about the vertical axis, the frame in which local positions
		// and the movable region are expressed.
		return Quaternion.Euler(0f, -45f, 0f) * target;
	}

	protected void Scroll(Gesture gesture)
	{
		Vector3 tmpPos = MoveParallel(gesture);
		Vector3 target = ClipPosition(tmpPos);

		// The squared distance is tested against 1, so a step shorter than one unit leaves the
		// position unchanged here. The step stored by MoveParallel is instead applied by inertia
		// starting on this frame.
		if (Vector3.SqrMagnitude(CachedTransform.localPosition - target) < IgnoreInertiaScrollDistance)
		{
			inertiaStatus = InertiaStatus.MoveStart;
			return;
		}

		CachedTransform.localPosition = target;
		inertiaStatus = InertiaStatus.Accelerate;
	}

	protected Vector3 MoveParallel(Gesture gesture)
	{
		var current = ScreenPointToGroundPoint(gesture.position);
		// Drag in ground coordinates, measured from the swipe start rather than the previous
		// frame.
		var dist = current - swipeStartPos;

		// Convert NGUI Rotation -> Unity Rotation
		dist = ConvWorldToLocal(dist);

		// Save move power in inertial motion control variables.
		diffMovePower = dist;

		// Subtracting makes the map follow the finger: the camera moves opposite to the drag.
		return CachedTransform.localPosition - dist;
	}

	protected Vector3 ClipPosition(Vector3 position)
	{
		// Only x and z are clamped; y passes through unchanged.
		var region = GetMovableRegion.Value;
		// カメラとのオフセットを-45度の座標系に変換
		Vector3 offset = ConvWorldToLocal(cameraOffset);
		position.x = Mathf.Clamp(position.x, region.xMin + offset.x, region.xMax + offset.x);
		position.z = Mathf.Clamp(position.z, region.yMin + offset.z, region.yMax + offset.z);
		return position;
	}

	protected bool IsAutoScrollArea(Gesture gesture, float rate, Vector3 pos)
	{
		var posViewPoint = this.camera.WorldToViewportPoint(pos);
		var screenY = UnityEngine.Screen.height * rate;
		// Turns a vertical margin fraction into a horizontal viewport fraction of the same pixel
		// width. On a 1920 by 1080 screen with rate 0.1, each band is 108 pixels and screenRate is
		// 0.05625.
		var screenRate = screenY / UnityEngine.Screen.width;

		if (posViewPoint.x > 1f - screenRate || posViewPoint.x < screenRate ||
		    posViewPoint.y > 1f - rate || posViewPoint.y < rate)
		{
			return true;
		}
		return false;
	}

	protected virtual Vector3 MoveAutoScroll(Gesture gesture, float speed, bool isFlip = false)
	{
		// タッチした位置と地面が交わる座標を算出する
		Vector3 tapPt = ScreenPointToGroundPoint(gesture.position);
		// スクリーン中心の接地点
		Vector3 centerPt = ScreenCenterGroundPoint;

		// スクリーン中心からタッチした接地点を引いて向きを算出。
		// スピード調整.
		Vector3 pt = (centerPt - tapPt) * speed;
		// X,Zのスピードのみなので、高さだけは0にしておく
		pt.y = 0f;

		// flip
		if (isFlip)
			return CachedTransform.position - pt;

		return CachedTransform.position + pt;
	}

	protected Vector3 ScreenPointToGroundPoint(Vector2 point)
	{
		// Unlike ScreenCenterGroundPoint, this uses the camera's projection, so it gives the
		// ground point under any screen pixel.
		var ray = GetComponent<Camera>().ScreenPointToRay(point);
		float enter; // カメラから接地点までの距離
		if (GROUND_PLANE.Raycast(ray, out enter))
			return ray.GetPoint(enter);

		// 接地点が見つからない(ほぼ無い)
		return Vector3.zero;
	}

	protected void ShowTouchEffect(Vector2 touchPos)
	{
		// The effect is parented under the UI root and positioned in that root's coordinate space.
		GameObject effect = NGUITools.AddChild(uiRoot.gameObject, touchEffect);
		effect.transform.localPosition = ScreenToNGUIScreen(touchPos);
		SoundManager.Instance.PlaySE("Play_UI_TAP");
	}

	protected virtual bool CanReceiveInput()
	{
		// Subclasses can return false to block pinch zoom.
		return true;
	}

	private void UpdateAutoZoom(float elapsedTime)
	{
		if (!isAutoZoom) return;

		autoZoomCounter += elapsedTime;
		// Clamping the counter makes the last frame land exactly on the target distance.
		autoZoomCounter = autoZoomCounter > autoZoomSec ? autoZoomSec : autoZoomCounter;

		if (autoZoomCounter >= autoZoomSec)
			ChangeZoom(autoZoomTargetDistance);
		else
		{
			// Linear interpolation: from 500 to 200 over 2 seconds, at 0.5 seconds the rate is
			// 0.25 and the distance is 500 - 75 = 425.
			var dist = autoZoomTargetDistance - autoZoomStartDistance;
			var rate = autoZoomCounter / autoZoomSec;
			dist *= rate;
			ChangeZoom(autoZoomStartDistance + dist);
		}

		if (autoZoomCounter >= autoZoomSec)
		{
			if (onAutoZoomComplete != null)
			{
				// isAutoZoom is still true while the callback runs, so a ZoomForTarget call made
				// inside it returns without effect.
				onAutoZoomComplete();
				onAutoZoomComplete = null;
			}
			isAutoZoom = false;
		}
	}

	private float CameraEase(float t, float b, float c, float d)
	{
		// A polynomial in normalized time t / d; it gives b at t = 0, and at t = d the
		// coefficients sum to about 1.00001, so b + c is reached or just passed.
		t = t / d;
		float ts = t * t;
		float tc = ts * t;
		return b + c * (3.795f * tc * ts + -13.9325f * ts * ts + 20.38f * tc + -15.08999f * ts + 5.8475f * t);
	}

	private void UpdatePosition()
	{
		if (!canUpdatePosition)
			return;

		// Elapsed milliseconds since the clock was last restarted; with movingMSec 500, 250 ms
		// elapsed gives a rate of 0.5, halfway in both position and zoom.
		float now = (UnityEngine.Time.realtimeSinceStartup - startTime) * 1000f;
		float time = movingMSec;
		float rate = now / time;

		if (cameraEasing != null)
		{
			// Clamping keeps the eased rate at its end value once time is up, and that value,
			// about 1.00001, triggers FinishMove.
			if(now > time)
				now = time;
			rate = cameraEasing.Invoke(now, 0f, 1f, time);
		}

		if (rate >= 1f)
		{
			FinishMove();
		}
		else
		{
			Vector3 target = (targetPosition - startPosition) * rate + startPosition;
			ChangeZoom((autoZoomTargetDistance - autoZoomStartDistance) * rate + autoZoomStartDistance);

			if (moveForTargetClip)
				CachedTransform.localPosition = ClipPosition(ConvWorldToLocal(target));
			else
				CachedTransform.position = target;
		}
	}

	// Ends the move where it was going, on its last frame or at a skip.
	private void FinishMove()
	{
		// Uses the same clipping choice as the interpolation frames, so the final position is
		// consistent with the path.
		if (moveForTargetClip)
			CachedTransform.localPosition = ClipPosition(ConvWorldToLocal(targetPosition));
		else
			CachedTransform.position = targetPosition;

		canUpdatePosition = false;
		// Applies the final zoom before the callback runs; with MoveForTarget this re-applies the
		// current distance.
		ChangeZoom(autoZoomTargetDistance);
		prevTargetPosition = null;
		if (moveCompCallback != null)
		{
			moveCompCallback();
			// Cleared after the call, so each move reports completion at most once.
			moveCompCallback = null;
		}
		cameraEasing = null;
	}
}
