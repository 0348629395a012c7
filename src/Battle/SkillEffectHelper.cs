/*
 * Shows a skill's effect on a hero. Play releases any current effect and fetches a new one at the
 * display object's origin. It sets renderer visibility from my army's sight, pauses the effect and
 * plays it after EffectDelaySec, but only if the hero still has the skill for effectTarget.
 * SurrenderSoldierBuffEffect derives from HealBuffEffect instead; its Play does nothing, so it
 * shows only a heal effect for each positive heal.
 */
using Sisters;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// skill effectの制御を行うクラス
	/// </summary>
	public class SkillEffectBase
	{
		protected const float EffectDelaySec = 0.5f; /// エフェクト再生開始の遅延時間

		/// <summary>
		/// Set by an `as` cast, so it is null when the data model is not a BattleHeroModel.
		/// </summary>
		protected BattleModel.BattleHeroModel targetHeroModel;
		protected SkillEffectType effectType;
		protected SkillStateChangeTarget effectTarget;
		protected DisplayObject displayObject;
		protected BattleEffect skillEffect;

		public SkillEffectBase(SkillEffectType effectType, SkillStateChangeTarget effectTarget, DisplayObject displayObject)
		{
			this.effectType = effectType;
			this.effectTarget = effectTarget;
			this.targetHeroModel = displayObject.ModelAdaptor.BattleDataModel as BattleModel.BattleHeroModel;
			this.displayObject = displayObject;
		}

		public virtual void Play()
		{
			Dispose();

			bool isWithinEyesight = displayObject.ModelAdaptor.BattleDataModel.IsWithinEyesight(DataModel.BattleCondition.MyArmy.GroupID);
			skillEffect = BattleEffectManager.Instance.PopHeroSkillEffect(
				effectType,
				displayObject.CachedTransform,
				Vector3.zero,	/// effectの配置はdisplayObject直下かつ原点なので固定でOK
				true,
				isWithinEyesight);
			// A null from the manager leaves no effect until the next Play.
			if (skillEffect == null)
				return;

			// effect生成時にローカルだったはずの値が勝手に書き換わっているのでここで調整しています
			skillEffect.CachedTransform.localPosition = Vector3.zero;
			skillEffect.CachedTransform.localRotation = Quaternion.identity;
			UpdateWithinEyesightDraw(isWithinEyesight);

			// Pausing defers the start; the timer comes from the effect's own object.
			skillEffect.Pause();
			var laterCallback = DisplayObject.GetSpecifiedComponent<SecondsLaterCallback>(skillEffect.Target);
			laterCallback.time = EffectDelaySec;
			laterCallback.OnComplete = () =>
			{
				// The handler clears itself. The effect starts only if the skill is still present
				// and Dispose has not run during the delay.
				laterCallback.OnComplete = null;
				if (targetHeroModel.HeroParam.ExistSkill(this.effectTarget) && this.skillEffect != null)
					this.skillEffect.Play();
			};
			laterCallback.CountStart();
		}

		public virtual void Dispose()
		{
			if (this.skillEffect == null)
			{
				return;
			}

			this.skillEffect.Dispose();
			this.skillEffect = null;
		}

		/// <summary>
		/// Only renderers are toggled, so the effect keeps running while hidden.
		/// </summary>
		public virtual void UpdateWithinEyesightDraw(bool isWithinEyesight)
		{
			if (skillEffect == null || skillEffect.Renderers == null)
				return;

			for (int i = 0, max = skillEffect.Renderers.Length; i < max; i++)
				if (skillEffect.Renderers[i] != null)
					skillEffect.Renderers[i].enabled = isWithinEyesight;
		}

		public virtual void Update() { }
	}

	/// <summary>
	/// 兵卒順次移動スキル発動中のエフェクト制御クラス
	/// </summary>
	public class SurrenderSoldierBuffEffect : HealBuffEffect
	{
		public SurrenderSoldierBuffEffect(DataModel.Buff buff, DisplayObject displayObject)
			: base(buff, displayObject)
		{
		}

		/// <summary>
		/// Left empty so no buff effect is created; healEffect is the only effect this class shows.
		/// </summary>
		public override void Play()
		{
		}

		public override void OnHealed(int healValue)
		{
			// Zero or negative heals show nothing; an earlier heal effect is released so only one
			// exists at a time.
			if (targetHeroModel == null || healValue <= 0)
				return;

			if (healEffect != null)
			{
				healEffect.Dispose();
				healEffect = null;
			}

			bool isWithinEyesight = targetHeroModel.IsWithinEyesight(DataModel.BattleCondition.MyArmy.GroupID);
			healEffect = BattleEffectManager.Instance.PopHeroSkillEffect(
				effectType,
				displayObject.CachedTransform,
				displayObject.CachedTransform.position,
				isWithinEyesight);
			if (healEffect == null)
				return;

			healEffect.CachedTransform.localRotation = Quaternion.identity;
			healEffect.CachedTransform.localPosition = Vector3.zero;
			UpdateWithinEyesightDraw(isWithinEyesight);

			// The heal effect starts after 0.2 seconds. The callback reads the field, so if a
			// newer heal has replaced the effect by then, the newer one is played.
			healEffect.Pause();
			var laterCallback = DisplayObject.GetSpecifiedComponent<SecondsLaterCallback>(healEffect.Target);
			laterCallback.time = 0.2f;
			laterCallback.OnComplete = () =>
			{
				laterCallback.OnComplete = null;
				if (healEffect != null)
					healEffect.Play();
			};
			laterCallback.CountStart();
		}
	}
}
