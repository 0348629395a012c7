/*
 * Models a battle building through construction, completion and destruction, and keeps a static
 * registry of constructed buildings that the static helpers read. The constructor registers the
 * instance and spends resources for non-initial builds. Build either completes at once or starts a
 * countdown that Step advances through BuildUpdate until a completion command is issued, after
 * which BuildComplete finishes the building. Damaged and OwnDestruction set the status to
 * Breakage, and the next Step drops the building from the registry. In sync battles
 * GetSyncBuilding and SyncBuilding exchange snapshots, and a flag makes BuildUpdate resend the
 * completion command.
 */
using Battle;
using Battle.Log;
using Battle.SyncBattle;
using Sisters;
using System;
using System.Collections.Generic;
using UnityEngine;
using BMOPlacement = Battle.BattleMapObjectPlacement;

namespace BattleModel
{
    public class BattleBuildingModel : BattleBasicModel
    {
        /// <summary>
        /// Raised by ChangeWorkshopStatus whenever BuildingActionStatus flips between Waiting and
        /// Producting.
        /// </summary>
        public event Action<BattleBuildingModel> OnActionStatusChanged;

        /// <summary>
        /// Every building whose constructor has run and whose RemoveModels has not yet removed it.
        /// </summary>
        public static List<BattleBuildingModel> BuildingModels
        {
            get { return buildingModels; }
        }

        /// <summary>
        /// Created empty by Initialize and refilled only by UpdateBuildingList, so both lists are
        /// null until Initialize has run.
        /// </summary>
        public static List<BattleBuildingModel> PlayerBuildings { get; private set; }

        public static List<BattleBuildingModel> EnemyBuildings { get; private set; }

        /// <summary>
        /// Per-side caches for GetInitPlacementBuilding; InitialPlacement resets them to null so
        /// they are rebuilt on the next lookup.
        /// </summary>
        private static List<BattleBuildingModel> playerInitPlacement;

        private static List<BattleBuildingModel> enemyInitPlacement;
        //================================================ pulic variables
        private BattleMilitaryModel productingObject;

        /// <summary>
        /// The setter only fills an empty slot, so assigning while a unit is already in production,
        /// or assigning null, does nothing. The unit is cleared only through the field, in
        /// ChangeWorkshopStatus, or replaced by SyncBuilding.
        /// </summary>
        public BattleMilitaryModel ProductingObject
        {
            get
            {
                return productingObject;
            }
            set
            {
                lock (procutionLockObject)
                {
                    if (productingObject == null)
                    {
                        productingObject = value;
                    }
                }
            }
        }


        /// <summary>
        /// A public delegate field rather than an event, fired from Step once for each observed
        /// change of Status.
        /// </summary>
        public Action<BattleBuildingModel> OnBuildingStatusChanged;

        /// <summary>
        /// Position is offset by 40 on both x and z. Sortie, attacker slots and attack-visibility
        /// checks all measure from this point.
        /// </summary>
        public override Vector3 CenterPosition
        {
            get
            {
                float half = 40f;
                return Position + new Vector3(half, 0, half);
            }
        }

        /// <summary>
        /// 建造完了までの残り時間
        /// </summary>
        public float BuildRemainingTime
        {
            get
            {
                // The counter can drop below zero on the step that finishes construction, so it is
                // clamped to zero here.
                return Math.Max(0f, buildTimeLimitCounter);
            }
        }

        /// <summary>
        /// 建造進捗度
        /// </summary>
        public float BuildProgress
        {
            get
            {
                // Example: limit 30 and counter 12 give 12 / 30 = 0.4, so progress is 0.6.
                // Instantly built buildings have a limit of 0 and report 0.
                if (buildTimeLimit > 0)
                {
                    float progress = buildTimeLimitCounter / buildTimeLimit;
                    if (progress > 1f)  // クライアント側で時間が違うことによるズレの調整用
                    {
                        progress = 1f;
                    }
                    return 1f - progress;
                }
                else return 0f;
            }
        }

        /// <summary>
        /// Starts as Construction and changes through Build, BuildComplete, SendBreakage, Damaged,
        /// OwnDestruction, SyncBuilding and Step.
        /// </summary>
        public BuildingStatus Status { get; private set; }

        public ActionStatus BuildingActionStatus { get; protected set; }

        public bool IsInitialPlacement { get; private set; }

        /// <summary>
        /// Last status reported through OnBuildingStatusChanged. Its default is Construction, so a
        /// new building fires nothing until its status first changes.
        /// </summary>
        public BuildingStatus BeforeStatus { get; private set; }

        public override string ModelName
        {
            get { return buildingParameterModel.ModelName; }
        }

        public BattleBuildingParameterModel BuildingParameter
        {
            get
            {
                return buildingParameterModel;
            }
        }

        /// <summary>
        /// 建造者取消によるキャンセル
        /// </summary>
        public bool IsOwnDestruction { get; private set; }

        /// <summary>
        /// 攻撃された
        /// </summary>
        public bool IsAttacked { get; private set; }

        public int MasterId
        {
            get { return masterId; }
        }
        //================================================ protected & private variables
        protected Action onAttack;

        private int masterId;

        private float buildTimeLimitCounter;

        private float buildTimeLimit;

        private BattleBuildingParameterModel buildingParameterModel;

        /// <summary>
        /// Fixed at construction and true only for initially placed buildings that the win/lose
        /// rules mark. Damaged uses these flags to send HP-threshold logs.
        /// </summary>
        private readonly bool isDefenceBuilding;

        private readonly bool isTargetBuilding;

        /// <summary>
        /// Guards the check-then-set in the ProductingObject setter, so two concurrent assignments
        /// cannot both fill the slot.
        /// </summary>
        private readonly object procutionLockObject = new object();
        /// <summary>
        /// Four attack slots around the building, in the order +x, -z, -x, +z. GetAttackerPosition
        /// fills them and RemoveAttacker frees them.
        /// </summary>
        private BattleBasicModel[] attackerPosition = new BattleBasicModel[4];

        /// <summary>
        /// Clears the cached placement lists even in non-campaign battles, and only campaign
        /// battles go on to create buildings.
        /// </summary>
        public static void InitialPlacement(int groupId)
        {
            playerInitPlacement = null;
            enemyInitPlacement = null;

            if (!DataModel.BattleCondition.IsCampaignBattleType) return;

            List<BMOPlacement> frontlinePlacement;
            List<BMOPlacement> towerPlacement;
            List<BMOPlacement> workshopPlacement;
            List<BMOPlacement> resourcePlacement;

            // Group 0 takes the player-side placement lists and any other group takes the
            // enemy-side lists.
            if (groupId == 0)
            {
                frontlinePlacement = BMOPlacement.GetList(BMOPlacement.MapObjectType.PlayerFrontline);
                towerPlacement = BMOPlacement.GetList(BMOPlacement.MapObjectType.PlayerWatchtower);
                workshopPlacement = BMOPlacement.GetList(BMOPlacement.MapObjectType.PlayerWorkshop);
                resourcePlacement = BMOPlacement.GetList(BMOPlacement.MapObjectType.PlayerResourceBuilding);
            }
            else
            {
                frontlinePlacement = BMOPlacement.GetList(BMOPlacement.MapObjectType.EnemyFrontline);
                towerPlacement = BMOPlacement.GetList(BMOPlacement.MapObjectType.EnemyWatchtower);
                workshopPlacement = BMOPlacement.GetList(BMOPlacement.MapObjectType.EnemyWorkshop);
                resourcePlacement = BMOPlacement.GetList(BMOPlacement.MapObjectType.EnemyResourceBuilding);
            }

            if (frontlinePlacement != null)
            {
                foreach (BMOPlacement placement in frontlinePlacement)
                {
                    // Each placement constructs a BeginBuildCommand flagged as initial placement,
                    // for frontlines, watchtowers, workshops and resource buildings in that order.
                    new BeginBuildCommand(groupId, BattleBuildingType.frontline, placement.Position, true);
                }
            }

            if (towerPlacement != null)
            {
                foreach (BMOPlacement placement in towerPlacement)
                {
                    new BeginBuildCommand(groupId, BattleBuildingType.watchtower, placement.Position, true);
                }
            }


            if (workshopPlacement != null)
            {
                foreach (BMOPlacement placement in workshopPlacement)
                {
                    new BeginBuildCommand(groupId, BattleBuildingType.siege_workshop, placement.Position, true);
                }
            }

            if (resourcePlacement != null)
            {
                foreach (BMOPlacement placement in resourcePlacement)
                {
                    new BeginBuildCommand(groupId, BattleBuildingType.resource_building, placement.Position, true);
                }
            }
        }

        public static List<BattleBuildingModel> GetInitPlacementBuilding(int groupId, bool includeGarrison)
        {
            // The side is chosen by comparing with the local army, so any group id that is not the
            // local one shares the enemy cache.
            bool isMy = DataModel.BattleCondition.MyArmy.GroupID == groupId;
            List<BattleBuildingModel> placement = isMy ? playerInitPlacement : enemyInitPlacement;

            // The cache is built once from the registry and kept until InitialPlacement clears it,
            // so buildings registered or removed later are not reflected.
            if (placement == null)
            {
                placement = new List<BattleBuildingModel>();

                for (int i = 0, count = buildingModels.Count; i < count; ++i)
                {
                    BattleBuildingModel building = buildingModels[i];
                    if (building.IsSameGroup(groupId) == false) continue;
                    if (building.IsInitialPlacement == false) continue;

                    placement.Add(building);
                }

                if (isMy)
                {
                    playerInitPlacement = placement;
                }
                else
                {
                    enemyInitPlacement = placement;
                }
            }

            // Without garrisons a new filtered list is returned. With garrisons the cached list
            // itself is returned, so changing it changes later results.
            if (includeGarrison == false) return placement.FindAll((building) => !(building is BattleGarrisonModel));

            return placement;
        }

        private static List<BattleBuildingModel> buildingModels = new List<BattleBuildingModel>();

        /// <summary>
        /// Throws if Initialize has not created the lists. Any building that is not in the player
        /// group goes into EnemyBuildings.
        /// </summary>
        public static void UpdateBuildingList()
        {
            PlayerBuildings.Clear();
            EnemyBuildings.Clear();

            for (int i = 0, count = buildingModels.Count; i < count; ++i)
            {
                BattleBuildingModel model = buildingModels[i];

                if (model.IsPlayerGroup())
                {
                    PlayerBuildings.Add(model);
                }
                else
                {
                    EnemyBuildings.Add(model);
                }
            }
        }

        /// <summary>
        /// Only the registry is cleared in place. The side lists are replaced, so references to the
        /// old lists stop being updated.
        /// </summary>
        public static void Initialize()
        {
            buildingModels.Clear();
            PlayerBuildings = new List<BattleBuildingModel>();
            EnemyBuildings = new List<BattleBuildingModel>();
        }

        /// <summary>
        /// The order matters: Position must be set before GetSortiePosition reads CenterPosition,
        /// and ParameterModel must exist before the win/lose checks and the resource cost read it.
        /// </summary>
        public BattleBuildingModel(int aGroupId, int aMasterId, Vector3 buildPosition, bool aInitialPlacement, string modelKey = null) : base(aGroupId, modelKey)
        {
            masterId = aMasterId;
            IsInitialPlacement = aInitialPlacement;
            Position = buildPosition;

            buildingModels.Add(this);

            SortiePosition = GetSortiePosition();

            Status = BuildingStatus.Construction;

            ParameterModel = new BattleBuildingParameterModel(aGroupId, aMasterId, ModelKey);

            buildingParameterModel = ParameterModel as BattleBuildingParameterModel;

            // Only initially placed buildings can count as defence or attack-target buildings.
            isDefenceBuilding = aInitialPlacement && BattleWinLoseConditionModel.IsDefenceBuilding(this);
            isTargetBuilding = aInitialPlacement && BattleWinLoseConditionModel.IsAttackTargetBuilding(this);

            IsOwnDestruction = false;
            IsAttacked = false;

            if (IsInitialPlacement == false)
            {
                // 初期配置以外リソース消費
                ConsumeResources(ParameterModel.ProductionCost);
            }
        }

        public void SetOnAttack(Action action)
        {
            onAttack = action;
        }

        /// <summary>
        /// A negative master id or an initial placement skips the countdown and completes at once.
        /// This path calls the parameter model's BuildComplete directly, not this class's
        /// BuildComplete, so no create event or sound is sent here.
        /// </summary>
        public void Build()
        {
            if (masterId < 0 || IsInitialPlacement)
            {
                buildTimeLimitCounter = buildTimeLimit = 0.0f;
                Status = BuildingStatus.Completion;
                buildingParameterModel.BuildComplete();

                // Logging is skipped for initial placement, so only a non-initial building with a
                // negative master id logs here.
                if (IsInitialPlacement == false)
                {
                    SendBattleLog(BattleLogModel.LogType.BuildComplete);
                    Battle.Log.BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.BuildBuilding, BattleTimer.elapsedTime, GroupId, masterId, BuildingParameter.ProductionCost, GetPositionXIndex(), GetPositionYIndex());
                }
            }
            else
            {
                // The timed path leaves Status at Construction, and BuildUpdate counts the counter
                // down each step.
                buildTimeLimitCounter = buildTimeLimit = (float)buildingParameterModel.ProductionTime;
            }
        }

        /// <summary>
        /// Resumes a build with a given remaining time, while the limit stays at the full
        /// production time. Example: ProductionTime 30 and buildTime 10 give a BuildProgress of 1 -
        /// 10/30 ≈ 0.67.
        /// </summary>
        public void Build(double buildTime)
        {
            Build();
            buildTimeLimitCounter = (float)buildTime;
        }

        /// <summary>
        /// Finishes a timed build after the countdown. SendCreateEvent raises the win/lose create
        /// event and, for non-initial buildings, the build log. Sounds play only for the player's
        /// side.
        /// </summary>
        public void BuildComplete()
        {
            Status = BuildingStatus.Completion;
            buildTimeLimitCounter = 0.0f;
            buildingParameterModel.BuildComplete();

            SendCreateEvent();

            if (IsPlayerGroup())
            {
                BattleSound.PlaySE("Play_SE_BUILD");
                BattleSound.EventManager.Instance.PlayBuldingEvent();
            }
        }

        public void SendBreakage()
        {
            Status = BuildingStatus.Breakage;
        }

        public bool IsConstruction()
        {
            return Status == BuildingStatus.Construction;
        }

        public bool IsCompletion()
        {
            return Status == BuildingStatus.Completion;
        }

        public bool IsBreakeage()
        {
            return Status == BuildingStatus.Breakage;
        }

        /// <summary>
        /// Visibility of Position for the given group. It differs from IsAbsoluteWithinEyesight
        /// only in the fourth argument and in ignoring IsAttacked.
        /// </summary>
        public override bool IsWithinEyesight(int aGroupId)
        {
            return BattleEyeSightModel.GetIsVisible(aGroupId, Position, 7, false, 1);
        }

        public bool IsAbsoluteWithinEyesight(int aGroupId)
        {
            // While the attacked flag is set it is rechecked against CenterPosition for the asking
            // group, and the flag stays cleared once that check fails.
            if (IsAttacked)
            {
                IsAttacked = BattleEyeSightModel.GetIsVisible(aGroupId, CenterPosition);
            }

            return BattleEyeSightModel.GetIsVisible(aGroupId, Position, 7, true, 1) || IsAttacked;
        }

        public override bool CanAttack()
        {
            // Only completed buildings can attack. Construction, Breakage and SyncCreateWorker all
            // return false.
            if (Status != BuildingStatus.Completion)
            {
                return false;
            }

            return IsReadyToAttack();
        }

        public override void Attack(List<BattleBasicModel> targets)
        {
            base.Attack(targets);

            // Attacking reveals the building only when the attack-reveal extent is not -1 and at
            // least one target was hit.
            if (AttackedEyesightExtent > -1 && targets.Count > 0)
            {
                IsAttacked = true;
            }

            if (onAttack != null)
            {
                onAttack();
            }
        }

        /// <param name="attacker">加害者</param>
        public override void Damaged(BattleBasicModel attacker, int damage)
        {
            // Returns early for a building that is already dead, so a second lethal hit cannot
            // resend destroy events or objectives.
            if (ParameterModel.IsDead)
                return;

            buildingParameterModel.Damaged(damage);

            base.Damaged(attacker, damage);

            // On death, reserved actions are cancelled and any unit in production has its sortie
            // cancelled before the destroy event. The objective counts only when the attacker is
            // on the player's side.
            if (ParameterModel.IsDead)
            {
                Status = BuildingStatus.Breakage;
                CancelReserveAction();

                if (productingObject != null)
                {
                    productingObject.SortieCancel();
                }

                SendDestroyEvent();

                if (attacker != null && attacker.IsPlayerGroup())
                {
                    UpdateObjective(ObjectiveGroup.battle_enemy_structure_destroy);
                }
            }
            else if (buildingParameterModel.buildingType == BattleBuildingType.garrison ||
                isDefenceBuilding || isTargetBuilding)

            {
                // The ratio is truncated to a whole percent: 0.509 gives 50, which logs the 50%
                // message, and 0.51 gives 51, which logs nothing.
                int hpPercent = (int)(HPPercent * 100d);

                if (hpPercent < 51)
                {
                    BattleLogModel.LogType type = BattleLogModel.LogType.None;

                    // A log is sent on each damaging hit while HP stays in a band, not only when a
                    // threshold is first crossed. Garrison takes precedence over defence, and
                    // defence over target.
                    if (hpPercent <= 25)
                    {
                        //HP25%
                        if (buildingParameterModel.buildingType == BattleBuildingType.garrison)
                        {
                            type = BattleLogModel.LogType.GarrisonHPRate25;
                        }
                        else if (isDefenceBuilding)
                        {
                            type = BattleLogModel.LogType.DefencedBuildingHPRate25;
                        }
                        else if (isTargetBuilding)
                        {
                            type = BattleLogModel.LogType.TargetBuildingHPRate25;
                        }

                        SendBattleLog(type);
                    }
                    else if (hpPercent <= 50)
                    {
                        //HP50%
                        if (buildingParameterModel.buildingType == BattleBuildingType.garrison)
                        {
                            type = BattleLogModel.LogType.GarrisonHPRate50;
                        }
                        else if (isDefenceBuilding)
                        {
                            type = BattleLogModel.LogType.DefencedBuildingHPRate50;
                        }
                        else if (isTargetBuilding)
                        {
                            type = BattleLogModel.LogType.TargetBuildingHPRate50;
                        }

                        SendBattleLog(type);
                    }
                }
            }
        }

        /// <summary>
        /// Zeroes HP through MaxHP damage and sets Breakage without calling SendDestroyEvent, so no
        /// destroy event or destroy log is sent. IsOwnDestruction lets other code tell this case
        /// apart from a kill.
        /// </summary>
        public void OwnDestruction()
        {
            buildingParameterModel.Damaged(buildingParameterModel.MaxHP);
            Status = BuildingStatus.Breakage;
            IsOwnDestruction = true;
            CancelReserveAction();

            if (productingObject != null)
            {
                productingObject.SortieCancel();
            }
        }

        /// <summary>
        /// An attacker that already holds a slot keeps it, so repeated calls return the same
        /// position.
        /// </summary>
        public Vector3 GetAttackerPosition(BattleBasicModel attackerModel)
        {
            int assignedIndex = Array.IndexOf(attackerPosition, attackerModel);
            if (assignedIndex != -1)
            {
                return GetConstantPosition(assignedIndex);
            }

            // Vector3.Angle returns 0 to 180, and mirroring when z is positive gives a full 0 to
            // 360 range. In that range +x is 0, -z is 90, -x is 180 and +z is 270.
            Vector3 direction = attackerModel.Position - CenterPosition;
            float angle = Vector3.Angle(Vector3.right, direction);
            if (direction.z > 0)
            {
                angle = 360 - angle;
            }
            // Rounds to the nearest quarter. Example: direction (1,0,1) gives 45, mirrored to 315,
            // and (315+45)/90 = 4, which wraps to slot 0.
            int index = (int)((angle + 45) / 90);
            index %= 4;

            // Probes from the preferred slot to the next free one in order. When all four are
            // taken, the fifth constant position is returned without reserving anything, so
            // several attackers can share it.
            for (int i = 0; i < attackerPosition.Length; i++)
            {
                int j = (index + i) % 4;
                if (attackerPosition[j] == null)
                {
                    attackerPosition[j] = attackerModel;
                    return GetConstantPosition(j);
                }
            }

            return GetConstantPosition(4);
        }

        /// <summary>
        /// Attackers must release their slot here, or it stays taken for the building's lifetime.
        /// </summary>
        public void RemoveAttacker(BattleBasicModel attackerModel)
        {
            int assignedIndex = Array.IndexOf(attackerPosition, attackerModel);
            if (assignedIndex != -1)
            {
                attackerPosition[assignedIndex] = null;
            }
        }

        public void SyncSendCompleteCommand()
        {
            // Only the player's own buildings send completion in sync battles. Sending clears the
            // resend flag, so BuildUpdate stops repeating.
            if (DataModel.BattleCondition.IsSync == false || IsPlayerGroup() == false) return;

            IsCancelSortieCompleteSyncCommand = false;

            BattleBaseCtrl.SyncInstance.PhotonCommand.SendModelComplete(ModelKey);
        }

        public void SyncCancelCompleteCommand()
        {
            // Marks the completion as needing a resend. BuildUpdate then calls
            // SyncSendCompleteCommand on its next sync step while still under construction.
            IsCancelSortieCompleteSyncCommand = true;
        }

        protected override void Step(float elapsedTime)
        {
            base.Step(elapsedTime);

            // The countdown runs before the status comparison, so a status change made in this
            // step is reported in the same step.
            BuildUpdate(elapsedTime);

            if (Status != BeforeStatus)
            {
                if (OnBuildingStatusChanged != null)
                {
                    OnBuildingStatusChanged(this);
                }

                BeforeStatus = Status;
            }

            if (Status == BuildingStatus.Breakage)
            {
                // Runs on every step while broken. Removal from the registry has no effect once
                // the building is already gone.
                RemoveModels();
            }
            else if (Status == BuildingStatus.SyncCreateWorker)
            {
                // シンクモードで自分の工房で作った場合はすぐにこちらから同期する
                BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateWorker(GroupId, BattleBasicModel.CreateModelKey(GroupId), this);
                Status = BuildingStatus.Construction;
            }
        }

        /// <summary>
        /// Each call moves a building that has a unit in production from Waiting to Producting.
        /// Once that hero or weapon is sortying, the slot is cleared and the building returns to
        /// Waiting, which reopens the ProductingObject setter.
        /// </summary>
        protected void ChangeWorkshopStatus()
        {
            if (productingObject == null) return;

            if (BuildingActionStatus == ActionStatus.Waiting)
            {
                BuildingActionStatus = ActionStatus.Producting;
                if (OnActionStatusChanged != null)
                {
                    OnActionStatusChanged(this);
                }
            }

            BattleHeroModel hero = productingObject as BattleHeroModel;

            if (hero != null && hero.Status == BattleHeroModel.HeroStatus.Sortying)
            {
                BuildingActionStatus = ActionStatus.Waiting;
                productingObject = null;
                if (OnActionStatusChanged != null)
                {
                    OnActionStatusChanged(this);
                }
                return;
            }

            BattleWeaponModel weapon = productingObject as BattleWeaponModel;

            if (weapon != null && weapon.Status == BattleWeaponModel.WeaponStatus.Sortying)
            {
                BuildingActionStatus = ActionStatus.Waiting;
                productingObject = null;
                if (OnActionStatusChanged != null)
                {
                    OnActionStatusChanged(this);
                }
            }
        }

        /// <summary>
        /// Takes the building out of the static registry after the base removal, so
        /// GetInitPlacementBuilding caches and the side lists keep it until they are rebuilt.
        /// </summary>
        protected override void RemoveModels()
        {
            base.RemoveModels();
            buildingModels.Remove(this);
        }

        /// <summary>
        /// The vector (MapWidth - 2x, MapHeight - 2z) points from the building centre toward the
        /// map centre.
        /// </summary>
        private Vector3 GetSortiePosition()
        {
            Vector3 center = CenterPosition;
            float d1 = DataModel.BattleCondition.MapHeight - center.z;
            float d2 = center.x;
            float d3 = center.z;
            float d4 = DataModel.BattleCondition.MapWidth - center.x;

            float y = d1 - d3;
            float x = d4 - d2;

            // 真ん中に建物がある場合
            if (-1 < y && y < 1 && -1 < x && x < 1)
            {
                y = -1.0f;
            }

            Vector3 v = new Vector3(x, 0.0f, y);

            // Example: map 1000x800 with centre (200,0,600) gives direction (600,-400), and 80
            // units along it gives (266.6,0,555.6). Clamping to ±52 then moves x to 252.
            Vector3 sortiePointOrigin = center + (v.normalized * 80f);

            float clampMinX = center.x - 52f;
            float clampMaxX = center.x + 52f;
            float clampMinZ = center.z - 52f;
            float clampMaxZ = center.z + 52f;

            sortiePointOrigin.x = Mathf.Clamp(sortiePointOrigin.x, clampMinX, clampMaxX);
            sortiePointOrigin.z = Mathf.Clamp(sortiePointOrigin.z, clampMinZ, clampMaxZ);

            return sortiePointOrigin;
        }

        /// <summary>
        /// Indices above 4 fall back to the fifth entry, so ATTACK_POSITION_40 needs at least five
        /// offsets.
        /// </summary>
        private Vector3 GetConstantPosition(int index)
        {
            if (index > 4)
            {
                index = 4;
            }
            return CenterPosition + BattleConst.ATTACK_POSITION_40[index];
        }

        private CampaignTargetType ConvertCampaignTargetType(BattleBuildingType buildingType)
        {
            switch (buildingType)
            {
                case BattleBuildingType.garrison:
                    return IsPlayerGroup() ? CampaignTargetType.player_garrison : CampaignTargetType.enemy_garrison;
                case BattleBuildingType.watchtower:
                    return IsPlayerGroup() ? CampaignTargetType.player_watch_tower : CampaignTargetType.enemy_watch_tower;
                case BattleBuildingType.siege_workshop:
                    return IsPlayerGroup() ? CampaignTargetType.player_siege_workshop : CampaignTargetType.enemy_siege_workshop;
                case BattleBuildingType.frontline:
                    return IsPlayerGroup() ? CampaignTargetType.player_front_line : CampaignTargetType.enemy_front_line;
                case BattleBuildingType.resource_building:
                    return IsPlayerGroup() ? CampaignTargetType.player_resource_building : CampaignTargetType.enemy_resource_building;
                default:
                    // Building types not listed map to -1, and that value is still passed to the
                    // win/lose event.
                    return (CampaignTargetType)(-1);
            }
        }

        private void SendCreateEvent()
        {
            CampaignTargetType type = ConvertCampaignTargetType(buildingParameterModel.buildingType);

            BattleWinLoseConditionModel.SendEvent(type, CampaignActionType.create, 0, this);

            if (IsInitialPlacement == false)
            {
                SendBattleLog(BattleLogModel.LogType.BuildComplete);
                Battle.Log.BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.BuildBuilding, BattleTimer.elapsedTime, GroupId, masterId, BuildingParameter.ProductionCost, GetPositionXIndex(), GetPositionYIndex());
            }
        }

        /// <summary>
        /// Only initially placed buildings raise the win/lose destroy event, and garrisons skip the
        /// destroy log.
        /// </summary>
        private void SendDestroyEvent()
        {
            CampaignTargetType type = ConvertCampaignTargetType(buildingParameterModel.buildingType);
            if (IsInitialPlacement)
            {
                BattleWinLoseConditionModel.SendEvent(type, CampaignActionType.destroy, 0, this);
            }

            if (buildingParameterModel.buildingType != BattleBuildingType.garrison)
            {
                SendBattleLog(BattleLogModel.LogType.BuildingDestroy);
            }
        }

        private void BuildUpdate(float elapsedTime)
        {
            if (Status == BuildingStatus.Construction)
            {
                // The counter > 0 guard makes completion fire only once, on the step that drops
                // the counter to zero or below.
                if (buildTimeLimitCounter > 0.0f)
                {
                    buildTimeLimitCounter -= elapsedTime;
                    if (buildTimeLimitCounter <= 0.0f)
                    {
                        if (DataModel.BattleCondition.IsSync)
                        {
                            SyncSendCompleteCommand();
                        }
                        else
                        {
                            new ModelCompleteCommand(this);
                        }
                    }
                }

                // Resends the completion each sync step until SyncSendCompleteCommand clears the
                // flag.
                if (DataModel.BattleCondition.IsSync && IsCancelSortieCompleteSyncCommand)
                {
                    SyncSendCompleteCommand();
                }
            }
        }

        /// <summary>
        /// 予約アクションがあれば全部キャンセルする
        /// </summary>
        private void CancelReserveAction()
        {
            // Only garrison and frontline-base buildings hold reserved actions, so other buildings
            // skip the cancel.
            if (!(this is BattleGarrisonModel) && !(this is BattleFrontlineBaseModel))
            {
                return;
            }

            ReserveAction.CancelAll(this);
        }

        public void ResetForRecreate()
        {
            RemoveModels();
        }

        /// <summary>
        /// A player building still under construction with an expired counter has its completion
        /// marked for resend, so the completion is sent again after the snapshot.
        /// </summary>
        public SyncBuildingParam GetSyncBuilding()
        {
            if (IsPlayerGroup() &&
                Status == BuildingStatus.Construction &&
                buildTimeLimitCounter <= 0)
            {
                SyncCancelCompleteCommand();
            }

            // The production key is sent as an empty string when nothing is in production, and
            // SyncBuilding treats an empty key as no production.
            return new SyncBuildingParam(
                GroupId, ModelKey, (int)buildingParameterModel.buildingType, (int)Status, IsInitialPlacement,
                buildTimeLimitCounter, buildingParameterModel.HP, LastAttackElapsedTime, Position,
                ProductingObject == null ? string.Empty : ProductingObject.ModelKey);
        }

        public void SyncBuilding(SyncBuildingParam param)
        {
            // Status is overwritten directly, so Step reports the change through
            // OnBuildingStatusChanged on its next run.
            buildTimeLimitCounter = param.BuildTimeLimitCounter;
            Status = param.Status;
            if (Status == BuildingStatus.Completion)
            {
                // 次のStepで自動的に完成になるため、ここで完成処理はいれない
                buildingParameterModel.BuildComplete();
            }
            else if (Status == BuildingStatus.Construction &&
                     IsPlayerGroup() &&
                     buildTimeLimitCounter <= 0)
            {
                SyncCancelCompleteCommand();
            }

            buildingParameterModel.SyncBasicParam(param.HP);
            LastAttackElapsedTime = param.LastAttackElapsedTime;
            Position = param.Position;

            // The production slot is written through the field, so a synced unit replaces any
            // current one. A missing key, or one naming a model that is not a BattleMilitaryModel,
            // throws.
            if (!string.IsNullOrEmpty(param.ProductionModelKey))
            {
                BattleMilitaryModel mm = BattleBasicModel.Get(param.ProductionModelKey) as BattleMilitaryModel;
                if (mm != null)
                {
                    productingObject = mm;
                }
                else
                {
                    throw new Exception("BattleMilitaryModel is not exist.");
                }
            }

            // 生産中のObjectがいるならゲージを表示する
            MilitaryCenter militaryCenter = DisplayObject.GetDisplayObject(this) as MilitaryCenter;
            // The sortie gauge is shown only for the player's buildings that have a unit in
            // production, and hidden otherwise.
            if (militaryCenter != null)
            {
                if (IsPlayerGroup() && productingObject != null)
                {
                    militaryCenter.ShowSortieGauge();
                }
                else
                {
                    militaryCenter.HideSortieGauge();
                }
            }
        }

        public enum ActionStatus
        {
            Waiting,    // 指示待機
            Producting  // 生産をする
        }

        public enum BuildingStatus
        {
            Construction,       // 建設中
            Completion,         // 完成
            Breakage,            // 破壊
            SyncCreateWorker   // シンク用の工房フラグ
        }

        /// <summary>
        /// Computed once in the constructor, so changing Position later, for example through
        /// SyncBuilding, does not move it.
        /// </summary>
        public Vector3 SortiePosition;

        private bool IsCancelSortieCompleteSyncCommand; // 前の配置建物を破壊し、新しい建物を建築した場合に、
                                                        // 前の建物の生産完了通信が来ているかもしれないためフラグを立てている
    }
}
