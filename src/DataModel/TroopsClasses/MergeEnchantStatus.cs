/*
 * Outcome of an enchant merge check: OK, or the reason the merge cannot run.
 */
namespace DataModel.TroopsClasses
{
	public enum MergeEnchantStatus
	{
		OK = 0,
		RESOURCE_NOT_ENOUGH,
		NO_BASE_HERO,
		NO_BOOSTER_HERO,
		BOOSTER_HERO_IN_DECK,
		NO_ITEM,
		ITEM_IS_NOT_MERGE_RATE_UP
	}
}
