/*
 * Behavior tree action that carries out a manual order for a hero: chase and attack a chosen
 * target, or walk a chain of move anchors. OnAwake caches the AOEPath on this object, the parent
 * MovableUnit, its Battalion and its hero model. Each OnUpdate waits while the unit's manual path
 * is still being built, then calls MoveToTarget, followed by Attack when the target is in range,
 * or MoveToTargetPosition. Path-search callbacks set isPathfindError, and that flag blocks every
 * later move command while it is true.
 */
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Battle;
using BattleModel;

namespace BehaviorDesigner.AoE
{
	/// <summary>
	/// マニュアルターゲットがいる際の行動を行う
	/// </summary>
	[TaskDescription("マニュアルターゲットがいる際の行動を行う")]
	[TaskCategory("AoE")]
	public class ManualOperation : Action {

		/// <summary>
		/// This is compared against a squared distance, so 100 means a radius of 10 units around
		/// the last anchor.
		/// </summary>
		private const float GroundMagnitudeSize = 100.0f;

		private Battle.MovableUnit movableUnit;

		private Battle.Battalion battalion;

		/// <summary> 英雄情報 </summary>
		private BattleModel.BattleHeroModel heroModel;

		/// <summary> 移動用に利用するAOEパス </summary>
		private AOEPath aoePath;

		/// <summary> 最後に移動した座標 </summary>
		private Vector3 lastTargetPosition;

		/// <summary>
		/// Set by path-search callbacks; while it is true no move command is sent. It is cleared
		/// only when OnUpdate sees an unfinished manual path.
		/// </summary>
		private bool isPathfindError;

		#region ビヘイビアツリー関連

		public override void OnAwake ()
		{
			base.OnAwake ();

			this.aoePath = this.gameObject.GetComponent<AOEPath>();

			this.movableUnit = this.transform.parent.GetComponent<Battle.DisplayObject>() as Battle.MovableUnit;

			this.lastTargetPosition = Vector3.zero;

			if (this.movableUnit != null)
			{
				this.battalion = Battle.Battalion.Get (this.movableUnit.ModelAdaptor.GroupId);

				this.heroModel = movableUnit.ModelAdaptor.BattleDataModel as BattleModel.BattleHeroModel;
			}
		}

		public override TaskStatus OnUpdate ()
		{
			if(this.aoePath == null)
			{
				return TaskStatus.Failure;
			}

			// Until the manual path is complete the task reports Success without acting, and it
			// clears any error left by an earlier search.
			if(this.movableUnit.IsManualPathComplete == false)
			{
				this.isPathfindError = false;
				return TaskStatus.Success;
			}

			if(this.movableUnit.ManualTarget != null)
			{
				if(this.MoveToTarget() == true)
				{
					this.Attack();
				}
			}
			else if(this.movableUnit.ManualMovePosition != null)
			{
				this.MoveToTargetPosition();
			}
			else
			{
				// With neither a target nor a move position, no manual order remains and the task
				// fails.
				return TaskStatus.Failure;
			}

			return TaskStatus.Success;
		}

		#endregion

		/// <summary>
		/// ターゲットに移動する
		/// </summary>
		private bool MoveToTarget()
		{
			if(this.movableUnit == null || this.movableUnit.ManualTarget == null)
			{
				return false;
			}

			if(this.heroModel == null)
			{
				return false;
			}

			if(this.heroModel.IsSortying() == false)
			{
				return false;
			}

			BattleModel.BattleBasicModel manualTarget = this.movableUnit.ManualTarget.ModelAdaptor.BattleDataModel;

			// 攻撃する状況かどうか
			if(this.heroModel.CanAttack() == true)
			{
				// In range, the hero drops every current attack target, removing itself from each
				// one's fire-enemy list, and then keeps only the manual target.
				if(this.heroModel.CheckDistance(manualTarget.ModelKey, this.heroModel.ModelMaxAttackRange) == true)
				{
					// 何かしら追われていたらリストから破棄する。
					foreach(BattleModel.BattleAttackTargetModel.TargetInfo otherTarget in this.heroModel.AttackTarget)
					{
						BattleModel.BattleBasicModel targetModel = otherTarget.ModelData;
						if(targetModel != null)
						{
							targetModel.RemoveFromFireEnemies(this.heroModel);
						}
					}
					this.heroModel.AttackTarget.Clear();

					// ターゲットが死んでいたら目標から外す
					if(manualTarget.ParameterModel.IsDead == true)
					{
						this.heroModel.RemoveFromFireEnemies(manualTarget);
						// A dead target is removed from the hero's fire enemies and false is
						// returned, so Attack is not called.
						return false;
					}

					this.heroModel.AttackTarget.Add(this.movableUnit.ManualTarget.ModelAdaptor.BattleDataModel.ModelKey);
					return true;
				}
			}

			// 移動不能であれば何もしない
			if(this.heroModel.CanMove () == false)
			{
				return false;
			}

			// 経路探索しているかどうか
			bool isCreatePath = (this.aoePath.IsCreatedPath == false || this.aoePath.IsDeadEnd(this.heroModel.CenterPosition, 10.0f));
										
			// 移動先
			Vector3 endPos = this.heroModel.CenterPosition;

			// 移動可能：不可能
			bool isMove = true;
			
			// 経路探索済みなら、経路が移動可能かどうかチェックする
			if(isCreatePath == false)
			{
				// When a path exists, endPos is the next waypoint within 10 units of the hero.
				// When no path exists, endPos stays at the hero's own center and isMove stays
				// true.
				endPos = aoePath.GetCurrentTargetPosition(this.heroModel.CenterPosition, 10.0f);
				isMove = this.aoePath.IsMovableOnPath(endPos);

				// 経路がなくともターゲットをつかめるかどうか
				if(isMove == false)
				{
					// A waypoint off the path is still accepted if it touches the target: when
					// endPos lies within the two radii, it is pushed out onto that contact circle.
					// For example, radii 4 and 6 give 10, and a point 6 units from the target's
					// center moves to 10 units along the same direction.
					float distanceSize = manualTarget.UnwalkableRadius + this.heroModel.UnwalkableRadius;
					Vector3 diff = endPos - manualTarget.CenterPosition;
					if(Vector3.SqrMagnitude(diff) <= (distanceSize * distanceSize))
					{
						Vector3 anchor = (Vector3.Normalize(diff) * distanceSize) + manualTarget.CenterPosition;
						isMove = true;
						endPos = anchor;
					}
				}

				// A new search starts only when the seeker is idle and no scan is running, so a
				// search in progress is not restarted on every tick.
				if(isMove == false && this.aoePath.Seeker.IsDone() == true && this.aoePath.IsNowScanning == false)
				{
					isCreatePath = true;
				}
			}
			
			// 経路を作る必要があるかどうか
			if(isCreatePath == true)
			{
				this.aoePath.Clear();
				// The path goal is the spot near the target that the battalion picks, and the
				// target's radius is passed so the search can stop short of it.
				this.aoePath.StartPath(this.heroModel.CenterPosition, battalion.PickupHeroTargetPosition( manualTarget, heroModel), this.aoePath.Seeker, 
				(bool error, Vector3 pos) => {
					this.isPathfindError = error;
				}, manualTarget.UnwalkableRadius);
			}

			// 攻撃中のターゲットから自身を外す
			foreach(BattleModel.BattleAttackTargetModel.TargetInfo otherTarget in this.heroModel.AttackTarget)
			{
				BattleModel.BattleBasicModel targetModel = otherTarget.ModelData;
				if(targetModel != null)
				{
					targetModel.RemoveFromFireEnemies(this.heroModel);
				}
			}

			// パスを作り直しているならここで終える
			if(this.aoePath.IsNowScanning == true)
			{
				// While the new path is being searched no move is sent, and OnUpdate still reports
				// Success.
				return false;
			}

			// 移動
			if(this.isPathfindError == false && isMove == true)
			{
				this.heroModel.SendMoveToCommand(endPos);
			}
			// This branch always returns false, so Attack is called only from the in-range branch.
			return false;
		}

		/// <summary>
		/// 攻撃する
		/// </summary>
		private void Attack()
		{
			this.heroModel.SendAttackCommand();
		}
		
		/// <summary>
		/// 目標地点に移動
		/// </summary>
		private void MoveToTargetPosition()
		{
			if(this.movableUnit == null || this.movableUnit.ManualMovePosition == null)
			{
				return ;
			}

			if(this.heroModel == null)
			{
				return;
			}
			
			if(this.heroModel.IsSortying() == false || this.heroModel.CanMove() == false)
			{
				return ;
			}

			var moveAnchors = this.movableUnit.MoveAnchor;

			// 目標地点に達しているならおしまい
			if(moveAnchors.Count == 0)
			{
				// ゼロならなにもしない
				if(this.lastTargetPosition.x + this.lastTargetPosition.z == 0.0f)
				{
					// An x + z of zero is treated as no anchor sent yet, since lastTargetPosition
					// starts at Vector3.zero, so nothing is cleared.
					return;
				}
				
				// アンカーが空ならおしまい！！
				// ただ移動先を出しているのに、移動していない場合は実施しない。
				// 位置が大きく外れている場合も実行しない
				if(Vector3.SqrMagnitude(this.lastTargetPosition - this.movableUnit.ModelAdaptor.CenterPosition) > GroundMagnitudeSize)
				{
					return;
				}

				// Only when the unit is within 10 units of the last anchor is the manual move
				// order dropped and the anchors cleared.
				this.movableUnit.ManualMovePosition = null;
				this.movableUnit.ClearMoveAnchor();
				
				// 最後の座標を初期化する
				this.lastTargetPosition = Vector3.zero;
				return;
			}

			// 達した場所の情報を削除する
			this.movableUnit.RemoveCurrentMoveAnchor();

			// すでに全部回っていたら、ここで終わり
			if (this.movableUnit.MoveAnchor.Count == 0)
			{
				// Removing the head anchor can empty the list. Then nothing is sent this tick, and
				// the next call takes the empty-list branch above.
				return;
			}
			
			// 経路探索中なら見送る
			if(this.aoePath.Seeker.IsDone() == false)
			{
				// A busy seeker postpones this step, so no new search starts over one already in
				// progress.
				return;
			}

			// 移動先が経路に沿っているかどうか
			var isMove = this.aoePath.IsMovableOnPath(this.movableUnit.MoveAnchor[0]);

			// 経路が通っていないなら経路再探索
			if( !isMove )
			{
				// 移動先のアンカーまとめの中から、一番近くにあるアンカーを割り出す
				var nearestIndex = 1;
				for (; nearestIndex < this.movableUnit.MoveAnchor.Count; ++nearestIndex)
				{
					// 移動可能位置にいるかどうか
					if(AOEPathFinder.Instance.IsPutable(this.movableUnit.MoveAnchor[nearestIndex], this.movableUnit.PutableNnConstraint))
					{
						break;
					}
				}

				// The scan starts at index 1 and stops on the first placeable anchor. If none is
				// placeable it ends at Count and is clamped to the last index; for example, with 4
				// anchors and none placeable, index 4 becomes 3.
				nearestIndex = Mathf.Clamp(nearestIndex, 0, this.movableUnit.MoveAnchor.Count - 1);

				// 最も近い場所を見付けたら、そこへのパスを求める
				this.movableUnit.RecreatePathList(nearestIndex, (bool error)=> {
					this.isPathfindError = error;
				});
				return;
			}

			// 移動
			if(this.isPathfindError == false && isMove)
			{
				// 最後の座標を保存しておく。
				this.lastTargetPosition = this.movableUnit.MoveAnchor[0];
				
				// 移動する
				this.heroModel.SendMoveToCommand(this.lastTargetPosition);
			}
		}
	}
}
