/*
 * Builds before-and-after snapshots of one hero from its experience and level changes. The hero is
 * looked up by id through the deck service, and its master id and level-cap-up count are reused in
 * both snapshots. As a result, only level and experience differ between them. Name and sprite are
 * taken from the before snapshot.
 */
using UnityEngine;
using Sisters;
using DataModelImplements;

namespace DataModel
{
	public class HeroResults
	{
		public HeroResults(HeroChanges exp, HeroChanges level)
		{
			this.exp = exp;
			this.level = level;
			var heroId = (int)exp.person_hero_id;
			// The cast requires the returned hero to be a DataModelImplements.Hero, or it throws
			// InvalidCastException; a null return fails on the next line instead.
			var preHero = (DataModelImplements.Hero)DataModelImplements.G.deckService.GetHeroByID(heroId);

			var before = new DataModelImplements.Hero(heroId, preHero.HeroMId, level.before, exp.before, preHero.LevelCapUpCount);
			var after = new DataModelImplements.Hero(heroId, preHero.HeroMId, level.after, exp.after, preHero.LevelCapUpCount);

			this.before = before;
			this.after = after;
		}

		private HeroChanges exp;
		private HeroChanges level;
		private IHero before, after;

		public long Id { get { return before.person_hero_id; } }
		public string Name { get { return Before.Name; } }
		public string SpriteName { get { return Before.SpriteName; } }
		public IHero Before { get { return before; } }
		public IHero After { get { return after; } }
		public int BeforeLevel { get { return level.before; } }
		public int AfterLevel { get { return level.after; } }
		public bool IsLevelUp { get { return level.didIncrease; } }
		public int RewardExp { get { return exp.delta; } }
	}
}
