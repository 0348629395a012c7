/*
 * A switch that allows its children to run only while the executor reports targetSignal as on.
 */
using UnityEngine;
using BattleAIDefine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.AoE
{
	[TaskCategory("AoE")]
	[TaskDescription("Inspectorで指定したシグナルであれば、このComposite以下のタスクを処理する。指定したシグナルでない場合はこのComposite以下のタスクを処理しない。")]
	[TaskIcon("{SkinColor}SequenceIcon.png")]
	public class SwitchSignal : AoESwitch
	{
		/// <summary>
		/// Defaults to none until set in the Inspector.
		/// </summary>
		[SerializeField]
		private AISignal targetSignal = AISignal.none;

		protected override bool CheckExecute ()
		{
			bool checkOK = ExecutorModel.IsOnSignal (targetSignal);
			return checkOK;
		}
	}
}
