/*
 * Attack action that measures target distance from the executor group's garrison. Before the base
 * search, SearchTargets keeps the current targets when any of them lies within maxChaseDistance
 * plus the attack range of the garrison; otherwise it releases them all and searches again.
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
    //本拠地の位置を基準に敵探索範囲を決定し、攻撃実行
    [TaskCategory( "AoE" )]
    [TaskDescription( "本拠地からの距離を見た攻撃する。攻撃対象と離れている場合は対象まで移動して攻撃する。" )]
    public class AttackToWithinGarrisonRange : AttackToBase
    {
        /// <summary>
        /// A group with no base leaves this null, which skips the base distance filter;
        /// SearchTargets likewise skips its base distance check in that case.
        /// </summary>
        protected override BattleModel.BattleBasicModel DistanceBaseModel	{ get { return garrison; } }	// 射程計算に使用する基準モデル

        [SerializeField] float maxChaseDistance = -1;

        //基準位置
        BattleModel.BattleGarrisonModel garrison;

        public override void OnAwake()
        {
            base.OnAwake();
            // Looked up once after base.OnAwake, so AttackRange is already set for the chase
            // check.
            garrison = BattleModel.BattleGarrisonModel.Get( Executor.ModelAdaptor.GroupId );

            if( EnemySearchDistance > -1 )
            {
                if( -1 < maxChaseDistance && maxChaseDistance <  EnemySearchDistance )
                {
                    maxChaseDistance = EnemySearchDistance;
                }
            }
        }

		protected override bool SearchTargets()
		{
			var battleModel = Executor.ModelAdaptor.BattleDataModel;
			if( battleModel.AttackTarget.Count > 0 )
			{
				if( EnemySearchDistance > -1 && garrison != null )
				{
					var findAll = battleModel.AttackTarget.FindAll( ( BattleAttackTargetModel.TargetInfo target ) => {
						// Unlike the other range actions, this chase limit includes the attack
						// range: maxChaseDistance 8 with an AttackRange of 3 allows 11.
						return garrison.CheckDistance( target.ModelKey, maxChaseDistance + AttackRange );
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

			return base.SearchTargets();
		}
    }
}
