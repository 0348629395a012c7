/*
 * Harvester unit that walks from a home building to a resource land, waits, takes resources and
 * walks back. Step dispatches on Status: Move switches to Harvest on arrival, and Harvest counts
 * down once and switches to Return carrying the amount taken. Return reaches home, issues a
 * HarvestCommand when allowed and switches to End, and End removes the model. Every change goes
 * through the Status setter, which raises OnHarvesterStatusChanged only when the value differs.
 * GetSyncHarvester and SyncHarvester copy this state for sync.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Battle;

namespace BattleModel
{
    public class BattleHarvesterModel : BattleBasicModel
    {
        public enum HarvesterStatus
        {
            None,       // 未使用
            Move,       // 資源地へ移動
            Harvest,    // 資源を収集
            Return,     // 資源持ち帰り
            End,        // 終了
            Max,
        }

        private static List<BattleHarvesterModel> harvesterModels = new List<BattleHarvesterModel>();
        public static List<BattleHarvesterModel> HarvesterModels { get { return harvesterModels; } }

        public event Action<BattleHarvesterModel> OnHarvesterStatusChanged;

        private BattleHarvesterModel.HarvesterStatus status = HarvesterStatus.None;

        /// <summary>
        /// Arrival radius for the return trip; its square goes to MoveTo and the plain value to
        /// CheckDistance.
        /// </summary>
        private const float moveEndDistance = 15f;
        private const float moveEndDistanceSqrt = moveEndDistance * moveEndDistance;
        /// <summary>
        /// Set in the constructor and otherwise only counted down by Harvest or overwritten by
        /// SyncHarvester, so a harvester makes a single trip.
        /// </summary>
        private float harvestTimeCounter = 0f;  // 資源地で収集中の待機時間

        private BattleHarvesterParameterModel harvesterParameterModel = null;
        /// <summary>
        /// Amount taken from the land and not yet credited; ObtainResources credits it and sets it
        /// back to 0.
        /// </summary>
        private int carryingResourceAmount = 0;

        public BattleHarvesterModel(int aGroupId, string modelKey = null) : base(aGroupId, modelKey)
        {
            harvesterModels.Add(this);
            //バトルパラメータ生成（武装品・ステータスUPスキル対象外）
            ParameterModel = new BattleHarvesterParameterModel(aGroupId);            
            // The parameter model must exist before this cast; the later Move status also raises
            // the change event during construction.
            this.harvesterParameterModel = ParameterModel as BattleHarvesterParameterModel;
            harvestTimeCounter = (float)DataModel.Permillion.ToRate(Model.Instance.D.Constant.BATTLE_RESOURCE_GET_WAIT_TIME);
            Status = BattleHarvesterModel.HarvesterStatus.Move;
        }

        public override string ModelName { get { return harvesterParameterModel.ModelName; } }
        public HarvesterStatus Status {
            get { return status; }
            private set {
                if (status == value) return;
                status = value;
                if (OnHarvesterStatusChanged != null) {
                    OnHarvesterStatusChanged(this);
                }
            }
        }
        public BattleResourceLandModel TargetResourceLand { get; set; }

        public BattleBuildingModel SpawnBuilding { get; set; }

        public static void Initialize()
        {
            harvesterModels.Clear();
        }

        public override bool IsMovableUnit()
        {
            return false;
        }

        public override bool IsMilitaryUnit()
        {
            return false;
        }

        public override bool CanMove()
        {
            return true;
        }

        /// <summary>
        /// Both arguments must be non-null. Position is placed from the building and land centres
        /// first, and TargetPosition is then derived from the land centre and that new Position.
        /// </summary>
        public void SetSpawnInfo(BattleBuildingModel spawnBuilding, BattleResourceLandModel targetResourceLand)
        {
            TargetResourceLand = targetResourceLand;
            SpawnBuilding = spawnBuilding;
            Position = CalcWorkerSpawnPosition(spawnBuilding.CenterPosition, targetResourceLand.CenterPosition);
            TargetPosition = CalcWorkerSpawnPosition(targetResourceLand.CenterPosition, Position);
        }

        // 強制帰宅
        public bool ForceReturnHome()
        {
            // もう消えるとこだからidle状態のままにしておこう
            if (Status == HarvesterStatus.End) return false;

            // 帰る場所がなくなっていたら
            SpawnBuilding = GetReturnBuilding();
            // The nearest home is picked again rather than keeping the current one; with none
            // available the harvester ends and false is returned.
            if (SpawnBuilding == null) {
                Status = HarvesterStatus.End;
                return false;
            }
            // True means a return trip was started toward a point derived from the home centre and
            // the current position.
            TargetPosition = CalcWorkerSpawnPosition(SpawnBuilding.CenterPosition, Position);
            Status = HarvesterStatus.Return;
            return true;
        }

        // フェードアウトでのモデル非表示用
        public void Hide()
        {
            // 終了済みの場合はなにもしない
            if (Status == HarvesterStatus.End) { return; }
            // モデル非表示
            Status = HarvesterStatus.End;
        }

        public override void Damaged(BattleBasicModel attacker, int damage)
        {
            // Harvesters ignore all damage.
            return;
        }

        public void ObtainResources(BattleResourceLandModel target)
        {
            // Empty loads credit nothing and write no log; zeroing afterwards keeps a second call
            // from crediting the same amount.
            if (carryingResourceAmount <= 0) return;
            BattleBattalionModel battalionModel = BattleBattalionModel.Get(GroupId);
            battalionModel.IncreaseResources(carryingResourceAmount, true, false);
            // バトルログ(AddBR) gid,value,total,resLandX,resLandY,harvesterHashCode
            Battle.Log.BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.HarvestBrAdded, new object[]{
                GroupId, carryingResourceAmount, battalionModel.BattleResources,
                target.GetPositionXIndex(), target.GetPositionYIndex(),
                this.ModelKey.GetHashCode()
            });
            carryingResourceAmount = 0;
        }

        public void ChangeStatus(BattleHarvesterModel.HarvesterStatus status) {
            Status = status;
        }

        protected override void Step(float elapsedTime)
        {
            // None and Max have no case, so Step does nothing for them.
            switch (Status) {
                    case HarvesterStatus.Move:      MoveToResourceLand(elapsedTime);break;
                    case HarvesterStatus.Harvest:   Harvest(elapsedTime);break;
                    case HarvesterStatus.Return:    MoveToHome(elapsedTime);break;
                    case HarvesterStatus.End:       RemoveModels();break;
            }
            
        }

        protected override void RemoveModels()
        {
            base.RemoveModels();
            harvesterModels.Remove(this);
        }

        private void MoveToResourceLand(float elapsedTime)
        {
            // A missing land sends the harvester home without harvesting.
            if (TargetResourceLand == null)
            {
                Status = HarvesterStatus.Return;
                return;
            }

            float moveSpeed = harvesterParameterModel.GetMoveSpeed(IsWithinEyesight(GroupId));

            MoveTo(elapsedTime, moveSpeed, TargetResourceLand.CenterPosition, 100f);

            if (TargetResourceLand.CheckDistance(ModelKey, 10f)) Status = HarvesterStatus.Harvest;
        }

        private void Harvest(float elapsedTime)
        {
            // The counter is never reset here, so harvesting finishes on the first step it reaches
            // zero. Example: a wait of 2 with 0.5 per step finishes on the fourth step.
            harvestTimeCounter -= elapsedTime;
            if (harvestTimeCounter <= 0)
            {
                // 帰る建物がなくなっていたら別の建物を探す
                if (SpawnBuilding == null) {
                    // Falls back to the nearest completed resource building or the garrison; none
                    // at all ends the harvester with nothing credited.
                    SpawnBuilding = GetReturnBuilding();
                    if (SpawnBuilding == null) {
                        Status = HarvesterStatus.End;
                        return;
                    }
                }
                // 収集が終わったので帰還
                TargetPosition = SpawnBuilding.Position;
                if (TargetResourceLand != null) {
                    // Whatever ReduceResource returns becomes the carried load; a depletion log is
                    // written whenever the land is at zero or below after the take.
                    carryingResourceAmount = TargetResourceLand.ReduceResource(harvesterParameterModel.CarryingResourcesCapacity);
                    if (TargetResourceLand.ResourceAmount <= 0) {
                        // バトルログ(resLandX,resLandY,gid,harvesterHashCode)
                        Battle.Log.BaseLogManager.Instance.Set(MiroNia.Common.Logger.LogType.DepletionResourceLand, new object[]{
                            TargetResourceLand.GetPositionXIndex(),TargetResourceLand.GetPositionYIndex(),
                            GroupId, this.ModelKey.GetHashCode(),
                            });
                    }
                }
                Status = HarvesterStatus.Return;
            }
        }

        // 帰還先の建物まで移動する
        private void MoveToHome(float elapsedTime)
        {
            if (SpawnBuilding == null)
            {
                Status = HarvesterStatus.End;
                return;
            }

            float moveSpeed = harvesterParameterModel.GetMoveSpeed(IsWithinEyesight(GroupId));

            // Moves toward the home centre, passing the squared arrival radius.
            MoveTo(elapsedTime, moveSpeed, SpawnBuilding.CenterPosition, moveEndDistanceSqrt);

            if (SpawnBuilding.CheckDistance(ModelKey, moveEndDistance))
            {
                // The command is issued only when sync is off or the harvester is the player's; in
                // every case the harvester then ends.
                if (!DataModel.BattleCondition.IsSync || IsPlayerGroup()){
                    // 同期不要 or プレイヤー向け同期なら命令を発行
                    new HarvestCommand(this, TargetResourceLand);
                }
                Status = HarvesterStatus.End;
            }
        }

        private BattleBuildingModel GetReturnBuilding()
        {
            // Chooses the nearest completed resource building of the same group by squared
            // distance. If none qualifies, it returns the group's garrison, which is null when
            // none is registered.
            BattleBuildingModel resultModel = null;
            var resourceModels = BattleResourceBuildingModel.ResourceBuildings;
            float distance = float.MaxValue;
            Vector3 position = this.Position;
            for (int i = 0, length= resourceModels.Count; i < length; ++i) {
                var model = resourceModels[i];
                if (model.Status != BattleBuildingModel.BuildingStatus.Completion) continue;
                if (!model.IsSameGroup(GroupId)) continue;
                float tmpDis = Vector3.SqrMagnitude(model.CenterPosition - position);
                if (distance > tmpDis) {
                    resultModel = model;
                    distance = tmpDis;
                }
            }
            if (resultModel != null) return resultModel;
            return BattleGarrisonModel.Get(GroupId);
        }
        
        
        // 終了状態にする
        public void SyncStatusEnd()
        {
            // The model is removed on the next Step.
            Status = HarvesterStatus.End;
        }
        
        public void ResetForRecreate()
        {
            // Removes the model from the static list without changing Status.
            RemoveModels();
        }
        
        //同期
        public Battle.SyncBattle.SyncHarvesterParam GetSyncHarvester()
        {
            // SpawnBuilding and TargetResourceLand must be non-null because both keys are read
            // directly.
            return new Battle.SyncBattle.SyncHarvesterParam(
                GroupId, ModelKey, (int)Status,
                carryingResourceAmount, harvestTimeCounter,
                SpawnBuilding.ModelKey,
                TargetResourceLand.ModelKey,
                Position, TargetPosition, ViewID
            );
        }

        public void SyncHarvester(Battle.SyncBattle.SyncHarvesterParam param)
         {
             // Uses the Status setter, so listeners are told when the synced status differs.
             Status = param.Status;
             carryingResourceAmount = param.CarryingResourceAmount;
             harvestTimeCounter = param.HarvestTimeCounter;
             // References are resolved by key; a null lookup or a model of another type leaves
             // them null.
             TargetResourceLand = BattleBasicModel.Get(param.ResourceLandModelKey) as BattleResourceLandModel;
             SpawnBuilding      = BattleBasicModel.Get(param.BuildingModelKey) as BattleBuildingModel;
             Position           = param.Position;
             TargetPosition     = param.TargetPosition;
             ViewID             = param.ViewID;

             // A zero-time Step applies the synced status at once, for example removing the model
             // when it is End or moving on to Return when the harvest timer is already done.
             Step(0);
        }
    }

}
