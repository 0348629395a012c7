/*
 * Scheduler lifecycle states; Waiting is 0, so it is the default.
 */
namespace Jackpot
{
	public enum SchedulerState
	{
		Waiting,
		Working,
		Done
	}
}
