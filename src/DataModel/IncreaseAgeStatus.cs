/*
 * Result of an age increase check: available, or the reason it is blocked.
 */
namespace DataModel
{
	public enum IncreaseAgeStatus
	{
		AVAILABLE = 0,
		AGE_INCREASING = 1,
		LEVEL_NOT_ENOUGH = 2,
		RESOURCE_SHORTAGE = 3,
		MAX_AGE = 4,
		NOT_CURRENT = 5,
	}
}
