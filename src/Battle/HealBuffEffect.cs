/*
 * Adds a second effect, healEffect, for heals, alongside the base buff effect. Dispose and the
 * sight toggle act on both, healEffect first.
 */
using Sisters;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// 兵種スキル回復の状態異常発動中のエフェクト制御クラス
	/// </summary>
	public class HealBuffEffect : BuffEffectBase
	{
		protected BattleEffect healEffect;

		public HealBuffEffect(DataModel.Buff buff, DisplayObject displayObject)
			: base(buff.BuffEffectType, buff.BuffTarget, displayObject)
		{
		}

		public override void Dispose()
		{
			if (this.healEffect != null)
			{
				this.healEffect.Dispose();
				this.healEffect = null;
			}
			base.Dispose();
		}

		public override void UpdateWithinEyesightDraw(bool isWithinEyesight)
		{
			if (healEffect != null && healEffect.Renderers != null)
			{
				for (int i = 0, max = healEffect.Renderers.Length; i < max; i++)
					if (healEffect.Renderers[i] != null)
						healEffect.Renderers[i].enabled = isWithinEyesight;
			}

			base.UpdateWithinEyesightDraw(isWithinEyesight);
		}

		/// <summary>
		/// Receives the healed amount; it does nothing here, and subclasses override it to show a
		/// heal effect.
		/// </summary>
		public virtual void OnHealed(int healValue)
		{

		}
	}
}
