/*
 * Named schedulable task with a state query, pause, resume, restart and two finish variants.
 */
namespace Jackpot
{
	public interface IScheduler
	{
		SchedulerState State
		{
			get;
		}

		string Name
		{
			get;
		}

		bool IsFollowTimeScale
		{
			get;
		}

		void Pause ();

		void Resume ();

		void Restart ();

		void Finish ();

		void FinishWithAction ();
	}
}
