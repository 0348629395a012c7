namespace Daughters
{
	/// <summary>
	/// A job that an IFamily builds for the scheduler; no caller reads anything from it, so it
	/// carries no members.
	/// </summary>
	public class SchedulerJob
	{
	}
}
