/*
 * Shows activation effects for a buff that raises defence, move speed or attack power once its
 * trigger conditions are met. Play does nothing. Update creates one effect per target status the
 * first time that status's trigger fires, keyed in buffEffects, so each status activates once per
 * instance. When several statuses fire in the same Update, only one cut-in is shown, for the
 * highest BR. Visibility updates and Dispose walk every stored effect.
 */
using UnityEngine;
using System.Collections.Generic;
using Sisters;
using DataModel;

namespace Battle
{
	/// <summary> BR基礎ステータスアップバフエフェクト処理オブジェクト </summary>
	public class BRStatusUpBuffEffect : BuffEffectBase
	{
		private Hero heroObject;

		private BattleModel.BRStatusUpBuff brStatusBuff;

		/// <summary> BR発動エフェクトのディクショナリ </summary>
		private Dictionary<SkillStateChangeTarget, BattleEffect> buffEffects = new Dictionary<SkillStateChangeTarget, BattleEffect>();
		
		/// <summary> コンストラクタ </summary>
		public BRStatusUpBuffEffect(Buff buff, DisplayObject displayObject)
			: base(buff.BuffEffectType, buff.BuffTarget, displayObject)
		{
			brStatusBuff = buff as BattleModel.BRStatusUpBuff;
			heroObject = displayObject as Hero;
		}

		/// <summary> Buffエフェクトを発生させる </summary>
		override public void Play() { }
		
		/// <summary> 破棄 </summary>
		override public void Dispose()
		{
			// 削除
			var effects = buffEffects.Values;
			foreach (var effect in effects)
			{
				if (effect != null) { effect.Dispose(); }
			}
			// Emptying the dictionary makes every status eligible to play again.
			buffEffects.Clear();
			base.Dispose();
		}
		
		/// <summary> 自陣線モデルの描画状態を更新する </summary>
		override public void UpdateWithinEyesightDraw(bool isWithinEyesight)
		{
			var effects = buffEffects.Values;
			foreach (var effect in effects)
			{
				if (effect == null || effect.Renderers == null) { continue; }
				for (int i = 0, l = effect.Renderers.Length; i < l; i++)
				{
					if (effect.Renderers[i] != null)
					{
						effect.Renderers[i].enabled = isWithinEyesight;
					}
				}
			}
			
			base.UpdateWithinEyesightDraw(isWithinEyesight);
		}

		/// <summary> BackgroundUpdate </summary>
		override public void Update()
		{
			if (brStatusBuff == null || !brStatusBuff.IsValid) { return; }

			// 一番優先して発動する条件を取得する
			BattleModel.BRStatusUpBuff.TriggerCondition invokeCondition = null;
			foreach (var trigger in brStatusBuff.Triggers)
			{
				// A status already present in the dictionary never plays again, even if its
				// trigger is met again.
				if (buffEffects.ContainsKey(trigger.TargetStatus)) { continue; }
				if (!trigger.IsTriggered) { continue; }

				// 発動エフェクト情報を生成
				EffectLoader.SkillEffectNameSuffix suffix = EffectLoader.SkillEffectNameSuffix.none;
				// Each supported status picks its own effect suffix: defence a, move_speed b,
				// attack_power c.
				switch (trigger.TargetStatus)
				{
					case SkillStateChangeTarget.defence:
						suffix = EffectLoader.SkillEffectNameSuffix.a;
						break;
					
					case SkillStateChangeTarget.move_speed:
						suffix = EffectLoader.SkillEffectNameSuffix.b;
						break;
					
					case SkillStateChangeTarget.attack_power:
						suffix = EffectLoader.SkillEffectNameSuffix.c;
						break;
					
					// Any other status continues the foreach. It gets no effect and no dictionary
					// key, and is not considered for the cut-in.
					default:
						continue;
				}

				// エフェクト発生
				bool isWithinEyesight = targetHeroModel.IsWithinEyesight(BattleCondition.MyArmy.GroupID);
				BattleEffect effect = BattleEffectManager.Instance.PopHeroSkillEffect(
					effectType, displayObject.CachedTransform, displayObject.CachedTransform.position, isWithinEyesight, true, 
					EffectLoader.SkillEffectNameType.Skill, suffix, suffix);
				if (effect != null)
				{
					effect.CachedTransform.localRotation = Quaternion.identity;
					effect.CachedTransform.localPosition = Vector3.zero;
				}
				// The status is added even when the effect is null, so a failed pop is not retried
				// on later updates.
				buffEffects.Add(trigger.TargetStatus, effect);
				UpdateWithinEyesightDraw(isWithinEyesight);
				
				// カットインは一つ
				if (invokeCondition == null || (invokeCondition.BR < trigger.BR))
				{
					invokeCondition = trigger;
				}
			}

			// BRステータスアップカットイン
			if (heroObject != null && invokeCondition != null)
			{
				// The key is always replaced by the switch below, because only the three supported
				// statuses can become invokeCondition.
				string descriptionKey = string.Empty;

				switch (invokeCondition.TargetStatus)
				{
					case SkillStateChangeTarget.defence:
						descriptionKey = "DES_SKILL_BR_STATUS_UP_CUTIN_1";
						break;
					case SkillStateChangeTarget.move_speed:
						descriptionKey = "DES_SKILL_BR_STATUS_UP_CUTIN_2";
						break;
					case SkillStateChangeTarget.attack_power:
						descriptionKey = "DES_SKILL_BR_STATUS_UP_CUTIN_3";
						break;
				}

				BattleEffectManager.Instance.AddSkillCutinHero(heroObject.HeroModel,
					true, false, heroObject.HeroModel.GetCustomSkillDescription(descriptionKey));
			}
		}
	}
}
