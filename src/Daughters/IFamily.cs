/*
 * A factory that builds a SchedulerJob from the given SchedulerJobParams.
 */
namespace Daughters
{
	public interface IFamily
	{
		SchedulerJob CreateJob(SchedulerJobParams jobParams);
	}
}
