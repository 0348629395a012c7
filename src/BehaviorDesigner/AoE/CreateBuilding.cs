/*
 * Behavior tree action that asks the battalion's building map to construct one building, then
 * reports Success on that tick and every later one. OnAwake finds the battalion model from the
 * executor, the building map keyed by the battalion's group, and the group whose garrison anchors
 * placement. OnUpdate passes the serialized filters and percentages to
 * BattleBuildingMapInfo.Execute and sets IsComplete once that call returns true.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.AoE
{
	/// <summary>
	/// 建物を作成する
	/// </summary>
	[TaskDescription("建物を作成する")]
	[TaskCategory("AoE")]
	public class CreateBuilding : AoEAction
	{
		/// <summary>
		/// Danger categories passed unchanged to Execute as its first argument.
		/// </summary>
		[SerializeField]
		private List<BattleConst.BuildingDangerType> dangerFilter;
		[SerializeField]
		private BattleAIDefine.GroupType garrisonGroupType;
		[SerializeField]
		private BattleAIDefine.DistanceType distanceType;
		/// <summary>
		/// These four weights go to Execute in this order; this class does not check their range or
		/// their sum.
		/// </summary>
		[SerializeField]
		private float buildFlontlinePercent;
		[SerializeField]
		private float buildWatchtowerPercent;
		[SerializeField]
		private float buildSiegeworkshopPercent;
		[SerializeField]
		private float buildResourceBuildingPercent;

		// --------------------------------------------------

		private bool initialized;

		/// <summary> 本拠地のグループID </summary>
		private int garrisonGroupId;

		private BattleModel.BattleBattalionModel battalionModel;
		private Battle.BattleBuildingMapInfo buildingMapInfo;

		// --------------------------------------------------

		public CreateBuilding()
		{
		}

		#region ビヘイビアツリー関連

		public override void OnAwake()
		{
			this.Init();
			base.OnAwake();

			this.battalionModel = this.Executor.ModelAdaptor.BattleDataModel as BattleModel.BattleBattalionModel;
			this.buildingMapInfo = Battle.BattleBuildingMapInfo.Get(this.battalionModel.GroupId);

			// 本拠地指定オブジェクトのグループIDを取る
			this.garrisonGroupId = this.battalionModel.GroupId;
			// With enemy selected, the garrison group becomes the other battalion's group, so
			// placement is judged against the opponent's base instead of this battalion's own.
			if(this.garrisonGroupType == BattleAIDefine.GroupType.enemy)
			{
				BattleModel.BattleBattalionModel enemyBattalionModel = BattleModel.BattleBattalionModel.GetOtherBattalion(this.garrisonGroupId);
				this.garrisonGroupId = enemyBattalionModel.GroupId;
			}
		}

		public override TaskStatus OnUpdate()
		{
			// Once a building has been placed, later ticks skip Execute, so this task never
			// requests a second building.
			if(this.IsComplete == true)
			{
				return this.CheckRunning(TaskStatus.Success);
			}

			// Missing model or map data fails the tick instead of throwing, and the check runs
			// again on every update.
			if(this.battalionModel == null || this.buildingMapInfo == null)
			{
				return TaskStatus.Failure;
			}

			// 建物作成に成功したら完了
			if(this.buildingMapInfo.Execute(this.dangerFilter, this.garrisonGroupId, this.distanceType == BattleAIDefine.DistanceType.near,
											this.buildFlontlinePercent, this.buildWatchtowerPercent, this.buildSiegeworkshopPercent, this.buildResourceBuildingPercent) == true)
			{
				// distanceType near is passed to Execute as true and any other value as false; a
				// false result leaves IsComplete unset.
				this.IsComplete = true;
				return this.CheckRunning(TaskStatus.Success);
			}

			// Execute returned false, so the tick fails and the next tick tries again.
			return TaskStatus.Failure;
		}

		#endregion

		/// <summary>
		/// 初期化
		/// </summary>
		private void Init()
		{
			if(this.initialized == true)
			{
				return;
			}
			this.initialized = true;
		}
	}
}
