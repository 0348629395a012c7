/*
 * Outcome of a level-cap-up merge check: OK, or a blocking reason.
 */
namespace DataModel.TroopsClasses
{
	public enum MergeLevelCapUpStatus
	{
		OK = 0,
		RESOURCE_NOT_ENOUGH,
		NO_BASE_HERO,
		NO_BOOSTER_HERO,
		BOOSTER_HERO_IN_DECK,
		NOT_SAME_HEROES,
		BASE_HERO_IS_ALREADY_MAX
	}
}
