/*
 * Base for ailment buffs: it reports every instance as both a debuff and a status ailment,
 * whatever the target status or value, and passes all constructor arguments straight to Buff.
 */
using DataModel;
using Sisters;
using System;

namespace BattleModel
{
	public class AilmentBuff : Buff
	{
		public AilmentBuff(string userModelKey, string targetModelKey, bool targetIsPlayer,
		     					   string graphicName, SkillStateChangeTarget target,
		     					   SkillEffectType effectType, int value, float timeLimit, int variable1,
			                           int variable2, int variable3, bool infinity, Action<Buff> onInvalid)
			: base(userModelKey, targetModelKey, targetIsPlayer, graphicName, target, effectType, value, timeLimit, variable1, variable2, variable3, infinity, onInvalid)
		{
		}
		
		protected override bool DebuffCheck(SkillStateChangeTarget target, int value)
		{
			return true;
		}
		
		protected override bool StatusAilmentsCheck(SkillStateChangeTarget target)
		{
			return true;
		}
	}
}
