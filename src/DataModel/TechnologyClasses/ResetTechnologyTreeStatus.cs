/*
 * Whether a tree reset is available, requires virtual money, or lacks enough.
 */
namespace DataModel.TechnologyClasses
{
	public enum ResetTechnologyTreeStatus
	{
		AVAILABLE = 0,
		VIRTUAL_MONEY_REQUIRED = 1,
		VIRTUAL_MONEY_SHORTAGE = 2
	}
}
