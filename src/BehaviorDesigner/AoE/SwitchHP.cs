/*
 * A switch that allows its children to run only while the executor's HP percentage passes
 * compareType against percent.
 */
using UnityEngine;
using Battle;
using BattleAIDefine;
using Battle.AI;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.AoE
{
	[TaskCategory("AoE")]
	[TaskDescription("Inspectorで指定したHPの状態であれば、このComposite以下のタスクを処理する。指定したHPの状態でない場合はこのComposite以下のタスクを処理しない。")]
	[TaskIcon("{SkinColor}SequenceIcon.png")]
	public class SwitchHP : AoESwitch
	{
		[SerializeField]
		private CompareType compareType;
		[SerializeField]
		private float percent;

		protected override bool CheckExecute ()
		{
			// 比較するものと比較できるものの型を一致させて比較させる
			float currentHP = (float)ExecutorModel.HPPercent;
			// The current HP is the left operand, so percent must use the same scale as HPPercent.
			bool checkOK = Battle.AI.BattleAIUtility.Compare (currentHP, percent, compareType);
			return checkOK;
		}
	}
}
