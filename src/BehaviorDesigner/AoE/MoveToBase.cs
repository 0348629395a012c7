/*
 * Abstract behavior tree action that moves the executing MovableUnit along an AOEPath to a
 * position its subclass supplies. OnAwake caches the unit and its path, squares the arrival
 * radius, and stops the unit if it already stands at the target. OnStart rebuilds the path when
 * needed. OnUpdate checks, in order, whether a target was found, whether a search is running,
 * arrival, the path end and, for heroes, whether the next waypoint is placeable, before it sends a
 * move command. Subclasses set TargetPosition and IsTargetFind in their own OnStart before calling
 * this one.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Battle;

namespace BehaviorDesigner.AoE
{
	/// <summary>
	/// 目標地点まで移動するタスクの基底
	/// </summary>
	public abstract class MoveToBase : AoEAction
	{
		private AOEPath path;
		private float targetDeadEndDistanceSqr;
		/// <summary>
		/// (DestinationOverlap + unit radius) squared. For example, an overlap of 40 and a radius
		/// of 10 give 2500, so arrival means within 50 units.
		/// </summary>
		private float overlapSqr;
		/// <summary>
		/// Waypoint index recorded when the last search completed, used to measure how far the unit
		/// has moved along the path since then.
		/// </summary>
		private int prevWayPoint;
		private bool isHero;
		private bool isPathError;

		protected bool IsTargetFind = true;

		/// <summary>
		/// Rebuild thresholds: a path longer than 5 waypoints is searched again once the unit has
		/// passed more than 3 waypoints since the last search.
		/// </summary>
		private readonly int pathUpdateMinCount = 5;
		private readonly int pathUpdateSubCount = 3;

		// --------------------------------------------------

		protected MoveToBase()
		{
		}

		/// <summary> 移動先 </summary>
		protected abstract Vector3 TargetPosition
		{
			get;
		}

		/// <summary> 目標地点に到達したとみなす距離 </summary>
		protected abstract float DestinationOverlap
		{
			get;
		}

		protected Battle.MovableUnit Unit
		{
			get;
			private set;
		}

		protected string ModelKey
		{
			get { return this.Unit.ModelAdaptor.BattleDataModel.ModelKey; }
		}

		protected string ModelName
		{
			get { return this.Unit.ModelAdaptor.BattleDataModel.ModelName; }
		}

		protected virtual int TargetDeadEndDistance
		{
			get { return 10; }
		}

		protected bool IsMoveComplete
		{
			get;
			private set;
		}

		/// <summary>
		/// Status reported while a search runs or while a hero's path is being rebuilt; it is
		/// Failure unless a subclass overrides it.
		/// </summary>
		protected virtual TaskStatus ScanningStatus
		{
			get { return TaskStatus.Failure; }
		}

		protected virtual TaskStatus SendMoveToCommandStatus
		{
			get { return TaskStatus.Failure; }
		}

		#region ビヘイビアツリー関連

		public override void OnAwake()
		{
			base.OnAwake();

			this.Unit = this.Executor as Battle.MovableUnit;
			this.path = this.Unit.Path;
			this.IsTargetFind = true;

			// The arrival radius includes the unit's own radius, so a large unit counts as arrived
			// when its edge reaches the target area.
			this.overlapSqr = this.DestinationOverlap + this.Unit.ModelAdaptor.BattleDataModel.UnwalkableRadius;
			this.overlapSqr *= this.overlapSqr;

			this.prevWayPoint = 0;
			this.isHero = this.Unit is Battle.Hero;
			this.path.Clear();

			// すでに目標地点にいるならその場で止める
			BattleModel.BattleBasicModel model = this.Unit.ModelAdaptor.BattleDataModel;
			if(Vector3.SqrMagnitude(this.TargetPosition - model.Position) < this.overlapSqr)
			{
				model.SendMoveToCommand(model.Position);
			}
		}

		public override void OnStart()
		{
			if(this.IsTargetFind == false)
			{
				return;
			}

			// 経路を作り直す必要があるかどうか
			if(this.path.IsCreatedPath == false || this.path.EndPos != this.TargetPosition
				|| (this.path.PathCount > this.pathUpdateMinCount && this.path.CurrentWaypoint - this.prevWayPoint > this.pathUpdateSubCount)
				|| this.isPathError)
			{
				// For example, with PathCount 8, CurrentWaypoint 7 and prevWayPoint 3, 7 - 3 = 4
				// exceeds 3, so the path is searched again from the current position. A changed
				// target or an earlier search error also triggers this.
				this.path.Clear();
				this.path.StartConstraintAreaPath(this.Unit.ModelAdaptor.CenterPosition, this.TargetPosition, this.path.Seeker, this.OnPathComplete);
				this.IsMoveComplete = false;
			}

			int deadEndDistance = this.TargetDeadEndDistance;
			// Squared once here so OnUpdate compares squared distances; for example, the default
			// 10 becomes 100.
			this.targetDeadEndDistanceSqr = deadEndDistance * deadEndDistance;
		}

		public override TaskStatus OnUpdate()
		{
			if(this.IsTargetFind == false)
			{
				return TaskStatus.Failure;
			}

			// 経路探索中
			if(this.path.IsNowScanning == true)
			{
				return this.ScanningStatus;
			}

			BattleModel.BattleBasicModel model = this.Unit.ModelAdaptor.BattleDataModel;

			// 目標地点に到達した
			if(Vector3.SqrMagnitude(this.TargetPosition - model.Position) < this.overlapSqr)
			{
				this.IsMoveComplete = true;
				return TaskStatus.Success;
			}

			// 経路の終端に到達した
			if(this.path.IsDeadEndSqrDistance(model.Position, this.targetDeadEndDistanceSqr) == true)
			{
				// Reaching the path end counts as done even if the target lies beyond it; only
				// heroes get an explicit stop at their current position.
				this.IsMoveComplete = true;
				if(this.isHero == true)
				{
					model.SendMoveToCommand(model.Position);
				}
				return TaskStatus.Success;
			}

			Vector3 nextPosition = this.path.GetCurrentTargetPosition(model.Position, 10.0f);

			// 英雄が置けない場所に向かうなら経路を作り直す
			if(this.isHero == true && AOEPathFinder.Instance.IsPutable(nextPosition, this.Unit.PutableNnConstraint) == false)
			{
				// A hero heading for a spot it cannot stand on gets a new path to the placeable
				// point nearest the target.
				this.path.Clear();
				this.path.StartPath(this.Unit.ModelAdaptor.CenterPosition, AOEPathFinder.Instance.GetNearestPosition(this.TargetPosition, this.Unit.PutableNnConstraint, false), this.path.Seeker,
				(bool error, Vector3 pos) => {
					this.prevWayPoint = this.path.CurrentWaypoint;
					this.isPathError = error;
				}, this.DestinationOverlap);
				return this.CheckRunning(this.ScanningStatus);
			}

			// 移動
			model.SendMoveToCommand(nextPosition);
			return this.CheckRunning(this.SendMoveToCommandStatus);
		}

		#endregion

		/// <summary>
		/// 経路探索完了時
		/// </summary>
		private void OnPathComplete(bool error, Vector3 pathEndPos)
		{
			this.prevWayPoint = this.path.CurrentWaypoint;
			this.isPathError = error;
		}
	}
}
