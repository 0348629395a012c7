/*
 * Outcome of a transcendence merge check: OK, or a missing hero, deck use, or an unmet level,
 * enchant or rarity requirement.
 */
namespace DataModel.TroopsClasses
{
	public enum MergeTranscendenceStatus
	{
		OK = 0,
		RESOURCE_NOT_ENOUGH,
		NO_BASE_HERO,
		NO_BOOSTER_HERO,
		BOOSTER_HERO_IN_DECK,
		BASE_HERO_IS_NOT_MAX_LEVEL,
		BOOSTER_HERO_IS_NOT_MAX_LEVEL,
		BASE_HERO_IS_NOT_MAX_ENCHANT,
		BOOSTER_HERO_IS_NOT_MAX_ENCHANT,
		BASE_HERO_IS_ALREADY_MAX_RARITY,
		NOT_SAME_RARITY
	}
}
