/*
 * Deals periodic damage to the target hero, one tick per second. Each tick takes a share of
 * current HP set by BuffValue, with a minimum of 1.
 */
using DataModel;
using Sisters;
using System;

namespace BattleModel
{
	public class PoisonBuff : AilmentBuff
	{
		BattleHeroModel targetModel = null;
		
		/// <summary>
		/// Starts at one period and goes negative when a frame passes a tick.
		/// </summary>
		float timeCounter;

		const float InitPoisonFrequencySec = 1;

		public PoisonBuff(string userModelKey, string targetModelKey, bool targetIsPlayer,
			                          string graphicName, SkillStateChangeTarget target,
		     					   SkillEffectType effectType, int value, float timeLimit, int variable1,
			                          int variable2, int variable3, bool infinity, Action<Buff> onInvalid)
			: base(userModelKey, targetModelKey, targetIsPlayer, graphicName, target, effectType, value, timeLimit, variable1, variable2, variable3, infinity, onInvalid)
		{
			this.targetModel = BattleBasicModel.Get(targetModelKey) as BattleHeroModel;

			//バフの対象は敵なので対象モデルのシンク有無情報とは別でカウントが必要
			this.timeCounter = InitPoisonFrequencySec;
		}
		
		public override void Update(float elapsedTime)
		{
			UpdatePoisonDamage(elapsedTime);
			
			base.Update(elapsedTime);
		}
		
		private void UpdatePoisonDamage(float elapsedTime)
		{
			if (this.targetModel == null) { return; }
			//同期中は相手特殊フレームでは更新しない
			if (BattleCondition.IsSync && !this.targetModel.IsPlayerGroup()) { return; }
			
			//ダメージ値を計算
			//対象の現在ＨＰの○％の値（値は小数点切り捨て）
			//ダメージ値が1未満なら1とする
			
			this.timeCounter -= elapsedTime;
			
			// Catches up on long frames: with the counter at 1 and 2.5 seconds elapsed, the
			// counter becomes -1.5, two ticks run, and it ends at 0.5.
			while (this.timeCounter <= 0)
			{
				// Based on current HP, so each tick shrinks as HP falls.
				int damageValue = (int)Math.Floor(this.targetModel.ParameterModel.HP * Permillion.ToRate(this.BuffValue));
				// Example: HP 50 at a rate of 0.01 floors to 0 and is raised to 1, so every tick
				// does damage.
				damageValue = Math.Max(damageValue, 1);
				
				if (BattleCondition.IsSync) {
					Battle.BattleBaseCtrl.SyncInstance.PhotonCommand.SendDamageBySkillCommand(this.targetModel.ModelKey, damageValue);
				} else {
					this.targetModel.Damaged(null, damageValue);
				}
				
				this.timeCounter += InitPoisonFrequencySec;
			}
		}
	}
}
