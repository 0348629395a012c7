/*
 * Shows a scout buff's effect on a hero, except when the buff's user is a player-group hero. The
 * effect is placed at the model's center and starts after ScoutSkillEffectDelaySec. Dispose
 * releases it after a 0.2 second timer rather than at once.
 */
using Sisters;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// 斥候の状態異常発動中のエフェクト制御クラス
	/// </summary>
	public class ScoutBuffEffect : BuffEffectBase
	{
		private const float ScoutSkillEffectDelaySec = 0.8f; //　敵スキルのエフェクト再生遅延

		private BattleModel.BattleHeroModel userHeroModel;

		public ScoutBuffEffect(DataModel.Buff buff, DisplayObject displayObject)
			: base(buff.BuffEffectType, buff.BuffTarget, displayObject)
		{
			this.userHeroModel = BattleModel.BattleBasicModel.Get(buff.UserModelKey) as BattleModel.BattleHeroModel;
		}

		public override void Play()
		{
			Dispose();

			if (userHeroModel != null && userHeroModel.IsPlayerGroup())
				return;

			buffEffect = BattleEffectManager.Instance.PopHeroSkillEffect(
				this.effectType,
				displayObject.CachedGameObject.transform,
				displayObject.CachedGameObject.transform.position,
				true,
				true,
				EffectLoader.SkillEffectNameType.Other);
			if (buffEffect == null)
				return;

			buffEffect.CachedTransform.localRotation = Quaternion.identity;
			// CenterPosition minus Position gives the center's offset from the model origin,
			// applied as a local offset under the display object.
			buffEffect.CachedTransform.localPosition = displayObject.ModelAdaptor.CenterPosition - displayObject.ModelAdaptor.Position;

			buffEffect.Pause();
			var laterCallback = DisplayObject.GetSpecifiedComponent<SecondsLaterCallback>(buffEffect.Target);
			laterCallback.time = ScoutSkillEffectDelaySec;
			laterCallback.OnComplete = () =>
			{
				laterCallback.OnComplete = null;
				if (this.buffEffect != null)
					this.buffEffect.Play();
			};
			laterCallback.CountStart();
		}

		public override void Dispose()
		{
			if (this.buffEffect == null)
				return;

			// The current effect is captured so the delayed release acts on this instance. The
			// field is cleared only if Play has not already replaced it with a new effect.
			var effect = this.buffEffect;
			var laterCallback = DisplayObject.GetSpecifiedComponent<SecondsLaterCallback>(buffEffect.Target);
			laterCallback.time = 0.2f;
			laterCallback.OnComplete = () =>
			{
				laterCallback.OnComplete = null;
				effect.Dispose();
				if (this.buffEffect == effect)
				{
					this.buffEffect = null;
				}
			};
			laterCallback.CountStart();
		}
	}
}
