/*
 * Behavior tree move task whose destination is one visible building of the unit's own group or the
 * enemy group, chosen by type and priority. OnStart resolves the target group, gathers candidates
 * through GetTargetGarrison and GetBattleBuilding, each narrowed by FilterCondition, and stores
 * the chosen building's position before handing over to MoveToBase. When no building qualifies,
 * isNotFoundTarget makes every OnUpdate return Failure. FilterCondition keeps the buildings the
 * executor's group can see and, when searchDistance is not negative, only those within that
 * distance. It then picks one at random, or by hp or by distance in the configured order.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Battle;

namespace BehaviorDesigner.AoE
{
	/// <summary>
	/// 視野内にある指定の建物まで移動する
	/// </summary>
	[TaskDescription("視野内にある指定の建物まで移動する。移動完了したらSuccessを返す。")]
	[TaskCategory("AoE")]
	public class MoveToBuilding : MoveToBase
	{
		[SerializeField]
		private BattleAIDefine.GroupType groupType;
		[SerializeField]
		private BattleAIDefine.TargetBuilding buildingType;
		[SerializeField]
		private BattleAIDefine.MoveToBuildingPriority buildingPriority;
		[SerializeField]
		private BattleAIDefine.Order order;
		
		/// <summary>
		/// Any negative value turns off the distance check; FilterCondition squares a non-negative
		/// value before comparing.
		/// </summary>
		[SerializeField, BehaviorDesigner.Runtime.Tasks.Tooltip("-1で全範囲")]
		private float searchDistance = -1.0f;
		
		private int myGroupId;
		private int targetGroupId;
		private Vector3 targetPosition;
		private bool isNotFoundTarget;

		// --------------------------------------------------
		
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
			// グループ情報を取る
			this.myGroupId = this.Executor.ModelAdaptor.GroupId;
			
			if(this.groupType == BattleAIDefine.GroupType.enemy)
			{
				// The enemy group is the battalion returned as the other side of this unit's own
				// group.
				BattleModel.BattleBattalionModel enemyBattalionModel = BattleModel.BattleBattalionModel.GetOtherBattalion(this.myGroupId);
				this.targetGroupId = enemyBattalionModel.GroupId;
			}
			else
			{
				this.targetGroupId = this.myGroupId;
			}

			BattleModel.BattleBuildingModel targetModel = null;
			switch(this.buildingType)
			{
				case BattleAIDefine.TargetBuilding.none:
					// none means any category: one candidate is chosen from each category first,
					// and then one of those is chosen.
					targetModel = this.GetTargetBuilding();
					break;

				case BattleAIDefine.TargetBuilding.garrison:
					targetModel = this.GetTargetGarrison();
					break;

				case BattleAIDefine.TargetBuilding.watchtowner:
					targetModel = this.GetBattleBuilding(BattleModel.BattleWatchTowerModel.WatchTowers);
					break;

				case BattleAIDefine.TargetBuilding.frontline:
					targetModel = this.GetBattleBuilding(BattleModel.BattleFrontlineBaseModel.Frontlines);
					break;

				case BattleAIDefine.TargetBuilding.siegeworkshop:
					targetModel = this.GetBattleBuilding(BattleModel.BattleWorkshopModel.Workshops);
					break;

				case BattleAIDefine.TargetBuilding.resourcebuilding:
					targetModel = this.GetBattleBuilding(BattleModel.BattleResourceBuildingModel.ResourceBuildings);
					break;
			}

			if(targetModel != null)
			{
				// When no target is found the previous targetPosition is kept, and OnUpdate fails
				// before it is used.
				this.targetPosition = targetModel.Position;
			}
			
			// ターゲットが見付からなかった
			this.isNotFoundTarget = (targetModel == null);

			base.OnStart();
		}

		public override TaskStatus OnUpdate()
		{
			// 実行状態を判定する
			if(this.isNotFoundTarget == true)
			{
				// Failure is returned before MoveToBase.OnUpdate, so no path step runs toward an
				// old position.
				return TaskStatus.Failure;
			}
			
			return base.OnUpdate();
		}

		#endregion

		/// <summary>
		/// ターゲットとなるオブジェクトを取る
		/// </summary>
		private BattleModel.BattleBuildingModel GetTargetBuilding()
		{
			List<BattleModel.BattleBuildingModel> buildingList = new List<BattleModel.BattleBuildingModel>();
			
			// Each category call already applies FilterCondition, so this list holds at most five
			// buildings, which are filtered and ranked again.
			BattleModel.BattleBuildingModel garrison = this.GetTargetGarrison();
			if(garrison != null)
			{
				buildingList.Add(garrison);
			}
			
			BattleModel.BattleBuildingModel watchTowner = this.GetBattleBuilding(BattleModel.BattleWatchTowerModel.WatchTowers);
			if(watchTowner != null)
			{
				buildingList.Add(watchTowner);
			}
			
			BattleModel.BattleBuildingModel frontlineBase = this.GetBattleBuilding(BattleModel.BattleFrontlineBaseModel.Frontlines);
			if(frontlineBase != null)
			{
				buildingList.Add(frontlineBase);
			}
			
			BattleModel.BattleBuildingModel siegeWorkshop = this.GetBattleBuilding(BattleModel.BattleWorkshopModel.Workshops);
			if(siegeWorkshop != null)
			{
				buildingList.Add(siegeWorkshop);
			}

			BattleModel.BattleBuildingModel resourceBuilding = this.GetBattleBuilding(BattleModel.BattleResourceBuildingModel.ResourceBuildings);
			if(resourceBuilding != null)
			{
				buildingList.Add(resourceBuilding);
			}

			return this.FilterCondition(buildingList);
		}
		
		/// <summary>
		/// 本拠地を取る
		/// </summary>
		private BattleModel.BattleBuildingModel GetTargetGarrison()
		{
			BattleModel.BattleGarrisonModel garrisonModel = BattleModel.BattleGarrisonModel.Get(this.targetGroupId);
			if(garrisonModel == null)
			{
				return null;
			}
			
			// The unit's own garrison is always eligible; an enemy garrison is eligible only while
			// the unit's group can see it.
			if(this.groupType == BattleAIDefine.GroupType.enemy)
			{
				if (garrisonModel.IsWithinEyesight(this.myGroupId) == false)
				{
					return null;
				}
			}
			return garrisonModel;
		}

		/// <summary>
		/// 見つかる建物の中から、ターゲットとなる建物をピックアップする
		/// </summary>
		private BattleModel.BattleBuildingModel GetBattleBuilding<T>(List<T> buildingList) where T : BattleModel.BattleBuildingModel 
		{
			List<BattleModel.BattleBuildingModel> targetBuildingList = new List<BattleModel.BattleBuildingModel>();
			for(int i = 0, count = buildingList.Count; i < count; ++i)
			{
				T buildingModel = buildingList[i];
				// Only buildings owned by the target group are kept.
				if(buildingModel.IsSameGroup(this.targetGroupId))
				{
					targetBuildingList.Add(buildingModel);
				}
			}
			
			return this.FilterCondition(targetBuildingList);
		}

		/// <summary>
		/// 検索条件のフィルタリング
		/// </summary>
		private BattleModel.BattleBuildingModel FilterCondition(List<BattleModel.BattleBuildingModel> buildingList)
		{
			int myGroupId = this.Executor.ModelAdaptor.GroupId;
			Vector3 myPosition = this.Executor.ModelAdaptor.Position;

			List<BattleModel.BattleBuildingModel> filteredList = new List<BattleModel.BattleBuildingModel>();
			filteredList.AddRange(buildingList);

			// For example, searchDistance 20 gives 400. A building at offset (12, 0, 16) has a
			// squared distance of 400 and is kept, because only values above the limit are
			// removed.
			float searchBuildingDistance = (this.searchDistance > -1) ? (this.searchDistance * this.searchDistance) : float.MaxValue; 

			// 条件に合わないのは探索から排除する
			for(int i = filteredList.Count - 1; i > -1; --i)
			{
				// 自分がみえているものだけとる
				if(filteredList[i].IsWithinEyesight(myGroupId) == false)
				{
					// The loop runs backwards so RemoveAt does not shift entries that have not
					// been visited yet.
					filteredList.RemoveAt(i);
					continue;
				}
				
				// 全範囲捜索？
				if(this.searchDistance < 0)
				{
					continue;
				}

				// 一定以上の距離はだめ
				if (Vector3.SqrMagnitude(filteredList[i].Position - myPosition) > searchBuildingDistance)
				{
					filteredList.RemoveAt(i);
					continue;
				}
			}
			if(filteredList.Count == 0)
			{
				return null;
			}
			if(filteredList.Count == 1)
			{
				return filteredList[0];
			}
			
			if(this.buildingPriority == BattleAIDefine.MoveToBuildingPriority.none)
			{
				// With no priority the pick is uniformly random; Random.Range with ints excludes
				// Count, so every index can be chosen.
				return filteredList[Random.Range(0, filteredList.Count)];
			}

			switch(this.buildingPriority)
			{
				// 体力順にターゲットを決める
				case BattleAIDefine.MoveToBuildingPriority.hp:
				{
					filteredList.Sort(delegate(BattleModel.BattleBuildingModel a, BattleModel.BattleBuildingModel b) {
						// Any order other than ascend or descend makes the comparer return 0,
						// which gives no defined ranking.
						switch(this.order)
						{
							case BattleAIDefine.Order.ascend:	return (a.ParameterModel.HP - b.ParameterModel.HP);
							case BattleAIDefine.Order.descend:	return (b.ParameterModel.HP - a.ParameterModel.HP);
						}
						return 0;
					});
					break;
				}

				// 距離順、近い順にターゲットを決める
				case BattleAIDefine.MoveToBuildingPriority.distance:
				{
					filteredList.Sort(delegate(BattleModel.BattleBuildingModel a, BattleModel.BattleBuildingModel b) {
						// Squared distances are rounded to int before comparison, so buildings
						// whose squared distances round to the same value compare as equal.
						int aDistance = Mathf.RoundToInt(Vector3.SqrMagnitude(a.Position - myPosition));
						int bDistance = Mathf.RoundToInt(Vector3.SqrMagnitude(b.Position - myPosition));
						
						switch(this.order)
						{
							case BattleAIDefine.Order.ascend:	return (aDistance - bDistance);
							case BattleAIDefine.Order.descend:	return (bDistance - aDistance);
						}
						return 0;
					});
					break;
				}
			}
			
			// After sorting, the first element is the building with the lowest hp or the nearest
			// one under ascend, and the highest or farthest under descend.
			return filteredList[0];
		}
	}
}
