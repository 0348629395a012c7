/*
 * A condition that counts every building in BuildingModels whose building type matches and that
 * belongs to the owner's group. It then compares that count with number using compareType. The
 * group id is fixed at awake and the full list is scanned on every update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Battle;
using BattleModel;
using Sisters;
using BattleAIDefine;

namespace BehaviorDesigner.AoE
{
	[TaskCategory("AoE")]
	[TaskDescription("指定した建物が、指定した個数をCompareTypeに応じて判定する。建っていればSuccessを返す")]
	public class CheckBuildingNumber : Conditional
	{
		[SerializeField]
		private BattleBuildingType buildingType;
		[SerializeField]
		private CompareType compareType;
		[SerializeField]
		private int number;
		private DisplayObject displayObject;
		private int groupId = -1;

		public override void OnAwake()
		{
			displayObject = transform.parent.GetComponent<Battle.DisplayObject>();
			// groupId is read once here; a later change of the owner's group is not seen.
			groupId = displayObject.ModelAdaptor.GroupId;
		}

		public override TaskStatus OnUpdate()
		{
			int checkNumber = 0;

			var buildingModels = BattleBuildingModel.BuildingModels;
			for(int i = 0, n = buildingModels.Count; i < n; i++)
		    {
		        var buildingModel = buildingModels[i];
		        var buildingParameter = buildingModel.BuildingParameter;
		        // Both the building type and the group membership test must hold for a building to
		        // be counted.
		        if (buildingParameter.buildingType == buildingType && buildingModel.IsSameGroup(groupId))
		        {
		            checkNumber++;
		        }
		    }

			// A count of zero is still compared, so compareType and number decide whether having
			// none succeeds.
			if (Battle.AI.BattleAIUtility.Compare(checkNumber, number, compareType))
			{
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}
	}
}
