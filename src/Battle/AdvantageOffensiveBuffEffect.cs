/*
 * Shows a hero's attack buff that activates in stages. Play starts a lasting buff effect. Each
 * Update may find one newly met trigger condition, and for it plays a one-shot activation effect
 * and a hero cut-in. invokeFlag holds one flag per trigger in the buff model, set when that
 * trigger fires, so each trigger activates at most once per instance. The lasting effect is drawn
 * only while the hero is in sight and at least one trigger has fired.
 */
using UnityEngine;
using DataModel;

namespace Battle
{
	/// <summary> 優位攻撃力バフエフェクト処理オブジェクト </summary>
	public class AdvantageOffensiveBuffEffect : BuffEffectBase
	{
		private Hero heroObject;

		private BattleModel.AdvantageOffensiveBuff advantageOffensiveBuff;

		/// <summary> 発動エフェクト </summary>
		private BattleEffect invokeEffect;

		/// <summary>
		/// One flag per entry of the model's Triggers, in the same order; it is only allocated when
		/// the buff really is an AdvantageOffensiveBuff.
		/// </summary>
		private bool[] invokeFlag;
		
		/// <summary> コンストラクタ </summary>
		public AdvantageOffensiveBuffEffect(Buff buff, DisplayObject displayObject)
			: base(buff.BuffEffectType, buff.BuffTarget, displayObject)
		{
			advantageOffensiveBuff = buff as BattleModel.AdvantageOffensiveBuff;
			heroObject = displayObject as Hero;

			if (advantageOffensiveBuff != null)
			{
				invokeFlag = new bool[advantageOffensiveBuff.Triggers.Length];
			}
		}

		/// <summary> Buffエフェクトを発生させる </summary>
		override public void Play()
		{
			// Clears the previous buff effect and any activation effect first, so calling Play
			// again never leaves an older effect on screen.
			Dispose();
			bool isWithinEyesight = displayObject.ModelAdaptor.BattleDataModel.IsWithinEyesight(BattleCondition.MyArmy.GroupID);
			buffEffect = BattleEffectManager.Instance.PopHeroSkillEffect(
				effectType, displayObject.CachedTransform, Vector3.zero, isWithinEyesight, false);
			if (buffEffect == null) { return; }

			buffEffect.CachedTransform.localPosition = Vector3.zero;
			buffEffect.CachedTransform.localRotation = Quaternion.identity;
			UpdateWithinEyesightDraw(isWithinEyesight);
		}
		
		/// <summary> 破棄 </summary>
		override public void Dispose()
		{
			// 削除
			if (invokeEffect != null)
			{
				invokeEffect.Dispose();
				invokeEffect = null;
			}
			base.Dispose();
		}
		
		/// <summary> 自陣線モデルの描画状態を更新する </summary>
		override public void UpdateWithinEyesightDraw(bool isWithinEyesight)
		{
			if (invokeEffect != null)
			{
				for (int i = 0, l = invokeEffect.Renderers.Length; i < l; i++)
				{
					if (invokeEffect.Renderers[i] != null)
					{
						invokeEffect.Renderers[i].enabled = isWithinEyesight;
					}
				}
			}

			bool invoking = false;
			for (int i = 0; i < invokeFlag.Length; i++)
			{
				if (invokeFlag[i])
				{
					invoking = true;
					break;
				}
			}
			
			// Before any trigger has fired, the lasting effect stays hidden even when the hero is
			// in sight.
			base.UpdateWithinEyesightDraw(isWithinEyesight && invoking);
		}

		/// <summary> BackgroundUpdate </summary>
		override public void Update()
		{
			if (advantageOffensiveBuff == null || !advantageOffensiveBuff.IsValid) { return; }

			// 一番優先して発動する条件を取得する
			BattleModel.AdvantageOffensiveBuff.TriggerCondition invokeCondition = null;
			int invokeIndex = -1;
			for (int i = 0; i < advantageOffensiveBuff.Triggers.Length; i++)
			{
				BattleModel.AdvantageOffensiveBuff.TriggerCondition condition = advantageOffensiveBuff.Triggers[i];
				// Skips triggers that already played their activation and triggers whose condition
				// is not met now.
				if (invokeFlag[i] || !condition.IsTriggered) { continue; }
				
				// The highest Ratio wins, and ties keep the earlier index. For example, with met
				// triggers of Ratio 0.3 and 0.5, the 0.5 entry fires now and the 0.3 entry fires
				// on a later Update.
				if (invokeCondition == null || invokeCondition.Ratio < condition.Ratio)
				{
					invokeCondition = condition;
					invokeIndex = i;
				}
			}

			// Without a Hero display object nothing is flagged, so the trigger stays eligible on
			// later updates.
			if (heroObject != null && invokeCondition != null && invokeIndex >= 0)
			{
				invokeFlag[invokeIndex] = true;
				
				// Only one activation effect is kept, so a newer activation replaces the previous
				// one.
				if (invokeEffect != null) { invokeEffect.Dispose(); }
				
				// Visibility here comes from targetHeroModel, not from the display object's model
				// as in Play.
				bool isWithinEyesight = targetHeroModel.IsWithinEyesight(BattleCondition.MyArmy.GroupID);
				invokeEffect = BattleEffectManager.Instance.PopHeroSkillEffect(
					effectType, displayObject.CachedTransform, displayObject.CachedTransform.position, isWithinEyesight,
					true, EffectLoader.SkillEffectNameType.Skill, EffectLoader.SkillEffectNameSuffix.a);
				if (invokeEffect != null)
				{
					invokeEffect.CachedTransform.localRotation = Quaternion.identity;
					invokeEffect.CachedTransform.localPosition = Vector3.zero;
				}
				UpdateWithinEyesightDraw(isWithinEyesight);

				// 解説処理
				string triggerString = string.Format("{0:0.00}", Permillion.ToEffectPercenRate(invokeCondition.Value));
				// The absolute value is used, so a negative attack_power value is shown as a
				// positive percentage.
				string percentString = string.Format("{0:0.00}",
					System.Math.Abs(Permillion.ToEffectPercenRateRelativeMillion(advantageOffensiveBuff.GetBuffValue(Sisters.SkillStateChangeTarget.attack_power))));
				string description = heroObject.HeroModel.HeroParam.GetOverwriteCustomDescription(
					"DES_SKILL_ADVANTAGE_OFFENSIVE_CUTIN", null, null, percentString, string.Empty, string.Empty, string.Empty, null, triggerString, triggerString, triggerString, string.Empty);
				BattleEffectManager.Instance.AddSkillCutinHero(heroObject.HeroModel, true, false, description);
			}
		}
	}
}
