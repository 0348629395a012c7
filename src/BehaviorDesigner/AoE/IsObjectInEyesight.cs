/*
 * A Behavior Designer conditional that succeeds when the owning group has a chosen kind of
 * building or a resource land within eyesight, or when a search in its battalion's
 * FoundObjectRecordModel succeeds. OnAwake resolves the group id and battalion from the parent
 * DisplayObject once and caches whether the setup is unusable. OnUpdate checks live eyesight first
 * and searches the record only when nothing matches in sight. Buildings are looked for only in the
 * list of the other side.
 */
using System.Collections.Generic;

using Battle;
using BattleModel;
using BehaviorDesigner.Runtime.Tasks;
using DataModel;
using Sisters;

namespace BehaviorDesigner.AoE
{
	/// <summary>
	/// 指定した建物などが視野に入っているかを判定する。
	/// </summary>
	[TaskCategory("AoE")]
	[TaskDescription("指定した建物などが視野に入っているかを判定する。")]
	public class IsObjectInEyesight : Conditional
	{
		/// <summary>
		/// 判定対象。
		/// </summary>
		private enum TargetObject
		{
			Garrison,               ///< 常駐地
			FrontlineBase,               ///< 前線基地
			WatchTower,               ///< 見張り台
			Workshop,        ///< 包囲兵器工房
			ResourceBuilding,               ///< 資源獲得建造物
			ResourceLand,               ///< 資源地
			None,               ///< 指定なし
		}

		/// <see cref="TargetObject"/>
		[UnityEngine.SerializeField]
		private TargetObject target = TargetObject.None;

		private Battle.DisplayObject displayObject;

		private bool isFailureSetting;
		private int groupId = -1;
		private BattleModel.BattleBattalionModel battalionModel;

		public override void OnAwake()
		{
			displayObject = this.transform.parent.GetComponent<Battle.DisplayObject>();
			groupId = displayObject.ModelAdaptor.GroupId;
			battalionModel = BattleModel.BattleBattalionModel.Get(groupId);

			// Setup counts as failed when the group id is -1, no target is chosen, or no battalion
			// exists for the group; OnUpdate then fails on every tick without touching any model.
			isFailureSetting = (groupId == -1 || target == TargetObject.None || battalionModel == null);
		}

		public override TaskStatus OnUpdate()
		{
			if (isFailureSetting)
			{
				return TaskStatus.Failure;
			}

			bool isSuccess = false;

			// Resource lands are kept apart from buildings, so they use their own list and their
			// own record search rather than a building type.
			if (target == TargetObject.ResourceLand)
			{
				for (int index = 0, indexCount = BattleModel.BattleResourceLandModel.ResourceLands.Count;
									index < indexCount;
									++index)
				{
					BattleModel.BattleResourceLandModel model = BattleModel.BattleResourceLandModel.ResourceLands[index];
					if (model.IsWithinEyesight(groupId))
					{
						isSuccess = true;
						break;
					}
				}

				if (!isSuccess)
				{
					// Reached only when no resource land is within eyesight on this tick.
					isSuccess = battalionModel.FoundObjectRecordModel.SearchResourceLandRecord();
				}
			}
			else
			{
				// The whole matching list is built, but only whether it is empty decides the
				// result.
				if (GetSpecifiedBuildingList(target).Count > 0)
				{
					isSuccess = true;
				}

				if (!isSuccess)
				{
					isSuccess = battalionModel.FoundObjectRecordModel.SearchBuildingRecord(ChangeBuildingType(target));
				}
			}

			if (isSuccess)
			{
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}

		/// <summary>
		/// 指定したオブジェクトのリストの取得。
		/// </summary>
		/// <param name="targetObject">target object.</param>
		private List<BattleModel.BattleBuildingModel> GetSpecifiedBuildingList(TargetObject targetObject)
		{
			List<BattleModel.BattleBuildingModel> buildingList = new List<BattleModel.BattleBuildingModel>();

			BattleBuildingType searchBuildingType = ChangeBuildingType(targetObject);

			// The group matching the player's army scans EnemyBuildings and every other group
			// scans PlayerBuildings; for example, a group id that differs from MyArmy.GroupID
			// checks the player's buildings.
			List<BattleModel.BattleBuildingModel> checkTargets =
				(groupId == BattleCondition.MyArmy.GroupID) ? BattleModel.BattleBuildingModel.EnemyBuildings : BattleModel.BattleBuildingModel.PlayerBuildings;

			for (int index = 0, indexCount = checkTargets.Count; index < indexCount; ++index)
			{
				BattleModel.BattleBuildingModel buildingModel = checkTargets[index];

				BattleModel.BattleBuildingParameterModel buildingParameter = buildingModel.BuildingParameter;

				if (buildingParameter.buildingType == searchBuildingType && buildingModel.IsWithinEyesight(groupId))
				{
					buildingList.Add(buildingModel);
				}
			}

			return buildingList;
		}

		private BattleBuildingType ChangeBuildingType(TargetObject target)
		{
			// Starts at the enum's zero value; ResourceLand and None fall through the switch and
			// return it unchanged.
			BattleBuildingType changeType = (BattleBuildingType)0;

			switch (target)
			{
				case TargetObject.Garrison:
					changeType = BattleBuildingType.garrison;
					break;
				case TargetObject.FrontlineBase:
					changeType = BattleBuildingType.frontline;
					break;
				case TargetObject.WatchTower:
					changeType = BattleBuildingType.watchtower;
					break;
				case TargetObject.Workshop:
					changeType = BattleBuildingType.siege_workshop;
					break;
				case TargetObject.ResourceBuilding:
					changeType = BattleBuildingType.resource_building;
					break;
			}

			return changeType;
		}
	}
}
