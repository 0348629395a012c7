/*
 * Applies BuffValue to eyesight extent only while the target hero has stayed idle and unhit for a
 * set time. Each Update recomputes IsTriggered through CheckTrigger before the base update.
 * CheckBuff and GetBuffValue report the buff only while that flag is set.
 */
using System.Collections.Generic;
using Sisters;
using System;
using DataModel;

namespace BattleModel
{
	/// <summary>
	/// 決められた時間の間戦闘でダメージを受けていないという条件を満たした場合にステータス修正を行うBuff
	/// </summary>
	public class DownMonitoringBuff : Buff
	{
		/// <summary>
		/// 決められた時間:
		/// この秒数以内に攻撃を受けていなければBuffを有効にする
		/// </summary>
		private float notAttackWithinTime = 0;
		
		/// <summary>
		/// 所定の期間後にBuffを実行するための変数
		/// triggerが条件を満たさなくなったらリセット
		/// </summary>
		private float waitTime = 0;
		/// <summary>
		/// Counts down from waitTime and is reset to waitTime whenever any condition fails.
		/// </summary>
		private float waitTimeCounter = 0;
		
		/// <summary>buffの対象となる仕様モデルと効果判定する対象ステータス.</summary>
		private BattleHeroModel targetModel = null;
		private SkillStateChangeTarget targetStatus = SkillStateChangeTarget.eyesight_extent;
		
		public DownMonitoringBuff(string userModelKey, string targetModelKey, bool targetIsPlayer,
			                          string graphicName, SkillStateChangeTarget target,
		     					   SkillEffectType effectType, int value, float timeLimit, int variable1,
			                          int variable2, int variable3, bool infinity, Action<Buff> onInvalid)
			: base(userModelKey, targetModelKey, targetIsPlayer, graphicName, target, effectType, value, timeLimit, variable1, variable2, variable3, infinity, onInvalid)
		{
			this.targetModel = BattleBasicModel.Get(targetModelKey) as BattleHeroModel;
			
			// variable1 sets the wait and variable2 the no-hit window, both converted with
			// Permillion.ToRate.
			this.waitTime = (float)Permillion.ToRate(variable1);
			this.waitTimeCounter = this.waitTime;
			this.notAttackWithinTime = (float)Permillion.ToRate(variable2);
		}
		
		public bool IsTriggered { get; private set; }
		
		public override void Update(float elapsedTime)
		{
			//Triggerチェック
			this.IsTriggered = CheckTrigger(elapsedTime);
			
			base.Update(elapsedTime);
		}
		
		public override bool CheckBuff(SkillStateChangeTarget target)
		{
			if (this.targetStatus != target) { return false; }
			
			return this.IsTriggered;
		}
		
		public override int GetBuffValue(SkillStateChangeTarget target)
		{
			if (this.targetStatus != target) { return 0; }
			
			if (this.IsTriggered) {
				return this.BuffValue;
			} else {
				return 0;
			}
		}
		
		private bool CheckTrigger( float elapsedTime )
		{
			// TriggerになるBuff効果発動条件
			//	停止中
			//	再配置済み
			//	移動不可
			//	攻撃不可
			//	一定時間攻撃を受けていない
			if(( targetModel == null )
			   || ( targetModel.IsSortying() == false )
			   || ( targetModel.IsMovedFrame == true )
			   || ( targetModel.CanMove() == false )
			   || ( targetModel.CanAttack() == false )
			   || ( targetModel.HeroParam.BuffStatuses.CheckAilment() == true )
			   ) {
				this.waitTimeCounter = waitTime;
				return false;
			}
			
			// Any attacker logged within the window restarts the wait.
			List<string> attackerLog = this.targetModel.GetAttackerLog(this.notAttackWithinTime);
			if( (attackerLog != null) && (0 < attackerLog.Count) ) {
				this.waitTimeCounter = waitTime;
				return false;
			}
			
			// Example: waitTime 3 with 0.5-second frames triggers on the sixth qualifying frame.
			// The counter then stops decreasing, so the buff stays on until a condition fails.
			if( 0f < this.waitTimeCounter ) {
				this.waitTimeCounter -= elapsedTime;
			}
			
			return ( this.waitTimeCounter <= 0f );
		}
	}
}
