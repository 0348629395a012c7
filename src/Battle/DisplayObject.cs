using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BattleModel;
using DataModel;
using Daughters;
using ExitGames.Client.Photon;
using Sisters;

using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Battle.UI;

namespace Battle
{
    public class DisplayObject : MonoBehaviour
    {
        //遅延テーブル
        protected const float SkillEffectDelaySec 		= 0.5f;//スキルエフェクト
        protected const float ScoutSkillEffectDelaySec 	= 0.8f;//探す報エフフェクト追跡

        /// <summary>
        /// Null until InitAiTree spawns the AI prefab and null again after DestroyAiTree;
        /// InitAiTree treats null as "not built yet", so the trees are only built once per object.
        /// </summary>
        protected BehaviorTree[]    AITrees;                            // 行動計算木 群
        /// <summary>
        /// The spawned AI child object that carries the behavior trees, the AOEPath and the Seeker;
        /// DestroyAiTree hands it back to the pool only when the pool manages it.
        /// </summary>
        protected GameObject        aiPrefab;

        //プロダクションゲージ
        private BattleUIProductionGauge productionGauge;

        // 選択状態
        protected bool IsPickupAttackTarget;

        //目標カーソル
        private BattleUITargetCursor targetCursor;

        /// <summary>
        /// 単一更新しているサムネイルオブジェクトの参照を返す
        /// </summary>
        public virtual BattleUIThumbBase Thumb { get { return null; } }

        //-------------------------------------------------------------------
        //  ゲームモデルへのアダプタ
        //-------------------------------------------------------------------
        private BattleModelAdaptor modelAdaptor = new BattleModelAdaptor();

        //  ゲームモデルへのアダプタプロパティ
        public BattleModelAdaptor ModelAdaptor { get { return modelAdaptor; } }

        // オブジェクトが生きているか
        public bool IsAlive { get; protected set; }

        // 作戦ターゲットエフェクト
        public TargetEffect CampaignTargetEffect { get; protected set; }

        // パス
        public AOEPath Path { get; private set; }

        // パスモディファイア
        protected Pathfinding.SimpleSmoothModifier PathModifier 
        { 
            // Stays null for objects that are not movable units, because only InitAiTree assigns
            // it, and only inside its IsMovableUnit branch.
            get;
            private set;
        }

        /// <summary>
        /// Null until InitGameObject runs; until then the position getters fall back to the
        /// transform and SetPosition and SetRotation do nothing.
        /// </summary>
        private Rigidbody mRigidBody;
        private Transform mTrans;
        private GameObject mGameObject;
        /// <summary>
        /// Snapshot of the child renderers taken in InitGameObject; renderers created later are
        /// only toggled by DisplayRenderer if they are registered through SetupWithinEyesightDraw
        /// into addedRenderers.
        /// </summary>
        private Renderer[] mRenderers;
        private List<Renderer[]> addedRenderers;

        /// <summary>
        /// Set by OnSimpleTap and cleared by OnDeviateOutOfSelect or by LinkDataModel when a model
        /// is bound.
        /// </summary>
        protected bool isTapped { get; private set; }

        /// <summary>
        /// 目標カーソルポジションのゲッター
        /// </summary>
        public Vector3 TargetCursorPosition
        {
            get
            {
                // Objects without a cursor (player-group objects, or ones whose cursor was
                // destroyed) report Vector3.zero rather than null.
                return this.targetCursor != null ?
                    this.targetCursor.Position : Vector3.zero;
            }
        }

        /// <summary>
        /// Static and shared by every display object; Initialize resets it to false.
        /// </summary>
        public static bool IsUnitControl { get; protected set; }

        // 画面内に居るか
        public bool IsInViewport
        {
            get
            {
                // Uses the Rigidbody position when one exists, the same choice ModelPosition
                // makes.
                var position    = (mRigidBody != null) ? mRigidBody.position : CachedTransform.position;
                // Camera.main must exist when this is read; viewport x and y run from 0 to 1
                // across the visible screen and z is the distance in front of the camera.
                var viewport    = Camera.main.WorldToViewportPoint(position);

                // Culling
                if ( viewport.z < 0.0f )
                    viewport = -viewport;

                // Bounds are strict, so a point exactly on a screen edge counts as outside; for a
                // point behind the camera, e.g. viewport (0.5, 0.5, -2), the negation above turns
                // it into (-0.5, -0.5, 2), which fails the test and reports false.
                return (0.0f < viewport.x && viewport.x < 1.0f) && (0.0f < viewport.y && viewport.y < 1.0f);
            }
        }

        //Transformキャッシュ
        public Transform CachedTransform
        {
            // Fetched once and cached; OnDestroyDisplayObject clears the cache, after which the
            // next read fetches the transform again.
            get { return mTrans ?? (mTrans = base.transform); }
        }

        //GameObjectキャッシュ
        public GameObject CachedGameObject
        {
            get { return mGameObject ?? (mGameObject = base.gameObject); }
        }

        //モデルのポジション
        public Vector3 ModelPosition
        {
            get
            {
                // Without a Rigidbody (before InitGameObject) the transform position is used
                // instead.
                if (mRigidBody == null)
                {
                    return CachedTransform.position;
                }

                return mRigidBody.position;
            }
        }

        // 単軸移動完了範囲
        public int CompletionSegment { get; private set; }

        // データモデルを紐づける
        protected virtual void LinkDataModel( BattleBasicModel battleModel )
        {
            // The adaptor always takes the new model, even null, but the registry keeps the first
            // object linked to a model, so GetDisplayObject keeps returning that first object for
            // a model linked twice.
            ModelAdaptor.BattleDataModel = battleModel;
            if (battleModel != null && ! displayObjects.ContainsKey(battleModel))
                displayObjects.Add(battleModel, this);

            // Visibility starts as true and becomes false if any child renderer is disabled at
            // link time; InitGameObject later applies this flag to every renderer, so it has to
            // run after this method.
            var renderers = base.gameObject.GetComponentsInChildren<Renderer>();

            this.inEyesight = true;
            foreach ( Renderer renderer in renderers )
            {
                if ( ! renderer.enabled )
                {
                    this.inEyesight = false;
                    break;
                }
            }

            // 各ステータスをリセット
            IsPickupAttackTarget = false;
            // Linking a model resets the pickup and tap flags, so an object reused for a new model
            // starts unselected.
            isTapped = false;

            this.IsAlive = true;
        }

        /// <summary>
        /// Holds the last applied visibility; UpdateWithinEyesightDraw compares against it so
        /// renderers are only toggled on a change, and SetupWithinEyesightDraw reapplies it to
        /// newly added renderers.
        /// </summary>
        protected bool inEyesight = true;		// 視認されているか ( 自分と視界カメラ軍同じ場合は、常に true )

        // ワールド・ルート
        private static GameObject worldRoot;
        public static GameObject WorldRoot
        {
            // Searched by name on first use and cached; if Find returns null nothing is cached and
            // the next access searches again. Initialize and Restart clear the cache for the next
            // scene.
            get { return worldRoot ?? (worldRoot = GameObject.Find("World")); }
        }

        //建物ルート
        private static GameObject buildingsRoot;
        public static GameObject BuildingsRoot
        {
            get { return buildingsRoot ?? (buildingsRoot = GameObject.Find("World/Buildings")); }
        }

        //建物ルートのシーンTransform取得
        private static Transform buildingsRootTrans;
        public static Transform BuildingsRootTrans
        {
            // Built from BuildingsRoot, so it needs "World/Buildings" to exist at the time of the
            // first read.
            get { return buildingsRootTrans ?? (buildingsRootTrans = DisplayObject.BuildingsRoot.transform); }
        }

        //主従ルート
        private static GameObject unitsRoot;
        public static GameObject UnitsRoot
        {
            get { return unitsRoot ?? (unitsRoot = GameObject.Find("World/Units")); }
        }

        // 近くのターゲット先にいるかどうか (視認フラグとは別に判定をする)
        public bool IsNearSwipePosition
        {
            get
            {
                // Without a cursor the object never counts as near the swipe position.
                if (this.targetCursor == null)
                    return false;

                return this.targetCursor.IsNearSwipePosition;
            }
        }

        // その他オブジェクトのディクショナリ
        private static Dictionary<BattleBasicModel, DisplayObject> displayObjects = new Dictionary<BattleBasicModel, DisplayObject>();

        //生存表示オブジェクト一覧
        private static List<DisplayObject> allDisplayObjects = new List<DisplayObject>();

        //ターゲット可能オブジェクト
        protected static List<DisplayObject> targetableObjects = new List<DisplayObject>();

        /// <summary>
        /// Set only in Initialize, from a per-million constant converted by Permillion.ToRate; its
        /// value is undefined until Initialize has run.
        /// </summary>
        public static double UnitColliderCustomFocusRate
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns null both for a null model and for a model that was never linked or whose object
        /// has already been destroyed.
        /// </summary>
        public static DisplayObject GetDisplayObject( BattleBasicModel model )
        {
            DisplayObject displayObject = null;

            if ( model != null )
                displayObjects.TryGetValue(model, out displayObject);

            return displayObject;
        }

        /// <summary>
        /// 全サムネイルオブジェクトを閉じる
        /// </summary>
        public static void CloseAllUnitThumb()
        {
            // The count is read once before the loop, so CloseUnitThumb overrides must not add to
            // or remove from allDisplayObjects.
            for ( int i=0, count=allDisplayObjects.Count;i<count;++i )
                allDisplayObjects[i].CloseUnitThumb();
        }

        // 初期化 ( キャッシュをリセットする )
        public static void Initialize()
        {
            // Clears the cached scene roots so the next access searches the newly loaded scene
            // rather than holding objects from the previous battle.
            worldRoot           = null;
            buildingsRoot       = null;
            buildingsRootTrans  = null;
            unitsRoot           = null;

            IsUnitControl = false;

            displayObjects.Clear();
            allDisplayObjects.Clear();
            targetableObjects.Clear();

            BattleUITargetCursor.Initialize();
            // Reads the model constants, so Model.Instance must be loaded before Initialize is
            // called.
            UnitColliderCustomFocusRate =
                DataModel.Permillion.ToRate(Model.Instance.D.Constant.BATTLE_SWIPE_CTRL_CUSTOM_FOCUS_RATE);
        }

        /// <summary>
        /// 戦局を初めから再実行する時に呼ばれる。dialog.states.xmlのDeathMatchを参照
        /// </summary>
        public static void Restart()
        {
            // Walks from the end so that any entry removed from allDisplayObjects during a call
            // does not shift the entries still to be visited.
            for (int ix = allDisplayObjects.Count - 1; ix > -1; ix--)
            {
                DisplayObject displayObject = allDisplayObjects[ix];

                var resourceLand = displayObject as ResourceLand;
                if (resourceLand != null)
                {
                    // Resource lands are torn down fully here; every other object only drops its
                    // thumbnail and target cursor through OnDestroyFromMotionEvent.
                    resourceLand.DestroyDisplayObject();
                }
                else
                {
                    displayObject.OnDestroyFromMotionEvent();
                }
            }
            //OnDestroyが呼ばれるのがいやらしいので、個別に掃除
            Hero.Clear();
            Soldier.Clear();
            worldRoot = null;
            buildingsRoot = null;
            buildingsRootTrans = null;
            unitsRoot = null;

            // Unlike Initialize, Restart leaves the three registries and IsUnitControl as they are
            // and finalizes the cursor system instead of initializing it.
            BattleUITargetCursor.Finalize();
        }

        // 指定の半径に存在するターゲットし得るオブジェクトを返す
        public static DisplayObject FindNearestTargetableObject( Vector3 position, float radius, bool isFindPlayerGroup )
        {
            // Linear scan over targetableObjects, so only objects registered through
            // RegisterTargetableObject can be found.
            DisplayObject result    = null;
            float minDistance       = float.PositiveInfinity;

            // Squares the radius once so the loop can compare squared distances and skip square
            // roots; e.g. radius 3 becomes 9 and an object at offset (1, 2, 2) with squared
            // distance 9 is still accepted.
            radius *= radius;
            {
                float distance;
                for (int i = 0, count = targetableObjects.Count; i < count; ++i)
                {
                    DisplayObject other = targetableObjects[i];
                    // Player-group objects are considered only when isFindPlayerGroup is true.
                    if (other.ModelAdaptor.IsPlayerGroup() && !isFindPlayerGroup)   //味方は除外
                        continue;

                    // Buildings are measured from their center position, all other objects from
                    // their model position.
                    var otherPosition   = (other.IsBuilding()) ? other.ModelAdaptor.CenterPosition : other.ModelAdaptor.Position;
                    distance = Vector3.SqrMagnitude(otherPosition - position);
                    // Because of the <= on minDistance, when two objects are at the same distance
                    // the one later in the list wins.
                    if (distance <= radius && distance <= minDistance)
                    {
                        result      = other;
                        minDistance = distance;
                    }
                }
            }
            //主従の直接的なタップのみ拡大率はオフ
            if (result != null && ! result.EnablePickup())
            {
                // If the nearest object cannot be picked up (an enemy outside the player's sight),
                // the result is null; the next nearest object is not tried.
                return null;
            }

            return result;
        }

        /// <summary>
        /// オブジェクトを一度タップしたときの処理
        /// </summary>
        public virtual void OnSimpleTap()
        {
            // Marks the object as tapped and shows the footer name window for its battle model.
            this.isTapped = true;
            BattleUIFooter.Instance.ShowNameWindow(this.modelAdaptor.BattleDataModel);
        }

        /// <summary>
        /// オブジェクトがタップ判定範囲外になった時の処理
        /// </summary>
        public virtual void OnDeviateOutOfSelect()
        {
            // Reverses OnSimpleTap: clears the tapped flag and hides the footer window.
            this.isTapped = false;
            BattleUIFooter.Instance.HideFooterWindow();
        }

        /// <summary>
        /// 移動可能ユニットフラグ ( 兵から武器 間接攻撃可能な主従 ※ 機械は除く ※ 建物は含まれない )
        /// </summary>
        public bool IsMovableUnit()
        {
            // Delegates to the data model, so a model must have been linked first.
            return ModelAdaptor.BattleDataModel.IsMovableUnit();
        }

        /// <summary>
        /// 駒軍ユニットフラグ ( 兵から機械 ※武器は含まれない ※ 建物は含まれない )
        /// </summary>
        public bool IsMilitaryUnit()
        {
            return ModelAdaptor.BattleDataModel.IsMilitaryUnit();
        }

        /// <summary>
        /// 建築物フラグ ( 再定義専用 )
        /// </summary>
        public virtual bool IsBuilding()
        {
            // Building subclasses override this to return true; FindNearestTargetableObject uses
            // it to measure from the building's center.
            return false;
        }

        // 全オブジェクトの中断
        public static void PauseAll()
        {
            // Calls the virtual Pause on each object; the base version only pauses the campaign
            // target effect.
            if ( allDisplayObjects.Count == 0 )
                return;

            for ( int i = 0, count = allDisplayObjects.Count ; i < count ; i++ )
                allDisplayObjects[i].Pause();
        }

        //全オブジェクトの再開
        public static void ResumeAll()
        {
            if ( allDisplayObjects.Count == 0 )
                return;

            for ( int i = 0, count = allDisplayObjects.Count ; i < count ; i++ )
                allDisplayObjects[i].Resume();
        }

        // オブジェクトが選択(タップや目標カーソル何が)可能か
        public bool EnablePickup()
        {
            // 自軍
            if (ModelAdaptor.IsPlayerGroup())
                return true;

            // 作戦司令部
            var militaryCenter = this as MilitaryCenter;
            // A military center is checked with the absolute-eyesight test, other enemies with the
            // ordinary eyesight test against the player's group.
            if (militaryCenter != null)
                return militaryCenter.BuildingModel.IsAbsoluteWithinEyesight(BattleCondition.MyArmy.GroupID);

            // 敵軍勢
            return ModelAdaptor.BattleDataModel.IsWithinEyesight(BattleCondition.MyArmy.GroupID);
        }

        /// <summary>
        /// Empty hook for subclasses that create their own target effect.
        /// </summary>
        public virtual void CreateTargetEffect()
        {
        }

        // 選択開始イベント ※ 主従個別
        public virtual void PickupAttackTarget()
        {
        }

        // 選択解除 ※ 主従個別
        public virtual void CancelPickupAttackTarget()
        {
        }

        // 選択解除 ( 強制 )
        public void ForceCancelPickupAttackTarget()
        {
            // Only clears the flag; unlike CancelPickupAttackTarget it runs no subclass cancel
            // logic.
            this.IsPickupAttackTarget = false;
        }

        // 攻撃が確定したとき ※ 主従個別
        public virtual void DecideAttackedTarget()
        {
        }

        // 目標カーソルの非表示を開始
        public void CloseImmdiateTargetCursor()
        {
            // Closes the target cursor immediately; objects without a cursor are ignored.
            if (this.targetCursor == null)
                return;

            this.targetCursor.CloseImmediate();
        }

        // サムネイル表示
        public void ShowWithinEyesight()
        {
            // Runs the eyesight refresh and discards whether visibility changed.
            UpdateWithinEyesightDraw();
        }

        // 自軍ヒーローに狙われてるかどうか
        public bool ExistTargetedMyHero()
        {
            // Player-group objects are never counted as targeted by the player's own heroes.
            if (ModelAdaptor.IsPlayerGroup())
                return false;

            string modelKey = ModelAdaptor.BattleDataModel.ModelKey;
            BattleBattalionModel battalion = BattleBattalionModel.Get(BattleCondition.MyArmy.GroupID);
            // Every hero model of the player's battalion is checked; models with no live Hero
            // object are skipped below.
            List<BattleHeroModel> heroes = battalion.GetHeroes(true);

            for ( int i = 0, count = heroes.Count ; i < count ; ++i )
            {
                Hero hero = Hero.GetHeroGameObject(heroes[i]);
                if ( hero == null )
                    continue;

                var manualTarget = hero.ManualTarget;
                if ( manualTarget == null )
                    continue;

                // Matches by model key instead of by object reference, so the check only needs the
                // hero's manual target to carry the same key.
                if ( manualTarget.ModelAdaptor.BattleDataModel.ModelKey.CompareTo(modelKey) != 0 )
                    continue;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Duplicates are ignored, so calling this more than once leaves a single entry; the entry
        /// stays until OnDestroyDisplayObject removes it.
        /// </summary>
        protected static void RegisterTargetableObject( DisplayObject displayObject )
        {
            if (!targetableObjects.Contains(displayObject))
                targetableObjects.Add(displayObject);
        }

        /// <summary>
        /// Returns the existing component of type T or adds one, so repeated calls never stack
        /// duplicate components.
        /// </summary>
        public static T GetSpecifiedComponent<T>( GameObject go ) where T : Component
        {
            T component = go.GetComponent<T>();

            if (component == null)
                component = go.AddComponent<T>();

            return component;
        }

        // 親の設定 ( 未指定の場合はワールド・ルート )
        protected virtual void SetParent( GameObject child, GameObject parent = null )
        {
            // A null parent falls back to the "World" root; if that root is missing too,
            // parent.transform throws.
            if (parent == null)
                parent = WorldRoot;

            child.transform.parent = parent.transform;
        }

        // ツリーの初期化
        protected virtual void InitAiTree( string prefabName )
        {
            // Runs only while AITrees is null, so a second call does nothing until DestroyAiTree
            // has run.
            if (AITrees == null)
            {
                // Loads the prefab synchronously (kept until the level changes) unless the
                // resource manager already holds it, so the Spawn below always has a resource.
                if (!ResourceManager.ReserveIfContains(prefabName))
                    ResourceManager.AddLoadRequest(prefabName, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange);

                // Spawned as a child of this object and pushed to local z -10; AITrees takes every
                // BehaviorTree on that child.
                aiPrefab                        = ResourceManager.Spawn(prefabName, this.transform);
                aiPrefab.transform.localPosition = new Vector3(0.0f, 0.0f, -10.0f);
                AITrees                         = aiPrefab.GetComponents<BehaviorTree>();

                //-------------------------------------------------------------
                // パス
                //-------------------------------------------------------------
                Path                          = aiPrefab.GetComponent<AOEPath>() ?? aiPrefab.AddComponent<AOEPath>();
                // A pooled prefab may already carry an AOEPath, so it is cleared before reuse.
                Path.Clear();

                Path.Seeker                   = aiPrefab.GetComponent<Seeker>() ?? aiPrefab.AddComponent<Seeker>();
                // The start/end modifier gets priority 10 and the smoothing modifier below gets 2,
                // so their relative order is fixed by these two values.
                this.Path.Seeker.startEndModifier.priority = 10;

                //単軸移動シーカーの場合
                if (IsMovableUnit())
                {
                    PathModifier              = aiPrefab.GetComponent<Pathfinding.SimpleSmoothModifier>() ?? aiPrefab.AddComponent<Pathfinding.SimpleSmoothModifier>();
                    // Weapons use a maximum segment length of 20, other movable units 30; the same
                    // value is exposed as CompletionSegment.
                    CompletionSegment         = this is Weapon ? 20 : 30;
                    this.PathModifier.maxSegmentLength = CompletionSegment;
                    PathModifier.priority           = 2;
                }
            }
        }

        // ゲームオブジェクトの初期化
        protected void InitGameObject()
        {
            // Adds a kinematic Rigidbody without gravity, so the object is moved only through
            // SetPosition and SetRotation and never by physics.
            mRigidBody                    = gameObject.AddComponent<Rigidbody>();
            mRigidBody.isKinematic        = true;
            mRigidBody.useGravity         = false;

            //視線外の場合
            mRenderers                    = GetComponentsInChildren<Renderer>();
            // Applies the visibility LinkDataModel computed, so LinkDataModel must run first.
            for (int i = 0, count = mRenderers.Length; i < count; ++i)
                mRenderers[i].enabled     = inEyesight;

            // Created here, so SetupWithinEyesightDraw and RemoveAddedRenderer need InitGameObject
            // to have run.
            addedRenderers                = new List<Renderer[]>();
        }

        // ツリーの消滅
        protected virtual void DestroyAiTree()
        {
            // Does nothing when no tree was built; otherwise disables every tree and clears
            // AITrees so InitAiTree can rebuild.
            if (AITrees == null)
                return;

            foreach (BehaviorTree tree in AITrees)
                tree.DisableBehavior();
            AITrees                         = null;

            // A prefab the pool does not manage is neither unspawned nor cleared, so aiPrefab
            // keeps its reference.
            if (ResourceManager.IsPoolManaged(aiPrefab))
            {
                ResourceManager.Unspawn(aiPrefab);
                aiPrefab                    = null;
            }
        }

        // 初期化
        protected virtual void Awake()
        {
            // Every display object registers itself here on creation; PauseAll, ResumeAll,
            // CloseAllUnitThumb and Restart walk this list.
            if (allDisplayObjects != null)
                allDisplayObjects.Add(this);
        }

        protected virtual void Start()
        {
        }

        // 更新
        protected virtual void OnUpdate()
        {
        }

        //破棄 (これ以下のOnDestroyをよぶとそれぞれで破棄操作が２回ずつよばれてしまう)
        protected virtual void OnDestroy()
        {
            // Unity calls OnDestroy once per object; the shared teardown lives in
            // OnDestroyDisplayObject so subclasses can extend it.
            OnDestroyDisplayObject();
        }

        /// <summary>
        /// 表示オブジェクト専用の破棄処理
        /// </summary>
        protected virtual void OnDestroyDisplayObject()
        {
            // Closes the thumbnail and disposes skill effects before leaving the registries; after
            // this, GetDisplayObject no longer finds the object.
            CloseUnitThumb();
            SkillEffectAllRemove();
            allDisplayObjects.Remove(this);
            targetableObjects.Remove(this);
            if (ModelAdaptor.BattleDataModel != null)
                displayObjects.Remove(ModelAdaptor.BattleDataModel);

            if (this.targetCursor != null)
            {
                this.targetCursor.Destroy();
                this.targetCursor = null;
            }

            // Drops the cached references; a later CachedTransform or CachedGameObject read would
            // fetch them again.
            mTrans                      = null;
            mGameObject                 = null;
            mRenderers                  = null;
            if (addedRenderers != null)
                addedRenderers.Clear();
            // Destroys only the PhotonView component this object added; the allocated view ID
            // stays stored on the data model.
            if (photonView != null)
                Destroy(photonView);
            photonView                  = null;

            this.IsAlive                = false;
        }

        // 生産ゲージ初期化
        protected void InitProductionGauge()
        {
            // 非主従か
            if (ModelAdaptor.BattleDataModel.IsEnemyGroup())
                return;

            // Enemy-group objects get no gauge; a military center uses the build gauge prefab,
            // everything else the production gauge prefab.
            string prefabPath = "Prefabs/SceneBattle/UI/BattleUIProductionGauge";
            bool isMilitaryCenter = (this is MilitaryCenter);
            if (isMilitaryCenter)
                prefabPath = "Prefabs/SceneBattle/UI/BattleUIBuildGauge";

            GameObject productionGaugeObj = BattleUIController.Instance.Spawn(prefabPath, BattleUIController.BattleUILayer.Other);
            productionGauge = productionGaugeObj.GetComponent<BattleUIProductionGauge>();
            productionGauge.IsNoUpdateScale = false;
            UIWidget productionGaugeWidget = productionGauge.Widget;

            //司令部
            if (isMilitaryCenter)
            {
                // The military center anchors the gauge to its own object, the others to the
                // object of the first child renderer, so they need at least one Renderer in their
                // hierarchy.
                NGUIToolsAOE.SetWidgetAnchorsToGameObjectNotRenderer(productionGaugeWidget, this.CachedGameObject);
            }
            else
            {
                //レンダラーのゲームオブジェクトを取得
                Renderer firstRenderer = this.CachedGameObject.GetComponentInChildren<Renderer>();
                GameObject firstGameObject = firstRenderer.gameObject;

                //余計なレイヤーが残ってしまうので、一時的にゲージUI用を削除
                Utility.SetLayerRecursively(CachedGameObject, LayerConst.Character);
                NGUIToolsAOE.SetWidgetAnchorsToGameObjectNotRenderer(productionGaugeWidget, firstGameObject);
                // The whole hierarchy is put on the Character layer for the anchoring call and
                // then set to Invisible afterwards, whatever layer it had before.
                Utility.SetLayerRecursively(CachedGameObject, LayerConst.Invisible);
            }
            productionGaugeObj.SetActive(true);
        }

        // 生産ゲージ取り外し
        protected void HideProductionGauge()
        {
            // Safe to call repeatedly; the reference is cleared even when the gauge object is not
            // in the resource manager's used set.
            if (productionGauge == null)
                return;

            GameObject productionGaugeObj = this.productionGauge.CachedGameObject;
            if (productionGaugeObj != null && ResourceManager.IsContainsUsed(productionGaugeObj))
                ResourceManager.Unspawn(productionGaugeObj);
            productionGauge = null;
        }

        // キャンセルされた瞬間に呼ばれる
        protected virtual void OnProductCancel()
        {
            HideProductionGauge();
        }

        // 生産ゲージの更新
        protected void UpdateProductionGauge(float progress, float remainingTime)
        {
            if (productionGauge != null)
            {
                productionGauge.ProgressValue = progress;
                // Rounds the remaining time up to whole seconds, e.g. 2.1 s shows 3 and exactly 0
                // shows 0, so the label reaches zero only when the time has run out.
                int intRemainingTime = Mathf.CeilToInt(remainingTime);
                productionGauge.RemainingTimeLabel = TimeFormat.BuildingTime(intRemainingTime);
            }
        }

        /// <summary>
        /// 行動計算ツリーの消滅とか、MissileEffect等の破棄
        /// 全戦局再始動ボタンの「Demoに戻る」押下時に使われる
        /// </summary>
        protected virtual void OnDestroyFromMotionEvent()
        {
            // Only the thumbnail and target cursor are released here; the registries and skill
            // effects are left to OnDestroyDisplayObject.
            CloseUnitThumb();
            if (this.targetCursor != null)
            {
                this.targetCursor.Destroy();
                this.targetCursor = null;
            }
        }

        /// <summary>
        /// 視線内外表示切り替え
        /// </summary>
        /// <returns>視認遷移フレームは</returns>
        protected virtual bool UpdateWithinEyesightDraw()
        {
            // Player-group objects are always visible to their own side, so they never switch and
            // always report false.
            if (ModelAdaptor == null || ModelAdaptor.BattleDataModel == null || ModelAdaptor.IsPlayerGroup())
                return false;

            bool isInEyesight = ModelAdaptor.BattleDataModel.IsWithinEyesight(BattleCondition.MyArmy.GroupID);

            // Returns true only on a frame where visibility changes; unchanged visibility leaves
            // the renderers untouched.
            if (this.inEyesight == isInEyesight)
                return false;

            this.inEyesight = isInEyesight;
            this.DisplayRenderer(this.inEyesight);

            //視線内になった瞬間
            if (isInEyesight)
            {
                // On the frame an enemy hero becomes visible, its campaign target effect plays
                // once.
                var hero = this as Hero;
                if (hero != null && hero.CampaignTargetEffect != null)
                {
                    hero.CampaignTargetEffect.PlayOnce();
                }
            }

            return true;
        }

        // 視線内の表示切り替えの初期化
        protected virtual void SetupWithinEyesightDraw( Renderer[] renderers )
        {
            // Arrays are compared by reference, so the same array is registered once and then
            // immediately shown or hidden to match the current visibility.
            if (renderers != null && !addedRenderers.Contains(renderers))
                addedRenderers.Add(renderers);

            DisplayRenderer(inEyesight);
        }

        // レンダラーの削除
        protected void RemoveAddedRenderer( Renderer[] renderers )
        {
            // Removes a renderer array registered by SetupWithinEyesightDraw; an unknown array is
            // ignored.
            if (addedRenderers.Contains(renderers))
                addedRenderers.Remove(renderers);
        }

        // 一時停止
        protected virtual void Pause()
        {
            // The base pause and resume act only on the campaign target effect; subclasses add
            // their own state.
            if (CampaignTargetEffect != null)
                CampaignTargetEffect.Pause();
        }

        // 再開
        protected virtual void Resume()
        {
            if (CampaignTargetEffect != null)
                CampaignTargetEffect.Resume();
        }

        /// <summary>
        /// サムネイル表示開始
        /// </summary>
        protected virtual void OpenUnitThumb()
        {
        }

        /// <summary>
        /// サムネイル表示終了
        /// </summary>
        protected virtual void CloseUnitThumb()
        {
        }

        /// <summary>
        /// サムネイル表示破棄
        /// </summary>
        protected virtual void BrokenUnitThumb()
        {
        }

        /// <summary>
        /// 目標カーソル初期化
        /// </summary>
        /// <param name="model"></param>
        /// <param name="cursorType"></param>
        protected void InitTargetCursor(BattleBasicModel model, BattleUITargetCursor.CursorType cursorType)
        {
            // Player-group models get no target cursor, and an existing cursor is kept rather than
            // replaced.
            if (model.IsPlayerGroup())
            {
                return;
            }

            if (this.targetCursor != null)
            {
                return;
            }

            // Buildings offset the cursor to their center, e.g. center (10, 0, 10) and position
            // (8, 0, 8) give (2, 0, 2); other types use the fixed tap-circle offset.
            Vector3 offset = cursorType == BattleUITargetCursor.CursorType.Building
                ? model.CenterPosition - model.Position : BattleConst.TAP_CIRCLE_POSITION;

            // The cursor reports state changes and focus back through the two virtual callbacks
            // below, which subclasses override.
            this.targetCursor = BattleUITargetCursor.Create(this, offset, cursorType, this.OnTargetCursorStateChange, this.OnTargetCursorFocus);
        }

        // 目標カーソルの状態遷移時
        protected virtual void OnTargetCursorStateChange(BattleUITargetCursor.State state)
        {
        }

        // 目標カーソルをフォーカス時
        protected virtual void OnTargetCursorFocus(bool isFocus)
        {
        }

        // 目標カーソルの表示を開始
        protected void OpenImmdiateTargetCursor()
        {
            // The cursor wrappers below each do nothing when the object has no cursor, e.g.
            // player-group objects.
            if (this.targetCursor == null)
                return;

            this.targetCursor.OpenImmediate();
        }

        // 目標カーソルを拾うときに
        protected void PickupTargetCursor(bool isTargetBuilding)
        {
            // Buildings use the cursor's building-specific pickup; every other target uses the
            // ordinary pickup.
            if (this.targetCursor == null)
                return;

            if (isTargetBuilding)
            {
                this.targetCursor.PickupBuilding();
            }
            else
            {
                this.targetCursor.Pickup();
            }
        }

        // 目標カーソルの確定
        protected void DecidedTarget()
        {
            if (this.targetCursor == null)
                return;

            this.targetCursor.Decide();
        }

        // 目標カーソルから外れるとき
        protected void OutOfFocusTarget()
        {
            if (this.targetCursor == null)
                return;

            this.targetCursor.OutOfFocus();
        }

        // 目標カーソルの非表示
        protected void CloseTargetCursor()
        {
            if (this.targetCursor == null)
                return;

            this.targetCursor.Close();
        }

        public void SetTargetCursorAlpha(float alpha)
        {
            if (this.targetCursor == null)
                return;

            this.targetCursor.SetAlpha(alpha);
        }

        // ポジションをセット
        protected void SetPosition(Vector3 position)
        {
            // Moves the Rigidbody rather than the transform; without a Rigidbody the call is
            // ignored.
            if (mRigidBody == null)
                return;

            mRigidBody.position = position;
        }

        // 回転角をセット
        protected void SetRotation(Quaternion rotation)
        {
            if (mRigidBody == null)
                return;

            // Unity's Quaternion equality is approximate, so nearly identical rotations are
            // skipped as well as exact matches.
            if (mRigidBody.rotation == rotation)
                return;

            mRigidBody.rotation = rotation;
        }

        // レンダラーの表示切り替え
        protected void DisplayRenderer(bool isDisplay)
        {
            // Without the renderer snapshot (before InitGameObject or after teardown) nothing is
            // toggled, including addedRenderers and the cursor.
            if (mRenderers == null)
                return;

            for (int i = 0, count = mRenderers.Length; i < count; ++i)
            {
                // Renderers destroyed since the snapshot are logged and skipped instead of
                // throwing.
                if ( mRenderers[i] != null )
                    mRenderers[i].enabled = isDisplay;
                else
                    Debug.LogError("[DisplayRenderer] Missing Renderer.");
            }

            // Renderer arrays registered through SetupWithinEyesightDraw follow the same
            // visibility as the snapshot.
            for (int i = 0, iCount = this.addedRenderers.Count; i < iCount; ++i)
            {
                var renderers = this.addedRenderers[i];
                for (int j = 0, jCount = renderers.Length; j < jCount; ++j)
                {
                    if ( renderers[j] != null )
                        renderers[j].enabled = isDisplay;
                    else
                        Debug.LogError("[DisplayRenderer] Missing Renderer.");
                }
            }

            //目標カーソル等の個別表示
            if ( this.targetCursor != null )
                this.targetCursor.DisplayRenderer(isDisplay);
        }

        // AI行動計算ツリー切り替え
        protected void SwitchAI( int groupId )
        {
            //オンラインかつ、対象がEnemyGroupだった場合はnullが入る
            if (BattleCondition.IsSync && ModelAdaptor.BattleDataModel != null && ModelAdaptor.IsEnemyGroup())
            {
                return;
            }

            // All trees are disabled first, then only the first tree whose Group equals groupId is
            // enabled; if none matches, every tree stays disabled.
            for (int i = 0, iCount = AITrees.Length; i < iCount; ++i)
                BehaviorManager.instance.DisableBehavior(AITrees[i]);

            for (int j = 0, jCount = AITrees.Length; j < jCount; ++j)
            {
                BehaviorTree tree = AITrees[j];
                if (tree.Group != groupId)
                    continue;

                BehaviorManager.instance.EnableBehavior(tree);
                break;
            }
        }

        // 表示中のスキルエフェクト
        private Dictionary<SkillEffectType, EffectBase> skillEffectObject = new Dictionary<SkillEffectType, EffectBase>();

        /// <summary>
        /// スキルエフェクトを追加
        /// </summary>
        protected void AddSkillEffect(SkillEffectType type, EffectBase effect)
        {
            // Holds at most one effect per type; adding a type already present throws, so
            // RemoveSkillEffect has to run first.
            skillEffectObject.Add(type, effect);
        }

        /// <summary>
        /// エフェクトリストからスキルを削除
        /// </summary>
        /// <param name="type"></param>
        protected void RemoveSkillEffect(SkillEffectType type)
        {
            EffectBase effect = null;
            // Disposes the stored effect if it is not null and removes the entry either way; an
            // unknown type is ignored.
            if (skillEffectObject.TryGetValue(type, out effect))
            {
                if (null != effect)
                {
                    effect.Dispose();
                }
                skillEffectObject.Remove(type);
            }
        }

        /// <summary>
        /// 表示しているエフェクトをすべて削除（ユニット削除時に使用）
        /// </summary>
        protected void SkillEffectAllRemove()
        {
            //全てのエフェクトを削除
            foreach (var effect in this.skillEffectObject.Values)
            {
                // Null entries are skipped; the dictionary is emptied once all effects are
                // disposed.
                if (null != effect)
                {
                    effect.Dispose();
                }
            }

            this.skillEffectObject.Clear();
        }

        // 更新
        private void Update()
        {
            // Unity calls this every frame; while the battle is paused neither the subclass update
            // nor the cursor advance.
            if (BattleBaseCtrl.Instance.IsPause == true)
                return;
            OnUpdate();

            if (this.targetCursor != null)
            {
                this.targetCursor.OnUpdate();
            }
        }


        //---オンライン用---

        protected PhotonView photonView;

        /// <summary>
        /// PhotonViewを返す
        /// </summary>
        public PhotonView PhotonView
        {
            get
            {
                return this.photonView;
            }
        }

        /// <summary>
        /// PhotonView初期設定
        /// </summary>
        public void InitSyncSetting()
        {
            //オンラインで無い場合は処理しない
            if (!BattleCondition.IsSync)
                return;
            
            // Only runs in synced online battles; the PhotonView observes this component, so
            // OnPhotonSerializeView below does the syncing.
            this.photonView = this.CachedGameObject.AddComponent<PhotonView>();

            //同期するコンポーネントを設定
            List<Component> components = new List<Component>();
            components.Add( this );
            this.photonView.ObservedComponents = components;

            //同期する感覚を設定
            photonView.synchronization = ViewSynchronization.UnreliableOnChange;

            //同期用ＩＤを登録
            if (this.ModelAdaptor.BattleDataModel.ViewID > 0)
            {
                //既に保存されているものを設定
                this.photonView.viewID = this.ModelAdaptor.BattleDataModel.ViewID;
                // An ID already stored on the model is reused and registered with the networking
                // peer directly.
                PhotonNetwork.networkingPeer.RegisterPhotonView(this.photonView);
            }
            else
            {
                // Only the player's side allocates a new ID; an enemy object without a stored ID
                // gets none here.
                if (this.ModelAdaptor.IsPlayerGroup())
                {
                    //新規に設定画登録
                    this.ModelAdaptor.BattleDataModel.ViewID = PhotonNetwork.AllocateViewID();
                    this.photonView.viewID = this.ModelAdaptor.BattleDataModel.ViewID;
                    // The new ID is saved on the model and sent with the model key, so the other
                    // client can match the view to its copy of the model.
                    BattleBaseCtrl.SyncInstance.PhotonCommand.SendSetViewID(this.ModelAdaptor.BattleDataModel.ModelKey, photonView.viewID);
                }
            }
        }

        /// <summary>
        /// ビューの同期をとる
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="info"></param>
        public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            //処理中止中は同期しない
            BattleBaseCtrl.Status bStatus = BattleBaseCtrl.Instance.CurrentStatus;
            // No data moves while the battle is paused or reconnecting, on either the sending or
            // the receiving side.
            if (BattleBaseCtrl.Status.Pause == bStatus ||
                BattleBaseCtrl.Status.WaitReconnect == bStatus ||
                BattleBaseCtrl.Status.Reconnect == bStatus ||
                BattleBaseCtrl.Status.ReconnectEnd == bStatus)
            {
                return;
            }

            //自信が主従の場合は情報を送信
            if (stream.isWriting)
            {
                // Only player-group objects send: position, rotation, target position and the
                // attacking flag, in that order.
                if (this.modelAdaptor.IsPlayerGroup())
                {
                    stream.SendNext(this.modelAdaptor.Position);
                    stream.SendNext(this.transform.rotation);
                    stream.SendNext(this.modelAdaptor.TargetPosition);
                    stream.SendNext(this.modelAdaptor.BattleDataModel.IsAttacking);
                }
            }
            else
            {
                //敵勢力の場合は情報を受信
                if (this.modelAdaptor.IsEnemyGroup())
                {
                    // Enemy-group objects read the four values in the same order they were sent;
                    // changing the order or count on one side breaks the casts on the other.
                    this.SetPosition((Vector3)stream.ReceiveNext());
                    this.SetRotation((Quaternion)stream.ReceiveNext());
                    this.ModelAdaptor.BattleDataModel.TargetPosition = (Vector3)stream.ReceiveNext();
                    this.ModelAdaptor.BattleDataModel.SetIsAttacking((bool)stream.ReceiveNext());
                }
            }
        }
    }
}
