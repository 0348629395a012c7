/*
 * Drives the regeneration buff's visuals: the buff effect is drawn only while regenerating, and
 * each positive heal spawns a fresh heal effect. On a false-to-true change seen in sight, the buff
 * effect is shown after HealFrequencySec; while not regenerating, it is kept hidden.
 */
using Sisters;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// 再生回復の状態異常発動中のエフェクト制御クラス
	/// </summary>
	public class RegeneratingBuffEffect : HealBuffEffect
	{
		private BattleModel.RegeneratingBuff regeneratingBuff;
		private bool prevRegenerating;

		public RegeneratingBuffEffect(DataModel.Buff buff, DisplayObject displayObject)
			: base(buff, displayObject)
		{
			this.regeneratingBuff = buff as BattleModel.RegeneratingBuff;
		}

		public override void Update()
		{
			if (this.targetHeroModel == null || this.regeneratingBuff == null)
				return;

			bool isWithinEyesight = targetHeroModel.IsWithinEyesight(DataModel.BattleCondition.MyArmy.GroupID);
			if (!isWithinEyesight)
				return;

			// The rising edge counts only if the previous in-sight frame saw false. If the buff
			// effect is still paused from its start delay, the method returns before
			// prevRegenerating is updated, so the edge is retried next frame.
			if (regeneratingBuff.IsRegenerating && prevRegenerating != regeneratingBuff.IsRegenerating)
			{
				if (this.buffEffect.IsPause)
					return;

				var laterCallback = DisplayObject.GetSpecifiedComponent<SecondsLaterCallback>(buffEffect.Target);
				laterCallback.time = regeneratingBuff.HealFrequencySec;
				laterCallback.OnComplete = () =>
				{
					laterCallback.OnComplete = null;
					// IsRegenerating is read again when the timer fires, so the effect stays
					// hidden if regeneration stopped during the wait.
					base.UpdateWithinEyesightDraw(regeneratingBuff.IsRegenerating);
				};
				laterCallback.CountStart();
			}
			else if (!regeneratingBuff.IsRegenerating)
			{
				base.UpdateWithinEyesightDraw(false);
			}

			prevRegenerating = regeneratingBuff.IsRegenerating;
		}

		public override void OnHealed(int healValue)
		{
			// Zero or negative heals show nothing; an earlier heal effect is released so only one
			// exists at a time.
			if (this.targetHeroModel == null || healValue <= 0)
				return;

			if (healEffect != null)
			{
				healEffect.Dispose();
				healEffect = null;
			}

			bool isWithinEyesight = this.targetHeroModel.IsWithinEyesight(DataModel.BattleCondition.MyArmy.GroupID);
			healEffect = BattleEffectManager.Instance.PopHeroSkillEffect(
				this.effectType,
				displayObject.CachedTransform,
				displayObject.CachedTransform.position,
				isWithinEyesight,
				true,
				EffectLoader.SkillEffectNameType.Other);
			if (healEffect == null)
				return;

			healEffect.CachedTransform.localRotation = Quaternion.identity;
			healEffect.CachedTransform.localPosition = Vector3.zero;
			UpdateWithinEyesightDraw(isWithinEyesight);
		}
	}
}
