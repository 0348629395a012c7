/*
 * Attack action tied to the first placed event point: OnAwake records its position, and OnUpdate
 * fails when the map has none. After the base search, SearchTargets releases every target when
 * none of them lies within maxChaseDistance of that point.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using DataModel;
using Battle;
using BattleModel;

namespace BehaviorDesigner.AoE
{
	//確定の本拠地位置を基準に敵探索範囲を決定し、攻撃実行
	[TaskCategory( "AoE" )]
	[TaskDescription( "イベントポイントからの距離を見た攻撃する。攻撃対象と離れている場合は対象まで移動して攻撃する。" )]
	public class AttackToWithinEventPointRange : AttackToBase
	{
		protected override BattleModel.BattleBasicModel DistanceBaseModel	{ get { return null; } }	// 射程計算に使用する基準モデル

		[SerializeField] float maxChaseDistance = -1;

		Vector3 eventPointPos;
		bool isSettingEventPoint = false;

		public override void OnAwake()
		{
			// base.OnAwake runs only when at least one event point exists.
			var pointList = BattleMapObjectPlacement.GetList( BattleMapObjectPlacement.MapObjectType.EventPoint );
			if( pointList == null || pointList.Count == 0 ) {
				isSettingEventPoint = false;
				return;
			}
			isSettingEventPoint = true;
			eventPointPos = pointList[0].Position;

			base.OnAwake();

			if( EnemySearchDistance > -1 ) {
				if( -1 < maxChaseDistance && maxChaseDistance < EnemySearchDistance ) {
					maxChaseDistance = EnemySearchDistance;
				}
			}
		}

		public override TaskStatus OnUpdate()
		{
			if( !isSettingEventPoint ) {
				return TaskStatus.Failure;
			}

			return base.OnUpdate();
		}

		protected override bool SearchTargets()
		{
			var battleModel = Executor.ModelAdaptor.BattleDataModel;
			base.SearchTargets();
			if( battleModel.AttackTarget.Count > 0 ) {
				if( EnemySearchDistance > -1 ) {
					// Distance is measured from each target's model to the event point, and a
					// target whose model is gone never counts.
					var findAll = battleModel.AttackTarget.FindAll( ( BattleAttackTargetModel.TargetInfo target ) => {
						BattleBasicModel target_battleModel = target.ModelData;
						// 対象が存在しない場合は除外
						if( target_battleModel == null ) {
							return false;
						}
						return target_battleModel.CheckDistance( eventPointPos, maxChaseDistance );
					} );
					
					if( findAll.Count > 0 ) {
						return true;
					}

					//followが距離条件内にいなかったらターゲットを消して再探索
					foreach( var target in battleModel.AttackTarget ) {
						var target_battleModel = target.ModelData;
						if( target_battleModel != null ) {
							target_battleModel.RemoveFromFireEnemies( battleModel );
						}
					}
					battleModel.AttackTarget.Clear();
				}
			}

			return battleModel.AttackTarget.Count > 0;
		}
	}
}
