/*
 * Treasure request state: available, requested, not received, or already at max.
 */
namespace DataModel
{
	public enum TreasureRequestStatus
	{
		AVAILABLE = 0,
		REQUESTED = 1,
		NOT_RECEIVED = 2,
		ALREADY_MAX = 3,
	}
}
