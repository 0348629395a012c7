/*
 * Prepares and creates a reinforcement hero with the given sortie time; for enemy groups it also
 * plays the reinforcement sound and, when isSpecialEffect is set, shows a cut-in with the hero's
 * graphic.
 */
using BattleModel;

namespace Battle
{
	/// <summary>
	/// 増援部隊
	/// </summary>
	public class ReinforcementSortieCommand : BasicCommand
	{
		private float sortieTime;
		private bool isSpecialEffect;

		public ReinforcementSortieCommand(BattleBasicModel owner, float sortieTime, bool isSpecialEffect)
			: base(owner)
		{
            this.sortieTime = sortieTime;
			this.isSpecialEffect = isSpecialEffect;
		}

		public override void Execute()
		{
			// Owner must be a BattleHeroModel; player reinforcements get no sound or cut-in.
			BattleHeroModel heroModel = Owner as BattleHeroModel;

			heroModel.Prepare(sortieTime);
			Hero.Create(heroModel);

			if (Owner.IsEnemyGroup())
			{
				BattleSound.EventManager.Instance.PlayReinforcementEvent(sortieTime);
				if (isSpecialEffect)
				{
					ReinforcementCutin.Show(sortieTime, heroModel.HeroGraphicName);
				}
			}
		}
	}
}
