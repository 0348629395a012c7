/*
 * Shows a status-ailment buff effect. Play clears any earlier effect, pops the Buff-type effect
 * under the display object, resets its local placement, applies the current visibility and then
 * starts playback explicitly.
 */
using UnityEngine;
using DataModel;

namespace Battle
{
	/// <summary> 状態異常Buffエフェクト処理オブジェクト </summary>
	public class AilmentBuffEffect : BuffEffectBase
	{	
		/// <summary> コンストラクタ </summary>
		public AilmentBuffEffect(Buff buff, DisplayObject displayObject) : base(buff.BuffEffectType, buff.BuffTarget, displayObject) { }
		
		/// <summary> Buffエフェクトを発生させる </summary>
		override public void Play()
		{
			Dispose();
			bool isWithinEyesight = displayObject.ModelAdaptor.BattleDataModel.IsWithinEyesight(BattleCondition.MyArmy.GroupID);
			buffEffect = BattleEffectManager.Instance.PopHeroSkillEffect(
				effectType, displayObject.CachedTransform, Vector3.zero, isWithinEyesight, true, EffectLoader.SkillEffectNameType.Buff);
			// If no effect can be popped, nothing is shown and the visibility step is skipped.
			if (buffEffect == null) { return; }

			buffEffect.CachedTransform.localPosition = Vector3.zero;
			buffEffect.CachedTransform.localRotation = Quaternion.identity;
			UpdateWithinEyesightDraw(isWithinEyesight);
			buffEffect.Play();
		}
	}
}
