/*
 * A condition that checks buildings of one exact model class owned by the owner's group or the
 * opposing group. For each building it takes the damage logged within sec seconds, reduced by
 * numberType to min, max, sum or average, divides by max HP and compares that fraction with
 * percent. It succeeds as soon as one building passes. It fails when no building of that class
 * exists or none passes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Battle;
using BattleModel;
using BattleAIDefine;

namespace BehaviorDesigner.AoE
{
	[TaskCategory("AoE")]
	[TaskDescription("n秒以内に指定の建物が受けたダメージ量と比較して判定する")]
	public class CheckBuildingDamage : Conditional
	{
		[SerializeField]
		private GroupType groupType;
		[SerializeField]
		private TargetBuilding buildingType;
		[SerializeField]
		private NumberType numberType;
		[SerializeField]
		private float sec;
		[SerializeField]
		private CompareType compareType;
		[SerializeField]
		private float percent;
		private DisplayObject displayObject;

		public override void OnAwake()
		{
			displayObject = transform.parent.GetComponent<Battle.DisplayObject>();
		}

		public override TaskStatus OnUpdate()
		{
			int groupId = displayObject.ModelAdaptor.GroupId;
			// For enemy the owner's group is swapped for the other battalion's group before the
			// lists are read.
			if (groupType == GroupType.enemy)
			{
				var otherBattalion = BattleBattalionModel.GetOtherBattalion(groupId);
				groupId = otherBattalion.GroupId;
			}

			IList<BattleBuildingModel> buildingList = new List<BattleBuildingModel>();
			Type buildingModelType = buildingType.BattleBuildingModelType();
			// The player building list is used when the chosen group equals MyArmy's group,
			// otherwise the enemy list.
			var buildingModels = DataModel.BattleCondition.MyArmy.GroupID == groupId ? BattleBuildingModel.PlayerBuildings : BattleBuildingModel.EnemyBuildings;
			for (int i = 0, n = buildingModels.Count; i < n; i++)
			{
				BattleBuildingModel buildingModel = buildingModels[i];
				// Exact runtime type comparison, so instances of subclasses of the target model
				// type are not collected.
				if (buildingModel.GetType() != buildingModelType)
				{
					continue;
				}

				buildingList.Add(buildingModel);
			}

			// No matching building fails without evaluating any damage.
			if (buildingList.Count == 0)
			{
				return TaskStatus.Failure;
			}

			bool assertOK = false;
			int damage = int.MinValue;
			float per = 0.0f;
			for(int i = 0, n = buildingList.Count; i < n; i++)
			{
				BattleBuildingModel buildingModel = buildingList[i];
				var maxHP = buildingModel.ParameterModel.MaxHP;
				// Reset for each building so that a numberType with no case keeps int.MinValue,
				// which the negative check below skips.
				damage = int.MinValue;
				switch (numberType)
				{
					case NumberType.min:
						damage = buildingModel.GetMinDamageLog(sec);
						break;
					case NumberType.max:
						damage = buildingModel.GetMaxDamageLog(sec);
						break;
					case NumberType.sum:
						damage = buildingModel.GetSumDamageLog(sec);
						break;
					case NumberType.average:
						damage = buildingModel.GetAverageDamageLog(sec);
						break;
				}
				
				// Negative values, including the int.MinValue start value, skip the building
				// instead of failing the whole check.
				if (damage < 0)
				{
					continue;
				}

				// Damage is a fraction of max HP: 250 damage on a 1000 HP building gives 0.25, so
				// percent must be on the same 0 to 1 scale.
				per = (float) damage/(float) maxHP;
				// The first passing building ends the loop.
				if (Battle.AI.BattleAIUtility.Compare(per, percent, compareType))
				{
				    assertOK = true;
				    break;
				}
			}

		    if (!assertOK)
		    {
		        return TaskStatus.Failure;
		    }

		    return TaskStatus.Success;
		}
	}
}
