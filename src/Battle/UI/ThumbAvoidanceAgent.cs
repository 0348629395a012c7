/*
 * Places a battle thumbnail in UI space above its model's projected screen position and classifies
 * which screen region it occupies. The constructor assigns a sequential ID and, once SetConstants
 * finds the UI root, cameras and widget, calls Fetch. Fetch projects the model and sets
 * LocalPosition, which recomputes the bounds; unless the thumbnail is hidden, it then clamps the
 * position into the window and works out its PriorityArea. GetMovePoint eases the real transform
 * toward that target on each call. Cameras, viewport limits and window size are static, filled
 * once by the first agent that succeeds, and cleared with the ID counter by Dispose.
 */
namespace Battle.UI
{
	using System;
	using BattleModel;
	using UnityEngine;

	public class ThumbAvoidanceAgent
	{
		/// <summary>サムネイル用のオフセット</summary>
		private const int OFFSET_THUMBNAIL_Y = 76;
		private const float ThresholdOfDynamicMove = 10000;
		private const float MinThresholdOfDynamicMove = 4;

		private const float MoveDistThreshold = 0.00002f;
		private const float NearCameraDistanceScale  = 1.75f;

		/// <summary>
		/// Bit flags for the region a thumbnail falls in; the compound members let CheckArea test a
		/// whole side, e.g. Top matches either TopLeft or TopRight.
		/// </summary>
		[Flags]
		public enum PriorityArea
		{
			Undefine       = 0,
			InScreen       = 1 << 1,
			TopLeft        = 1 << 2,
			TopRight       = 1 << 3,
			BottomLeft     = 1 << 4,
			BottomRight    = 1 << 5,
			LeftTop        = 1 << 6,
			LeftBottom     = 1 << 7,
			RightTop       = 1 << 8,
			RightBottom    = 1 << 9,

			Top            = TopLeft | TopRight,
			Bottom         = BottomLeft | BottomRight,
			Left           = LeftTop | LeftBottom,
			Right          = RightTop | RightBottom,
			LeftRight      = Left | Right,
			TopBottom      = Top | Bottom,
		}

		public int FrameWeight;

		public bool IsCenter;
		public float DistanceFromCenterAgent;
		public Vector3 NormVecFromCenter;

		private int id;
		private GameObject cachedGameObject;
		private Transform cachedTransform;
		private UIWidget cachedWidget;
		private BattleUIThumbBase target;
		private BattleBasicModel model;
		private Vector3 localPosition;
		private Vector3 position;
		private Vector3 modelViewportPosition;

		private Bounds bounds;
		private PriorityArea area;

		private static int incrementCount = 0;//idは生成数に依存する

		public int ID
		{
			get
			{
				return this.id;
			}
		}

		public BattleUIThumbBase Target
		{
			get
			{
				return this.target;
			}
		}

		public Vector3 LocalPosition
		{
			get
			{
				return this.localPosition;
			}

			set
			{
				// Thumbnails sit on a flat UI plane, so depth is dropped, and every assignment
				// recomputes the bounds so they always match the position.
				value.z = 0;
				this.localPosition = value;

				this.CalcBounds(this.localPosition);
			}
		}

		public Vector3 ModelViewportPosition
		{
			get
			{
				return this.modelViewportPosition;
			}
		}

		public Bounds PositionBounds
		{
			get
			{
				return this.bounds;
			}
		}

		public UIWidget Widget
		{
			get
			{
				return cachedWidget ?? (cachedWidget = this.cachedGameObject.GetComponent<UIWidget>());
			}
		}

		public bool IsSelect
		{
			get
			{
				return this.target.CurrentDisplayMode == BattleUIThumbBase.DisplayMode.Extended;
			}
		}

		public bool IgnoreOverlap //重なり無視フラグ
		{
			get
			{
				return !this.target.isShowThumb;
			}
		}

		public Vector3 ModelPosition //モデルのポジション
		{
			get
			{
				return this.model.CenterPosition;
			}
		}
		public Vector3 ModelScreenPosition
		{
			get; private set;
		}

		private static BattleCamera battleCamera
		{
			get
			{
				return cachedBattleCamera ?? (cachedBattleCamera = mainCamera.GetComponent<BattleCamera>());
			}
		}

		private static Camera mainCamera
		{
			get
			{
				return cachedMainCamera ?? (cachedMainCamera = Camera.main);
			}
		}

		private Transform rootTransform
		{
			get
			{
				return cachedRootTransform ?? (cachedRootTransform = UISceneManager.Instance.Root.transform);
			}
		}

		/// <summary>
		/// Viewport-space limits shared by all agents; a zero offsetMaxRate doubles as the
		/// not-yet-computed marker checked in SetConstants.
		/// </summary>
		private static Vector2 offsetMaxRate = Vector2.zero;
		private static Vector2 offsetMinRate = Vector2.zero;

		private static Vector2 modelScreenOutJudgeMaxRate = Vector2.zero;
		private static Vector2 modelScreenOutJudgeMinRate = Vector2.zero;

		private static readonly Vector3 viewportToUIOffset = Vector3.one * 0.5f;

		private static float OffsetThumbnailViewpointY = 0f;
		private static BattleCamera cachedBattleCamera;
		private static Camera cachedMainCamera;
		private static Transform cachedRootTransform;

		private bool isNeedShowOutOfScreen 
		{
			get
			{
				return this.target.isShowThumb;
			}
		}

		/// <summary>
		/// Smoothing only runs while a battle is active and the thumbnail is shown; otherwise
		/// GetMovePoint returns the target directly.
		/// </summary>
		private bool isNeedAnimMove
		{
			get
			{
				return BattleBaseCtrl.Instance != null && BattleBaseCtrl.Instance.IsBattle && this.target.isShowThumb;
			}
		}

		private bool isOverMinThreshold
		{
			get
			{
				// Compares squared distance, so 4 means the transform is more than 2 units away
				// from the target.
				return Vector3.SqrMagnitude(this.LocalPosition - this.cachedTransform.localPosition) > MinThresholdOfDynamicMove;
			}
		}

		/// <summary>
		/// Precomputed window and camera figures: the reciprocals let FetchArea and CalcBounds
		/// multiply instead of divide, and ThresholdDot is the absolute y of the unit vector toward
		/// the window corner, e.g. 360 / 734.3 ≈ 0.49 for a 1280×720 window.
		/// </summary>
		private struct WindowInfo
		{
			public float Width;
			public float Height;
			public float HalfWidth;
			public float HalfHeight;
			public float HalfWidthRate;
			public float HalfHeightRate;
			public float ThresholdDot;

			public float CameraMoveDistance;
			public float CameraMoveDistanceRate;

			public WindowInfo(float width, float height, float cameraMinDistance, float cameraMaxDistance)
			{
				this.Width = width;
				this.Height = height;
				this.HalfWidth = width * 0.5f;
				this.HalfHeight = height * 0.5f;
				this.HalfWidthRate = 1f / this.HalfWidth;
				this.HalfHeightRate = 1f / this.HalfHeight;
				this.ThresholdDot = Mathf.Abs(Vector3.Dot(Vector3.up, new Vector3(this.HalfWidth, this.HalfHeight).normalized));

				this.CameraMoveDistance = cameraMaxDistance - cameraMinDistance;
				this.CameraMoveDistanceRate = 1f / this.CameraMoveDistance;
			}
		}

		/// <summary>
		/// Null until SetConstants reads the UI root panel; Fetch returns early while it is unset.
		/// </summary>
		private static WindowInfo? windowSize = null;

		public ThumbAvoidanceAgent(BattleUIThumbBase target, BattleBasicModel model)
		{
			this.target = target;
			this.model = model;
			this.cachedGameObject = target.gameObject;
			this.cachedTransform = target.transform;
			this.bounds = new Bounds(Vector3.zero, Vector3.zero);
			// IDs come from a static counter, so they follow creation order and restart at 0 after
			// Dispose.
			this.id = incrementCount;
			incrementCount++;

			if (this.SetConstants())
			{
				// Gives the widget a panel of its own when it has none, before the first Fetch.
				if (this.Widget.panel == null)
				{
					this.Widget.CreatePanel();
				}

				this.Fetch();
				this.cachedTransform.position = this.position;
			}
		}

		/// <summary>
		/// Resets every static cache and the ID counter, so the next agent recomputes cameras,
		/// limits and window size from scratch.
		/// </summary>
		public static void Dispose()
		{
			offsetMaxRate = Vector2.zero;
			offsetMinRate = Vector2.zero;
			modelScreenOutJudgeMaxRate = Vector2.zero;
			modelScreenOutJudgeMinRate = Vector2.zero;
			OffsetThumbnailViewpointY = 0f;
			cachedBattleCamera = null;
			cachedMainCamera = null;
			cachedRootTransform = null;
			windowSize = null;
			incrementCount = 0;
		}

		public static void ConvertToScreenFromWorld(ref Vector3 worldPos)
		{
			// Same projection as Fetch, including the thumbnail Y offset, but written back into
			// the argument. With a 1280×720 window, viewport (0.75, 0.5) minus 0.5 gives (0.25,
			// 0), scales to (320, 0) and ends at (320, 76). windowSize must already be set, since
			// Nullable.Value throws otherwise.
			var viewpos = battleCamera.camera.WorldToViewportPoint(worldPos);

			viewpos -= viewportToUIOffset;
			viewpos.x *= windowSize.Value.Width;
			viewpos.y *= windowSize.Value.Height;
			viewpos.z = 0;

			viewpos += new Vector3(0, OFFSET_THUMBNAIL_Y);

			worldPos.x = viewpos.x;
			worldPos.y = viewpos.y;
			worldPos.z = viewpos.z;
		}

		public Vector3 GetMovePoint()
		{
			// Outside battle or when hidden, the stored target is returned unchanged. Otherwise it
			// snaps within the tiny squared tolerance, moves halfway each call while the camera
			// moves, and else moves 4% per call beyond a squared distance of 4: from 0 toward 100
			// gives 4, then 7.84. Within 2 units and with a still camera, it returns the target
			// directly.
			var lpos = this.localPosition;

			if (this.isNeedAnimMove)
			{
				var distance = Vector3.SqrMagnitude(this.cachedTransform.localPosition - lpos);
				if (distance < MoveDistThreshold)
				{
					return lpos;
				}

				if (battleCamera.IsCameraMoving)
				{
					lpos = this.cachedTransform.localPosition * 0.5f + lpos * 0.5f;
				}
				else if (this.isOverMinThreshold)
				{
					lpos = this.cachedTransform.localPosition * 0.96f + lpos * 0.04f;
				}
			}

			return lpos;
		}

		public void Fetch()
		{
			if (!this.SetConstants())
			{
				return;
			}

			if (!windowSize.HasValue)
			{
				return;
			}

			// Viewport coordinates are re-centred on 0 and scaled to window units, so the window
			// centre is (0, 0); the thumbnail then sits OFFSET_THUMBNAIL_Y units above the model's
			// projected point.
			var viewpos = battleCamera.camera.WorldToViewportPoint(this.ModelPosition);

			viewpos -= viewportToUIOffset;
			viewpos.x *= windowSize.Value.Width;
			viewpos.y *= windowSize.Value.Height;
			viewpos.z = 0;

			this.ModelScreenPosition = viewpos;
			this.LocalPosition = this.ModelScreenPosition + new Vector3(0, OFFSET_THUMBNAIL_Y);


			// Hidden thumbnails keep the unclamped position, and their area keeps its previous
			// value.
			if (this.IgnoreOverlap)
			{
				return;
			}

			this.FetchScreen();
			this.FetchArea();
		}

		public void FetchScreen()
		{
			// Keeps the whole widget horizontally inside the window, and vertically uses a margin
			// of 35% of widget height at the bottom and 50% at the top. With 1280×720 and a 100×80
			// widget, x stays in [-590, 590] and y in [-332, 320].
			var halfWidth = windowSize.Value.HalfWidth;
			var halfHeight = windowSize.Value.HalfHeight;
			var halfThumbWidth = this.Widget.width * 0.5f;

			var lpos = this.LocalPosition;

			lpos.x = Mathf.Clamp(lpos.x, -halfWidth + halfThumbWidth, halfWidth - halfThumbWidth);
			lpos.y = Mathf.Clamp(lpos.y, -halfHeight + this.Widget.height * 0.35f, halfHeight - this.Widget.height * 0.5f);

			this.LocalPosition = lpos;
		}

		public bool IsInScreenLimit(Vector3 localPosition)
		{
			// Converts the local point to world space through this thumbnail's transform, projects
			// it with the current NGUI camera, and checks both viewport axes inclusively against
			// the static limits from SetConstants.
			var camera = UICamera.currentCamera;
			var viewpos = camera.WorldToViewportPoint(this.cachedTransform.TransformPoint(localPosition));

			return this.IsBetween(viewpos.x, ThumbAvoidanceAgent.offsetMinRate.x, ThumbAvoidanceAgent.offsetMaxRate.x)
				&& this.IsBetween(viewpos.y, ThumbAvoidanceAgent.offsetMinRate.y, ThumbAvoidanceAgent.offsetMaxRate.y);
		}

		public bool CheckArea(PriorityArea check)
		{
			// True when any bit is shared, so checking Left succeeds for LeftTop or LeftBottom;
			// checking Undefine always gives false.
			return !((this.area & check) == 0);
		}

		public void CalcBounds(Vector3 lpos)
		{
			if (this.rootTransform == null)
			{
				return;
			}

			// The bounds are centred on the position and scaled by a lerp factor of (range −
			// CameraDistanceValueFromMin) / range, which Mathf.Lerp clamps to 0..1. When that
			// value is 0, a 100×80 widget gets 175×140 bounds; at the full range it keeps 100×80.
			this.bounds.center = lpos;

			var distance = windowSize.Value.CameraMoveDistance - battleCamera.CameraDistanceValueFromMin;

			this.bounds.size = new Vector3(this.Widget.width, this.Widget.height) * Mathf.Lerp(1f, NearCameraDistanceScale, distance * windowSize.Value.CameraMoveDistanceRate);
		}

		private bool SetConstants()
		{
			// Returns false, leaving the static state untouched, until the UI root, main camera,
			// GUI camera, battle camera and widget all exist.
			var guiCamera = BattleBaseCtrl.Instance.GuiCamera;

			if (UISceneManager.Instance.Root == null)
			{
				return false;
			}

			if (mainCamera == null)
			{
				return false;
			}

			if (guiCamera == null)
			{
				return false;
			}

			if (battleCamera == null)
			{
				return false;
			}

			if (this.Widget == null)
			{
				return false;
			}

			// The limits are computed only once, from the first successful agent's widget size, so
			// later agents share those limits even if their widgets differ.
			if (ThumbAvoidanceAgent.offsetMaxRate == Vector2.zero)
			{
				var uiRoot = NGUIToolsAOE.GetUIRootComponent();
				// UI-unit sizes are divided by the root's pixelSizeAdjustment before
				// ScreenToViewportPoint converts them.
				var pos = new Vector3(0, OFFSET_THUMBNAIL_Y / uiRoot.pixelSizeAdjustment, 0);
				OffsetThumbnailViewpointY = guiCamera.ScreenToViewportPoint(pos).y;
				pos = new Vector3(
					guiCamera.pixelWidth - (this.Widget.width * 0.5f + 16 * 1) / uiRoot.pixelSizeAdjustment, 
					guiCamera.pixelHeight - (this.Widget.height * 0.5f + 48 + 10 * 1) / uiRoot.pixelSizeAdjustment, 
					0);

				ThumbAvoidanceAgent.offsetMaxRate = guiCamera.ScreenToViewportPoint(pos);

				pos = new Vector3(
					(this.Widget.width * 0.5f + 16 * 1) / uiRoot.pixelSizeAdjustment, 
					(this.Widget.height * 0.5f + 16 * 1) / uiRoot.pixelSizeAdjustment, 
					0);

				ThumbAvoidanceAgent.offsetMinRate = guiCamera.ScreenToViewportPoint(pos);


				pos = new Vector3(
					guiCamera.pixelWidth - (this.Widget.width + 16) / uiRoot.pixelSizeAdjustment, 
					guiCamera.pixelHeight - (this.Widget.height + 48 + 76) / uiRoot.pixelSizeAdjustment, 
					0);

				modelScreenOutJudgeMaxRate = guiCamera.ScreenToViewportPoint(pos);

				pos = new Vector3(
					(this.Widget.width + 16) / uiRoot.pixelSizeAdjustment, 
					0, 
					0);

				modelScreenOutJudgeMinRate = guiCamera.ScreenToViewportPoint(pos);
			}

			if (!windowSize.HasValue)
			{
				var uiRoot = NGUIToolsAOE.GetUIRootComponent();
				var panel = uiRoot.GetComponent<UIPanel>();

				var size = panel.GetWindowSize();

				windowSize = new WindowInfo(size.x, size.y, battleCamera.MinDistance, battleCamera.MaxDistance);
			}

			return true;
		}

		private Vector3 GetModelPositionAsViewpoint()
		{
			// Projects with the main camera rather than the battle camera; for a point behind the
			// camera (negative z), the whole viewport vector is negated.
			var viewpos = mainCamera.WorldToViewportPoint(this.model.CenterPosition);
			if (viewpos.z < 0)
			{
				viewpos = -viewpos;
			}

			return viewpos;
		}

		private void FetchArea()
		{
			// Marks InScreen when the position lies strictly inside the window shrunk by a full
			// widget size on every side. Otherwise the quadrant comes from the signs, with zero
			// counted as right or top.
			this.area = PriorityArea.Undefine;

			var halfWidth = windowSize.Value.HalfWidth;
			var minw = -halfWidth + this.Widget.width;
			var maxw = halfWidth - this.Widget.width;

			var halfHeight = windowSize.Value.HalfHeight;
			var minh = -halfHeight + this.Widget.height;
			var maxh = halfHeight - this.Widget.height;

			var xPos = this.localPosition.x;
			var yPos = this.localPosition.y;

			if (minw < xPos && xPos < maxw && 
				minh < yPos && yPos < maxh)
			{
				this.area |= PriorityArea.InScreen;
				return;
			}

			var xRate = localPosition.x * windowSize.Value.HalfWidthRate;
			var yRate = localPosition.y * windowSize.Value.HalfHeightRate;

			// The position's direction from the centre is compared with the window diagonal, so
			// this absolute y component decides between top/bottom and left/right.
			var yMovement = Mathf.Abs(Vector3.Dot(Vector3.up, new Vector3(xPos, yPos).normalized));

			// With 1280×720 and a 100×80 widget, (600, 350) gives 0.504 > 0.49, so TopRight; (620,
			// 100) gives 0.16, so RightTop.
			if (xRate < 0)
			{
				if (yRate < 0)
				{
					this.area |= yMovement > windowSize.Value.ThresholdDot ? PriorityArea.BottomLeft : PriorityArea.LeftBottom;
				}
				else
				{
					this.area |= yMovement > windowSize.Value.ThresholdDot ? PriorityArea.TopLeft : PriorityArea.LeftTop;
				}
			}
			else
			{
				if (yRate < 0)
				{
					this.area |= yMovement > windowSize.Value.ThresholdDot ? PriorityArea.BottomRight : PriorityArea.RightBottom;
				}
				else
				{
					this.area |= yMovement > windowSize.Value.ThresholdDot ? PriorityArea.TopRight : PriorityArea.RightTop;
				}
			}
		}

		private bool IsBetween(float value, float min, float max)
		{
			return min <= value && value <= max;
		}
	}
}
