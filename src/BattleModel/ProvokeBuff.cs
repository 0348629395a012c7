/*
 * A status ailment that lasts only while its caster is alive. Each Update checks the caster
 * resolved at construction; when the caster is missing or dead, it issues an invalidation command
 * before the base update runs.
 */
using DataModel;
using Sisters;
using System;

namespace BattleModel
{
	/// <summary>
	/// 挑発状態
	/// </summary>
	public class ProvokeBuff : AilmentBuff
	{
		BattleHeroModel userModel;
		
		public ProvokeBuff(string userModelKey, string targetModelKey, bool targetIsPlayer,
			                          string graphicName, SkillStateChangeTarget target,
		     					   SkillEffectType effectType, int value, float timeLimit, int variable1,
			                          int variable2, int variable3, bool infinity, Action<Buff> onInvalid)
			: base(userModelKey, targetModelKey, targetIsPlayer, graphicName, target, effectType, value, timeLimit, variable1, variable2, variable3, infinity, onInvalid)
		{
			// Looked up once, so a caster that cannot be resolved ends the buff on the first
			// Update.
			userModel = BattleBasicModel.Get(this.UserModelKey) as BattleHeroModel;
		}
		
		public override void Update(float elapsedTime)
		{
			//挑発スキル使用者がいない、または死亡したら、効果解除
			if ((this.userModel == null) || this.userModel.ParameterModel.IsDead)
			{
				CreateInvalidCommand(true);
			}
			
			base.Update(elapsedTime);
		}
	}
}
