/*
 * Response status for an enchant merge; OK, at zero, is the only value.
 */
namespace DataModel.TroopsClasses
{
	public enum MergeEnchantResponseStatus
	{
		OK = 0,
	}
}
