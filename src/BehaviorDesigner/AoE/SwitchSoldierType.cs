/*
 * A switch that allows its children to run only when the executor hero's soldier type equals
 * targetSoldierType.
 */
using UnityEngine;
using BattleModel;
using Sisters;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.AoE
{
	[TaskCategory("AoE")]
	[TaskDescription("Inspectorで指定した兵種であれば、このComposite以下のタスクを処理する。指定した兵種でない場合はこのComposite以下のタスクを処理しない。また、HeroAI以外で使用した場合は実行時にエラーとする。")]
	[TaskIcon("{SkinColor}SequenceIcon.png")]
	public class SwitchSoldierType : AoESwitch
	{
		[SerializeField]
		private SoldierType targetSoldierType;
		private BattleHeroModel heroModel;

		public override void OnAwake ()
		{
			base.OnAwake();
			// An as cast, so a non-hero executor leaves heroModel null.
			heroModel = ExecutorModel as BattleHeroModel;
		}

		protected override bool CheckExecute ()
		{
			// The type is read on each check, so a change to the hero's parameters is seen at the
			// next evaluation.
			var type = heroModel.HeroParam.SoldierType;
			bool checkOK = type == targetSoldierType;
			return checkOK;
		}
	}
}
