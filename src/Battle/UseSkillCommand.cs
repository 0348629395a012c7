/*
 * Uses Owner's skill on the given targets and shows its cut-in. When the hero has an all-target
 * skill, the skill is also applied to every other hero from GetHeroes(true) that accepts it.
 */
using System.Collections.Generic;
using BattleModel;

namespace Battle
{
	public class UseSkillCommand : BasicCommand
	{
		private readonly BattleBasicModel[] targets;

		public UseSkillCommand(BattleBasicModel owner, BattleBasicModel[] targets = null) : base(owner)
		{
			this.targets = targets;
		}

		public override void Execute()
		{
			BattleHeroModel heroModel = Owner as BattleHeroModel;
			if (heroModel == null)
			{
				return;
			}

			// 入力の結果を対象に適応する
			if (!heroModel.UseSkill(targets))
			{
				// A failed use stops before any cut-in or spread to other heroes.
				return;
			}

			BattleEffectManager.Instance.AddSkillCutinHero(heroModel, false, true);

			if (!heroModel.HeroParam.HasAllTargetSkill)
			{
				return;
			}

			BattleBattalionModel modelInBattle = BattleBattalionModel.Get(heroModel.GroupId);
			List<BattleHeroModel> heroesInBattle = modelInBattle.GetHeroes(true);
			for (int i = 0, count = heroesInBattle.Count; i < count; i++)
			{
				BattleHeroModel other = heroesInBattle[i];
				// The caster is excluded by HeroId, not by reference.
				if (other.HeroId == heroModel.HeroId)
				{
					continue;
				}

				// CanApplySkill decides per hero; heroes it rejects get neither the effect nor the
				// skill.
				if (other.CanApplySkill(heroModel))
				{
					// The hero's display object may be absent; the skill is applied regardless.
					Hero hero = Hero.GetHeroGameObject(other);
					if (hero != null)
					{
						hero.ShowSkillInvokeEffect(heroModel);
					}
					other.ApplySkill(heroModel);
				}
			}
		}
	}
}
