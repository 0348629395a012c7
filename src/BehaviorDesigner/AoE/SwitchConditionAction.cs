/*
 * A switch that allows execution only while the current AI action id from the win and lose
 * condition model equals actionId.
 */
using UnityEngine;
using Battle;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.AoE
{
	[TaskCategory("AoE")]
	[TaskDescription("現在進行中の勝敗条件のうちPriorityが高いもののActionIdを満たしていると次へ")]
	[TaskIcon("{SkinColor}SequenceIcon.png")]
	public class SwitchConditionAction : AoESwitch
	{
		[SerializeField]
		private int actionId;

		/// <summary>
		/// This overrides CanExecute itself, unlike the other switches, which supply CheckExecute.
		/// </summary>
		public override bool CanExecute ()
		{
			// The id is read on each call, so a change of the active condition takes effect at the
			// next check.
			bool checkOK = actionId == BattleModel.BattleWinLoseConditionModel.GetCurrentAiActionId();
			return checkOK;
		}
	}
}
