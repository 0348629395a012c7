/*
 * Scope values for events that do not consume resources, from None to Sync.
 */
namespace DataModel
{
	public enum ResourceNotConsumeEventType
	{
		None = 0,
		All = 1,
		Campaign = 2,
		Async = 3,
		Sync = 4,
	}
}
