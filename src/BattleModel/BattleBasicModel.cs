/*
 * Battle objects are registered in a static dictionary under a unique string key as they are
 * constructed, and `Get` looks them up by that key. `StepAllModels` advances every registered
 * model each frame from a snapshot, so that models flagged by `RemoveModels` are dropped there
 * instead of during their own step. An attack computes and rounds damage per target and passes it
 * to each target's `Damaged`. `Damaged` records it in a time-stamped log, updates battalion
 * statistics, applies it to the parameter model and tracks enemy attackers. Range checks choose
 * between a square-to-sphere test and a squared circular test, depending on whether each side is a
 * building or a resource land. `Initialize` and `Finalize` both empty the registry, and only
 * `Finalize` also restarts key numbering.
 */
using Battle;
using DataModel;
using Sisters;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BattleModel
{
    public class BattleBasicModel
    {
        /// <summary>
        /// Next index for keys made for the player's army. It is post-incremented by
        /// `CreateModelKey` and reset to 0 only by `Finalize`. Each counter runs on its own, so
        /// keys of different groups may share an index but differ in their group part.
        /// </summary>
        private static int PlayerDataModelKeyIndex = 0;

        private static int EnemyDataModelKeyIndex = 0;

        /// <summary>
        /// Index counter for any group id that matches neither the player's nor the enemy army's
        /// id.
        /// </summary>
        private static int InvalidDataModelKeyIndex = 0;

        /// <summary>
        /// Every live model by `ModelKey`. Entries are added by `AddModels` during construction and
        /// removed only by `StepAllModels` for models with `reserveKill` set, or all at once by
        /// `Initialize` and `Finalize`.
        /// </summary>
        private static Dictionary<string, BattleBasicModel> battleModels = new Dictionary<string, BattleBasicModel>();

        /// <summary>
        /// Starting value of `ScoutInfo.Timer` for each scout record.
        /// </summary>
        private static readonly float scoutedDelay = 0.5f;

        private Vector3 basicPosition;

        /// <summary>
        /// Set by the `Position` setter so that `UpdatePositionIndex` recomputes the grid cell only
        /// after a move and only when an index is asked for.
        /// </summary>
        private bool updatePositionIndex;

        private int positionIndexX;

        private int positionIndexZ;

        public BattleAttackTargetModel AttackTarget;

        /// <summary>
        /// Seconds left before another attack may start. `SendAttackCommand` sets it to
        /// `AttackSpeed`, and `Step` counts it down. When it drops to zero or below, the targets
        /// and `IsAttacking` are cleared.
        /// </summary>
        private float attackReloadTimeLimit;

        /// <summary>
        /// Set by `RemoveModels`. On the next `StepAllModels` the model gets `OnRemove` and leaves
        /// the registry instead of being stepped.
        /// </summary>
        private bool reserveKill;

        /// <summary>
        /// Every hit taken, with time, amount and attacker key. Only `ResetModel` empties it, and
        /// the `Get...DamageLog` methods read it through a trailing time window.
        /// </summary>
        private List<BattleBasicModel.DamageLogParameter> damageLog = new List<BattleBasicModel.DamageLogParameter>();

        /// <summary>
        /// Enemy-army attackers hitting this model. Only buildings and heroes fill it, and a new
        /// entry plays an alert sound once.
        /// </summary>
        private List<BattleBasicModel> takingFireEnemies = new List<BattleBasicModel>();

        private BattleAIDefine.AISignal aiSignal;

        /// <summary>
        /// Group id of the opposing battalion. It stays -1 until `Attack` first hits a model of
        /// another group, and is then cached.
        /// </summary>
        private int otherGroupId;

        /// <summary>
        /// Bit flags of the log types already sent. `SendBattleLog` sets a type's bits,
        /// `ResetBattleLog(logType)` clears a sent type, and `ResetBattleLog()` clears them all.
        /// </summary>
        private BattleLogModel.LogType sendBattleLogType;
        
        /// <summary>
        /// `int.MaxValue` marks the neutral group; `IsNeutralGroup` and `IsEnemyGroup` rely on this
        /// value.
        /// </summary>
        public static int InvalidGroupId
        {
            get
            {
                return int.MaxValue;
            }
        }

        public int GroupId { get; protected set; }

        public string ModelKey { get; protected set; }

        /// <summary>
        /// Writes, including `+=` in `MoveTo`, go through the setter, so the cached grid indices
        /// are marked stale on every move.
        /// </summary>
        public Vector3 Position
        {
            get
            {
                return this.basicPosition;
            }

            set
            {
                this.basicPosition = value;
                this.updatePositionIndex = true;
            }
        }

        public global::DataModel.BattleCalculationResourceBasic ParameterModel { get; protected set; }

        public float LastAttackElapsedTime { get; protected set; }

        public virtual Vector3 CenterPosition
        {
            get
            {
                return this.Position;
            }
        }

        public UnityEngine.Vector3 TargetPosition { get; set; }

        public bool IsAttacking { get; private set; }

        /// <summary>
        /// Current HP as a fraction of max, e.g. HP 300 of 1200 gives 0.25. A `MaxHP` of 0 yields
        /// infinity or NaN under double division.
        /// </summary>
        public double HPPercent
        {
            get
            {
                return (double)this.ParameterModel.HP / (double)this.ParameterModel.MaxHP;
            }
        }

        public float UnwalkableRadius
        {
            get
            {
                // Falls back to 0 while no parameter model is set, so range checks can read it at
                // any time.
                return this.ParameterModel != null ? this.ParameterModel.UnwalkableRadius : 0f;
            }
        }

        public float ModelMaxAttackRange
        {
            get
            {
                return this.ParameterModel.ModelMaxAttackRange;
            }
        }

        public double MaxAttackRange
        {
            get
            {
                return this.ParameterModel.MaxAttackRange;
            }
        }

        public float AttackSpeed
        {
            get
            {
                return this.ParameterModel.AttackSpeed;
            }
        }

        public double FieldView
        {
            get
            {
                return this.ParameterModel.FieldView;
            }
        }

        public virtual string ModelName
        {
            get
            {
                return string.Empty;
            }
        }

        public int ViewID { get; set; }

        /// <summary>
        /// Reveal radius `Attack` opens for the other group. It comes from constants for buildings
        /// and military models and stays 0 for other kinds.
        /// </summary>
        public int AttackedEyesightExtent { get; private set; }

        /// <summary>
        /// Base constructor code runs before any subclass constructor body, so the model is already
        /// in the registry and its `is` checks already see the runtime type. `AttackTarget` is
        /// created before `AddModels`. The final `ModelKey` can differ from `modelKey` when that
        /// key is empty or already taken.
        /// </summary>
        public BattleBasicModel(int aGroupId, string modelKey)
        {
            this.GroupId = aGroupId;
            this.otherGroupId = -1;
            this.AttackTarget = new BattleAttackTargetModel(this);
            this.ResetBattleLog();
            this.AddModels(modelKey);
            if (this is BattleBuildingModel)
            {
                this.AttackedEyesightExtent = Model.Instance.D.Constant.BATTLE_BUILDING_ATTACKED_EYESIGHT_EXTENT;
            }
            else if (this is BattleMilitaryModel)
            {
                this.AttackedEyesightExtent = Model.Instance.D.Constant.BATTLE_UNIT_ATTACKED_EYESIGHT_EXTENT;
            }

            this.takingFireEnemies.Clear();
        }

        /// <summary>
        /// Keeps the key counters, so keys made after this continue the previous numbering; only
        /// `Finalize` resets them.
        /// </summary>
        public static void Initialize()
        {
            battleModels.Clear();
        }

        public static void Finalize()
        {
            BattleBasicModel.battleModels.Clear();
            BattleBasicModel.PlayerDataModelKeyIndex = 0;
            BattleBasicModel.EnemyDataModelKeyIndex = 0;
            BattleBasicModel.InvalidDataModelKeyIndex = 0;
        }

        /// <summary>
        /// Returns null for a null key or an unknown key. The null guard is needed because
        /// `Dictionary.TryGetValue` throws on a null key.
        /// </summary>
        public static BattleBasicModel Get(string modelKey)
        {
            BattleBasicModel value = null;

            if (modelKey == null)
            {
                return value;
            }

            BattleBasicModel.battleModels.TryGetValue(modelKey, out value);
            return value;
        }
        
        /// <summary>
        /// Works on a copy of the values, so steps that add to the registry and the removals below
        /// do not break enumeration. Models added during this call are first stepped on the next
        /// call. A flagged model is removed without a final `Step`.
        /// </summary>
        public static void StepAllModels(float elapsedTime)
        {
            var collection = BattleBasicModel.battleModels.Values;
            var models = new BattleBasicModel[collection.Count];
            collection.CopyTo(models, 0);
            for (int i = 0; i < models.Length; i++)
            {
                var model = models[i];
                if (model.reserveKill)
                {
                    var key = model.ModelKey;
                    BattleBasicModel deleteParam;
                    // `OnRemove` runs while the model is still registered, so overrides can still
                    // find it via `Get`.
                    if (BattleBasicModel.battleModels.TryGetValue(key, out deleteParam))
                    {
                        deleteParam.OnRemove();
                        BattleBasicModel.battleModels.Remove(key);
                    }
                }
                else
                {
                    model.Step(elapsedTime);
                }
            }
        }

        public virtual bool IsMovableUnit()
        {
            return false;
        }

        public virtual bool IsMilitaryUnit()
        {
            return false;
        }

        public virtual bool IsHero()
        {
            return false;
        }

        public bool IsSameGroup(int groupId)
        {
            return this.GroupId == groupId;
        }

        public bool IsPlayerGroup()
        {
            return IsPlayerGroup(this.GroupId);
        }

        public bool IsPlayerGroup(int aGroupId)
        {
            return aGroupId == global::DataModel.BattleCondition.MyArmy.GroupID;
        }

        public bool IsNeutralGroup()
        {
            return this.GroupId == BattleBasicModel.InvalidGroupId;
        }

        /// <summary>
        /// Any group id other than the player's and the neutral `int.MaxValue` counts as enemy, not
        /// only the enemy army's id.
        /// </summary>
        public bool IsEnemyGroup()
        {
            return !this.IsNeutralGroup() && !this.IsPlayerGroup();
        }

        public virtual bool IsAttackTarget(BattleBasicModel target)
        {
            return true;
        }
        
        /// <summary>
        /// Returns -1 when this model is a worker, even if `aModel` is also one. Returns 1 when
        /// only `aModel` is a worker, and 0 otherwise.
        /// </summary>
        public int IsCompareWeakness(BattleBasicModel aModel)
        {
            if (this is BattleWorkerModel)
            {
                return -1;
            }
            else if (aModel is BattleWorkerModel)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Looks up the base rate in both directions, scales each by 100 and rounds up, so 1.001
        /// already counts as above 100. For example, r1 1.5 and r2 1.0 give 150 and 100, which is
        /// `High`. r1 1.2 and r2 1.3 give `Risky`. Rates of 100 or below on both sides give
        /// `Equal`.
        /// </summary>
        public AntiCompare CompareAnti(BattleBasicModel aModel)
        {
            double r1 = global::DataModel.BattleCalculator.GetAnitUnitBaseRate(this.ParameterModel.ObjectType(), aModel.ParameterModel.ObjectType());

            double r2 = global::DataModel.BattleCalculator.GetAnitUnitBaseRate(aModel.ParameterModel.ObjectType(), this.ParameterModel.ObjectType());

            var attackRate = (int)System.Math.Ceiling(r1 * 100d);
            var defenceRate = (int)System.Math.Ceiling(r2 * 100d);

            // 相性はない（等しい）
            if (attackRate == 100 && defenceRate == 100)
            {
                return AntiCompare.Equal;
            }
            // 攻めにも特大（リスキー？）
            else if (attackRate > 100 && defenceRate > 100)
            {
                return AntiCompare.Risky;
            }
            // 攻めに特効
            else if (attackRate > 100)
            {
                return AntiCompare.High;
            }
            // 守りに特効
            else if (defenceRate > 100)
            {
                return AntiCompare.Low;
            }
            // 相性の対象ではない
            else
            return AntiCompare.Equal;
        }
        /// <summary>
        /// False when there are no targets or this model is hidden from the player's army.
        /// Otherwise true if `targetModel`, even one not in `AttackTarget`, or any listed target is
        /// visible to the player's army and within 200 of this model by `CheckDistance`.
        /// </summary>
        public bool IsFighting(BattleBasicModel targetModel = null)
        {
            var myGroupId = global::DataModel.BattleCondition.MyArmy.GroupID;
            if (this.AttackTarget.Count == 0 || !this.IsWithinEyesight(myGroupId))
            {
                return false;
            }
            else
            {
                if (targetModel != null)
                {
                    if (targetModel.IsWithinEyesight(myGroupId) && this.CheckDistance(targetModel.ModelKey, 200))
                        return true;
                }
                foreach (BattleAttackTargetModel.TargetInfo targetInfo in this.AttackTarget)
                {
                    var model = targetInfo.ModelData;
                    if (model == null)
                        continue;
                    if (model.IsWithinEyesight(myGroupId) && this.CheckDistance(model.ModelKey, 200.0f))
                        return true;
                }
                return false;
            }
        }

        public virtual void Scouted(BattleBasicModel userModel, float time, int eyesightExtent, SkillEffectType effectType)
        {
        }
        
        /// <summary>
        /// Recomputes lazily through `UpdatePositionIndex`, so the first read after a move pays the
        /// cost.
        /// </summary>
        public int GetPositionXIndex()
        {
            this.UpdatePositionIndex();
            return this.positionIndexX;
        }

        public int GetPositionYIndex()
        {
            this.UpdatePositionIndex();
            return this.positionIndexZ;
        }

        /// <summary>
        /// Only flags the model. The registry entry is removed on the next `StepAllModels`, not
        /// while this model is being stepped.
        /// </summary>
        protected virtual void RemoveModels()
        {
            this.reserveKill = true;
        }

        protected virtual void OnRemove()
        {
        }

        /// <summary>
        /// Forgets the hit history, targets and tracked attackers, and sets `ViewID` back to 0.
        /// </summary>
        protected virtual void ResetModel()
        {
            this.damageLog.Clear();
            this.ClearAttackTargets();
            this.takingFireEnemies.Clear();
            this.ViewID = 0;
        }

        /// <summary>
        /// With `AttackSpeed` 1.5 and steps of 0.5, the third step drops the limit to 0 and clears
        /// the targets, after which `IsReadyToAttack` can be true again. For the player's group,
        /// dead targets are also dropped from this model's own attacker list.
        /// </summary>
        protected virtual void Step(float elapsedTime)
        {
            if (attackReloadTimeLimit > 0)
            {
                attackReloadTimeLimit -= elapsedTime;
                if (attackReloadTimeLimit <= 0)
                {
                    ClearAttackTargets();
                }
            }

            // 索敵対象
            if (this.IsPlayerGroup())
            {
                foreach (var targetInfo in this.AttackTarget)
                {
                    var targetModel = targetInfo.ModelData;
                    if (targetModel != null && targetModel.ParameterModel.IsDead)
                    {
                        RemoveFromFireEnemies(targetModel);
                    }
                }
            }
        }

        protected void UpdateObjective(ObjectiveGroup objectiveGroup)
        {
        }

        /// <summary>
        /// Reads the battalion's resources before and after consumption so the log entry has both
        /// amounts. A battalion must exist for `GroupId`.
        /// </summary>
        protected void ConsumeResources(int br)
        {
            var battalion = BattleBattalionModel.Get(this.GroupId);

            var hadBr = battalion.BattleResources;

            battalion.ConsumeResources(br, false, false);
            Battle.Log.BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.ConsumeResource, this.GroupId, hadBr, battalion.BattleResources, this, false);
        }

        protected void ResetBattleLog()
        {
            this.sendBattleLogType = BattleLogModel.LogType.None;
        }

        /// <summary>
        /// Each log type is sent at most once until it is reset. An enemy model that the player
        /// cannot see returns before its flag is set, so the same log can still go out once it
        /// becomes visible. The HP types get a level from the truncated percent: 0.42 gives 42 and
        /// level 50, 0.259 gives 25 and level 25, and above 50 no level.
        /// </summary>
        protected void SendBattleLog(BattleLogModel.LogType logType)
        {
            if (logType == BattleLogModel.LogType.None)
            {
                return;
            }

            if (this.IsEnemyGroup() && !IsWithinEyesight(BattleCondition.MyArmy.GroupID))
            {
                return;
            }

            // A type that shares any bit with those already sent is skipped.
            if ((this.sendBattleLogType & logType) != 0)
            {
                return;
            }

            this.sendBattleLogType |= logType;

            int? hpLevel = null;

            switch (logType)
            {
                case BattleLogModel.LogType.GarrisonHPRate50:
                case BattleLogModel.LogType.GarrisonHPRate25:
                case BattleLogModel.LogType.DefencedBuildingHPRate50:
                case BattleLogModel.LogType.DefencedBuildingHPRate25:
                case BattleLogModel.LogType.TargetBuildingHPRate50:
                case BattleLogModel.LogType.TargetBuildingHPRate25:
                    {
                        var hpPercent = (int)(this.HPPercent * 100);
                        if (hpPercent <= 25)
                        {
                            hpLevel = 25;
                        }
                        else if (hpPercent <= 50)
                        {
                            hpLevel = 50;
                        }
                    }
                    break;
            }

            BattleLogModel.Instance.AddLog(this, logType, hpLevel);
        }
        
        /// <summary>
        /// Clears a single sent flag with XOR so that `SendBattleLog` can send that type again. A
        /// type whose bits were never set is left alone.
        /// </summary>
        protected void ResetBattleLog(BattleLogModel.LogType logType)
        {
            if ((this.sendBattleLogType & logType) == 0)
            {
                return;
            }

            this.sendBattleLogType ^= logType;
        }

        /// <summary>
        /// `moveEndDistance` is compared with a squared distance, so 100 stops within 10 units. The
        /// method returns true once arrived and false while still moving. Direction and snapping
        /// use the `TargetPosition` property. With speed 100 and 0.1 seconds the step is 10 units,
        /// and if only 6 remain the position snaps onto the target instead of overshooting.
        /// </summary>
        protected bool MoveTo(float elapsedTime, float moveSpeed, UnityEngine.Vector3 targetPosition, float moveEndDistance)
        {
            if (UnityEngine.Vector3.SqrMagnitude(targetPosition - this.Position) > moveEndDistance)
            {
                UnityEngine.Vector3 toTarget;

                float stepDistance = moveSpeed * elapsedTime;
                Vector3 position = new UnityEngine.Vector3(this.Position.x, Position.y, Position.z);
                toTarget = TargetPosition - Position;
                this.Position += stepDistance * toTarget.normalized;

                if (UnityEngine.Vector3.SqrMagnitude(toTarget) < UnityEngine.Vector3.SqrMagnitude(this.Position - position))
                {
                    this.Position = this.TargetPosition;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Clamps the end point into a box of ±40 on x and z around the building center and keeps
        /// the building's height. For example, building (100,0,100) and end (300,5,50) give
        /// (140,0,60).
        /// </summary>
        protected UnityEngine.Vector3 CalcWorkerSpawnPosition(UnityEngine.Vector3 spawnBuildingCenterPos, UnityEngine.Vector3 endCenter)
        {
            return new UnityEngine.Vector3(
                UnityEngine.Mathf.Clamp(endCenter.x, spawnBuildingCenterPos.x - 40, spawnBuildingCenterPos.x + 40f),
                spawnBuildingCenterPos.y,
                UnityEngine.Mathf.Clamp(endCenter.z, spawnBuildingCenterPos.z - 40, spawnBuildingCenterPos.z + 40f));
        }

        /// <summary>
        /// Post-increment makes the first key of a group use index 0. For example, the player's
        /// group 1 gets "model_1_0", then "model_1_1".
        /// </summary>
        public static string CreateModelKey(int groupId)
        {
            if (groupId == BattleCondition.MyArmy.GroupID)
            {
                return string.Format("model_{0}_{1}", groupId, PlayerDataModelKeyIndex++);
            }
            else if (groupId == BattleCondition.EnemyArmy.GroupID)
            {
                return string.Format("model_{0}_{1}", groupId, EnemyDataModelKeyIndex++);
            }
            else
            {
                return string.Format("model_{0}_{1}", groupId, InvalidDataModelKeyIndex++);
            }
        }

        /// <summary>
        /// An empty or null key is replaced by a generated one. On a clash, fresh keys are
        /// generated until one is unused, so the key a caller passes is not guaranteed to be kept.
        /// </summary>
        private void AddModels(string modelKey)
        {
            this.ModelKey = String.IsNullOrEmpty(modelKey) ? CreateModelKey(this.GroupId) : modelKey;
            while (true)
            {
                if (!battleModels.ContainsKey(ModelKey))
                {
                    battleModels.Add(this.ModelKey, this);
                    break;
                }
                else
                {
                    this.ModelKey = CreateModelKey(this.GroupId);
                }
            }
        }

        private void ClearAttackTargets()
        {
            this.AttackTarget.Clear();
            this.IsAttacking = false;
        }

        public void AddAttackTarget(string target)
        {
            this.AttackTarget.Add(target);
        }

        public virtual bool IsMultipleAttack()
        {
            return false;
        }

        public virtual bool IsTargetOfAttack()
        {
            return true;
        }

        public virtual bool CanAttack()
        {
            return false;
        }

        public virtual bool CanMove()
        {
            return false;
        }

        /// <summary>
        /// Requires both that the reload has run out and that no attack is in progress; `Step` and
        /// `SetIsAttacking` control these.
        /// </summary>
        protected bool IsReadyToAttack()
        {
            return this.attackReloadTimeLimit <= 0 && this.IsAttacking == false;
        }

        /// <summary>
        /// Tests the eyesight grid at `Position`, not `CenterPosition`.
        /// </summary>
        public virtual bool IsWithinEyesight(int aGroupId)
        {
            return BattleEyeSightModel.GetIsVisible(aGroupId, this.Position);
        }

        /// <summary>
        /// A stop move is issued before targets are filtered, so a model with no visible target
        /// still stops, but starts no reload. In synced battles only the player's models send the
        /// network command, while enemy models still set the reload and `IsAttacking`. Otherwise an
        /// `AttackToCommand` is built, and the object is not kept here.
        /// </summary>
        public virtual void SendAttackCommand()
        {
            if (this.CanAttack() && this.AttackTarget.Count > 0)
            {
                this.SendMoveToCommand(Position); // To Stop

                var modelList = new List<BattleBasicModel>();
                foreach (var targetInfo in this.AttackTarget)
                {
                    var targetModel = targetInfo.ModelData;
                    if (targetModel != null && targetInfo.InEyesight)
                        modelList.Add(targetModel);
                }
                if (modelList.Count == 0)
                {
                    return;
                }

                // Timing is set before dispatch, so `IsReadyToAttack` returns false from this
                // point until `Step` clears it.
                this.LastAttackElapsedTime = BattleTimer.elapsedTime;
                attackReloadTimeLimit = this.AttackSpeed;
                this.IsAttacking = true;
                if (BattleCondition.IsSync)
                {
                    if (this.IsPlayerGroup())
                    {
                        BattleBaseCtrl.SyncInstance.PhotonCommand.SendAttack(this.ModelKey, modelList);
                    }
                }
                else
                {
                    new AttackToCommand(this, modelList);
                }
            }
        }

        /// <summary>
        /// Builds the command and sets its destination; the command object is not stored here.
        /// </summary>
        public void SendMoveToCommand(Vector3 targetPosition)
        {
            var moveToCommand = new MoveToCommand(this);
            moveToCommand.TargetPosition = targetPosition;
        }

        public void SetIsAttacking(bool isAttacking)
        {
            this.IsAttacking = isAttacking;
        }
        
        /// <summary>
        /// A negative extent does nothing. Buildings use their absolute visibility test, and others
        /// use the grid test. When the target group can already see this model, no forced opening
        /// happens; otherwise one is forced around `CenterPosition`.
        /// </summary>
        public void OpenEyesight(int eyesightExtent, int targetGroupId)
        {
            if (eyesightExtent < 0)
            {
                return;
            }

            bool withinEyesight;
            var building = this as BattleBuildingModel;
            if (building != null)
            {
                withinEyesight = building.IsAbsoluteWithinEyesight(targetGroupId);
            }
            else
            {
                withinEyesight = this.IsWithinEyesight(targetGroupId);
            }

            if (withinEyesight)
            {
                return;
            }

            BattleEyeSightModel.Instance.ForceOpenEyesight(targetGroupId, this.CenterPosition, eyesightExtent);
        }

        /// <summary>
        /// Skips null and dead targets. Damage is rounded with `Math.Round`'s default to-even rule,
        /// so 12.5 gives 12 and 13.5 gives 14. Only a hit on at least one live model of another
        /// group reveals this attacker to the other group. An extent of 0 still passes
        /// `OpenEyesight`'s negative check.
        /// </summary>
        public virtual void Attack(List<BattleBasicModel> targets)
        {
            var isAttackToOtherGroup = false;

            for (int i = 0, imax = targets.Count; i < imax; i++)
            {
                var target = targets[i];

                if (target == null || target.ParameterModel.IsDead)
                {
                    continue;
                }

                if (!isAttackToOtherGroup && target.GroupId != this.GroupId)
                {
                    isAttackToOtherGroup = true;
                }

                var damage = (int)System.Math.Round(global::DataModel.BattleCalculator.DamageCalculation(this.ParameterModel, target.ParameterModel));
                target.Damaged(this, damage);
            }

            if (!isAttackToOtherGroup)
            {
                return;
            }

            if (this.otherGroupId == -1)
            {
                this.otherGroupId = BattleBattalionModel.GetOtherBattalion(this.GroupId).GroupId;
            }

            this.OpenEyesight(this.AttackedEyesightExtent, this.otherGroupId);
        }

        /// <summary>
        /// Statistics are updated before the damage is applied to the parameter model. The anti
        /// flag passed on is true only when the anti rate exceeds 1. With no attacker the rate
        /// stays 1.0, and the log entry carries a null key.
        /// </summary>
        public virtual void Damaged(BattleBasicModel attacker, int damage)
        {
            var elapsedTime = BattleTimer.elapsedTime;

            this.damageLog.Add(new BattleBasicModel.DamageLogParameter(elapsedTime, damage, attacker != null ? attacker.ModelKey : null));

            var battalion = BattleBattalionModel.Get(this.GroupId);
            battalion.BattleStatistics.IncrDamageStatistic(BattleStatisticModel.DamageType.DamageReceived, damage);

            var antiRate = 1.0f;
            if (attacker != null)
            {
                var antiInfo = global::DataModel.BattleCalculator.GetAntiInfo(attacker.ParameterModel, this.ParameterModel);
                antiRate = (float)antiInfo.AntiRate;

                var attackBattalion = BattleBattalionModel.Get(attacker.GroupId);
                attackBattalion.BattleStatistics.IncrDamageStatistic(BattleStatisticModel.DamageType.DamageDealt, damage);

                // Army damage totals count only hero-on-hero hits, and the anti total counts only
                // those hits where the anti attack succeeded.
                if (this.IsHero() && attacker.IsHero())
                {
                    attackBattalion.BattleStatistics.IncrDamageStatistic(BattleStatisticModel.DamageType.ArmyDamageDealt, damage);

                    if (antiInfo.IsSuccessAntiAttack)
                    {
                        attackBattalion.BattleStatistics.IncrDamageStatistic(BattleStatisticModel.DamageType.ArmyAntiDamageDealt, damage);
                    }
                }
            }

            this.ParameterModel.Damaged(damage, antiRate > 1.0f);

            // Runs after the HP change, so a killing blow empties the attacker list instead of
            // adding to it.
            AddToTakingFireEnemies(attacker);
        }

        /// <summary>
        /// Only attackers from the enemy army are tracked, and only on buildings and heroes. Heroes
        /// use alert A and buildings alert B, and the sound plays only for a newly added attacker.
        /// </summary>
        private void AddToTakingFireEnemies(BattleBasicModel attacker)
        {
            if (attacker == null)
            {
                return;
            }

            if (this.ParameterModel.IsDead)
            {
                this.takingFireEnemies.Clear();
                return;
            }

            if (attacker.IsSameGroup(BattleCondition.EnemyArmy.GroupID))
            {
                var myBuilding = this is BattleBuildingModel;
                var myHero = this is BattleHeroModel;

                if (myBuilding || myHero)
                {
                    if (!this.takingFireEnemies.Contains(attacker))
                    {
                        this.takingFireEnemies.Add(attacker);

                        // このモデルが被攻撃について警告
                        Battle.BattleSound.PlaySE(myHero ? "Play_SE_ALERT_ATTACK_A" : "Play_SE_ALERT_ATTACK_B", null);
                    }
                }
            }
        }

        public void RemoveFromFireEnemies(BattleBasicModel enemy)
        {
            this.takingFireEnemies.Remove(enemy);
        }

        /// <summary>
        /// Counts enemies within `ModelMaxAttackRange` and reports whether there is at least one.
        /// </summary>
        public bool PickupInAttackRangeTargets(out int num)
        {
            List<BattleBasicModel> list;
            var isExist = this.SearchInRangeTargets(this.ModelMaxAttackRange, out list);
            num = list.Count;
            return isExist;
        }

        /// <summary>
        /// The target is looked up first in the registry, then in this group's found-object
        /// records. Without either, the result is false. Both being square kinds gives radius 160.
        /// Building against a non-square gives 84.8535 for worker targets and 113.138 otherwise.
        /// Resource land against a non-square gives 80.
        /// </summary>
        public bool CheckDistance(string targetModelKey, float distance)
        {
            if (String.IsNullOrEmpty(targetModelKey))
            {
                return false;
            }

            var targetModel = BattleBasicModel.Get(targetModelKey);
            BattleFoundObjectRecordModel.RecordInfo battledObject = null;
            if (targetModel == null)
            {
                var battalion = BattleBattalionModel.Get(this.GroupId);
                battledObject = battalion.FoundObjectRecordModel.GetRecord(targetModelKey);
            }

            if (targetModel == null && battledObject == null)
            {
                return false;
            }

            var myBuilding = this is BattleBuildingModel;
            var targetBuilding = targetModel != null ? (targetModel is BattleBuildingModel) : battledObject.IsBuilding;

            var myResource = this is BattleResourceLandModel;
            var targetOfResource = targetModel != null ? (targetModel is BattleResourceLandModel) : battledObject.IsBuilding;

            var mySquare = (myBuilding || myResource);
            var targetOfSquare = (targetBuilding || targetOfResource);

            Vector3 targetPos = targetModel != null ? targetModel.CenterPosition : battledObject.CenterPosition;

            var targetRadius = 0f;
            if (myBuilding && targetBuilding)
                targetRadius = 80f * 2;
            else if (myResource && targetOfResource)
                targetRadius = 80f * 2;
            else if (myBuilding && targetOfResource || myResource && targetBuilding)
                targetRadius = 80f * 2;
            else if (myBuilding || targetBuilding)
            {//建物にぶつかるのは、半径+コリジョン
                if (targetModel is BattleWorkerModel)
                {
                    targetRadius = 84.8535f;
                }
                else
                {
                    targetRadius = 113.138f;
                }
            }
            else if (myResource || targetOfResource)
            {
                targetRadius = 40f * 2;
            }

            // When the target is square, this center is passed first. When only this model is
            // square, the target position is passed first and this center second.
            if (mySquare && targetOfSquare)
            {
                return Utility.CheckCollisionSquareToSphere(this.CenterPosition, distance, targetPos, targetRadius);

            }
            else if (targetOfSquare)
            {
                return Utility.CheckCollisionSquareToSphere(this.CenterPosition, distance, targetPos, targetRadius);

            }
            else if (mySquare)
            {
                return Utility.CheckCollisionSquareToSphere(targetPos, distance, this.CenterPosition, targetRadius);
            }
            else
            {
                var onlyMilitary = this is BattleMilitaryModel;
                var targetOnlyMilitary = targetModel is BattleMilitaryModel;

                // `float.MaxValue` is left unsquared and matches any separation. Otherwise, with
                // distance 200 and a military target of radius 20 seen from a military model, 220²
                // = 48400 is compared with the squared separation. Record-only targets never add a
                // radius.
                if (distance < float.MaxValue)
                {
                    if (onlyMilitary && targetOnlyMilitary)
                    {
                        distance += targetModel.UnwalkableRadius;
                    }

                    distance *= distance;
                }

                return (targetPos - this.CenterPosition).sqrMagnitude <= distance;
            }
        }

        /// <summary>
        /// Square kinds use a fixed radius of 80 with the target position passed first. Military
        /// models add their own unwalkable radius before squaring.
        /// </summary>
        public bool CheckDistance(Vector3 targetPos, float distance)
        {
            var springraid = this is BattleBuildingModel;
            var resource = this is BattleResourceLandModel;
            var mySquare = (springraid || resource);

            if (mySquare)
            {
                return Utility.CheckCollisionSquareToSphere(targetPos, distance, this.CenterPosition, 80f);
            }
            else
            {
                var onlyMilitary = this is BattleMilitaryModel;

                if (distance < float.MaxValue)
                {
                    if (onlyMilitary)
                    {
                        distance += this.UnwalkableRadius;
                    }

                    distance *= distance;
                }

                return (targetPos - this.CenterPosition).sqrMagnitude <= distance;
            }
        }

        /// <summary>
        /// The window is from now minus `sec` to now, with the start clamped at 0. With now 10 and
        /// sec 3, entries from 7 on count. Returns `int.MinValue` when no entry falls inside.
        /// </summary>
        public int GetMaxDamageLog(float sec)
        {
            int value = int.MinValue;

            float et = Mathf.Max(0.0f, BattleTimer.elapsedTime - sec);

            for (int i = 0, imax = this.damageLog.Count; i < imax; i++)
            {
                var log = this.damageLog[i];
                if (log.ElapsedTime < et)
                {
                    continue;
                }
                
                if (value < log.Damage)
                {
                    value = log.Damage;
                }
            }

            return value;
        }

        /// <summary>
        /// The sentinel is negative, so the first entry in the window always replaces it. Returns
        /// `int.MinValue` when the window is empty.
        /// </summary>
        public int GetMinDamageLog(float sec)
        {
            int value = int.MinValue;

            float et = Mathf.Max(0.0f, BattleTimer.elapsedTime - sec);

            for (int i = 0, imax = this.damageLog.Count; i < imax; i++)
            {
                var log = this.damageLog[i];
                if (log.ElapsedTime < et)
                {
                    continue;
                }
               
                if (log.Damage < value || value < 0)
                {
                    value = log.Damage;
                }
            }

            return value;
        }

        /// <summary>
        /// The first entry in the window replaces the sentinel, and later ones add to it. For
        /// example, hits of 5 and 7 give 12, and an empty window gives `int.MinValue`.
        /// </summary>
        public int GetSumDamageLog(float sec)
        {
            int value = int.MinValue;

            float et = Mathf.Max(0.0f, BattleTimer.elapsedTime - sec);

            for (int i = 0, imax = this.damageLog.Count; i < imax; i++)
            {
                var log = this.damageLog[i];
                if (log.ElapsedTime < et)
                {
                    continue;
                }
                
                if (value < 0)
                {
                    value = log.Damage;
                }
                else
                {
                    value += log.Damage;
                }
            }

            return value;
        }

        /// <summary>
        /// The average uses integer division, so 10 and 15 give 25/2 = 12. When the sum is 0 or
        /// less, it is returned unchanged: 0 for all-zero hits, and `int.MinValue` for an empty
        /// window, which keeps the division from running with a count of 0.
        /// </summary>
        public int GetAverageDamageLog(float sec)
        {
            int value = int.MinValue;
            int count = 0;

            float et = Mathf.Max(0.0f, BattleTimer.elapsedTime - sec);

            for (int i = 0, imax = this.damageLog.Count; i < imax; i++)
            {
                var log = this.damageLog[i];
                if (log.ElapsedTime < et)
                {
                    continue;
                }
                if (value < 0)
                {
                    value = log.Damage;
                }
                else
                {
                    value += log.Damage;
                }
                count++;
            }

            return value > 0 ? value / count : value;
        }

        /// <summary>
        /// Returns null when no entry is in the window, and an empty list when the entries there
        /// have only null keys. Keys are listed once each, in order of first appearance.
        /// </summary>
        public List<string> GetAttackerLog(float sec)
        {
            List<string> value = null;

            float et = Mathf.Max(0.0f, BattleTimer.elapsedTime - sec);

            for (int i = 0, imax = this.damageLog.Count; i < imax; i++)
            {
                if (this.damageLog[i].ElapsedTime < et)
                {
                    continue;
                }

                if (value == null) value = new List<string>();

                if (this.damageLog[i].ModelKey != null)
                {
                    if (!value.Contains(this.damageLog[i].ModelKey))
                    {
                        value.Add(this.damageLog[i].ModelKey);
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Holds one signal at a time; setting a new one replaces the old, and `IsOnSignal` checks
        /// for equality.
        /// </summary>
        public void SetOnSignal(BattleAIDefine.AISignal targetSignal)
        {
            this.aiSignal = targetSignal;
        }

        public bool IsOnSignal(BattleAIDefine.AISignal targetSignal)
        {
            return this.aiSignal == targetSignal;
        }

        /// <summary>
        /// Buildings are gathered first, then heroes, then weapons; the list is always created,
        /// even when it stays empty.
        /// </summary>
        private bool SearchInRangeTargets(float radius, out List<BattleBasicModel> targetList)
        {
            targetList = new List<BattleBasicModel>();

            ListInRangeModel(radius, BattleBuildingModel.BuildingModels, targetList, true);
            ListInRangeModel(radius, BattleHeroModel.HeroModels, targetList, false);
            ListInRangeModel(radius, BattleWeaponModel.WeaponModels, targetList, false);

            return targetList.Count > 0;
        }

        /// <summary>
        /// Buildings must be completed and other models sortying before the range test. Then
        /// same-group models, models out of range, dead models and those rejected by
        /// `IsAttackTarget` are excluded.
        /// </summary>
        private void ListInRangeModel<T>(float radius, List<T> models, List<BattleBasicModel> list, bool isBuilding) where T : BattleBasicModel
        {
            for (var i = 0; i < models.Count; i++)
            {
                var model = models[i];

                var battleModel = (BattleBasicModel)model;

                if (battleModel == null)
                    continue;

                if (isBuilding)
                {
                    if (!(battleModel as BattleBuildingModel).IsCompletion())
                        continue;
                }
                else
                {
                    if (!(battleModel as BattleMilitaryModel).IsSortying())
                        continue;
                }


                if (!battleModel.IsSameGroup(GroupId) && CheckDistance(battleModel.ModelKey, radius))
                {
                    if (!battleModel.ParameterModel.IsDead && IsAttackTarget(battleModel))
                    {
                        list.Add(battleModel);
                    }
                }
            }
        }

        /// <summary>
        /// Each axis is rounded, multiplied by 0.1, capped at the map size minus 1, and truncated
        /// by the cast. For example, x 157.6 gives 158, then 15.8, then cell 15. There is no lower
        /// cap, so x -12 gives -1.2 and cell -1, while x -4 gives cell 0.
        /// </summary>
        private void UpdatePositionIndex()
        {
            if (this.updatePositionIndex)
            {
                var p = Math.Round(this.Position.x);
                this.positionIndexX = (int)Math.Min(p * 0.1f, BattleMapModel.MapMassWidth - 1);
                p = Math.Round(this.Position.z);
                this.positionIndexZ = (int)Math.Min(p * 0.1f, BattleMapModel.MapMassHeight - 1);
                this.updatePositionIndex = false;
            }
        }

        /// <summary>
        /// Result of `CompareAnti`: `High` is strong when attacking, `Low` is weak when defending,
        /// and `Risky` is both.
        /// </summary>
        public enum AntiCompare
        {
            Equal,
            High,
            Low,
            Risky,
        }

        /// <summary>
        /// Read-only record of one hit in `damageLog`; the attacker key is null when the damage had
        /// no attacker.
        /// </summary>
        private struct DamageLogParameter
        {
            private float elapsedTime;

            private int damage;

            private string modelKey;

            public DamageLogParameter(float time, int damage, string modelKey)
            {
                this.elapsedTime = time;
                this.damage = damage;
                this.modelKey = modelKey;
            }

            public float ElapsedTime
            {
                get
                {
                    return this.elapsedTime;
                }
            }

            public int Damage
            {
                get
                {
                    return this.damage;
                }
            }
            
            public string ModelKey
            {
                get
                {
                    return this.modelKey;
                }
            }
        }

        /// <summary>
        /// The countdown starts at `scoutedDelay` (0.5 seconds), next to the skill duration and
        /// reveal extent passed in.
        /// </summary>
        protected struct ScoutInfo
        {
            public float Timer;

            public BattleBasicModel UserModel;

            public float SkillTime;

            public int EyesightExtent;

            public ScoutInfo(BattleBasicModel userModel, float skillTime, int eyesightExtent)
            {
                this.Timer = scoutedDelay;
                this.UserModel = userModel;
                this.SkillTime = skillTime;
                this.EyesightExtent = eyesightExtent;
            }
        }
    }
}
