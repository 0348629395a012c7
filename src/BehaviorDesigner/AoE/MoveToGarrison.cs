/*
 * Move task back to the executor's own garrison, or to the battalion's cached garrison center when
 * no garrison model exists.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BattleModel;
using Battle;

namespace BehaviorDesigner.AoE
{
	/// <summary>
	/// 本拠地まで移動する
	/// </summary>
	[TaskDescription("本拠地まで移動する。移動完了したらSuccessを返す。")]
	[TaskCategory("AoE")]
	public class MoveToGarrison : MoveToBase
	{
		private Vector3 targetPosition;

		protected override Vector3 TargetPosition
		{
			get { return this.targetPosition; }
		}

		protected override float DestinationOverlap
		{
			get { return 56.569f; }
		}

		#region ビヘイビアツリー関連

		public override void OnStart()
		{
			BattleGarrisonModel garrisonModel = BattleGarrisonModel.Get(this.Unit.ModelAdaptor.GroupId);
			if(garrisonModel == null)
			{
				var battalion = BattleBattalionModel.Get(this.Unit.ModelAdaptor.GroupId);
				if(battalion != null)
				{
					// If the battalion is also missing, targetPosition keeps its previous value,
					// which is zero on first use.
					this.targetPosition = battalion.CachedGarrisonCenterPosition;
				}

				base.OnStart();
				return;
			}
			
			// 英雄なら、SORTIETARGETを参考にする。
			{
				Hero hero = this.Unit as Hero;
				if(hero != null && hero.HeroAI == Hero.HeroAIGroupID.DEFMode)
				{
					// A hero in DEFMode heads for the placeable point nearest the garrison's
					// sortie position instead of the garrison's center.
					this.targetPosition = AOEPathFinder.Instance.GetNearestPosition(garrisonModel.SortiePosition, hero.PutableNnConstraint, false);
				}
				else
				{
					this.targetPosition = garrisonModel.CenterPosition;
				}
			}
			
			base.OnStart();
		}

		#endregion
	}
}
