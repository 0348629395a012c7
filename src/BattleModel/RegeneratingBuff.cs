/*
 * Heals the target hero at regular intervals while it is deployed, free to act, below full HP and
 * unhit for a set time. Update calls UpdateRegenerating, which asks CheckRegenerating each frame.
 * A failed check resets the heal timer, so each heal needs a full uninterrupted period. Heals go
 * through a Photon command while syncing, or straight to the hero otherwise.
 */
using DataModel;
using System;
using Sisters;

namespace BattleModel
{
	public class RegeneratingBuff : Buff
	{
		/// <summary>
		/// 決められた時間:この秒数以内に敵にダメージを受けてない場合にBuffを有効にする
		/// </summary>
		float notAttackWithinTime = 0;
		
		//=====ダメージ処理で利用=====
		BattleHeroModel targetModel = null;
		float timeCounter;
		/// <summary>
		/// Fixed at construction from the MaxHP at that time; later MaxHP changes do not alter it.
		/// </summary>
		int healValue;

		public RegeneratingBuff(string userModelKey, string targetModelKey, bool targetIsPlayer,
		                            string graphicName, SkillStateChangeTarget target,
		     					    SkillEffectType effectType, int value, float timeLimit, int variable1,
			                        int variable2, int variable3, bool infinity, Action<Buff> onInvalid)
			: base(userModelKey, targetModelKey, targetIsPlayer, graphicName, target, effectType, value, timeLimit, variable1, variable2, variable3, infinity, onInvalid)
		{
			targetModel = BattleBasicModel.Get(targetModelKey) as BattleHeroModel;

			// variable1 sets the heal period and variable2 the no-hit window.
			this.HealFrequencySec = (float)Permillion.ToRate(variable1);
			this.notAttackWithinTime = (float)Permillion.ToRate(variable2);

			this.timeCounter = this.HealFrequencySec;
			
			//バフ生成時に回復量計算
			if (targetModel != null)
			{
				//対象の最大HP * 回復効果 * effect
				this.healValue = (int)Math.Floor(targetModel.ParameterModel.MaxHP * Permillion.ToRate(this.BuffValue));
			}
		}
		
		/// <summary>回復状態かのフラグ.</summary>
		public bool IsRegenerating { get; private set; }
		/// <summary>回復更新時間.</summary>
		public float HealFrequencySec { get; private set; }
		
		public override void Update(float elapsedTime)
		{
			UpdateRegenerating(elapsedTime);
			
			base.Update(elapsedTime);
		}
		
		private void UpdateRegenerating(float elapsedTime)
		{
			if (this.targetModel == null) { return; }
			
			this.IsRegenerating = CheckRegenerating();
			if (!this.IsRegenerating)
			{
				//回復状態にならないかぎり最大HP設定をするまでデフォルト値に戻しておく
				this.timeCounter = this.HealFrequencySec;
				return;
			}
			
			//同期中は相手特殊フレームでは更新しない
			//回復状態にならないかぎりカウンターをリセットする都合上回復したタイミングより
			//前に書き込んでいるので、回復処理を行うかをこの時点で判定する
			if (BattleCondition.IsSync && !this.targetModel.IsPlayerGroup()) { return; }
			
			// The opponent's hero is skipped only after the reset above, so on this side its timer
			// neither counts down nor heals.
			this.timeCounter -= elapsedTime;
			
			// Example: with a 2-second period, a counter of 0.5 and 1.0 second elapsed, the
			// counter becomes -0.5, one heal runs, and it ends at 1.5.
			while (this.timeCounter <= 0)
			{
				//回復中ならば定期的に対象のＨＰを回復する
				if (BattleCondition.IsSync) {
					Battle.BattleBaseCtrl.SyncInstance.PhotonCommand.SendHealBySkillCommand(this.targetModel.ModelKey, this.healValue, (int)this.BuffEffectType);
				} else {
					this.targetModel.HeroParam.Heal(this.healValue, this.BuffEffectType);
				}
				
				this.timeCounter += this.HealFrequencySec;
			}
		}
		
		/// <summary>
		/// 回復状態発動判定
		/// このスキルの回復発動条件を見ている
		/// </summary>
		private bool CheckRegenerating()
		{
			//移動可に再配置済みで
			//攻撃可能な状態で
			//一定期間攻撃を受けていないフレームでかつ
			//ＨＰが減少しているなら回復状態状態
			if (!this.targetModel.IsSortying() || this.targetModel.IsMovedFrame || !this.targetModel.CanMove() ||
			    !this.targetModel.CanAttack() || this.targetModel.HeroParam.BuffStatuses.CheckAilment() || (this.targetModel.HeroParam.MaxHP == this.targetModel.HeroParam.HP)) {
				// Full HP also stops regeneration, which resets the timer in UpdateRegenerating.
				return false;
			}
			
			//ログを取り出しカウント数を判定
			var attackerLog = this.targetModel.GetAttackerLog(this.notAttackWithinTime);
			// A null or empty log means no hit within the window.
			if ((attackerLog == null) || (attackerLog.Count == 0)) {
				return true;
			}
			
			return false;
		}
	}
}
