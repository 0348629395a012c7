/*
 * Turns touch gestures on the home map into camera movement and object selection.
 * AttachEasyTouchEvent subscribes the gesture handlers once, and DetachEasyTouchEvent removes them
 * when the camera is destroyed. The tap, long-tap start and swipe-start handlers first cancel any
 * running auto-scroll. Most handlers then stop while canUpdatePosition is set or the active
 * HomeCtrl refuses input. After that they ask the static PickupObject to raycast under the pointer
 * and pass the gesture to the hit BaseObject. Two static fields hold the last pick and the object
 * being moved, and they decide whether a swipe drags that object with edge auto-scroll or scrolls
 * the map.
 */
namespace Home
{
    using System;
    using UnityEngine;

    /// <summary>ホーム用のカメラクラス.</summary>
    public class HomeCamera : MapCamera
    {
        /// <summary>ドラッグ入力時の表示物.</summary>
        private static GameObject moveTargetObject = null;

        /// <summary>現在選択されているゲームオブジェクト.</summary>
        private static GameObject currentPickedupObject;

        /// <summary>タッチイベントの追加完了フラグ.</summary>
        private bool isAttachEasyTouchEvent = false;

        /// <summary>スクロール中.</summary>
        private bool isAutoScroll = false;
        /// <summary>自動スクロールのエリア設定（ここで存在しない領域を設定してはいけない） .</summary>
        [SerializeField]
        private float SCROLL_AREA_RATE = 0.3f;

        /// <summary>スクロールスピード.</summary>
        [SerializeField]
        private float SCROLL_SPEED = 0.0175f;

        /// <summary>自動スクロールの移動時間.</summary>
        [SerializeField]
        private int AUTO_SCROLL_TIME = 1000;
        #region プロパティ

        /// <summary>カメラのデフォルト距離.</summary>
        public override float DefaultDistance
        {
            get
            {
                // The home map uses fixed camera distances: it starts at 350, and MinDistance and
                // MaxDistance give the range of 200 to 500.
                return 350f;
            }
        }

        /// <summary>カメラの最小距離.</summary>
        public override float MinDistance
        {
            get
            {
                return 200f;
            }
        }

        /// <summary>カメラの最大距離.</summary>
        public override float MaxDistance
        {
            get
            {
                return 500f;
            }
        }


        /// <summary>影を写す用.</summary>
        public override float DefaultShadowDistance
        {
            get
            {
                // The shadow distances follow the same pattern as the camera distances: a default
                // of 500 within the range of 300 to 700.
                return 500f;
            }
        }

        /// <summary>影を写す用.</summary>
        public override float MinShadowDistance
        {
            get
            {
                return 300f;
            }
        }

        /// <summary>影を写す用.</summary>
        public override float MaxShadowDistance
        {
            get
            {
                return 700f;
            }
        }

        /// <summary>カメラのズーム速度.</summary>
        protected override float CameraSpeedDown
        {
            get
            {
                return 0.875f;
            }
        }

        protected override Rect? GetMovableRegion
        {
            get
            
            {
                // Built once and cached in movableRegion. The rect starts at x -155, y 15 and is
                // 310 by 310, so it spans x from -155 to 155 and y from 15 to 325.
                return this.movableRegion ?? (this.movableRegion = new Rect(
                    -155f, 15f, 310f, 310f));
            }
        }
        #endregion

        /// <summary>Awake this instance.</summary>
        public override void Awake()
        {
            base.Awake();
        }

        /// <summary>.Update this instance.</summary>
        public override void Update()
        {
            base.Update();
        }

        /// <summary>On enable event.</summary>
        public override void OnEnable()
        {
            // Calling this on every enable does not add handlers twice, because
            // AttachEasyTouchEvent returns early while its flag is set.
            this.AttachEasyTouchEvent();
        }

        /// <summary>イベントの追加.</summary>
        public void AttachEasyTouchEvent()
        {
            // The flag stops the handlers from being added a second time. Adding a delegate twice
            // to an event makes it run twice for each gesture. Only DetachEasyTouchEvent clears
            // the flag.
            if (this.isAttachEasyTouchEvent)
            {
                return;
            }

            EasyTouch.On_SwipeStart += HandleEasyTouchOn_SwipeStart;
            EasyTouch.On_SwipeEnd += HandleEasyTouchOn_SwipeEnd;
            EasyTouch.On_Swipe += HandleEasyTouchOn_Swipe;
            EasyTouch.On_PinchIn += HandleEasyTouchOn_PinchIn;
            EasyTouch.On_PinchOut += HandleEasyTouchOn_PinchOut;
            EasyTouch.On_TouchStart += HandleEasyTouchOn_TouchStart;
            EasyTouch.On_SimpleTap += HandleEasyTouchOn_SimpleTap;
            EasyTouch.On_LongTapStart += HandleEasyTouchOn_LongTapStart;
            EasyTouch.On_LongTap += HandleEasyTouchOn_LongTap;

            EasyTouch.On_TouchUp += HandleEasyTouchOn_TouchUp;

            this.isAttachEasyTouchEvent = true;
        }

        /// <summary>on destroyed</summary>
        private void OnDestroy()
        {
            // The EasyTouch events are static, so without this they would keep a reference to the
            // destroyed camera and go on calling its handlers.
            this.DetachEasyTouchEvent();
        }

        /// <summary>デタッチ.</summary>
        public void DetachEasyTouchEvent()
        {
            // Removing a handler that was never added has no effect, so this can run even when
            // AttachEasyTouchEvent did not.
            EasyTouch.On_SwipeStart -= HandleEasyTouchOn_SwipeStart;
            EasyTouch.On_SwipeEnd -= HandleEasyTouchOn_SwipeEnd;
            EasyTouch.On_Swipe -= HandleEasyTouchOn_Swipe;
            EasyTouch.On_PinchIn -= HandleEasyTouchOn_PinchIn;
            EasyTouch.On_PinchOut -= HandleEasyTouchOn_PinchOut;
            EasyTouch.On_TouchStart -= HandleEasyTouchOn_TouchStart;
            EasyTouch.On_SimpleTap -= HandleEasyTouchOn_SimpleTap;
            EasyTouch.On_LongTapStart -= HandleEasyTouchOn_LongTapStart;
            EasyTouch.On_LongTap -= HandleEasyTouchOn_LongTap;

            EasyTouch.On_TouchUp -= HandleEasyTouchOn_TouchUp;

            this.isAttachEasyTouchEvent = false;
        }

        /// <summary>入力.</summary>
        /// <param name="gesture">Gesture.</param>
        public void HandleEasyTouchOn_SimpleTap(Gesture gesture)
        {
            // スクロール中はストップさせる.
            if(this.isAutoScroll && this.canUpdatePosition)
            {
                // Clearing canUpdatePosition as well as isAutoScroll lets this same tap pass the
                // check below and go on to pick an object.
                this.isAutoScroll = false;
                this.canUpdatePosition = false;
            }

            // If the camera is still moving for some other reason, the tap is ignored.
            if (this.canUpdatePosition)
            {
                return;
            }

            if(!this.CanReceiveInput())
            {
                return;
            }

            // This is read before PickupObject runs, because PickupObject overwrites
            // currentPickedupObject. Comparing the old and new values tells whether the same
            // building was tapped twice.
            var prevPickupObject = currentPickedupObject;
            var currentPickupObject = 
                PickupObject(LayerConst.BuildingMask | LayerConst.CharacterMask | LayerConst.BuildingAreaMask,
                    InputEvent.Simple);
            // isClearScene decides whether an open build menu closes. Empty ground closes it only
            // if the tutorial is cleared. Any non-building hit closes it. A building closes it
            // only when it is tapped twice in a row.
            bool isClearScene = false;
            if (currentPickupObject == null)
            {
                // Nothing pickable was hit. This happens for bare ground, and also for an animal,
                // because PickupObject drops an animal pick after tapping it.
                isClearScene = Model.Instance.D.PlayerService.IsTutorialClear;

                // タップで地面エフェクトを表示
                this.ShowTouchEffect(gesture.position);
            } 
            else if(currentPickupObject.layer != LayerConst.Building)
            {
                // A non-building pick, such as a character or a building area, always closes the
                // menu.
                isClearScene = true;
                // Characters get no ground effect. Other non-building picks, such as building
                // areas, show it at the tap position.
                if (currentPickupObject.layer != LayerConst.Character)
                {
                    // タップで地面エフェクトを表示
                    this.ShowTouchEffect(gesture.position);
                }
            }
            else
            {
                // The first tap on a building keeps the menu open. A second tap on the same
                // building, still held in the static field from the last pick, closes it.
                if (prevPickupObject != null && prevPickupObject == currentPickupObject)
                {
                    isClearScene = true;
                }
            }
            
            // The menu is closed only if it is the current screen. HomeCtrl then releases the
            // building after the UI closes.
            if (isClearScene && Utility.IsCurrentScreen<HomeBuildMenuUI>())
            {
                // メニューが表示されていたら閉じる
                (UISceneManager.Instance.Current as HomeBuildMenuUI).OnClose();
                HomeCtrl.Instance.ReleaseBuliding();
            }
                        
        }

        /// <summary>pinch in event</summary>
        /// <param name="gesture">gesture.</param>
        public override void HandleEasyTouchOn_PinchIn(Gesture gesture)
        {
            base.HandleEasyTouchOn_PinchIn(gesture);
        }

        /// <summary>pinch out event</summary>
        /// <param name="gesture">gesture.</param>
        public override void HandleEasyTouchOn_PinchOut(Gesture gesture)
        {
            base.HandleEasyTouchOn_PinchOut(gesture);
        }

        /// <summary>Long tap start.</summary>
        /// <param name="gesture">Gesture.</param>
        public void HandleEasyTouchOn_LongTapStart(Gesture gesture)
        {
            // A long press does something only in the player's own home, while picking is enabled
            // and after the tutorial is cleared.
            if (!HomeCtrl.Instance.IsMyHome 
                || !HomeCtrl.Instance.IsPickObjectEnable
                || !Model.Instance.D.PlayerService.IsTutorialClear)
            {
                return;
            }
            
            // スクロール中はストップさせる.
            if(this.isAutoScroll && this.canUpdatePosition)
            {
                this.isAutoScroll = false;
                this.canUpdatePosition = false;
            }

            if (this.canUpdatePosition)
            {
                return;
            }

            if(!this.CanReceiveInput())
            {
                return;
            }

            // A one-finger long press on empty ground opens the build list. A long press on a
            // building is passed to that building as LongStart.
            var result = PickupObject(LayerConst.BuildingMask, InputEvent.LongStart);
            if (result == null && gesture.touchCount == 1)
            {
                HomeTopUI.SpawnBuildList();
            }
        }

        /// <summary>入力.</summary>
        /// <param name="gesture">Gesture.</param>
        public void HandleEasyTouchOn_LongTap(Gesture gesture)
        {
            // Unlike the start handler, this one does not stop auto-scroll. Outside the player's
            // own home, PickupObject returns null without doing anything.
            if (this.canUpdatePosition)
            {
                return;
            }

            if(!this.CanReceiveInput())
            {
                return;
            }

            PickupObject(LayerConst.BuildingMask, InputEvent.Long);
        }

        /// <summary>入力.</summary>
        /// <param name="gesture">Gesture.</param>
        public override void HandleEasyTouchOn_SwipeStart(Gesture gesture)
        {
            base.HandleEasyTouchOn_SwipeStart(gesture);

            // スクロール中はストップさせる.
            if(this.isAutoScroll && this.canUpdatePosition)
            {
                this.isAutoScroll = false;
                this.canUpdatePosition = false;
            }

            if(this.canUpdatePosition)
            {
                return;
            }

            if(!this.CanReceiveInput())
            {
                return;
            }

            // BuildingMoveMask is added so that a swipe can grab the collider of a building being
            // moved. PickupObject skips those hits unless HomeCtrl is in MoveBuilding status.
            PickupObject(LayerConst.BuildingMask | LayerConst.BuildingMoveMask, 
                InputEvent.SwipeStart);
        }

        /// <summary>入力.</summary>
        /// <param name="gesture">Gesture.</param>
        public override void HandleEasyTouchOn_Swipe(Gesture gesture)
        {
            base.HandleEasyTouchOn_Swipe(gesture);

            if(this.canUpdatePosition)
            {
                return;
            }

            if(!this.CanReceiveInput())
            {
                return;
            }

            // The swipe drags only when the object manager's move target is also the last pick. In
            // every other case the map scrolls instead.
            bool isDrag = false;

            // ドラッグ入力中か
            if (moveTargetObject != null
                && moveTargetObject == currentPickedupObject)
            {
                isDrag = true;
                BuildingObject useBuilding = moveTargetObject.GetComponent<BuildingObject>();

                Vector3 targetPosition = Vector3.zero;
                if (useBuilding != null)
                {
                    useBuilding.OnSwipe();

                    // The point tested against the screen edge is the building's centre, raised by
                    // half its bounding-box height. For example, a box 40 tall lifts y by 20.
                    Bounds bounds = useBuilding.GetBoundingBox();
                    targetPosition = useBuilding.transform.localPosition + useBuilding.CenterOffset;
                    targetPosition.y += bounds.size.y / 2f;
                }
                else
                {
                    targetPosition = moveTargetObject.transform.localPosition;
                }

                // The test checks whether the dragged object sits in the edge band given by
                // SCROLL_AREA_RATE. While it does, each swipe event moves the camera by
                // MoveAutoScroll at SCROLL_SPEED, clipped after conversion to local space.
                this.isAutoScroll = IsAutoScrollArea(gesture, this.SCROLL_AREA_RATE, targetPosition);
                if (this.isAutoScroll)
                {
                    Vector3 worldPosition = MoveAutoScroll(gesture, this.SCROLL_SPEED);
                    this.CachedTransform.localPosition = ClipPosition(ConvWorldToLocal(worldPosition));
                }
            }
            
            if (!isDrag)
            {
                // A swipe with more than one finger does not scroll the map.
                if (gesture.touchCount > 1)
                {
                    // Isometric_mapと挙動が同じなので.
                    return;
                }
                Scroll(gesture);
            }            
        }

        /// <summary>調整.</summary>
        /// <param name="gesture">Gesture.</param>
        public override void HandleEasyTouchOn_SwipeEnd(Gesture gesture)
        {
            base.HandleEasyTouchOn_SwipeEnd(gesture);
            // If the drag ended with auto-scroll active, the camera moves toward the object over
            // AUTO_SCROLL_TIME. The callback clears isAutoScroll when the move ends, and a tap or
            // a new swipe clears it sooner.
            if(this.isAutoScroll)
            {
                Vector3 targetPosition = Vector3.zero;
                // Unlike the swipe, no half-height is added here, so the camera targets the
                // building's centre at its base.
                var useBuilding = moveTargetObject.GetComponent<BuildingObject>();
                if (useBuilding != null)
                {
                    targetPosition = useBuilding.transform.localPosition + useBuilding.CenterOffset;
                }
                else
                {
                    targetPosition = moveTargetObject.transform.localPosition;
                }

                // 自動スクロールを行う
                MoveForTarget(
                    targetPosition, 
                    this.AUTO_SCROLL_TIME, 
                    () =>
                    {
                        this.isAutoScroll = false;
                        return;
                    }
                    , true);
            }
        }

        /// <summary>つかんだオブジェクトの取得.</summary>
        /// <param name="layerMask">取得したオブジェクトのレイヤーマスク.</param>
        public static GameObject PickupObject(int layerMask, InputEvent inputEvent = InputEvent.Simple)
        {
            // Outside the player's own home nothing is picked, and currentPickedupObject keeps its
            // last value.
            if (!HomeCtrl.Instance.IsMyHome)
            {
                return null;
            }

            // つかんだオブジェクトが有効かどうか
            if (!HomeCtrl.Instance.IsPickObjectEnable)
            {
                // When picking is disabled, the previous pick is forgotten as well.
                currentPickedupObject = null;
                return null;
            }

            //画面上の座標をRayに変換
            Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
            
            //指定したレイヤーにRayを飛ばす
            RaycastHit[] hit = Physics.RaycastAll(ray, float.PositiveInfinity, layerMask);
            // Unity does not guarantee the order of RaycastAll hits. The loop below therefore
            // chooses by the rules in the loop, not by distance.
            bool isCatchTarget = false;
            GameObject targetGameObject = null;
            // This is cleared before the loop, so a ray that hits nothing pickable makes the
            // method return null.
            currentPickedupObject = null;

            for (int i = 0; i < hit.Length; i++)
            {
                // 当たったオブジェクトがコライダーを持たない場合も抜ける
                Collider catchCollider = hit[i].collider;
                if (catchCollider == null ||
                    catchCollider.gameObject == null)
                {
                    continue;
                }

                // 建物移動中モードでない場合は、建物移動時のコライダーは除外する
                if (HomeCtrl.Instance.CurrentStatus != HomeCtrl.Status.MoveBuilding 
                    && catchCollider.gameObject.layer == LayerConst.BuildingMove)
                {
                    continue;
                }

                GameObject pickedUpObject = catchCollider.gameObject;
                if (pickedUpObject.GetComponent<BaseObject>() != null)
                {
                    isCatchTarget = true;
                    targetGameObject = pickedUpObject;
                }
                else
                {
                    // A collider on a child object resolves to the nearest ancestor that carries a
                    // BaseObject.
                    for (Transform parent = catchCollider.transform.parent; parent != null; parent = parent.parent)
                    {
                        if (parent.gameObject.GetComponent<BaseObject>() != null)
                        {
                            isCatchTarget = true;
                            targetGameObject = parent.gameObject;
                            break;
                        }
                    }
                }

                // If a move target exists, only a hit on that object is accepted, so the moving
                // building wins even when other objects are hit too. With no move target, the
                // first pickable hit in the array wins.
                if (isCatchTarget)
                {
                    // 移動中のオブジェクトが他のオブジェクトより上にレイヤーがある事がある.
                    moveTargetObject = HomeCtrl.Instance.ObjManager.GetMoveTargetObject();
                    if (moveTargetObject != null)
                    {
                        if (moveTargetObject == targetGameObject)
                        {
                            currentPickedupObject = targetGameObject;
                            break;
                        }
                    }
                    else
                    {
                        currentPickedupObject = targetGameObject;
                        break;
                    }

                    continue;
                }
            }

            // 何かのオブジェクトをつかんでいる
            if (currentPickedupObject != null)
            {
                // The BaseObject is looked up again on the chosen object itself. The loop chose
                // that object only because it carries one.
                var baseObject = currentPickedupObject.GetComponent<BaseObject>();
                if (baseObject != null)
                {
                    // 入力イベント.
                    switch (inputEvent)
                    {
                    case InputEvent.Simple:
                        baseObject.OnSimpleTap();

                        // 動物の場合は選択状態を解除する.
                        if (baseObject is Home.Animal.AnimalObject)
                        {
                            // Dropping the selection makes the method return null.
                            // HomeEasyTouchOn_SimpleTap then treats the tap like one on empty
                            // ground.
                            currentPickedupObject = null;
                        }

                        break;
                    case InputEvent.LongStart:
                        baseObject.OnLongTapStart();
                        break;
                    case InputEvent.Long:
                        baseObject.OnLongTap();
                        break;
                    case InputEvent.SwipeStart:
                        baseObject.OnSwipeStart();
                        break;
                    case InputEvent.Swipe:
                        baseObject.OnSwipe();
                        break;
                    default:
                        break;
                    }
                }
            }
            return currentPickedupObject;
        }

        /// <summary>入力が有効か判定.</summary>
        /// <returns>The receive input.</returns>
        protected override bool CanReceiveInput()
        {
            // The as cast assumes that the home controller is the active controller whenever this
            // camera gets input.
            HomeCtrl homeCtrl = Game.ActiveCtrl as HomeCtrl;
            return homeCtrl.CanReceiveInput();
        }

        /// <summary>ズームして移動、ただし最大距離より大きい距離は絞られる.</summary>
        /// <param name="target">ターゲットとなる原点.</param>
        /// <param name="distance">距離.</param>
        /// <param name="zoomTime">ズーム時間.</param>
        /// <param name="callback">終了時のコールバック.</param>
        /// <param name="isDirect">直接位置を指定するとき.</param>
        public void ChangeZoomMoveForTarget(UnityEngine.Vector3 target, float distance, int zoomTime, System.Action callback = null, 
                                            bool isDirect = false)
        {
            this.MoveAndZoomForTarget(target, distance, zoomTime, false, callback);
        }
        /// <summary>入力のイベント.</summary>
        public enum InputEvent
        {
            /// <summary>
            /// Each value selects which BaseObject callback PickupObject invokes: OnSimpleTap,
            /// OnLongTapStart, OnLongTap, OnSwipeStart or OnSwipe.
            /// </summary>
            Simple,
            LongStart,
            Long,
            SwipeStart,
            Swipe
        }
    }
}
