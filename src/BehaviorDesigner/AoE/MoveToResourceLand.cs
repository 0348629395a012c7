/*
 * Movement task that picks a resource land the executor's group can see now and that can still be
 * harvested, then lets MoveToBase drive the unit there. OnStart makes the choice in one linear
 * scan over all resource lands, keeping the nearest or the farthest by squared distance. OnUpdate
 * fails when the scan found nothing.
 */
using UnityEngine;
using BattleModel;
using BehaviorDesigner.Runtime.Tasks;
using Battle;


namespace BehaviorDesigner.AoE
{
    [TaskCategory("AoE")]
    [TaskDescription("視野内にある資源地まで移動する。移動完了したらSuccessを返す。")]
    public class MoveToResourceLand : MoveToBase
    {
        [SerializeField]
        private BattleAIDefine.DistanceType distanceType;

        private Vector3 targetPosition;

        private bool isNotFoundTarget = false;

        protected override Vector3 TargetPosition
        {
            get { return this.targetPosition; }
        }

        protected override float DestinationOverlap
        {
            get { return 40f; }
        }
        
        
        public override void OnStart()
        {
            int groupId = Executor.ModelAdaptor.GroupId;
            Vector3 myPosition = Executor.ModelAdaptor.Position;
             
            // These starting values make the first land always win: float.MaxValue for near, and
            // -1 for far, which even a land at distance 0 beats.
            float smallestDistance = distanceType == BattleAIDefine.DistanceType.near ? float.MaxValue : -1;
            BattleResourceLandModel resourceLand = null;

            foreach (BattleResourceLandModel model in BattleResourceLandModel.ResourceLands)
            {
                if (!model.IsWithinEyesight(groupId))
                    continue;

                // 回収できないならスキップ
                if (!model.CanHarvest)
                {
                    continue;
                }

                // Squared distance orders lands the same way as real distance without taking a
                // square root. Example: lands at 25, 9 and 49 give 9 for near and 49 for far.
                // Because the comparisons are strict, a tie keeps the land found first.
                float distance = Vector3.SqrMagnitude(model.Position - myPosition);

                if (distanceType == BattleAIDefine.DistanceType.near)
                {
                    if (smallestDistance > distance)
                    {
                        smallestDistance = distance;
                        resourceLand = model;
                    }
                }
                else
                {
                    if (smallestDistance < distance)
                    {
                        smallestDistance = distance;
                        resourceLand = model;
                    }
                }
            }

            if (resourceLand != null)
            {
                this.targetPosition = resourceLand.Position;
            }
            this.isNotFoundTarget = (resourceLand == null);
            
            base.OnStart();
        }

        public override TaskStatus OnUpdate()
        {
            if (this.isNotFoundTarget)
            {
                return TaskStatus.Failure;
            }


            TaskStatus result = base.OnUpdate();
            return result;
        }
    }
}
