/*
 * Exploration task that walks a movable unit toward spots the eyesight model weighs highest, so
 * the group uncovers map it cannot yet see. The current goal is stored on the unit as its
 * OpenEyesightTarget, so it outlives a restart of the task, and OnAwake checks it again. Each
 * OnUpdate does one of four things: choose a new goal and start a path search, drop the goal at a
 * dead end or when the path heads toward a visible enemy building, refresh the path every few
 * waypoints, or send a move to the next waypoint. The path callbacks set isPathError and
 * prevWayPoint, which later updates read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using BattleModel;
using Battle;
using Pathfinding;


namespace BehaviorDesigner.AoE
{
    [TaskCategory("AoE")]
    [TaskDescription("視野を広げる")]
    public class OpenEyesight : AoEAction
    {
        /// <summary>
        /// Set only by the path callbacks. When true, the next update that reaches the waypoint
        /// step drops the goal and fails.
        /// </summary>
        private bool isPathError = false;
        private BattleEyeSightModel eyesightModel;
        private BattleBasicModel model;
        private AOEPath path;
        private MovableUnit movableUnit;
        private BattleMilitaryModel militaryModel;

        [SerializeField]
        private int randomSelectedCount = 2; // 視野を広げる位置を、複数個から選択し決定する。
        [SerializeField]
        private float randomSearchUpdateDistanceRate = 0.9f; // 視野を広げる位置を中継地に指定。

        private int searchDistance = 5;
        private int ignoreDistance = 1;
        /// <summary>
        /// Counts the hits of IsFindAttackBuilding. While the count is below 3, a hit makes
        /// OnUpdate drop the goal; the count resets on awake and at dead ends.
        /// </summary>
        private int findAttackBuildingCount = 0;
        private static readonly int maxFindAttackBuildingCount = 3;
        private readonly int pathUpdateMinCount = 6;
        private readonly int pathUpdateSubCount = 4;
        /// <summary>
        /// This is cos 45°, about 0.707: a dot product of two unit vectors above it means their
        /// directions differ by less than 45 degrees.
        /// </summary>
        private static readonly float escapeSearchDistance = Mathf.Cos(Mathf.PI / 4f);
        /// <summary>
        /// Waypoint index saved at the last path refresh or checkpoint. When the unit moves more
        /// than pathUpdateSubCount waypoints past it, the path is refreshed.
        /// </summary>
        private int prevWayPoint = 0;

        public override void OnAwake()
        {
            this.eyesightModel = BattleEyeSightModel.Instance;

            base.OnAwake();

            this.movableUnit = Executor as Battle.MovableUnit;
            this.model = Executor.ModelAdaptor.BattleDataModel;
            this.path = Executor.Path;

            // Checks a goal carried over on the unit: a spot that has since become visible is
            // dropped, and a path that ends somewhere else is discarded.
            if (this.movableUnit.OpenEyesightTarget != null)
            {
                Vector3 targetPos = movableUnit.OpenEyesightTarget.Value.TargetPosition;
                // 既に開けた場所、もしくはどうしても指定のPathにならないなら、目標をなかったことにする。
                if (BattleEyeSightModel.GetIsVisible(model.GroupId, targetPos))
                {
                    movableUnit.RemoveOpenEyesightTarget();
                }
                else if (path.EndPos != movableUnit.OpenEyesightTarget.Value.TargetPosition)
                {
                    path.Clear();
                }
            }

            this.militaryModel = this.model as BattleMilitaryModel;

            AttackCancelCommand cancelCommand = new AttackCancelCommand(this.Executor.ModelAdaptor.BattleDataModel);

            this.findAttackBuildingCount = 0;
            prevWayPoint = 0;
        }

        public override TaskStatus OnUpdate()
        {
            if (eyesightModel == null)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
            }

            // もういっぱい開けているなら失敗判定を経て帰る
            if (eyesightModel.GetEyesightOpenRatio(Executor.ModelAdaptor.GroupId) >= 1f)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Failure;
            }

            if (!militaryModel.CanMove())
            {
                return TaskStatus.Failure;
            }

            Vector3 targetPos;
            if (movableUnit.OpenEyesightTarget != null)
            {
                targetPos = movableUnit.OpenEyesightTarget.Value.TargetPosition;
            }
            else
            {
                // The path search finishes later in a callback, so this update only reports
                // Running; a following update reads the new goal.
                SetMoveTarget();
                return TaskStatus.Running;
            }

            bool isDeadEnd = path.IsDeadEndSqrDistance(model.Position, 100f);

            // IsFindAttackBuilding runs first and counts a hit even after the cap is reached.
            // After 3 hits, only a dead end or an empty path forces a new goal.
            if ((IsFindAttackBuilding(path.TargetDeadEnd) && findAttackBuildingCount < maxFindAttackBuildingCount) || isDeadEnd || path.PathCount == 0)
            {
                if (isDeadEnd)
                {
                    findAttackBuildingCount = 0;
                }

                movableUnit.RemoveOpenEyesightTarget();
                // Sending a move to the unit's own position replaces the old destination before a
                // new goal is chosen.
                model.SendMoveToCommand(Executor.ModelAdaptor.Position);
                SetMoveTarget();

                return TaskStatus.Running;
            }

            // 前回移動した位置から一定距離進む度に、Path更新をかける
            if (!path.IsNowScanning && path.PathCount > pathUpdateMinCount && path.CurrentWaypoint - prevWayPoint > pathUpdateSubCount)
            {
                UpdatePath(targetPos);

                return TaskStatus.Running;
            }

            Vector3 arriveTarget = path.GetCurrentTargetPosition(model.Position);
            if (isPathError || !path.IsMovableOnPath(arriveTarget))
            {
                movableUnit.RemoveOpenEyesightTarget();
                return TaskStatus.Failure;
            }

            model.SendMoveToCommand(arriveTarget);

            // This is reached when the refresh above was skipped, for example on a path of 6 or
            // fewer waypoints or one still scanning. The checkpoint still moves forward, so the
            // gap is measured from recent progress.
            if (path.CurrentWaypoint - prevWayPoint > pathUpdateSubCount)
            {
                prevWayPoint = path.CurrentWaypoint;
            }


            // Success is held back as Running until runningTime has passed since the start.
            return CheckRunning(TaskStatus.Success);
        }


        private void SetMoveTarget()
        {
            Vector3 targetPos = eyesightModel.GetHeaviestWeightPosition(model.GroupId, model.ModelKey,
                BattleEyeSightModel.BlockSize.ExtraSmall, model.Position, searchDistance, ignoreDistance, randomSelectedCount, 100);

            path.Clear();
            path.StartPath(model.Position, targetPos, null, (error, target) =>
            {
                if (error)
                {
                    // On a failed search, an unwalkable node at the target is marked with
                    // AddInviolability for this group. The goal is also dropped, so a later update
                    // picks another one.
                    NNInfo nnInfo = AOEPathFinder.Instance.GetNode(target);
                    bool isBarrier = !nnInfo.node.Walkable;
                    if (isBarrier)
                    {
                        BattleObjectMapInfo.AddInviolability(Executor.ModelAdaptor.GroupId, target, 1);
                    }
                    movableUnit.RemoveOpenEyesightTarget();
                }
                else
                {
                    // Example: a goal 30 units from the path start gives 900 squared. Times 1 -
                    // 0.9 that is 90, and times a random 1 to 100 percent, say 50, it is 45.
                    // Values under 1 are raised to 1 before being stored with the goal.
                    float eyeSightRange = Vector3.SqrMagnitude(targetPos - path.StartPos);
                    float randomDistance = eyeSightRange * (1f - randomSearchUpdateDistanceRate);
                    randomDistance *= UnityEngine.Random.Range(1, 101) * 0.01f;

                    if (randomDistance < 1f)
                        randomDistance = 1f;

                    movableUnit.AddOpenEyesightTarget(targetPos, randomDistance);

                    prevWayPoint = path.CurrentWaypoint;
                }

                isPathError = error;
            }, 56.569f);
        }


        /// <summary>
        /// Searches again toward the same goal from the current position. Unlike SetMoveTarget, it
        /// keeps the goal and drops it only on error.
        /// </summary>
        void UpdatePath(Vector3 targetPos)
        {
            path.Clear();
            path.StartPath(model.Position, targetPos, null, (error, target) =>
            {
                if (error)
                {
                    movableUnit.RemoveOpenEyesightTarget();
                }
                else
                {
                    prevWayPoint = path.CurrentWaypoint;
                }

                isPathError = error;
            }, 56.569f);
        }


        private bool IsFindAttackBuilding(Vector3 movePos)
        {
            float watchTowerMaxPoint = 10000f;

            Vector3 myBasePos = Executor.ModelAdaptor.CenterPosition;

            BattleBattalionModel battalionModel = BattleBattalionModel.GetOtherBattalion(Executor.ModelAdaptor.GroupId);
            int targetGroupId = battalionModel.GroupId;

            Vector3 targetTempo = movePos - myBasePos;
            Vector3 targtenVec = targetTempo.normalized;

            BattleGarrisonModel garrisonModel = BattleGarrisonModel.Get(targetGroupId);
            if (garrisonModel != null)
            {
                Vector3 garrisionVec = garrisonModel.CenterPosition - myBasePos;
                if (garrisonModel.IsAbsoluteWithinEyesight(Executor.ModelAdaptor.GroupId))
                {
                    // Because 10000 is a squared value, only buildings within 100 units of the
                    // executor's CenterPosition count. Example: a garrison 60 units along x and a
                    // waypoint at (100, 0, 20) give a dot of about 0.98, which is above 0.707, so
                    // it is a hit.
                    if (Vector3.SqrMagnitude(garrisionVec) < watchTowerMaxPoint)
                    {
                        garrisionVec.Normalize();
                        if (Vector3.Dot(targtenVec, garrisionVec) > escapeSearchDistance)
                        {
                            this.findAttackBuildingCount++;
                            return true;
                        }

                    }
                }
            }

            List<BattleWatchTowerModel> watchTowers = BattleWatchTowerModel.WatchTowers;

            for (int i = 0, watchTowerCount = watchTowers.Count; i < watchTowerCount; i++)
            {
                BattleWatchTowerModel watchTowerModel = watchTowers[i];

                Vector3 targetVec = watchTowerModel.CenterPosition - myBasePos;
                // Only completed towers of the other group that this group sees right now, within
                // the same 100-unit range, are considered. The first tower found in the path's
                // direction returns true.
                if (watchTowerModel.IsSameGroup(targetGroupId) && watchTowerModel.IsCompletion() && watchTowerModel.IsAbsoluteWithinEyesight(Executor.ModelAdaptor.GroupId) &&
                    Vector3.SqrMagnitude(targetVec) < watchTowerMaxPoint)
                {
                    targetVec.Normalize();
                    if (Vector3.Dot(targtenVec, targetVec) > escapeSearchDistance)
                    {
                        this.findAttackBuildingCount++;
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
