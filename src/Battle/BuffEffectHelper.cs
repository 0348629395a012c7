/*
 * Shows a visual effect on a hero while a status effect (buff) is active. BuffEffectBase.Play
 * releases any current effect and fetches a new one at the display object's origin. It shows or
 * hides that effect's renderers according to whether the hero is within my army's sight. It then
 * pauses the effect and uses a timer on the effect's own object to play it after EffectDelaySec,
 * but only if the hero still has a buff for effectTarget. DownMonitoringBuffEffect adds per-frame
 * polling in Update that restarts the effect and plays a sound when its buff becomes triggered.
 */
using Sisters;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// buff effectの制御を行うクラス
	/// </summary>
	public class BuffEffectBase
	{
		protected const float EffectDelaySec = 0.5f; /// エフェクト再生開始の遅延時間

		/// <summary>
		/// Set by an `as` cast, so it is null when the display object's data model is not a
		/// BattleHeroModel.
		/// </summary>
		protected BattleModel.BattleHeroModel targetHeroModel;
		protected SkillEffectType effectType;
		protected SkillStateChangeTarget effectTarget;
		protected DisplayObject displayObject;
		protected BattleEffect buffEffect;

		public BuffEffectBase(SkillEffectType effectType, SkillStateChangeTarget effectTarget, DisplayObject displayObject)
		{
			this.effectType = effectType;
			this.effectTarget = effectTarget;
			this.targetHeroModel = displayObject.ModelAdaptor.BattleDataModel as BattleModel.BattleHeroModel;
			this.displayObject = displayObject;
		}

		public virtual void Play()
		{
			Dispose();

			// Sight is judged against my army's group, so an effect on a hero outside that sight
			// is still created but not drawn.
			bool isWithinEyesight = displayObject.ModelAdaptor.BattleDataModel.IsWithinEyesight(DataModel.BattleCondition.MyArmy.GroupID);
			buffEffect = BattleEffectManager.Instance.PopHeroSkillEffect(
				effectType,
				displayObject.CachedTransform,
				Vector3.zero,	/// effectの配置はdisplayObject直下かつ原点なので固定でOK
				isWithinEyesight);
			// The manager can return null; there is then no effect until the next Play.
			if (buffEffect == null)
				return;

			// effect生成時にローカルだったはずの値が勝手に書き換わっているのでここで調整しています
			buffEffect.CachedTransform.localPosition = Vector3.zero;
			buffEffect.CachedTransform.localRotation = Quaternion.identity;
			UpdateWithinEyesightDraw(isWithinEyesight);

			// Pausing here and playing from the timer delays the start; each effect gets its timer
			// from its own object through GetSpecifiedComponent.
			buffEffect.Pause();
			var laterCallback = DisplayObject.GetSpecifiedComponent<SecondsLaterCallback>(buffEffect.Target);
			laterCallback.time = EffectDelaySec;
			laterCallback.OnComplete = () =>
			{
				// The handler clears itself so a reused timer component does not run it again.
				laterCallback.OnComplete = null;
				// The buff may have ended or Dispose may have run during the delay; in either case
				// the effect is not started.
				if (targetHeroModel.HeroParam.ExistBuff(this.effectTarget) && this.buffEffect != null)
					this.buffEffect.Play();
			};
			laterCallback.CountStart();
		}

		public virtual void Dispose()
		{
			if (this.buffEffect == null)
			{
				return;
			}

			this.buffEffect.Dispose();
			this.buffEffect = null;
		}

		/// <summary>
		/// Only renderers are toggled, so the effect keeps running while hidden.
		/// </summary>
		public virtual void UpdateWithinEyesightDraw(bool isWithinEyesight)
		{
			if (buffEffect == null || buffEffect.Renderers == null)
				return;

			for (int i = 0, max = buffEffect.Renderers.Length; i < max; i++)
				if (buffEffect.Renderers[i] != null)
					buffEffect.Renderers[i].enabled = isWithinEyesight;
		}

		public virtual void Update() { }
	}

	/// <summary>
	/// 状態異常見破りの状態異常が発動中のエフェクト制御クラス
	/// </summary>
	public class DownMonitoringBuffEffect : BuffEffectBase
	{
		/// <summary>
		/// Null when the buff passed in is not a DownMonitoringBuff, in which case Update does
		/// nothing.
		/// </summary>
		private BattleModel.DownMonitoringBuff downMonitoringBuff;
		/// <summary>
		/// Trigger state seen on the last Update that ran while the hero was in sight, used to
		/// react only to changes.
		/// </summary>
		private bool prevTriggered;

		public DownMonitoringBuffEffect(DataModel.Buff buff, DisplayObject displayObject)
			: base(buff.BuffEffectType, buff.BuffTarget, displayObject)
		{
			this.downMonitoringBuff = buff as BattleModel.DownMonitoringBuff;
		}

		/// <summary>
		/// While in sight the effect is drawn only when the buff is triggered; out of sight it is
		/// hidden either way.
		/// </summary>
		public override void UpdateWithinEyesightDraw(bool isWithinEyesight)
		{
			if (isWithinEyesight)
				base.UpdateWithinEyesightDraw(downMonitoringBuff.IsTriggered);
			else
				base.UpdateWithinEyesightDraw(isWithinEyesight);
		}

		public override void Update()
		{
			if (this.targetHeroModel == null || this.downMonitoringBuff == null)
				return;

			bool isWithinEyesight = targetHeroModel.IsWithinEyesight(DataModel.BattleCondition.MyArmy.GroupID);
			// Out of sight, prevTriggered is not updated, so a change that happened meanwhile is
			// acted on, sound included, on the first frame back in sight.
			if (!isWithinEyesight) return;

			// On a false-to-true change the effect restarts from the beginning through Stop then
			// Play and the skill sound plays; on true-to-false only the renderers are hidden.
			if (this.prevTriggered != downMonitoringBuff.IsTriggered)
			{
				if (downMonitoringBuff.IsTriggered)
				{
					if (this.buffEffect != null)
					{
						this.buffEffect.Stop();
						this.buffEffect.Play();
					}
					BattleSound.PlaySkillSE(this.effectType);
				}

				UpdateWithinEyesightDraw(downMonitoringBuff.IsTriggered);
			}
			this.prevTriggered = downMonitoringBuff.IsTriggered;
		}
	}
}
