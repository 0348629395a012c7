/*
 * Attack action anchored to one of the executor group's own buildings, measuring target distance
 * from that building instead of from the unit. OnAwake picks the building once from the configured
 * kinds. It keeps only candidates in the group's eyesight and within searchDistance, then sorts by
 * HP or distance or picks at random. OnUpdate fails while no building was found. SearchTargets
 * keeps chasing current targets while any of them lies within maxChaseDistance of the building;
 * otherwise it releases them all and falls back to the base search.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using DataModel;
using Battle;
using BattleModel;

namespace BehaviorDesigner.AoE
{
	/// <summary>指定した建物を中心に敵探索範囲を決定し、攻撃実行</summary>
    [TaskCategory("AoE")]
    [TaskDescription("指定の建物からの距離を見た攻撃する。攻撃対象と離れている場合は対象まで移動して攻撃する。")]
    public class AttackToWithinBuildingRange : AttackToBase
    {
        /// <summary>
        /// The base distance filter measures from the chosen building. It is null only in cases
        /// where OnUpdate already returns Failure.
        /// </summary>
        protected override BattleModel.BattleBasicModel DistanceBaseModel	{ get { return defenceBuilding; } }		// 射程計算に使用する基準モデル

        [SerializeField] List<BattleAIDefine.TargetBuilding> defenceBuildingTargets;
        [SerializeField] BattleAIDefine.Order buildingPriorityOrder;
        [SerializeField] BattleAIDefine.MoveToBuildingPriority buildingPriority;

        //敵探索距離判定用の変数
        [SerializeField, BehaviorDesigner.Runtime.Tasks.Tooltip("-1で全範囲")]
        float searchDistance = -1;
        /// <summary>
        /// Chase limit around the building. OnAwake raises it to at least EnemySearchDistance when
        /// both values are set.
        /// </summary>
        [SerializeField]
        float maxChaseDistance = -1;

        //基準位置
        BattleModel.BattleBuildingModel defenceBuilding;

        public override void OnAwake()
        {
            base.OnAwake();
            defenceBuilding = GetTargetBuilding();

            // Example: EnemySearchDistance 8 with maxChaseDistance 5 raises the chase limit to 8,
            // while a maxChaseDistance of -1 stays -1.
            if( EnemySearchDistance > -1 )
            {
                if( -1 < maxChaseDistance && maxChaseDistance < EnemySearchDistance )
                {
                    maxChaseDistance = EnemySearchDistance;
                }
            }
        }

        public override TaskStatus OnUpdate()
        {
            // Without an anchor building nothing can be measured, so the action fails before any
            // targeting.
            if( defenceBuilding == null ) {
                return TaskStatus.Failure;
            }
            return base.OnUpdate();
        }


		protected override bool SearchTargets()
		{
			var battleModel = Executor.ModelAdaptor.BattleDataModel;
			if( battleModel.AttackTarget.Count > 0 )
			{
				// Only existing targets are checked here. If any is still within the chase limit,
				// the list is kept unchanged, including entries outside the limit.
				if( EnemySearchDistance > -1 )
				{
					var findAll = battleModel.AttackTarget.FindAll( ( BattleAttackTargetModel.TargetInfo target ) => {
						return defenceBuilding.CheckDistance( target.ModelKey, maxChaseDistance );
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

		#region 本Action独自の処理

		/// <summary>攻撃対象が近づくための基準建物を探す</summary>
		BattleModel.BattleBuildingModel GetTargetBuilding()
		{
			var targetBuildingList = new List<BattleModel.BattleBuildingModel>();
			var searchBuildingTypes = new List<BattleAIDefine.TargetBuilding>();

			// A null or empty configuration enables no kind, so GetTargetBuilding returns null.
			if( defenceBuildingTargets != null && defenceBuildingTargets.Count > 0 ) {
				searchBuildingTypes.AddRange( defenceBuildingTargets );
			}

			// Listing none enables every building kind below.
			bool nonTarget = searchBuildingTypes.Contains( BattleAIDefine.TargetBuilding.none );

			//本拠地の追加
			if( (nonTarget || searchBuildingTypes.Contains( BattleAIDefine.TargetBuilding.garrison ) ) ) {
				var garrison = GetTargetGarrison();
				if( garrison != null ) {
					targetBuildingList.Add( garrison );
				}
			}
			//見張りの追加
			if( (nonTarget || searchBuildingTypes.Contains( BattleAIDefine.TargetBuilding.watchtowner ) ) ) {
				var list =  GetBattleBuilding<BattleWatchTowerModel>( BattleWatchTowerModel.WatchTowers );
				if( list != null ) {
					targetBuildingList.AddRange( list );
				}
			}
			//前線基地の追加
			if( (nonTarget || searchBuildingTypes.Contains( BattleAIDefine.TargetBuilding.frontline ) ) ) {
				var list =  GetBattleBuilding<BattleFrontlineBaseModel>( BattleFrontlineBaseModel.Frontlines );
				if( list != null ) {
					targetBuildingList.AddRange( list );
				}
			}
			//攻城兵器工房の追加
			if( (nonTarget || searchBuildingTypes.Contains( BattleAIDefine.TargetBuilding.siegeworkshop ) ) ) {
				var list =  GetBattleBuilding<BattleWorkshopModel>( BattleWorkshopModel.Workshops );
				if( list != null ) {
					targetBuildingList.AddRange( list );
				}
			}
			//資源建物の追加
			if( (nonTarget || searchBuildingTypes.Contains( BattleAIDefine.TargetBuilding.resourcebuilding ) ) ) {
				var list =  GetBattleBuilding<BattleResourceBuildingModel>( BattleResourceBuildingModel.ResourceBuildings );
				if( list != null ) {
					targetBuildingList.AddRange( list );
				}
			}

			if( targetBuildingList.Count == 0 ) {
				return null;
			}
			//条件に合う物があれば、１つを抽選
			return FilterCondition( targetBuildingList );
		}

		/// <summary>ゲームで配置している本拠地を返す</summary>
		/// <returns>本拠地モデル</returns>
		BattleModel.BattleBuildingModel GetTargetGarrison()
		{
			// The garrison is looked up by the executor's group id and is added only if found.
			return BattleModel.BattleGarrisonModel.Get( Executor.ModelAdaptor.GroupId );
		}

		/// <summary>引数のbuildingListから自陣営なものをフィルタ</summary>
		List<BattleModel.BattleBuildingModel> GetBattleBuilding<T>( List<T> buildingList ) where T : BattleModel.BattleBuildingModel
		{
			int groupId = Executor.ModelAdaptor.GroupId;
			List<BattleModel.BattleBuildingModel> targetBuildingList = new List<BattleModel.BattleBuildingModel>();
			// Keeps buildings whose group matches the executor's group and returns them in a new
			// list.
			for( int i = 0, count = buildingList.Count; i < count; ++i ) {
				var building = buildingList[ i ];
				if( building.IsSameGroup( groupId ) ) {
					targetBuildingList.Add( building );
				}
			}
			return targetBuildingList;
		}

		/// <summary>条件に合う物があれば、１つ抽選する</summary>
		/// <param name="buildingList">対象の建物</param>
		/// <returns>条件を満たしたうえで距離もしくはHPが低い物</returns>
		BattleModel.BattleBuildingModel FilterCondition( List<BattleModel.BattleBuildingModel> buildingList )
		{
			int groupId = Executor.ModelAdaptor.GroupId;
			var pos = Executor.ModelAdaptor.Position;

			//リストをコピー
			List<BattleModel.BattleBuildingModel> targetBuildingModel = new List<BattleModel.BattleBuildingModel>();
			// Works on a copy so the removals below leave the caller's list untouched.
			targetBuildingModel.AddRange( buildingList );

			//searchDistance内に絞る
			float searchDis = searchDistance < float.MaxValue ? searchDistance * searchDistance : searchDistance;
			// Iterates backward so RemoveAt does not shift items that have not been visited yet.
			for( int i = targetBuildingModel.Count - 1; i > -1; --i ) {
				//視界範囲内でない場合はリストから除外
				if( !targetBuildingModel[ i ].IsWithinEyesight( groupId ) ) {
					targetBuildingModel.RemoveAt( i );
					continue;
				}

				//searchDistanceが基本設定の場合は条件を満たすため、距離の計算をしない
				if( searchDistance < 0 )
					continue;

				if( Vector3.SqrMagnitude( targetBuildingModel[ i ].Position - pos ) > searchDis ) {
					targetBuildingModel.RemoveAt( i );
				}
			}

			if( targetBuildingModel.Count == 0 ) {
				return null;
			}

			if( targetBuildingModel.Count == 1 ) {
				return targetBuildingModel[ 0 ];
			}

			//候補建物が複数あれば抽選する
			if( buildingPriority == BattleAIDefine.MoveToBuildingPriority.none ) {
				// With no priority, a candidate is picked uniformly at random; integer
				// Random.Range excludes Count.
				return targetBuildingModel[ UnityEngine.Random.Range( 0, targetBuildingModel.Count ) ];
			}

			//建物の選択
			switch( buildingPriority ) {
				case BattleAIDefine.MoveToBuildingPriority.hp: {
					// Lowest HP comes first for ascend and highest for descend. Any other order
					// makes the comparer return 0, so no ordering is imposed.
					targetBuildingModel.Sort( ( BattleModel.BattleBuildingModel a, BattleModel.BattleBuildingModel b ) => {
						switch( buildingPriorityOrder ) {
							case BattleAIDefine.Order.ascend:
								return a.ParameterModel.HP - b.ParameterModel.HP;
							case BattleAIDefine.Order.descend:
								return b.ParameterModel.HP - a.ParameterModel.HP;
						}
						return 0;
					} );
				}
				break;
				case BattleAIDefine.MoveToBuildingPriority.distance: {
					targetBuildingModel.Sort( ( BattleModel.BattleBuildingModel a, BattleModel.BattleBuildingModel b ) => {
						// Squared distances are rounded to ints before comparing, so buildings
						// whose squared distances round to the same value compare as tied.
						int aDis = Mathf.RoundToInt( Vector3.SqrMagnitude( a.Position - pos ) );
						int bDis = Mathf.RoundToInt( Vector3.SqrMagnitude( b.Position - pos ) );
						switch( buildingPriorityOrder ) {
							case BattleAIDefine.Order.ascend:
								return aDis - bDis;
							case BattleAIDefine.Order.descend:
								return bDis - aDis;
						}
						return 0;
					} );
				}
				break;
			}

			// The first element after sorting is the choice. For a priority the switch does not
			// handle, the filtered copy's order is used.
			return targetBuildingModel[ 0 ];
		}

		#endregion
    }
}
