/*
 * A condition comparing the owner's current HP ratio with percent, for whatever battle model the
 * parent DisplayObject exposes.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Battle;
using BattleModel;
using BattleAIDefine;

namespace BehaviorDesigner.AoE
{
	[TaskCategory("AoE")]
	[TaskDescription("英雄、兵器、建物のHPをチェックする")]
	public class CheckHP : Conditional
	{
		[SerializeField]
		private CompareType compareType;
		[SerializeField]
		private float percent;
		private BattleBasicModel model;

		public override void OnAwake()
		{
			DisplayObject owner = transform.parent.GetComponent<Battle.DisplayObject>();
			model = owner.ModelAdaptor.BattleDataModel;
		}

		public override TaskStatus OnUpdate()
		{
			// A missing model or parameter model fails instead of comparing.
			if (model == null || model.ParameterModel == null)
			{
				return TaskStatus.Failure;
			}

			int hp = model.ParameterModel.HP;
			int maxHP = model.ParameterModel.MaxHP;
			// Example: 450 HP of 600 gives 0.75, so percent is a fraction between 0 and 1 with the
			// current ratio as the left operand.
			float hpRate = (float)hp/(float)maxHP;

			if (Battle.AI.BattleAIUtility.Compare(hpRate, percent, compareType))
			{
				return TaskStatus.Success;
			}

			return TaskStatus.Failure;
		}
	}
}
