/*
 * Attack action that runs only while one hero of the enemy army, the one matching the current win
 * condition's target id, is alive and belongs to the executor's group. OnStart finds that hero,
 * and OnUpdate fails once the hero is missing, dead or in another group. After the base search,
 * SearchTargets drops all targets when none lies within maxChaseDistance of the hero. The base
 * distance filter does nothing here because DistanceBaseModel is null.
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
    //クリアしないといけないボスの位置を基準に敵探索範囲を決定し、攻撃実行
    [TaskCategory("AoE")]
    [TaskDescription("イベントポイントからの距離を見た攻撃する。攻撃対象と離れている場合は対象まで移動して攻撃する。")]
    public class AttackToWithinConditionHero : AttackToBase
    {
        protected override BattleModel.BattleBasicModel DistanceBaseModel { get { return null; } }	// 射程計算に使用する基準モデル

        /// <summary>
        /// Looked up again on every OnStart, and null when no hero matches.
        /// </summary>
        BattleModel.BattleHeroModel conditionHeroModel;
        [SerializeField]
        float maxChaseDistance = -1;

        public override void OnAwake()
        {
            base.OnAwake();
            if( EnemySearchDistance > -1 )
            {
                if( -1 < maxChaseDistance && maxChaseDistance <  EnemySearchDistance )
                {
                    maxChaseDistance = EnemySearchDistance;
                }
            }
        }
        
        public override void OnStart()
        {
            //クリア条件のヒーローを取得
            var condition = BattleWinLoseConditionModel.GetCurrentWinCondition();
            conditionHeroModel = null;
            var battalion = BattleModel.BattleBattalionModel.Get( BattleCondition.EnemyArmy.GroupID );
            var heroList = battalion.GetHeroes( true );
            for ( int i = 0, count = heroList.Count; i < count; ++i ) 
            {
                var hero = heroList[i];
                if( hero == null ) {
                    continue;
                }
                // Only the first hero whose id matches the condition target is used.
                if( hero.HeroId == condition.TargetId ) {
                    conditionHeroModel = hero;
                    break;
                }
            }

            base.OnStart();
        }

        public override TaskStatus OnUpdate()
        { 
            //ヒーローが死亡もしくはすでに存在しない場合は行動を終了
            if( conditionHeroModel == null ||
                conditionHeroModel.HeroParam.IsDead ) {
                conditionHeroModel = null;
                return TaskStatus.Failure;
            }

            //所属部隊が変わってしまった場合は行動を終了
            if( conditionHeroModel.GroupId != Executor.ModelAdaptor.GroupId ) {
                return TaskStatus.Failure;
            }
            
            return base.OnUpdate();
        }
        
		protected override bool SearchTargets()
		{
			if( conditionHeroModel == null ||
				conditionHeroModel.HeroParam.IsDead ) {

				return false;
			}
			
			var battleModel = Executor.ModelAdaptor.BattleDataModel;
			// The base result is discarded, and the outcome is read back from the list after the
			// hero distance check.
			base.SearchTargets();
			if( battleModel.AttackTarget.Count > 0 )
			{
				if( EnemySearchDistance > -1 )
				{
					// If any target lies within maxChaseDistance of the hero, the whole list
					// stays, including targets outside that distance.
					var findAll = battleModel.AttackTarget.FindAll( ( BattleAttackTargetModel.TargetInfo target ) => {
						return conditionHeroModel.CheckDistance( target.ModelKey, maxChaseDistance );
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
