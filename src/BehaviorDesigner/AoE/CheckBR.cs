/*
 * A condition comparing the battle resource count of the owner's battalion against resourceNum
 * using compareType.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Battle;
using BattleModel;
using BattleAIDefine;

namespace BehaviorDesigner.AoE
{
	[TaskCategory("AoE")]
	[TaskDescription("バトル用資源の所持数をチェックする")]
	public class CheckBR : Conditional
	{
		[SerializeField]
		private CompareType compareType;
		[SerializeField]
		private int resourceNum;
		private BattleBattalionModel battalionModel = null;

		public override void OnAwake()
		{
			DisplayObject owner = transform.parent.GetComponent<Battle.DisplayObject>();

			// The battalion is only looked up when the parent has a DisplayObject; otherwise it
			// stays null and every update fails.
			if (owner != null)
			{
				battalionModel = BattleBattalionModel.Get(owner.ModelAdaptor.GroupId);
			}
		}

		public override TaskStatus OnUpdate()
		{
			if (battalionModel == null)
			{
				return TaskStatus.Failure;
			}

			// The current resource count is the left operand and resourceNum the right, so
			// compareType reads as "resources compared to resourceNum".
			if (Battle.AI.BattleAIUtility.Compare(battalionModel.BattleResources, resourceNum, compareType))
			{
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}
	}
}
