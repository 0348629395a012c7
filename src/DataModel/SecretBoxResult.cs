/*
 * Immutable summary of opening a secret box. It holds the box, the hero gained, limit-break data,
 * the reward-sent flags, the hero level-up results and the experience items. Two of its flags are
 * derived in the constructor rather than passed in.
 */
using DataModelImplements;
using Sisters;
using System.Collections.Generic;
using System.Linq;

namespace DataModel {
	public class SecretBoxResult {
		public ISecretBox SecretBox { get; private set; }
		public IHero GainHero { get; private set; }
		public IHeroLimitBreak HeroLimitBreak { get; private set; }
		public bool HeroSendReward { get; private set; }
		public bool BonusSendReward { get; private set; }
		public bool IsHeroLevelUp { get; private set; }
		public HeroResults LevelUpHero { get; private set; }
		public bool IsHeroExpThrow { get; private set; }
		public IList<ISecretBoxHeroLvUpReward> HeroExpItems { get; private set; }

		public SecretBoxResult(ISecretBox secretBox, IHero gainHero, IHeroLimitBreak heroLimitBreak, bool heroSendReward, bool bonusSendReward, HeroResults heroLevelUpResults, IList<ISecretBoxHeroLvUpReward> heroLevelUpReward) {
			SecretBox = secretBox;	
			GainHero = gainHero;
			HeroLimitBreak = heroLimitBreak;
			HeroSendReward = heroSendReward;
			BonusSendReward = bonusSendReward;
			// A null level-up result counts as no level-up.
			IsHeroLevelUp = heroLevelUpResults == null ? false : heroLevelUpResults.IsLevelUp;
			LevelUpHero = heroLevelUpResults; 
			// heroLevelUpReward must not be null, since Count() is called on it; an empty list
			// sets the flag false, and any item sets it true.
			IsHeroExpThrow = heroLevelUpReward.Count() == 0 ? false : true;
			HeroExpItems = heroLevelUpReward;
		}
	}
}
