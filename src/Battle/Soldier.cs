/*
 * Drives one soldier that belongs to a hero. The static Create reuses a pooled model or builds
 * one, binds animation, adds a trigger capsule and a pathfinding seeker, and places the soldier on
 * its hero. On each OnUpdate the soldier either approaches an attack position or follows a move
 * target. StateChange then applies the motion reserved during that frame, so every motion change
 * goes through ReserveMotionState and takes effect in one place. Movement steps straight toward
 * the target or along an AOEPath whose asynchronous result arrives in OnPathCreated, and
 * pathStatus blocks new requests while one is pending. Attacks fire later through Invoke, and
 * destruction returns the model to the unit pool at most once.
 */
using DataModel;
using BattleModel;
using Pathfinding;
using Sisters;
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
    public class Soldier : MilitaryUnit
    {
        private const float soldierBuildingSize = 40.8f; // ユニット建物サイズ
        private const int soldierBuildingOffset = 24; // ユニット位置補正 

        // マップ障害物回避
        private const int colliderRadius = 6; // コライダー距離
        private const float colliderAdjustDistance = 6.01f; //距離調整

        /// <summary>
        /// Dot threshold used in OnTriggerStay: an overlapped obstacle starts a path search only
        /// when it lies ahead, meaning the dot product of the direction to it and the direction to
        /// the move target is at least this value.
        /// </summary>
        private const float invalidDot = 0.001f;

        // 味方武将の情報
        private Hero superior;
        /// <summary>
        /// Cached from the hero's HeroParam in Create; speed, attack range, the long-range flag and
        /// the graphic name are all read from it.
        /// </summary>
        private BattleHeroParameterModel superiorParameter;

        /// <summary>
        /// Minimum step length in one frame for the soldier to turn toward its movement; shorter
        /// steps keep the current facing, which avoids jitter near a waypoint.
        /// </summary>
        private static readonly float noRotateDistance = 0.99f; // 回避方向を向く移動閾値

        /// <summary>
        /// Slot number among the hero's soldiers; used as the pool index, for the footstep limit
        /// and to stagger attack timing.
        /// </summary>
        public int Index { get; private set; }

        public BattleMilitaryModel.MotionState MotionState { get; private set; }

        /// <summary>
        /// Motion requested during the current update; StateChange copies it into MotionState. A
        /// pending Death is sticky because ReserveMotionState ignores every later request.
        /// </summary>
        private BattleMilitaryModel.MotionState nextMotionState;

        public Sisters.SoldierType soldierType { get; private set; }

        // 行動開始遅延時間(動作がずれないようにするため)
        public float motionDelay { get; private set; }

        // Move用変数
        private Vector3? targetPosition = null;
        // Attack用変数
        private DisplayObject attackTargetObject = null;
        /// <summary>
        /// Point the thrown attack effect aims at; AttackToTarget chooses it and ThrowEffectEmit
        /// reads it.
        /// </summary>
        private Vector3 targetThrowEffectPosition = Vector3.zero;
        /// <summary>
        /// Offset added to the attack base position to get where to stand; set to null on arrival,
        /// after which MoveToAttackTarget reports readiness from isAttackMove alone.
        /// </summary>
        private Vector3? attackTargetVec = null;
        /// <summary>
        /// Set when a non-building target is a Soldier; distances are then measured to that
        /// soldier's position instead of the target's centre.
        /// </summary>
        private Soldier targetSoldier = null;
        /// <summary>
        /// Building targets use a fixed 10-unit arrival radius instead of attack range, are aimed
        /// at through their centre, and never re-plan because the path end drifted.
        /// </summary>
        private bool isBuildingTarget = false;

        // 回避経路
        private AOEPath path = null;
        /// <summary>
        /// None means no path is in use; Create means a request is pending and movement waits;
        /// Success means the path is followed. OnPathCreated sets it to Success, or back to None on
        /// error.
        /// </summary>
        private PathCreateStatus pathStatus = PathCreateStatus.None;

        /// <summary>
        /// Hero position seen at the previous update; how far the hero moved since then, compared
        /// with SOLDIER_FORMATION_NEIGHBOR_DISTANCE_SQR, decides whether a non-forced follow
        /// continues.
        /// </summary>
        private Vector3 prevSuperiorPos;

        /// <summary>
        /// True from SetAttackTarget until the soldier reaches its attack position; a new move
        /// target clears it along with the approach path.
        /// </summary>
        private bool isAttackMove = false;
        /// <summary>
        /// True between scheduling AttackToTarget with Invoke and that call running; it keeps
        /// AttackUpdate from scheduling twice.
        /// </summary>
        private bool isAttackStart = false;
        /// <summary>
        /// Shared by all soldiers; built lazily in Create and reset by Clear.
        /// </summary>
        private static NNConstraint soldierConstraint = null;

        /// <summary>
        /// Forced moves ignore the distance cap in SetMoveTarget and keep going while the hero
        /// stands still; the flag is cleared on arrival.
        /// </summary>
        public bool isForceMove = false;

        /// <summary>
        /// Guards OnDestroyFromMotionEvent so pool return and GameObject destruction happen only
        /// once.
        /// </summary>
        private bool isAlreadyDestroy;

        public bool IsDead
        {
            get { return MotionState == BattleMilitaryModel.MotionState.Death; }
        }

        public bool IsReserveDead
        {
            // True once Death is reserved but StateChange has not applied it yet.
            get { return this.nextMotionState == BattleMilitaryModel.MotionState.Death; }
        }

        // true 足音を出す
        public bool IsPlaySound
        {
            get;
            private set;
        }

        private enum PathCreateStatus
        {
            None,
            Create,
            Success,
        }

        /// <summary>
        /// Drops the shared path constraint, so the next Create builds a fresh one from
        /// NNConstraint.Default.
        /// </summary>
        public static void Clear()
        {
            soldierConstraint = null;
        }

        /// <summary>
        /// 兵士のモデル生成(モデルが生成されていない場合に生成する)
        /// </summary>
        /// <param name="superiorModel">武将の情報</param>
        /// <param name="root">兵士のルート</param>
        public static UnitMaterialManager.CreateResult CreateSoldierModel(
            BattleHeroModel superiorModel,
            GameObject root)
        {
            // The model and horse choice come entirely from the hero's parameters; the group id is
            // passed through to the shared unit builder.
            BattleHeroParameterModel parameter = superiorModel.HeroParam;

            string graphicName = parameter.SoldierGraphicName;
            string textureName = parameter.SoldierTextureName;
            HorseModelType horseModelType = parameter.SoldierHorseModelType;
            HorseTextureType horseTextureType = parameter.SoldierHorseTextureType;

            return MilitaryUnit.CreateUnitModel(graphicName, textureName, horseModelType, horseTextureType, root, superiorModel.GroupId);
        }

        public static void AddMilitaryUnitMotionEvent(Animator[] animators)
        {
            MovableUnit.AddMilitaryUnitAnimation(animators);
        }

        /// <summary>
        /// 配下の兵士の配置
        /// </summary>
        /// <param name="aSuperior">所属武将</param>
        /// <param name="index">兵士の配置番号</param>
        /// <param name="poolModel">プールしているモデル</param>
        public static Soldier Create(Hero aSuperior,
            int index,
            UnitMaterialManager.CreateResult poolModel,
            UnitMotion motion)
        {
            // Built once for all soldiers. Nearest-node queries are limited to AOEPath.EnableArea
            // and constrained by distance, so IsPutable reports whether a point lies on usable
            // ground.
            if(soldierConstraint == null)
            {
                soldierConstraint = NNConstraint.Default;
                soldierConstraint.constrainArea = true;
                soldierConstraint.area = (int)AOEPath.EnableArea;
                soldierConstraint.constrainDistance = true;
            }

            BattleHeroParameterModel parameter = aSuperior.HeroModel.HeroParam;

            // 新規生成
            GameObject myRoot = new GameObject(string.Format("Soldier({0})", aSuperior.ModelAdaptor.BattleDataModel.GroupId));
            // モデルの親設定
            {
                // A pooled model is moved under the new root with a zeroed local transform. The
                // horse, when present, sits beside the rider under the same root rather than under
                // the rider.
                GameObject unit = poolModel.Unit;
                if (unit != null)
                {
                    Transform transform = unit.transform;
                    transform.parent = myRoot.transform;
                    transform.localPosition = Vector3.zero;
                    transform.localRotation = Quaternion.identity;

                    if (poolModel.Horse != null)
                    {
                        Transform horse = poolModel.Horse.transform;
                        horse.parent = myRoot.transform;
                        horse.localPosition = Vector3.zero;
                        horse.localRotation = Quaternion.identity;
                    }
                }
                else
                {
                    // With no pooled unit, a new model is built directly under the root.
                    poolModel = CreateSoldierModel(aSuperior.HeroModel, myRoot);
                }
            }

            Soldier result = GetSpecifiedComponent<Soldier>(myRoot);

            // ヒエラルキーの親設定
            result.SetParent(myRoot, null);

            // 武将情報の設定
            result.superior = aSuperior;
            result.superiorParameter = parameter;

            // A supplied motion that has animators is reused as it is. Otherwise animation is
            // bound to the model, and the model and its motion are registered in the pool under
            // the hero's pool key and this index, so they can be returned on destruction.
            if (motion != null && motion.Animators != null)
            {
                result.InitAnimation(motion);
            }
            else
            {
                // アニメーションイベント関連付け
                result.InitAnimation(poolModel.Unit, parameter.SoldierMotionEventData);
                UnitPoolManager.AddSoldierPool(aSuperior.HeroModel.PoolKey, index, poolModel, result.unitMotion);
            }

            // オブジェクト本体以外のセットアップ
            result.InitGameObject();


            // 生成初期化
            result.MotionState = BattleModel.BattleMilitaryModel.MotionState.None;
            result.Index = index;

            // Must run before any movement: it creates the path component that FollowUpdate,
            // SetAttackTarget and OnTriggerStay use.
            result.CreateCharacterController(myRoot);

            // 移動関連
            result.targetPosition = null;
            result.isForceMove = false;
            result.isAlreadyDestroy = false;

            // Starts at the hero's position, and the whole hierarchy starts on the Invisible layer
            // until visibility is decided.
            result.SetPosition(aSuperior.ModelAdaptor.Position);
            // Only the first SOLDIER_SOUND_LIMIT_NUM indices play footsteps; with a limit of 3,
            // that is indices 0 to 2.
            result.IsPlaySound = index < BattleConst.SOLDIER_SOUND_LIMIT_NUM;

            Utility.SetLayerRecursively(myRoot, LayerConst.Invisible);

            result.soldierType = parameter.SoldierType;
            // Staggers attacks: index 0 waits 0 s and index 4 waits 1 s before its delayed attack.
            result.motionDelay = 0.25f * index;

            return result;
        }

        /// <summary>
        /// 出撃キャンセル処理
        /// </summary>
        public void SortieCancel()
        {
            // Unlike OnDestroySoldier, this does not set the Death state first.
            OnDestroyFromMotionEvent();
        }

        // 攻撃エフェクト生成
        public override void ThrowEffectEmit(int effectType, Vector3 offsetPos)
        {
            DMUtility.AttackEffectEmit(soldierType, this.CachedTransform, targetThrowEffectPosition, offsetPos);
        }

        /// <summary>
        /// 味方武将の視界内に武将がいるか判定
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public bool IsSuperiorWithinEyesight(int groupId)
        {
            // A missing hero or hero model counts as not visible; a group that matches the hero's
            // own counts as visible without an eyesight check.
            if (superior == null || superior.HeroModel == null)
                return false;

            if (superior.HeroModel.IsSameGroup(groupId))
                return true;

            return superior.HeroModel.IsWithinEyesight(groupId);
        }

        /// <summary>
        /// 兵士の消滅
        /// </summary>
        public void OnDestroySoldier()
        {
            // Setting Death directly skips the reservation, so IsDead is true at once.
            MotionState = BattleModel.BattleMilitaryModel.MotionState.Death;
            OnDestroyFromMotionEvent();
        }

        /// <summary>
        /// 更新処理 
        /// </summary>
        protected override void OnUpdate()
        {
            // 己武将がいない or  己武将がプールされている場合は動かさない
            if (this.superior.HeroModel.IsNoSoldierUpdate == true)
            {
                return;
            }

            // The attack approach takes priority over following; a soldier with neither target
            // only gets state and visibility updates.
            if (IsDead == false)
            {
                if (this.attackTargetObject != null)
                {
                    this.AttackUpdate(Time.deltaTime);
                }
                else if (this.targetPosition != null)
                {
                    FollowUpdate(Time.deltaTime);
                }

                // Outside attacks, a hero that moved less than the neighbour distance since the
                // last frame makes the soldier idle, so soldiers stop with their hero.
                if (this.attackTargetObject == null)
                {
                    if (Vector3.SqrMagnitude(this.superior.ModelPosition - prevSuperiorPos) < BattleConst.SOLDIER_FORMATION_NEIGHBOR_DISTANCE_SQR &&
                        this.MotionState != BattleModel.BattleMilitaryModel.MotionState.Idle)
                    {
                        ReserveMotionState(BattleModel.BattleMilitaryModel.MotionState.Idle);
                    }
                }
                // Recorded after FollowUpdate, so FollowUpdate compares this frame's hero position
                // with the previous frame's.
                prevSuperiorPos = this.superior.ModelPosition;
            }
            // Runs for dead soldiers too, where it returns at once; state changes reserved in this
            // frame are applied here.
            StateChange();

            UpdateWithinEyesightDraw();
        }

        protected override string GetMotionResourceName()
        {
            return DMUtility.GetAnimationControllerResourcePath(this.superiorParameter.SoldierGraphicName);
        }

        protected override void OnDestroyFromMotionEvent()
        {
            if (isAlreadyDestroy)
            {
                return;
            }
            base.OnDestroyFromMotionEvent();
            this.superior.RemoveSoldier(this);
            DestroyUnitMotion(true);

            UnitPoolManager.ReturnSoldier(this.superior.HeroModel.PoolKey, this.Index);
            GameObject.Destroy(this.gameObject);
            isAlreadyDestroy = true;
        }

        protected override bool UpdateWithinEyesightDraw()
        {
            // Visibility depends on the hero's position as seen by the player's army group, not on
            // the soldier's own position. Renderers are toggled, and true is returned, only when
            // the result changes.
            var inEyesight = BattleEyeSightModel.GetIsVisible(DataModel.BattleCondition.MyArmy.GroupID, superior.HeroModel.Position);

            if (this.inEyesight == inEyesight)
                return false;

            this.inEyesight = inEyesight;
            this.DisplayRenderer(this.inEyesight);
            return true;
        }

        /// <summary>
        /// モーションの変更 
        /// </summary>
        private void StateChange()
        {
            if (IsDead == true)
            {
                return;
            }

            // While the hero is preparing, the soldier is pinned to the hero's position on every
            // update.
            if (this.superior.HeroModel.IsPreparing())
            {
                SetPosition(superior.HeroModel.Position);
            }
            // OnChangeMotionState is called only when the state actually changes.
            if (MotionState == nextMotionState)
            {
                return;
            }
            MotionState = nextMotionState;
            this.OnChangeMotionState(MotionState);
        }

        private void ReserveMotionState(BattleMilitaryModel.MotionState state)
        {
            // Requests are dropped once the soldier is dead or Death is pending, and when the
            // request equals the current state; in that last case any other pending state is kept.
            if (IsDead == true || nextMotionState == BattleMilitaryModel.MotionState.Death || this.MotionState == state)
            {
                return;
            }
            this.nextMotionState = state;
        }

        private void CreateCharacterController(GameObject root)
        {
            // Trigger capsule with radius 6 and height 12, centred 8 units up; its overlaps reach
            // OnTriggerStay, which starts obstacle avoidance.
            CapsuleCollider collider = root.AddComponent<CapsuleCollider>();
            collider.radius = colliderRadius; // コライダーと地形障害物との距離
            collider.height = colliderRadius * 2; // モデルの高さ x2
            collider.center = new Vector3(0f, 8f, 0f);
            collider.isTrigger = true;

            // Paths start from the exact current position and end snapped to the nearest graph
            // node.
            path = root.AddComponent<AOEPath>();
            path.Seeker = root.AddComponent<Seeker>();
            path.Seeker.startEndModifier.exactStartPoint = StartEndModifier.Exactness.Original;
            path.Seeker.startEndModifier.exactEndPoint = StartEndModifier.Exactness.SnapToNode;
        }

        /// <summary>
        /// 移動する
        /// </summary>
        /// <param name="target"></param>
        public void SetMoveTarget(Vector3 target, bool forceMove = false)
        {
            // The force flag is stored even when the target is then rejected.
            this.isForceMove = forceMove;
            // A non-forced target farther from the hero than SOLDIER_IGNORE_TARGET_DISTANCE_SQR
            // (squared distance) is ignored, and the current order stays.
            if (Vector3.SqrMagnitude(target - superior.ModelPosition) >
                BattleConst.SOLDIER_IGNORE_TARGET_DISTANCE_SQR && !forceMove)
            {
                return;
            }

            this.targetPosition = target;
            this.attackTargetVec = null;
            this.attackTargetObject = null;
            // Resets the reference so the first FollowUpdate measures hero movement from this
            // moment.
            prevSuperiorPos = this.superior.ModelPosition;

            // 攻撃移動を中断する
            if (isAttackMove == true)
            {
                // An attack approach path is dropped here, but an existing follow path is kept.
                path.Clear();
                pathStatus = PathCreateStatus.None;
                isAttackMove = false;
            }
        }

        // 移動
        private void FollowUpdate(float elapsedTime)
        {
            // Waits without moving while a path request is pending.
            if (this.pathStatus == PathCreateStatus.Create)
            {
                return;
            }
            // Non-forced following ends when the hero moved less than the neighbour distance this
            // frame.
            if (Vector3.SqrMagnitude(superior.ModelPosition - prevSuperiorPos) < BattleConst.SOLDIER_FORMATION_NEIGHBOR_DISTANCE_SQR &&
                !isForceMove)
            {
                ReserveMotionState(BattleModel.BattleMilitaryModel.MotionState.Idle);
                this.targetPosition = null;
                path.Clear();
                pathStatus = PathCreateStatus.None;
                return;
            }
            Vector3 pos = ModelPosition;
            // Arrival means being within the neighbour distance of the target.
            if (Vector3.SqrMagnitude(targetPosition.Value - pos) < BattleConst.SOLDIER_FORMATION_NEIGHBOR_DISTANCE_SQR)
            {
                this.targetPosition = null;
                isForceMove = false;
                path.Clear();
                pathStatus = PathCreateStatus.None;
                return;
            }
            Vector3 targetPos = this.targetPosition.Value;
            // A target off the usable area cannot be reached in a straight line, so a path is
            // requested and movement waits for it.
            bool isTargetPutable = AOEPathFinder.Instance.IsPutable(this.targetPosition.Value, soldierConstraint);
            if (isTargetPutable == false && this.pathStatus == PathCreateStatus.None && path.IsNowScanning == false)
            {
                pathStatus = PathCreateStatus.Create;
                path.Clear();
                path.StartPath(ModelPosition, this.targetPosition.Value, OnPathCreated);
                return;
            }

            ReserveMotionState(BattleModel.BattleMilitaryModel.MotionState.Run);

            // With a successful path the soldier walks toward the path's current waypoint
            // (look-ahead 10); otherwise it walks straight to the target.
            Vector3 nextPos = pathStatus == PathCreateStatus.Success ?
                path.GetCurrentTargetPosition(pos, 10f) : this.targetPosition.Value;
            Vector3 diff = nextPos - pos;
            // diffSqr holds the plain length of diff, which NormalizeVec3 and the clamp below use.
            float diffSqr = Vector3.Magnitude(diff);
            float distance = (float)superiorParameter.MoveSpeed * elapsedTime; // 移動距離

            // Far from the target, the step is multiplied by SOLDIER_ACCELERATE_SPEED so
            // stragglers catch up; the constant is compared directly with a squared distance.
            if (Vector3.SqrMagnitude(this.targetPosition.Value - pos) > BattleConst.SOLDIER_ACCELERATE_DISTANCE)
            {
                distance *= BattleConst.SOLDIER_ACCELERATE_SPEED;
            }

            // Clamping to the remaining length stops overshoot. For example, speed 60 and 0.02 s
            // give a 1.2-unit step, but with the waypoint 0.5 units away the soldier moves only
            // 0.5.
            distance = Mathf.Clamp(distance, 0f, diffSqr);

            Vector3 moveVec = Utility.NormalizeVec3(diff, diffSqr) * distance;
            pos += moveVec;

            float arriveDistance = Vector3.SqrMagnitude(moveVec);

            SetPosition(pos);
            if (diff != Vector3.zero)
            {
                if (distance > noRotateDistance)
                    SetRotation(Quaternion.LookRotation(diff));
            }

            if (this.pathStatus == PathCreateStatus.None)
            {
                return;
            }

            // When the path reports a dead end for this position with 100, the path is dropped. An
            // unreachable target within SOLDIER_DISABLE_AREA_DESTINATION_DISTANCE_SQR then counts
            // as reached.
            if (path.IsDeadEndSqrDistance(pos, 100f) == true)
            {
                path.Clear();
                pathStatus = PathCreateStatus.None;

                float target2XZDistance = Vector3.SqrMagnitude(targetPos - pos);
                if (isTargetPutable == false && target2XZDistance < BattleConst.SOLDIER_DISABLE_AREA_DESTINATION_DISTANCE_SQR)//目的地に着いた場合終了
                {
                    this.targetPosition = null;
                    this.isForceMove = false;
                }
                if (this.targetPosition == null)
                {
                    return;
                }
                // Otherwise, if the target is still farther than
                // SOLDIER_FORCE_MOVE_NEAR_HERO_DISTANCE_SQR, a new path is requested while
                // pathStatus stays None. The soldier keeps moving straight until OnPathCreated
                // reports Success.
                if (target2XZDistance > BattleConst.SOLDIER_FORCE_MOVE_NEAR_HERO_DISTANCE_SQR && !path.IsNowScanning)
                {
                    path.StartPath(ModelPosition, targetPos, OnPathCreated);
                }
            }
        }

        /// <summary>
        /// 攻撃対象を指定する
        /// </summary>
        /// <param name="target">攻撃対象のDisplayObject</param>
        /// <param name="attackTargetPos">攻撃対象の座標</param>
        /// <param name="isBuilding"></param>
        public void SetAttackTarget(DisplayObject target, Vector3 attackTargetPos, bool isBuilding = false)
        {
            // Replaces any move order. Setting isAttackMove makes MoveToAttackTarget plan a path
            // before it reports arrival.
            this.targetPosition = null;
            this.isForceMove = false;
            this.attackTargetObject = target;
            this.attackTargetVec = attackTargetPos;
            this.isBuildingTarget = isBuilding;

            // 回避経路クリア
            path.Clear();
            pathStatus = PathCreateStatus.None;
            this.isAttackMove = true;
            if (isBuildingTarget == false)
            {
                this.targetSoldier = this.attackTargetObject as Soldier;
            }
            else
            {
                this.targetSoldier = null;
            }
            // With a null target the soldier only idles; the move target was cleared, so OnUpdate
            // runs neither attack nor follow logic.
            if (this.attackTargetObject == null)
            {
                // 武将の移動に合わせて停止する
                ReserveMotionState(BattleModel.BattleMilitaryModel.MotionState.Idle);
            }
        }


        /// <summary>
        /// 攻撃対象まで移動して攻撃を開始する
        /// </summary>
        /// <param name="elapsedTime">経過時間</param>
        private void AttackUpdate(float elapsedTime)
        {
            // Nothing moves while a delayed attack is scheduled.
            if (isAttackStart == true)
            {
                return;
            }
            if (MoveToAttackTarget(elapsedTime))
            {
                isAttackStart = true;
                // AttackToTarget is called by name, so renaming it breaks attacks. The delay is
                // motionDelay plus 0 or 0.01 s, from an integer 0 to 9 taken modulo 2; index 2
                // waits 0.5 or 0.51 s. Once AttackToTarget runs, the offset is null and
                // MoveToAttackTarget returns true again, so attacks repeat on this cycle while the
                // target stays set.
                this.Invoke("AttackToTarget", this.motionDelay + UnityEngine.Random.Range(0, 10) % 2 * 0.01f);
            }
        }

        /// <summary>
        /// 攻撃対象の近くまで移動する
        /// </summary>
        /// <param name="elapsedTime">経過時間</param>
        /// <returns>移動完了 true 移動中 false</returns>
        private bool MoveToAttackTarget(float elapsedTime)
        {
            // After arrival the offset is null, and the soldier is ready unless a new approach has
            // started.
            if (this.attackTargetVec == null)
                return !isAttackMove;
        
            Vector3 attackPos = this.targetSoldier != null ? this.targetSoldier.ModelPosition : this.attackTargetObject.ModelAdaptor.CenterPosition;
            // Long-range units stand at the offset from their hero's centre; all others stand at
            // the offset from the target.
            Vector3 baseMoveTargetPos = superiorParameter.IsLongRangeUnit ? this.superior.ModelAdaptor.CenterPosition : attackPos;
            Vector3 moveTargetPos = this.attackTargetVec.Value + baseMoveTargetPos;
            if (IsNearAttackTarget(attackPos, moveTargetPos))
            {
                ReserveMotionState(BattleModel.BattleMilitaryModel.MotionState.Idle);
                path.Clear();
                pathStatus = PathCreateStatus.None;
                this.attackTargetVec = null;
                this.isAttackMove = false;
                return true;
            }
            if (this.pathStatus == PathCreateStatus.Create)
            {
                return false;
            }

            // A path whose end is at the origin is treated as no path, which forces a new request.
            bool isClearPathMove = path.EndPos == Vector3.zero;
            // Against a non-building target, an existing path is replaced when its end lies more
            // than 100 squared units beyond attack range. With range 20 (400), an end 25 units
            // away (625) re-plans, but one 21 units away (441) does not.
            if (isBuildingTarget == false && !isClearPathMove)//移動経由地点が敵移動
            {
                Vector3 enemyPos = this.targetSoldier != null ? attackPos : moveTargetPos;
                float distanceSqr = Vector3.SqrMagnitude(enemyPos - path.EndPos);
                double attackRage = this.superiorParameter.MaxAttackRange * this.superiorParameter.MaxAttackRange;
                isClearPathMove = distanceSqr > attackRage && distanceSqr - attackRage > 100d;
            }

            if(isClearPathMove)
            {
                this.pathStatus = PathCreateStatus.Create;
                this.path.Clear();
                path.StartPath(ModelPosition, moveTargetPos, OnPathCreated);
                return false;
            }

            // Attack approaches move only along a path, never in a straight line.
            if (this.pathStatus != PathCreateStatus.Success)
            {
                return false;
            }
            Vector3 pos = ModelPosition;
            // Arrival also counts when the path reports a dead end or the soldier is within 10
            // units of the move target.
            if (path.IsDeadEndSqrDistance(pos, 100f) == true 
                || Vector3.SqrMagnitude(moveTargetPos - pos) < 100f)
            {
                ReserveMotionState(BattleModel.BattleMilitaryModel.MotionState.Idle);
                path.Clear();
                pathStatus = PathCreateStatus.None;
                this.attackTargetVec = null;
                this.isAttackMove = false;
                return true;
            }
            ReserveMotionState(BattleModel.BattleMilitaryModel.MotionState.Run);

            Vector3 nextPos = path.GetCurrentTargetPosition(pos, 10f);
            Vector3 diff = nextPos - pos;
            float diffSqr = Vector3.Magnitude(diff);
            Vector3 moveVec = Utility.NormalizeVec3(diff, diffSqr);
            float distance = (float)superiorParameter.MoveSpeed * elapsedTime; // 移動距離
            distance = Mathf.Clamp(distance, 0f, diffSqr);
            Vector3 movePos = moveVec * distance;
            float arriveDistance = Vector3.SqrMagnitude(movePos);

            pos += movePos;
            
            if (diff != Vector3.zero)
            {
                if (distance > noRotateDistance)
                    SetRotation(Quaternion.LookRotation(diff));
            }
            SetPosition(pos);
            this.isAttackMove = true;

            return false;
        }

        /// <summary>
        /// 攻撃対象に近くにいるかチェック
        /// 弓兵はチェックが違う
        /// </summary>
        /// <param name="centerPos">判定用攻撃対象のcenterの位置</param>
        /// <param name="moveTargetPos">判定用攻撃対象の位置</param>
        /// <returns>熟に近い true 近くない false</returns>
        private bool IsNearAttackTarget(Vector3 centerPos, Vector3 moveTargetPos)
        {
            // Long-range units and building attacks must be within 10 units of moveTargetPos.
            // Melee against a soldier needs that soldier within MaxAttackRange, and any other
            // melee target needs moveTargetPos within that range; range 15 means a squared
            // distance of at most 225.
            double attackRage = this.superiorParameter.MaxAttackRange;
            double attackRageSqr = attackRage * attackRage;
            if (superiorParameter.IsLongRangeUnit)
            {
                return Vector3.SqrMagnitude(moveTargetPos - this.ModelPosition) <= 100f;
            }

            if (isBuildingTarget)
            {
                return Vector3.SqrMagnitude(moveTargetPos - this.ModelPosition) <= 100f;
            }
            
            Vector3 distanceTabetPos = this.targetSoldier != null ? centerPos : moveTargetPos;
            return Vector3.SqrMagnitude(distanceTabetPos - this.ModelPosition) <= attackRageSqr;
        }

        /// <summary>
        /// 目的地に向いて攻撃する
        /// </summary>
        private void AttackToTarget()
        {
            // Cleared first, so AttackUpdate may schedule the next attack even when the target is
            // gone.
            isAttackStart = false;
            if (this.attackTargetObject == null)
            {
                return;
            }

            ReserveMotionState(BattleModel.BattleMilitaryModel.MotionState.Attack);

            Vector3 enemyPos = this.attackTargetObject.ModelPosition;
            // Buildings are faced and aimed at through their centre.
            if (isBuildingTarget)
            {
                enemyPos = this.attackTargetObject.ModelAdaptor.CenterPosition;
            }

            Vector3 dir = enemyPos - ModelPosition;
            SetRotation(Quaternion.LookRotation(dir));

            targetThrowEffectPosition = enemyPos;

            // Against a hero with soldiers, the effect lands on one of them at random. Against a
            // MilitaryCenter it is scattered up to 20 units on the XZ plane.
            Hero enemyHero = this.attackTargetObject as Hero;
            if (enemyHero != null && enemyHero.soldierList.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, enemyHero.soldierList.Count);
                targetThrowEffectPosition = enemyHero.soldierList[index].CachedTransform.position;
            }
            else if (this.attackTargetObject is MilitaryCenter)
            {
                float unitCircleRadius = 20f;
                targetThrowEffectPosition += RandomExtra.insideUnitCircleXZ * unitCircleRadius;
            }
        }

        /// <summary>
        /// 敵配したの建物の大きさを確認して判定を追加する
        /// </summary>
        /// <param name="col"></param>
        private void OnTriggerStay(Collider col)
        {
            // Unity calls this on each physics step while another collider overlaps the trigger.
            // Avoidance runs only for a follow move with no attack, no path and no scan in
            // progress.
            if (this.targetPosition == null)
            {
                return;
            }

            if (this.attackTargetObject != null)//攻撃処理中は動かしてはいけない
            {
                return;
            }
            if (this.pathStatus != PathCreateStatus.None)
            {
                return;
            }
            if (path.IsNowScanning == true)
            {
                return;
            }

            // 建物のサイズから取得する
            Bounds bounds = col.bounds;
            // Half of the bounds' X size serves as the obstacle's radius.
            float tabetRadius = bounds.size.x * 0.5f;
            Vector3 colliderPos = bounds.center;

            Vector3 nearRectPos = Utility.CalcNearRectPosition(this.ModelPosition, colliderPos, tabetRadius);
            Vector3 diff = nearRectPos - ModelPosition;
            float diffSqr = Vector3.Magnitude(diff);
            Vector3 diffNormal = Utility.NormalizeVec3(diff, diffSqr);
            Vector3 nearTargetDir = Vector3.Normalize(this.targetPosition.Value - this.ModelPosition);

            // Obstacles that are not ahead toward the target are ignored; one directly behind
            // gives a negative dot product.
            if (Vector3.Dot(diffNormal, nearTargetDir) < invalidDot)//建物に向かう円
            {
                path.Clear();
                this.pathStatus = PathCreateStatus.None;
                return;
            }

            // 経路探索
            this.pathStatus = PathCreateStatus.Create;
            path.Clear();
            path.StartPath(ModelPosition, targetPosition.Value, OnPathCreated);
        }

        private void OnPathCreated(bool isError, List<Vector3> pathList)
        {
            // An error returns the status to None so later updates can request again; success lets
            // both movers follow the path.
            this.pathStatus = isError ? PathCreateStatus.None : PathCreateStatus.Success;
        }

        /// <summary>
        /// 兵士の死亡させる
        /// </summary>
        public void StartDeadProduction()
        {
            // StateChange applies this on the next update, and from then on no other state can be
            // reserved.
            this.ReserveMotionState(BattleMilitaryModel.MotionState.Death);
        }
    }
}
