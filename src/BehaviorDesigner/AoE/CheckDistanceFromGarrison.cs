/*
 * A condition comparing the squared distance between the owner's center and the garrison of its
 * own or the opposing group with the squared targetDistance. The garrison and squared threshold
 * are fixed at awake. An enemy garrison is only measured while it is within eyesight of the
 * owner's group; otherwise the check fails.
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
	[TaskDescription("英雄自身と指定した本拠地の距離を判定する。指定距離をCompareTypeで比較する。")]
	public class CheckDistanceFromGarrison : Conditional
	{
		[SerializeField]
		private GroupType groupType;
		[SerializeField]
		private CompareType compareType;
		[SerializeField]
		private float targetDistance;
		private DisplayObject displayObject;
		private BattleGarrisonModel garrison;
		private float targetDistanceSqr;

		public override void OnAwake()
		{
			displayObject = transform.parent.GetComponent<Battle.DisplayObject>();

			int groupId = displayObject.ModelAdaptor.GroupId;
			if (groupType == GroupType.enemy)
			{
				var otherBattalion = BattleBattalionModel.GetOtherBattalion(groupId);
				groupId = otherBattalion.GroupId;
			}

			garrison = BattleGarrisonModel.Get(groupId);
			// Squaring the threshold lets the update compare squared distances without a square
			// root; for non-negative distances the order is kept, e.g. 10 becomes 100 and a
			// distance of 8 gives 64.
			targetDistanceSqr = targetDistance*targetDistance;
		}

		public override TaskStatus OnUpdate()
		{
			if (garrison == null)
			{
				return TaskStatus.Failure;
			}

			// Only for the enemy garrison: a garrison the owner's group cannot see fails
			// regardless of distance.
			if (groupType == GroupType.enemy 
				&& !garrison.IsWithinEyesight(displayObject.ModelAdaptor.GroupId))
			{
				return TaskStatus.Failure;
			}

			var dist = Vector3.SqrMagnitude(displayObject.ModelAdaptor.CenterPosition - garrison.CenterPosition);
			if (Battle.AI.BattleAIUtility.Compare(dist, targetDistanceSqr, compareType))
			{
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}
	}
}
