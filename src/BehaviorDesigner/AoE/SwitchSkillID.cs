/*
 * A switch that allows its children to run only when the executor hero has a positive skill id
 * that is in the skillId list. The hero's parameters are cached at awake.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Battle;

namespace BehaviorDesigner.AoE
{
	[TaskCategory("AoE")]
	[TaskDescription("Inspectorで指定したスキルのIDと英雄のスキルIDが一致すれば、このComposite以下のタスクを処理する。指定したスキルのIDと英雄のスキルIDが一致してない場合はこのComposite以下のタスクを処理しない。")]
	[TaskIcon("{SkinColor}SequenceIcon.png")]
	public class SwitchSkillID : AoESwitch
	{
		[SerializeField]
		private List<int> skillId;
		private BattleModel.BattleHeroParameterModel heroParam = null;

		public override void OnAwake ()
		{
			base.OnAwake();
			// An as cast, so this yields null when the executor is not a hero model.
			var battleHeroModel = ExecutorModel as BattleModel.BattleHeroModel;
			heroParam = battleHeroModel.HeroParam;
		}

		protected override bool CheckExecute ()
		{
			// A skill id of 0 or below never passes, whatever the list holds.
			if (heroParam.SkillID <= 0){
				return false;
			}

			bool checkOK = true;
			// A null list accepts any positive skill id, while an empty list rejects all of them.
			if(skillId != null){
				if(!skillId.Contains(heroParam.SkillID)){
					checkOK = false;
				}
			}
			return checkOK;
		}

	}
}
