/*
 * Movement task that heads for a resource land remembered in the executor battalion's found-object
 * record, not one that is in sight now. OnStart asks the record for a land relative to the
 * executor's position, choosing near or not near by distanceType, stores its center as the target
 * together with a found flag, and then hands off to MoveToBase. OnUpdate fails at once when
 * nothing was found and otherwise returns the base's movement status.
 */
using UnityEngine;
using BattleModel;
using BehaviorDesigner.Runtime.Tasks;
using Battle;

namespace BehaviorDesigner.AoE
{
    [TaskCategory("AoE")]
    [TaskDescription("記憶にある視野外の資源地へ移動する。移動が完了したらSuccessを返す。")]
    public class MoveToRecordResourceLand : MoveToBase
    {
        [SerializeField]
        private BattleAIDefine.DistanceType distanceType;

        private Vector3 targetPosition;

        protected override UnityEngine.Vector3 TargetPosition
        {
            get { return this.targetPosition; }
        }

        protected override float DestinationOverlap
        {
            get { return 40f; }
        }

        /// <summary>
        /// Both this status and SendMoveToCommandStatus are set to Success here, whereas
        /// MoveToResourceLand keeps the base's values.
        /// </summary>
        protected override Runtime.Tasks.TaskStatus ScanningStatus
        {
            get { return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success; }
        }

        protected override Runtime.Tasks.TaskStatus SendMoveToCommandStatus
        {
            get { return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success; }
        }

        public override void OnStart()
        {
            int groupId = Executor.ModelAdaptor.GroupId;
            Vector3 myPosition = Executor.ModelAdaptor.Position;

            BattleBattalionModel myModel = BattleBattalionModel.Get(groupId);
            BattleFoundObjectRecordModel.RecordInfo resourceLandInfo = myModel.FoundObjectRecordModel.SearchResourceLandRecord(myPosition, distanceType == BattleAIDefine.DistanceType.near, false);
            if (resourceLandInfo != null)
            {
                this.targetPosition = resourceLandInfo.CenterPosition;
            }
            // When no record is found, targetPosition keeps its previous value, but the false flag
            // makes OnUpdate fail before that value is used.
            this.IsTargetFind = resourceLandInfo != null;

            base.OnStart();
        }

        public override TaskStatus OnUpdate()
        {
            if (!IsTargetFind)
            {
                return TaskStatus.Failure;
            }

            TaskStatus result = base.OnUpdate();
            return result;
        }
    }
}
