/*
 * A condition comparing the remaining HP ratio of the garrison of the owner's group, or the
 * opposing group, with percent. Unlike the distance check, the group and garrison are looked up on
 * every update.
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
	[TaskDescription("本拠地の残り体力を判定する")]
	public class CheckGarrisonHP : Conditional
	{
		[SerializeField]
		private GroupType groupType;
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
			if (groupType == GroupType.enemy)
			{
				var otherBattalion = BattleBattalionModel.GetOtherBattalion(groupId);
				groupId = otherBattalion.GroupId;
			}

			BattleGarrisonModel garrison = BattleGarrisonModel.Get(groupId);
			// A group with no garrison fails.
			if (garrison == null)
			{
				return TaskStatus.Failure;
			}

			int hp = garrison.ParameterModel.HP;
			int maxHP = garrison.ParameterModel.MaxHP;
			// Example: 300 HP of 1200 gives 0.25, so percent is a fraction between 0 and 1.
			float hpRate = (float)hp/(float)maxHP;

			if (Battle.AI.BattleAIUtility.Compare(hpRate, percent, compareType))
			{
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}
	}
}
