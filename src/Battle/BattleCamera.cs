/*
 * Runs the battle map camera on top of MapCamera. While enabled it subscribes to EasyTouch
 * gestures and turns taps, swipes and pinches into selection, scrolling, zoom, build-area dragging
 * and manual hero steering. The selection lives in the static CurrentPickedupObject. Each Update,
 * while something is selected and no hero swipe is running, the camera follows it with an upward
 * offset that shrinks as the camera zooms out. SwipeStart decides whether a drag steers a hero
 * (isSwipingHero), moves a build area or scrolls the map, and Swipe and SwipeEnd act on that
 * decision.
 */
using UnityEngine;

namespace Battle
{
	public class BattleCamera : MapCamera
	{
		#region Constants
		/// <summary>
		/// Speed passed to MoveForTarget each frame while the camera follows the selected object.
		/// </summary>
		private const int CAMERA_TRACING_SPEED = 200;
		private const float SCROLL_SPEED = 0.0375f;		// 画面上をドラッグした時のスクロールスピード

		/// <summary>
		/// Applied in Awake; it is twice MaxDistance.
		/// </summary>
		private const float CAMERA_FAR_CLIP = 5000.0f;
		#endregion

		#region Objects
		/// <summary>
		/// 現在指や、クリック操作等で選択されているオブジェクト
		/// </summary>
		public static DisplayObject CurrentPickedupObject { get; private set; }
		/// <summary>
		/// Receives the outgoing selection just before SendTapMessageToDisplayObject or
		/// SelectedPickupObject replaces it.
		/// </summary>
		private static DisplayObject prevPickedupObject;
		/// <summary>
		/// Object that SnapNearestTarget highlighted last, so it can be released when a different
		/// one becomes nearest.
		/// </summary>
		private static DisplayObject prevNearestTarget;
		#endregion

		#region Variables
		/// <summary>
		/// Set at swipe start when the drag begins on or near a hero. Cleared at swipe end or by
		/// PauseSwipe with deselect. While it is true, Update stops following the selection and
		/// Swipe steers the hero.
		/// </summary>
		private bool isSwipingHero;
		/// <summary>
		/// Computed in Awake as (2500 - 750) / 300, about 5.83. Each pinch delta is multiplied by
		/// it so a pinch covers the whole zoom range.
		/// </summary>
		private float pinchDeltaAdjustRate;
		/// <summary>
		/// Reset by TouchCheckBuildArea on every tap and swipe start. Non-null means the gesture
		/// began on a build area, so swipes drag that area.
		/// </summary>
		private Battle.UI.BuildAreaObject buildAreaObject;
		/// <summary>
		/// Keeps the EasyTouch handlers from being subscribed twice, which would run each gesture
		/// handler twice.
		/// </summary>
		private bool isAttachedEasyTouchEvent;
		/// <summary>
		/// Set after a pinch has been passed to the base class; cleared on touch-up and swipe end.
		/// </summary>
		private bool isPinching;
		/// <summary>
		/// Squared tap radius, so distance tests can compare against SqrMagnitude without a square
		/// root.
		/// </summary>
		private float unitTapCircleNearRadiusSqr;
        #endregion

        #region DefaultProperty
        /// <summary>
        /// The default equals MaxDistance. The 750 to 2500 range also drives GetMoveCameraOffset
        /// and pinchDeltaAdjustRate.
        /// </summary>
        public override float DefaultDistance {
			get { return 2500f; }
		}

		public override float MinDistance {
			get { return 750f; }
		}

		public override float MaxDistance {
			get { return 2500f; }
		}

		public override float DefaultShadowDistance {
			get { return 3000f; }
		}

		public override float MinShadowDistance {
			get { return 2400f; }
		}

		public override float MaxShadowDistance {
			get { return 3000f; }
		}
		#endregion

		#region Properties
		/// <summary>
		/// カメラを動かしているかのフラグ(自動移動含む)
		/// </summary>
		public bool IsCameraMoving
		{
			// A build area keeps this true after the drag ends, until the next tap or swipe start
			// clears buildAreaObject in TouchCheckBuildArea.
			get { return inertiaStatus != InertiaStatus.Stop || canUpdatePosition || isPinching || buildAreaObject != null; }
		}
		
		/// <summary>
		/// カメラズーム距離値が、最小値からどの程度の値であるか
		/// </summary>
		public float CameraDistanceValueFromMin
		{
			// Zero when fully zoomed in; for example, a CameraDistance of 1000 gives 250.
			get { return CameraDistance - MinDistance; }
		}
		
		public bool IsSwipingHero
		{
			get { return isSwipingHero; }
		}

		protected override float CameraSpeedDown
		{
			get { return 0.875f; }
		}

		protected override Rect? GetMovableRegion
		{
			get
			{
				// The region is built from the map size on the first read and then cached in
				// movableRegion.
				if(!movableRegion.HasValue)
				{
					SetMapMovableRegion();
				}
				return movableRegion;
			}
		}

		public float UnitTapCircleNearRadiusSqr
		{
			get { return unitTapCircleNearRadiusSqr; }
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Returns false while no BattleBaseCtrl exists. The gesture handlers check this first,
		/// except TouchUp; SwipeEnd checks it only after clearing isPinching.
		/// </summary>
		public bool CanReceiveInput()
		{
			if(BattleBaseCtrl.Instance == null)
			{
				return false;
			}
			return BattleBaseCtrl.Instance.CanReceiveInput();
		}

		/// <summary>
		/// Deselects by routing null through the tap path, which calls OnDeviateOutOfSelect on the
		/// current selection.
		/// </summary>
		public void SendDeviateMessageToDisplayObject()
		{
			SendTapMessageToDisplayObject(null);
		}

		/// <summary>
		/// Tapping the current selection only re-raises its tap (for a hero with no ring menu
		/// open). Dead objects are ignored. Otherwise the old selection is released, the new one
		/// gets OnSimpleTap, and a player Hero or MilitaryCenter is reported to the footer by its
		/// ModelKey. Null clears the selection.
		/// </summary>
		public void SendTapMessageToDisplayObject(DisplayObject displayObject)
		{
			// Also matches null == null, so deselecting with nothing selected does nothing.
			if(displayObject == CurrentPickedupObject)
			{
				if(displayObject != null && displayObject is Hero && Battle.UI.HeroRingMenu.Menu == null)
				{
					displayObject.OnSimpleTap();	//ヒーローを一回クリックすると、リングを表示
				}
				return;
			}
			
			//死んでる場合はセットしない
			if(displayObject != null && displayObject.ModelAdaptor.BattleDataModel.ParameterModel.IsDead)
			{
				return;
			}

			prevPickedupObject = CurrentPickedupObject;

			if(prevPickedupObject != null)
			{
				prevPickedupObject.OnDeviateOutOfSelect();
			}

			CurrentPickedupObject = displayObject;
			if(CurrentPickedupObject == null){
				return;
			}
			CurrentPickedupObject.OnSimpleTap();
			//味方のグループはBattleUIFooterに配置されたボタンからのアクセスのみ許可する
			if(CurrentPickedupObject.ModelAdaptor.IsPlayerGroup())
			{
				if(CurrentPickedupObject is Hero)
				{
					Battle.UI.BattleUIFooter.Instance.OnSelectHero(CurrentPickedupObject.ModelAdaptor.BattleDataModel.ModelKey);
				}
				else if (CurrentPickedupObject is MilitaryCenter)
				{
					Battle.UI.BattleUIFooter.Instance.OnSelectBuilding(CurrentPickedupObject.ModelAdaptor.BattleDataModel.ModelKey);
				}
			}
		}

		/// <summary>
		/// オブジェクトが指定しのUI位置よりもOverした場合
		/// 再度指定フラグ距離分戻る
		/// 背景のサイズに合わせるための処理
		/// </summary>
		/// <param name="target"></param>
		public void MoveForOverTarget(Vector3 target, float offsetPixel) {
			// 画面サイズとUI上のピクセル単位を考慮
			UIRoot uiRoot = NGUIToolsAOE.GetUIRoot().GetComponent<UIRoot>();
			// Converts offsetPixel from NGUI units to screen pixels. For example, with
			// manualHeight 640 on a 1280-pixel-tall screen, 130 becomes 260.
			offsetPixel *= (float)Screen.height / (float)uiRoot.manualHeight;
			// 設定したピクセル単位から計算
			Vector3 convertBedoreWorldPos = this.camera.WorldToScreenPoint(target);
			// The target is shifted up on screen; ScreenToWorldPoint then maps it back at the same
			// screen depth.
			Vector3 convertAfterWorldPos = convertBedoreWorldPos + new Vector3(0.0f, offsetPixel, 0.0f);
			// ピクセル単位からワールド単位で表記
			Vector3 upTargetWorldPos = this.camera.ScreenToWorldPoint(convertAfterWorldPos);
			// XとZ軸のベクトルは無視する
			Vector3 upTargetPixelOffset = Vector3.Project ((upTargetWorldPos - target), new Vector3(1.0f, 0.0f, 1.0f));
			// アップ4倍の為Y軸の値を多くする
			upTargetPixelOffset *= 4.0f;
			// Called from Update every frame while something is selected. The offset is the
			// shifted point projected onto the (1,0,1) ground diagonal, times four.
			MoveForTarget(target + upTargetPixelOffset, CAMERA_TRACING_SPEED, null, true, false);
		}

		/// <summary>
		/// Battleカメラのズーム距離に合わせて
		/// デフォルトから何ピクセル分上にカメラに写すか取得
		/// *カメラは移動しない
		/// </summary>
		/// <returns></returns>
		public int GetMoveCameraOffset(DisplayObject displayObj) {
			// Zoom as a 0..1 fraction; for example, a CameraDistance of 1625 gives 0.5.
			float currentCameraDistance = Mathf.InverseLerp(MinDistance, MaxDistance, CameraDistance);
			// MilitaryCenter uses 60 to 30 pixels and every other object uses 130 to 100, going
			// from closest zoom to farthest.
			float defaultVecValue   = displayObj is MilitaryCenter ? 60.0f : 130.0f;
			float minVecValue       = displayObj is MilitaryCenter ? 30.0f : 100.0f;

			// A hero at fraction 0.5 gets Lerp(130, 100, 0.5) = 115 pixels.
			return Mathf.RoundToInt(Mathf.Lerp((float)defaultVecValue, (float)minVecValue, (float)currentCameraDistance));
		}

		/// <summary>
		/// Does nothing without an EasyTouch instance and writes the flag only when it changes.
		/// Build-area drags turn NGUI mode off; PauseSwipe turns it back on.
		/// </summary>
		public static void EnableNgui (bool isEnable)
		{
			if (EasyTouch.instance == null)
			{
				return;
			}

			if (EasyTouch.instance.enabledNGuiMode == isEnable)
			{
				return;
			}

			EasyTouch.instance.enabledNGuiMode = isEnable;
		}

		#endregion

		#region UnityMethod
		public override void Awake()
		{
			this.GetComponent<Camera>().farClipPlane = BattleCamera.CAMERA_FAR_CLIP;
			buildAreaObject = null;
			pinchDeltaAdjustRate = (MaxDistance - MinDistance) / 300.0f;
					
			// A radius of 50 scaled by a permillion-rate constant, then squared. For example, a
			// rate of 1.2 gives 60, stored as 3600.
			unitTapCircleNearRadiusSqr = (float)(50.0
											* DataModel.Permillion.ToRate(Model.Instance.D.Constant.BATTLE_SWIPE_CTRL_CUSTOM_FOCUS_RATE));
			unitTapCircleNearRadiusSqr *= unitTapCircleNearRadiusSqr;
			base.Awake();
		}

		/// <summary>
		/// Subscription follows enablement: OnEnable attaches the handlers and OnDisable detaches
		/// them.
		/// </summary>
		public override void OnEnable()
		{
			AttachEasyTouchEvent();
		}
		
		public void AttachEasyTouchEvent()
		{
			if(isAttachedEasyTouchEvent) {
				return;
			}
			isAttachedEasyTouchEvent = true;

			EasyTouch.On_SimpleTap += HandleEasyTouchOn_SimpleTap;
			EasyTouch.On_TouchStart += HandleEasyTouchOn_TouchStart;
			EasyTouch.On_TouchUp += HandleEasyTouchOn_TouchUp;
			EasyTouch.On_PinchIn += HandleEasyTouchOn_PinchIn;
			EasyTouch.On_PinchOut += HandleEasyTouchOn_PinchOut;
			EasyTouch.On_SwipeStart += HandleEasyTouchOn_SwipeStart;
			EasyTouch.On_Swipe += HandleEasyTouchOn_Swipe;
			EasyTouch.On_SwipeEnd += HandleEasyTouchOn_SwipeEnd;
		}

		public override void OnDisable()
		{
			DetachEasyTouchEvent();
		}

		public void DetachEasyTouchEvent()
		{
			if(isAttachedEasyTouchEvent == false) {
				return;
			}
			isAttachedEasyTouchEvent = false;

			// For OnDisable : RemoveEvent
			EasyTouch.On_SimpleTap -= HandleEasyTouchOn_SimpleTap;
			EasyTouch.On_TouchStart -= HandleEasyTouchOn_TouchStart;
			EasyTouch.On_TouchUp -= HandleEasyTouchOn_TouchUp;
			EasyTouch.On_PinchIn -= HandleEasyTouchOn_PinchIn;
			EasyTouch.On_PinchOut -= HandleEasyTouchOn_PinchOut;
			EasyTouch.On_SwipeStart -= HandleEasyTouchOn_SwipeStart;
			EasyTouch.On_Swipe -= HandleEasyTouchOn_Swipe;
			EasyTouch.On_SwipeEnd -= HandleEasyTouchOn_SwipeEnd;
		}

		public override void Update ()
		{
			base.Update ();
			if(CurrentPickedupObject != null)
			{
                UpdateCameraPosition();
			}
		}

		/// <summary>
		/// Unsubscribes without checking the flag. Removing a handler that is not subscribed is a
		/// no-op for C# events, so this also works after OnDisable.
		/// </summary>
		private void OnDestroy()
		{
			// For OnDisable : RemoveEvent
			EasyTouch.On_SimpleTap -= HandleEasyTouchOn_SimpleTap;
			EasyTouch.On_TouchStart -= HandleEasyTouchOn_TouchStart;
			EasyTouch.On_TouchUp -= HandleEasyTouchOn_TouchUp;
			EasyTouch.On_PinchIn -= HandleEasyTouchOn_PinchIn;
			EasyTouch.On_PinchOut -= HandleEasyTouchOn_PinchOut;
			EasyTouch.On_SwipeStart -= HandleEasyTouchOn_SwipeStart;
			EasyTouch.On_Swipe -= HandleEasyTouchOn_Swipe;
			EasyTouch.On_SwipeEnd -= HandleEasyTouchOn_SwipeEnd;
		}
		#endregion

		#region EasyTouchCallback
		/// <summary>
		/// The build area is checked first and consumes the tap. Enemy picks return early and leave
		/// the selection unchanged. An empty pick deselects.
		/// </summary>
		public void HandleEasyTouchOn_SimpleTap(Gesture gesture)
		{
			if (!CanReceiveInput())
			{
				return;
			}


			//建築エリア
			if(TouchCheckBuildArea(gesture.startPosition)) {
				return;
			}
			
			// 指でタップが出来るように、大分判定を広げました
			PickupDisplayObject pickupResult = PickupObject(LayerConst.BuildingMask | LayerConst.CharacterMask, gesture.startPosition, false);
			
			DisplayObject currentPickup = pickupResult.Pickup;
			// 建物と味方のユニット以外は選択されないようにします
			if (currentPickup != null && !currentPickup.ModelAdaptor.IsPlayerGroup()) {
				return;
			}
			SendTapMessageToDisplayObject(currentPickup);

			// The touch effect shows on empty taps, or when the picked object's layer is neither
			// Building nor Character.
			if(currentPickup == null || (currentPickup.CachedGameObject.layer != LayerConst.Building && currentPickup.CachedGameObject.layer != LayerConst.Character))
			{
				ShowTouchEffect(gesture.position);
			}
			
			Battle.UI.BattleUIAllChangelAI.Hide();
		}

		/// <summary>
		/// Clears the pinch flag even when input is blocked, so IsCameraMoving cannot stay true.
		/// </summary>
		public override void HandleEasyTouchOn_TouchUp (Gesture gesture)
		{
			isPinching = false;
			base.HandleEasyTouchOn_TouchUp (gesture);
		}
		
		public override void HandleEasyTouchOn_SwipeEnd(Gesture gesture)
		{
			isPinching = false;
			if (!CanReceiveInput())
			{
				return;
			}

			// Ending a manual hero swipe promotes a live pickup target to ManualTarget, commits
			// the move anchor, closes the cursors and then deselects the hero.
			if(isSwipingHero && !Battalion.IsAutoMode) {
				Hero currentHero = (CurrentPickedupObject as Hero);
				if(currentHero != null) {
					if(currentHero.HasPickupTarget && !currentHero.HeroModel.ParameterModel.IsDead) {
						currentHero.ManualTarget = currentHero.PickupTarget;
						currentHero.DecideTarget();
						currentHero.PickupTarget = null;
					}
					currentHero.DecideMoveAnchor();
					BattleUITargetCursor.CloseAll();
				}
				isSwipingHero = false;
				SendDeviateMessageToDisplayObject();
			}
			base.HandleEasyTouchOn_SwipeEnd (gesture);
		}
		
		public override void HandleEasyTouchOn_PinchIn(Gesture gesture)
		{
			if (!CanReceiveInput())
			{
				return;
			}

			// Scaled before the base handler applies the zoom.
			gesture.deltaPinch *= pinchDeltaAdjustRate;
			base.HandleEasyTouchOn_PinchIn(gesture);
			isPinching = true;
		}

		public override void HandleEasyTouchOn_PinchOut(Gesture gesture)
		{
			if (!CanReceiveInput())
			{
				return;
			}

			gesture.deltaPinch *= pinchDeltaAdjustRate;
			base.HandleEasyTouchOn_PinchOut(gesture);
			isPinching = true;
		}

		public override void HandleEasyTouchOn_SwipeStart(Gesture gesture)
		{
			if (!CanReceiveInput())
			{
				return;
			}

			base.HandleEasyTouchOn_SwipeStart(gesture);

			//お城建築と胸部
			if(TouchCheckBuildArea(gesture.startPosition, false)) {
				return;
			}

			bool isPreviousPickedupTarget = false;
			Vector3 prevPositionOnGround = Vector3.zero;
			if(Battle.UI.RingMenuBase.Current != null && Battle.UI.RingMenuBase.Current.IsSelectedNguiModeOff || buildAreaObject != null)
			{
				EnableNgui(false);
			}

			// The current selection is released visually. For a live player hero, its ground
			// position is kept to test whether the swipe starts on it.
			if(CurrentPickedupObject != null) {
				isPreviousPickedupTarget = (CurrentPickedupObject is Hero)
										&& CurrentPickedupObject.ModelAdaptor.IsPlayerGroup()
										&& !CurrentPickedupObject.ModelAdaptor.BattleDataModel.ParameterModel.IsDead;
				if(isPreviousPickedupTarget) {
					prevPositionOnGround = CurrentPickedupObject.ModelPosition;
				}
				DisplayObject backup = CurrentPickedupObject;
				CurrentPickedupObject.OnDeviateOutOfSelect();
				if(isPreviousPickedupTarget) {
					SelectedPickupObject(backup);
				}
			}

			// Starting within 100 world units (square root of 10000) of that hero steers it.
			// Otherwise the player character under the finger becomes the selection, and a miss
			// clears it so the drag scrolls.
			if(isPreviousPickedupTarget
				&& (Vector3.SqrMagnitude(ScreenPointToGroundPoint(gesture.startPosition) - prevPositionOnGround) < 10000.0f)) {
				isSwipingHero = true;
			} else {
				PickupDisplayObject hitObjectData = PickupObject (LayerConst.CharacterMask, gesture.startPosition, true);
				DisplayObject pickupTarget = hitObjectData.Pickup;
				SelectedPickupObject (pickupTarget);
				if (pickupTarget is Hero) {
					isSwipingHero = true;
				}
			}


			if (CurrentPickedupObject != null) {
				Hero currentHero = CurrentPickedupObject as Hero;
				// StartSwipe runs only for player heroes outside auto mode.
				if (currentHero != null && !Battalion.IsAutoMode && currentHero.ModelAdaptor.IsPlayerGroup ()) {
					currentHero.StartSwipe();
				}
			}

			Battle.UI.BattleUIAllChangelAI.Hide();
		}
		
		public override void HandleEasyTouchOn_Swipe(Gesture gesture)
		{
			if (!CanReceiveInput())
			{
				return;
			}

			// マルチタッチはズーム操作になるので、この処理は無視
			if(gesture.touchCount > 1)
			{
				return;
			}

			// 建物を建てる時に抜けるのでここで防ぐ
			if(buildAreaObject != null && EasyTouch.instance != null && EasyTouch.instance.enabledNGuiMode)
			{
				return;
			}

			// The base handler runs before the branches below pick what the drag controls.
			base.HandleEasyTouchOn_Swipe(gesture);

			//お城建築なら
			if(buildAreaObject != null)
			{
				Vector3 updatePositon = ScreenPointToGroundPoint(gesture.position);
				// The build area follows the finger, snapped and clamped by SwipeBuildArea.
				SwipeBuildArea(updatePositon);

				if (IsAutoScrollArea(gesture, 0.3f, buildAreaObject.CachedTransform.position))
				{
					// Near the screen area that IsAutoScrollArea tests, the camera scrolls along
					// with the drag, clipped to the movable region.
					CachedTransform.localPosition = ClipPosition(ConvWorldToLocal(MoveAutoScroll(gesture, 0.05f, true)));
				}
			}
			//ヒーローを指定してなかったら
			else if(CurrentPickedupObject == null && !isSwipingHero)
			{
				// Map scrolling happens only when nothing is selected and no hero swipe is active.
				Scroll(gesture);
				//英雄を指定（味方・敵に限りませんよ）し、かつオートモードでなかったら
			}
			else if(Battalion.IsAutoMode) {
				// オートの時は、この処理を無視
			}
			else if(CurrentPickedupObject == null) {
				// 何もしない
			}else
			if(!CurrentPickedupObject.ModelAdaptor.IsPlayerGroup ())
			{
			}
			else {
				if(CurrentPickedupObject.ModelAdaptor.BattleDataModel.ParameterModel.IsDead) {
                    // スワイプを一時停止しているけど、ターゲットカーソルは初期時点で出ているので、
                    // 死んでいるユニットの時は、ターゲットカーソルは表示しない
                    PauseSwipe(false);	// 選択状態を維持する
                    return;
				}
				
				// Reached only for a live player-group selection outside auto mode.
				SetManualMoving(gesture);
			}
		}

		/// <summary>
		/// Does nothing unless a hero swipe is active outside auto mode. With isDevidateSelect
		/// false, isSwipingHero stays set but the selection becomes null, so later Swipe events hit
		/// the empty branch until SwipeEnd resets the flag.
		/// </summary>
		public void PauseSwipe(bool isDevidateSelect = true)
		{
			if(isSwipingHero == false || Battalion.IsAutoMode) {
				return;
			}
			
			EnableNgui(true);
			Hero hero = CurrentPickedupObject as Hero;
			if(hero != null) {
				hero.PickupTarget = null;
			}
            BattleUITargetCursor.ForceCloseAll(true);
			
			if(isDevidateSelect) {
				isSwipingHero = false;
				SendDeviateMessageToDisplayObject();
			}
			
			if(hero != null) {
				hero.CancelSwipe();
			}
			// Cleared directly, so the tap path's notifications are not repeated and the camera
			// stops following.
			CurrentPickedupObject = null;
		}

		public void StopSwipeCtrl(Hero target)
		{
			// Acts only on the hero being swiped. It drops its target and the selection but leaves
			// isSwipingHero set for SwipeEnd.
			if(!isSwipingHero || Battalion.IsAutoMode || CurrentPickedupObject == null) {
				return;
			}
			if(target != CurrentPickedupObject) {
				return;
			}

			target.PickupTarget = null;
			BattleUITargetCursor.ForceCloseAll(true);

			CurrentPickedupObject = null;
		}
		
		#endregion
		
		#region CustomMethod
		/// <summary>
		/// Runs every frame while something is selected and does nothing during a hero swipe,
		/// whatever the selection's type.
		/// </summary>
		private void UpdateCameraPosition() {
			// 英雄の時はスワイプをしていない時だけ
			// 建物の時はスワイプを無視してカメラ移動
			if(isSwipingHero) return;
					
				// 何ピクセル上を見るか
				int vecPixel = GetMoveCameraOffset(CurrentPickedupObject);
				
				// 上にフラグ分多く表示されるようにする
				MoveForOverTarget(CurrentPickedupObject.ModelAdaptor.Position, vecPixel);
		}

		private void SnapNearestTarget(Gesture gesture)
		{
			Vector3 location = ScreenPointToGroundPoint(gesture.position);
			
			// Searches 40 world units around the finger's ground point.
			DisplayObject target = DisplayObject.FindNearestTargetableObject(location, 40.0f, false);
			if(prevNearestTarget != null && prevNearestTarget != target) {
				prevNearestTarget.OnDeviateOutOfSelect();
			}
			if(target != null) {
				target.OnSimpleTap();
			}
			prevNearestTarget = target;
		}

		/// <summary>
		/// Steers only heroes in FreeMode. Each call may change the hero's PickupTarget and adds
		/// one move anchor at the finger's ground position.
		/// </summary>
		private void SetManualMoving(Gesture gesture)
		{

			Hero targetHero = CurrentPickedupObject as Hero;
			if(targetHero == null) {
				return;
			}
			
			if(targetHero.HeroAI != Hero.HeroAIGroupID.FreeMode) {
				return;
			}
			
			if(BattleUITargetCursor.IsOpenAll == false) {
				BattleUITargetCursor.OpenAll();
			}
			
			Vector3 positionOnGround = ScreenPointToGroundPoint(gesture.position);
			float unitCircleRadiusSq = unitTapCircleNearRadiusSqr;
			
			DisplayObject prevTarget = targetHero.PickupTarget;
			// While the finger stays within the radius of the current target, the target is kept
			// and no anchor is added.
			if(CheckPickupObjectDistance(prevTarget, positionOnGround, unitCircleRadiusSq, true)) {
				return;
			}
			
			UnityEngine.Ray ray = Camera.main.ScreenPointToRay(new Vector3(gesture.position.x, gesture.position.y));
			// The ray looks only at enemy units, enemy buildings and path colliders.
			PickupDisplayObject hitObjectData = SelectCurrentPickedupObject(LayerConst.EnemyCharacterMask
			                                                       | LayerConst.EnemyBuildingMask
			                                                       | LayerConst.PathCollisionMask, ray, false);
			targetHero.ManualMovePosition = positionOnGround;
			
			// Only a path collider was hit. The anchor is added as fixed, and the target is
			// dropped once the finger leaves its radius.
			if(hitObjectData.IsHitOnly)
			{
				targetHero.AddMoveAnchor(positionOnGround, true);
				if(CheckPickupObjectDistance(prevTarget, positionOnGround, unitCircleRadiusSq, false)) {
					CheckNearCursor(targetHero, positionOnGround);
				}
				return;
			}
			
			bool isFixed = false;
			DisplayObject newTarget = hitObjectData.Pickup;
			if(newTarget == null)
			{
				targetHero.ForceCancelPickup();
				BattleUITargetCursor.CheckNearSwipePosition(positionOnGround);
			}
			else
			{
				// Only enemies visible to the hero's group can be targeted. A MilitaryCenter locks
				// at once and makes the anchor fixed.
				if(!newTarget.ModelAdaptor.IsPlayerGroup() && newTarget.ModelAdaptor.BattleDataModel.IsWithinEyesight(targetHero.ModelAdaptor.GroupId))
				{
					if(newTarget is MilitaryCenter)
					{
						targetHero.PickupTarget = newTarget;
						isFixed = true;
					}
					else if(newTarget != targetHero.PickupTarget)
					{
						Vector3 targetPos = newTarget.ModelAdaptor.CenterPosition;
						// Other units need the finger within the custom radius when
						// IsNearSwipePosition is true, and otherwise within 2500, which is 50
						// units.
						unitCircleRadiusSq = newTarget.IsNearSwipePosition
												? unitTapCircleNearRadiusSqr : 2500.0f;
						if(Vector3.SqrMagnitude(positionOnGround - targetPos) > unitCircleRadiusSq)
						{
							CheckNearCursor(targetHero, positionOnGround);
						}
						else
						{
							targetHero.PickupTarget = newTarget;
						}
					}
				}
			}
			
			targetHero.AddMoveAnchor(positionOnGround, isFixed);
		}
		
		private void CheckNearCursor(Hero currentHero, Vector3 groundPosition)
		{
			currentHero.ForceCancelPickup();
			BattleUITargetCursor.CheckNearSwipePosition(groundPosition);
		}
		
		/// <summary>
		/// Null targets and MilitaryCenter targets return false in both modes. As a result a
		/// building target is never held by the within-test and never dropped by the outside-test.
		/// For example, a squared distance of 3000 against 3600 is within.
		/// </summary>
		private bool CheckPickupObjectDistance(DisplayObject currentPickup,
		                                       Vector3 groundPosition, float checkDistanceSqr, bool isWithin)
		{
			if(currentPickup == null || currentPickup is MilitaryCenter) {
				return false;
			}

			float controlDistanceSqr = Vector3.SqrMagnitude(groundPosition - currentPickup.ModelAdaptor.CenterPosition);
			
			if(isWithin) {
				return (controlDistanceSqr <= checkDistanceSqr);
			}
			return(controlDistanceSqr > checkDistanceSqr);
		}

		/// <summary>
		/// Pickup is the chosen live object. IsHitOnly is true only when a building or path
		/// collider without a DisplayObject was hit and nothing was picked.
		/// </summary>
		private struct PickupDisplayObject
		{
			public DisplayObject Pickup;
			public bool IsHitOnly;
			
			public PickupDisplayObject(DisplayObject pickup, bool isHitOnly)
			{
				Pickup = pickup;
				IsHitOnly = isHitOnly;
			}
		}
		
		private PickupDisplayObject PickupObject(int layerMask, Vector2 screenPoint, bool playerOnly = false)
		{
			UnityEngine.Ray ray = Camera.main.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y));
			PickupDisplayObject hitObjectData = SelectCurrentPickedupObject(layerMask, ray, playerOnly);
			return hitObjectData;
		}
		
		/// <summary>
		/// Each hit resolves to a DisplayObject on the collider or its parent. Hits without one
		/// only raise the path flag. Off-group objects (when playerOnly is set) and dead objects
		/// are skipped. The winner is the one whose localPosition is closest to the camera's.
		/// </summary>
		private PickupDisplayObject SelectCurrentPickedupObject(int layerMask, UnityEngine.Ray ray, bool playerOnly = false)
		{
			DisplayObject nearestObject = null;
			float nearestDistanceSqr = float.MaxValue;
			UnityEngine.RaycastHit[] hits = UnityEngine.Physics.RaycastAll(ray, Mathf.Infinity, layerMask);
			bool isPathCollision = false;
			int pathCollisionMask = LayerConst.BuildingMask | LayerConst.PathCollisionMask;
			
			foreach(UnityEngine.RaycastHit hit in hits)
			{
				UnityEngine.GameObject hitObject = hit.collider.gameObject;
				DisplayObject hitDisplayObject = hitObject.GetComponent<DisplayObject>();
				if(hitDisplayObject == null) {
					UnityEngine.Transform parentInfo = hitObject.transform.parent;
					if(parentInfo != null) {
						hitDisplayObject = parentInfo.gameObject.GetComponent<DisplayObject>();
					}
				}
				
				if(hitDisplayObject == null)
				{
					if(!isPathCollision) {
						// A layer bit test; for example, layer 9 checks bit 512.
						isPathCollision = (pathCollisionMask & (1 << hitObject.layer)) != 0;
					}
					continue;
				}
				
				if(playerOnly && !hitDisplayObject.ModelAdaptor.IsPlayerGroup()) {
					continue;
				}
				
				//死んでる場合は選択しない
				if(hitDisplayObject.ModelAdaptor.BattleDataModel.ParameterModel.IsDead) {
					continue;
				}
				
				// カメラに一番近いオブジェクトを選択
				float distanceSqr = Vector3.SqrMagnitude(CachedTransform.localPosition - hitDisplayObject.CachedTransform.localPosition);
				if(nearestDistanceSqr > distanceSqr) {
					nearestObject = hitDisplayObject;
					nearestDistanceSqr = distanceSqr;
				}
			}
			
			// If the winner refuses pickup, both fields come back empty.
			if(nearestObject != null && !nearestObject.EnablePickup()) {
				return new PickupDisplayObject(null, false);
			}
			
			return new PickupDisplayObject(nearestObject, isPathCollision && nearestObject == null);
		}
		
		// isOutsideAreaTouchClose : 建築エリア以外タッチした時にビルドリングメニューを消すのか消さないのかどうか
		private bool TouchCheckBuildArea(Vector2 touchPoint ,bool isOutsideAreaTouchClose = true)
		{
			// Reset on every call, so a gesture that starts off the build area ends the drag
			// state.
			buildAreaObject = null;
			UnityEngine.Ray ray = Camera.main.ScreenPointToRay(new Vector3(touchPoint.x, touchPoint.y));
			UnityEngine.RaycastHit hit;
			if(Physics.Raycast(ray, out hit, Mathf.Infinity, LayerConst.BuildingAreaMask))
			{
				buildAreaObject = hit.collider.gameObject.GetComponent<Battle.UI.BuildAreaObject>();
			}

			if(buildAreaObject != null)
			{
				EnableNgui(false);
				return true;
			}

			//カーソルがあったたらここでタッチしてもなくても吹き出しを消すと改善なり
			if(Battle.UI.BuildRingMenu.Menu != null && isOutsideAreaTouchClose){
				Battle.UI.BuildRingMenu.Menu.Close();
			}

			return false;
		}
		
		/// <summary>
		/// Snaps to a 10-unit grid and clamps to 80 units inside the map's far edges. For example,
		/// x 123.7 becomes 12 and then 120, and x -5 truncates to 0.
		/// </summary>
		private void SwipeBuildArea(Vector3 updatePosition)
		{
			//ちょっとお城が動くぐらいにスワイプ感度調整
			int moveAllowPix = 10;
			float downScaleRate = 0.1f;
			int x = (int)(updatePosition.x * downScaleRate) * moveAllowPix;
			int z = (int)(updatePosition.z * downScaleRate) * moveAllowPix;
			x = Mathf.Clamp( x, 0 , (int)((float)DataModel.BattleCondition.MapWidth - 80.0f));
			z = Mathf.Clamp( z, 0 , (int)((float)DataModel.BattleCondition.MapHeight - 80.0f));
			
			buildAreaObject.UpdatePosition(new Vector3( x, 0, z));
			
		}
		
		/// <summary>
		/// Swaps the selection like the tap path but sends no tap, release or footer notification.
		/// </summary>
		private void SelectedPickupObject(DisplayObject displayObject)
		{
			if(displayObject == CurrentPickedupObject) {
				return;
			}
			
			//死んでる場合はセットしない
			if(displayObject != null && displayObject.ModelAdaptor.BattleDataModel.ParameterModel.IsDead)
			{
				return;
			}
			
			prevPickedupObject = CurrentPickedupObject;
			
			CurrentPickedupObject = displayObject;
		}
		
		/// <summary>
		/// Scales a 2000-wide region by the map size over 1280. A 1280-wide map gives xMin -1000
		/// and width 2000; a 2560-wide map gives -2000 and 4000.
		/// </summary>
		private void SetMapMovableRegion()
		{
			float mapWidth = (float)DataModel.BattleCondition.MapWidth;
			float mapHeight = (float)DataModel.BattleCondition.MapHeight;
			float xMin = -1000.0f * (mapWidth / 1280.0f);
			float width = 2000.0f * (mapWidth / 1280.0f);
			float height = 2000.0f * (mapHeight / 1280.0f);
			movableRegion = new Rect(xMin, 0.0f, width, height);
		}
		#endregion
	}
}
