using BattleModel;
using DataModel;

namespace Battle
{
	/// <summary>
	/// デバフ付与
	/// Puts the debuff that an attacker's skill carries on the hero that was hit.
	/// </summary>
	public class AddDebuffCommand : BasicCommand
	{
		private readonly string attackerModelKey;
		private readonly string graphicName;
		private readonly AddEffectSkill skill;

		public AddDebuffCommand(string targetModelKey, string attackerModelKey, string graphicName, AddEffectSkill skill)
			: base(BattleBasicModel.Get(targetModelKey))
		{
			this.attackerModelKey = attackerModelKey;
			this.graphicName = graphicName;
			this.skill = skill;
		}

		public override void Execute()
		{
			// The target may have died, or not be a hero; then nothing is added.
			BattleHeroModel heroModel = Owner as BattleHeroModel;
			if (heroModel == null || heroModel.ParameterModel.IsDead)
			{
				return;
			}
			heroModel.HeroParam.AddDebuff(attackerModelKey, graphicName, skill);
		}
	}
}
