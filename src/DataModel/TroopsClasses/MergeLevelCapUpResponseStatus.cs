/*
 * Response status for a level-cap-up merge; only OK, at zero, exists.
 */
namespace DataModel.TroopsClasses
{
	public enum MergeLevelCapUpResponseStatus
	{
		OK = 0,
	}
}
