/*
 * A switch that allows its children to run only when the executor hero's soldier category equals
 * targetSoldierCategory; all passes unconditionally.
 */
using UnityEngine;
using BattleModel;
using Sisters;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.AoE
{
	[TaskCategory("AoE")]
	[TaskDescription("Inspectorで指定した兵カテゴリーであれば、このComposite以下のタスクを処理する。指定した兵カテゴリーでない場合はこのComposite以下のタスクを処理しない。また、HeroAI以外で使用した場合は実行時にエラーとする。allを指定した場合は無条件でtrueになるため気をつけて下さい。")]
	[TaskIcon("{SkinColor}SequenceIcon.png")]
	public class SwitchSoldierCategory : AoESwitch
	{
		[SerializeField]
		private SoldierCategory targetSoldierCategory;
		private BattleHeroModel heroModel;

		public override void OnAwake ()
		{
			base.OnAwake();
			// An as cast, so a non-hero executor leaves heroModel null.
			heroModel = ExecutorModel as BattleHeroModel;
		}

		protected override bool CheckExecute ()
		{
			// all returns before heroModel is read, so it passes even without a hero.
			if (targetSoldierCategory == SoldierCategory.all) {
				return true;
			}
			var category = heroModel.HeroParam.SoldierCategory;
			// Exact match only; no category other than all matches more than itself.
			bool checkOK = category == targetSoldierCategory;
			return checkOK;
		}
	}
}
