using System;
using BattleModel;

namespace Battle
{
	/// <summary>
	/// 最終条件演出
	/// Shows what decided the battle before the win/lose effect: the camera goes to the model that
	/// achieved the last condition, a building there collapses or a hero plays its death, and the
	/// condition's label is shown.
	/// A battle decided by no condition (a draw, a giveup, a connection error) goes straight on.
	/// </summary>
	public class BattleLastConditionEffectCtrl
	{
		private readonly BattleCamera battleCamera;
		private readonly BattleWinLoseCondition lastCondition;
		private readonly bool isWin;
		private readonly bool isTimeup;
		private readonly Action onEnd;

		public BattleLastConditionEffectCtrl(BattleCamera battleCamera, BattleWinLoseCondition lastCondition, BattleFinishType finishType, bool isTimeup, Action onEnd)
		{
			this.battleCamera = battleCamera;
			this.lastCondition = lastCondition;
			this.isWin = DMUtility.IsWin(finishType);
			this.isTimeup = isTimeup;
			this.onEnd = onEnd;
		}

		public void Play()
		{
			if (lastCondition == null)
			{
				End();
				return;
			}

			// A time limit has no place to show, so only the label appears.
			BattleBasicModel target = lastCondition.SendModel;
			if (isTimeup || target == null || battleCamera == null)
			{
				ShowLabel();
				return;
			}

			battleCamera.MoveForTarget(target.CenterPosition, (int)CameraMoveForTargetCommand.MoveTime.Medium, () =>
			{
				DisplayObject display = DisplayObject.GetDisplayObject(target);
				MilitaryCenter building = display as MilitaryCenter;
				Hero hero = display as Hero;
				if (building != null)
				{
					building.PlayLastConditionCollapsedAnimation(ShowLabel);
				}
				else if (hero != null && target.ParameterModel.IsDead)
				{
					hero.PlayLastConditionDeadMotion(ShowLabel);
				}
				else
				{
					ShowLabel();
				}
			});
		}

		private void ShowLabel()
		{
			BattleUILastConditionLabel.Initialize(lastCondition, isWin).Open(End);
		}

		private void End()
		{
			if (onEnd != null)
			{
				onEnd();
			}
		}
	}
}
