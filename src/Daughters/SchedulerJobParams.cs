namespace Daughters
{
	/// <summary>
	/// The parameters an IFamily builds a SchedulerJob from; no caller sets any, so it carries no
	/// members.
	/// </summary>
	public class SchedulerJobParams
	{
	}
}
