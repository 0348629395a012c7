/*
 * Behavior tree action that starts production of one siege weapon at a free production building of
 * the battalion. Init fixes the order and priority settings once, drawing a random value for any
 * field set to random, and OnAwake then finds the battalion model through the parent
 * DisplayObject. OnUpdate picks a building, then a weapon ID, and issues a create command. It
 * sends the command through the Photon sync channel when battle sync is on and builds a
 * CreateWeaponCommand directly otherwise. After that the task stays complete.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System;
using Sisters;

namespace BehaviorDesigner.AoE
{
	/// <summary>
	/// 兵器を作成する
	/// </summary>
	[TaskDescription("兵器を作成する")]
	[TaskCategory("AoE")]
	public class CreateWeapon : AoEAction
	{
		[SerializeField]
		private List<WeaponSiegeCategory> weaponCategoryFilter;
		[SerializeField]
		private BattleAIDefine.Order order;
		[SerializeField]
		private BattleAIDefine.SortiePriority sortiePriority;
		[SerializeField]
		private BattleAIDefine.SortieBuildingPriority sortieBuidingPriority;

		// --------------------------------------------------

		private bool initialized;

		/// <summary>
		/// Resolved copies of the serialized settings. OnUpdate reads these and not the serialized
		/// fields, so a random choice stays fixed for this task instance.
		/// </summary>
		private BattleAIDefine.Order orderType;
		private BattleAIDefine.SortiePriority sortiePriorityType;
		private BattleAIDefine.SortieBuildingPriority sortieBuidingPriorityType;
		
		private BattleModel.BattleBattalionModel battalionModel;

		// --------------------------------------------------

		public CreateWeapon()
		{
		}

		#region ビヘイビアツリー関連

		public override void OnAwake()
		{
			this.Init();
			
			Battle.DisplayObject displayObject = this.transform.parent.GetComponent<Battle.DisplayObject>();
			if(displayObject != null)
			{
				this.battalionModel = displayObject.ModelAdaptor.BattleDataModel as BattleModel.BattleBattalionModel;
			}
		}

		public override TaskStatus OnUpdate()
		{
			if(this.IsComplete == true)
			{
				return this.CheckRunning(TaskStatus.Success);
			}

			// battalionModel stays null when the parent has no DisplayObject or its model is not a
			// BattleBattalionModel, and then every tick fails.
			if(this.battalionModel == null)
			{
				return TaskStatus.Failure;
			}

			// 出撃可能な生産施設を走査する
			BattleModel.BattleBuildingModel building = this.battalionModel.PickupSortieBuilding(BattleAIDefine.SortieObject.weapon, this.sortieBuidingPriorityType);

			// 生産していなければ出撃決定。
			if(building == null || building.ProductingObject != null)
			{
				// A building that is already producing something counts as no building, so the
				// task fails instead of queuing behind the current production.
				return TaskStatus.Failure;
			}
			
			// 兵器を生産
			int weaponID = this.battalionModel.PickupSortieWeapon(this.orderType, this.sortiePriorityType, weaponCategoryFilter);

			// 出撃させる兵器がない
			if(weaponID < 0)
			{
				// PickupSortieWeapon reports that no weapon is available with a negative ID; for
				// example, -1 fails this tick.
				return TaskStatus.Failure;
			}
			
			// コマンドを作り、ゲームに送る
			if(DataModel.BattleCondition.IsSync)
			{
				Battle.BattleBaseCtrl.SyncInstance.PhotonCommand.SendCreateWeapon(weaponID, building.Position, BattleModel.BattleBasicModel.CreateModelKey(building.GroupId), building);
			}
			else
			{
				// Without sync the command object is built directly from the building's group, the
				// chosen weapon ID and the building's position.
				Battle.CreateWeaponCommand createCommand = new Battle.CreateWeaponCommand(building.GroupId, weaponID, building.Position, building, null, 0d);
			}
			
			// Complete is set after either branch, so later ticks return Success without producing
			// again.
			this.IsComplete = true;
			return this.CheckRunning(TaskStatus.Success);
		}

		#endregion
		
		/// <summary>
		/// 初期化
		/// </summary>
		private void Init()
		{
			// This guard makes the random draws below happen only on the first call.
			if(this.initialized == true)
			{
				return;
			}
			
			// UnityEngine.Random.Range with int arguments excludes the upper bound, so this yields
			// 0 or 1, cast to Order.
			if(this.order == BattleAIDefine.Order.random)
			{
				this.orderType = (BattleAIDefine.Order)UnityEngine.Random.Range(0, 2);
			}
			else
			{
				this.orderType = this.order;
			}

			if(this.sortiePriority == BattleAIDefine.SortiePriority.random)
			{
				// Range(0, 5) yields 0 to 4 inclusive, cast straight to SortiePriority.
				this.sortiePriorityType = (BattleAIDefine.SortiePriority)UnityEngine.Random.Range(0, 5);
			}
			else
			{
				this.sortiePriorityType = this.sortiePriority;
			}

			if(this.sortieBuidingPriority == BattleAIDefine.SortieBuildingPriority.random)
			{
				// Range(0, 3) yields 0, 1 or 2 as a SortieBuildingPriority.
				this.sortieBuidingPriorityType = (BattleAIDefine.SortieBuildingPriority)UnityEngine.Random.Range(0, 3);
			}
			else
			{
				this.sortieBuidingPriorityType = this.sortieBuidingPriority;
			}
			
			this.initialized = true;
		}
	}
}
