/*
 * Move task toward the first event point placed on the battle map. With no event point,
 * IsTargetFind is cleared and MoveToBase.OnUpdate fails.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Battle;

namespace BehaviorDesigner.AoE
{
	/// <summary>
	/// イベントポイントに移動する
	/// </summary>
	[TaskDescription("イベントポイントまで移動する。移動完了したらSuccessを返す。イベントポイントがない場合もFailure")]
	[TaskCategory("AoE")]
	public class MoveToEventPoint : MoveToBase
	{
		private Vector3 targetPosition;

		private int deadEndDistanceSqr;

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
			get { return 40.0f; }
		}

		#region ビヘイビアツリー関連

		public override void OnStart()
		{
			List<BattleMapObjectPlacement> eeventPoint = BattleMapObjectPlacement.GetList(BattleMapObjectPlacement.MapObjectType.EventPoint);
			if(eeventPoint == null || eeventPoint.Count == 0)
			{
				this.IsTargetFind = false;
				return;				
			}
			
			this.IsTargetFind = true;
			
			// ユニットの大きさを取る
			float size = (this.Unit.ModelAdaptor.BattleDataModel.UnwalkableRadius * 2.0f);
			// Twice the unit radius, squared and truncated: a radius of 3 gives 36. The result is
			// returned as TargetDeadEndDistance.
			this.deadEndDistanceSqr = (int)(size * size);

			// Only the first entry of the list is used.
			this.targetPosition = eeventPoint[0].Position;
			base.OnStart();
		}

		#endregion
	}
}
