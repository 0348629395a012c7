/*
 * A condition comparing the open eyesight ratio of the owner's group with openAreaRatio using
 * compareType.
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
	[TaskDescription("指定した値と開いている視野の割合値を比較する")]
	public class CheckEyesightOpenPercentage : Conditional
	{
		[SerializeField]
		private CompareType compareType;
		[SerializeField]
		private float openAreaRatio;
		private DisplayObject displayObject;
		private int groupId = -1;

		public override void OnAwake()
		{
			displayObject = transform.parent.GetComponent<Battle.DisplayObject>();
			groupId = displayObject.ModelAdaptor.GroupId;
		}
 
		public override TaskStatus OnUpdate()
		{
			// groupId starts at -1, and a group id of -1 is treated as no group and fails.
			if (groupId == -1)
			{
				return TaskStatus.Failure;
			}

			// The ratio is read fresh each update, so openAreaRatio must be given on the scale
			// GetEyesightOpenRatio returns.
			float openedRatio = BattleEyeSightModel.Instance.GetEyesightOpenRatio(groupId);
			if (Battle.AI.BattleAIUtility.Compare(openedRatio, openAreaRatio, compareType))
			{
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}
	}
}
