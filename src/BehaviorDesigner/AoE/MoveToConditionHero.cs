/*
 * Move task that chases the enemy hero named as the target of the current win condition. OnStart
 * searches the enemy battalion's heroes only when the win condition index changes or no hero is
 * cached. If the hero is missing or dead it fails the task through IsTargetFind. It refreshes the
 * destination from the hero's position only in certain path states, so that MoveToBase does not
 * search its path again on every start.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BattleModel;
using DataModel;
using Battle;

namespace BehaviorDesigner.AoE
{
	/// <summary>
	/// 視野内にある勝利条件対象英雄まで移動する
	/// </summary>
	[TaskDescription("視野内にある勝利条件対象英雄まで移動する。移動完了したらSuccessを返す。")]
	[TaskCategory("AoE")]
	public class MoveToConditionHero : MoveToBase
	{
		private Vector3 targetPosition;

		/// <summary>
		/// Value returned as TargetDeadEndDistance: (2 × radius)² truncated to int, so a radius of
		/// 5 gives 100.
		/// </summary>
		private int deadEndDistanceSqr;
		private BattleModel.BattleHeroModel conditionHeroModel;
		private int currentIndex = -1;

		protected override Vector3 TargetPosition
		{
			get { return this.targetPosition; }
		}

		protected override int TargetDeadEndDistance
		{
			get { return this.deadEndDistanceSqr; }
		}

		protected override float DestinationOverlap
		{
			get { return 30.0f; }
		}

		#region ビヘイビアツリー関連

		public override void OnStart()
		{
			BattleWinLoseCondition winCondition = BattleWinLoseConditionModel.GetCurrentWinCondition();
			if(winCondition.Index != this.currentIndex || this.conditionHeroModel == null)
			{
				this.conditionHeroModel = null;
				BattleBattalionModel otherBattalion = BattleBattalionModel.Get(BattleCondition.EnemyArmy.GroupID);
				
				var heroList = otherBattalion.GetHeroes(true);
				for(int i = 0, count = heroList.Count; i < count; ++i)
				{
					BattleHeroModel heroModel = heroList[i];
					if(heroModel == null)
					{
						continue;
					}

					if(heroModel.HeroId == winCondition.TargetId)
					{
						this.conditionHeroModel = heroModel;
						break;
					}
				}
			}
			
			// ターゲットが見付からなかったり、死んでいる場合には実行を終了させる
			if(this.conditionHeroModel == null || this.conditionHeroModel.HeroParam.IsDead == true)
			{
				// Returning before base.OnStart leaves the current path untouched, and
				// MoveToBase.OnUpdate then reports Failure.
				this.IsTargetFind = false;
				return;
			}
			
			this.currentIndex = winCondition.Index;
			this.IsTargetFind = true;
			
			// ユニットの大きさを取る
			float size = (this.Unit.ModelAdaptor.BattleDataModel.UnwalkableRadius * 2.0f);
			this.deadEndDistanceSqr = (int)(size * size);
			
			AOEPath path = this.Unit.Path;
			// The hero's current position is taken when the stored target no longer matches the
			// path end. It is also taken when the path is idle with a finished seeker and either
			// has a single waypoint or has moved past the first one. Otherwise the old target is
			// kept, so base.OnStart sees no change of target.
			if(path.EndPos != this.targetPosition || (path.IsNowScanning == false && path.Seeker.IsDone() && (path.PathCount == 1 || path.CurrentWaypoint > 0)))
			{
				// 移動先を変更する
				this.targetPosition = this.conditionHeroModel.CenterPosition;
			}
			else if(this.targetPosition == Vector3.zero || this.IsMoveComplete == true)
			{
				// A target that was never set (zero), or a move that has finished, also takes the
				// hero's latest position.
				this.targetPosition = this.conditionHeroModel.CenterPosition;
			}

			base.OnStart();
		}

		#endregion
	}
}
