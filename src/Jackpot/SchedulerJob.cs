using System.Collections.Generic;
using UnityEngine;

namespace Jackpot
{
	/// <summary>
	/// A job that runs its action once after its delay, counted each frame from the main thread's
	/// Update. It is Waiting until its first frame and while paused, Working while it counts, and
	/// Done once its action ran or it was finished.
	/// </summary>
	public class SchedulerJob : IScheduler
	{
		private static readonly List<SchedulerJob> running = new List<SchedulerJob>();
		private readonly SchedulerJobParams jobParams;
		private float elapsed;
		private bool paused;

		public SchedulerJob(SchedulerJobParams jobParams)
		{
			this.jobParams = jobParams;
			State = SchedulerState.Waiting;
			MainThreadDispatcher.Initialize();
			running.Add(this);
		}

		public SchedulerState State { get; private set; }

		public string Name {
			get { return jobParams.Name; }
		}

		public bool IsFollowTimeScale {
			get { return jobParams.IsFollowTimeScale; }
		}

		public void Pause()
		{
			if (State != SchedulerState.Done) {
				paused = true;
				State = SchedulerState.Waiting;
			}
		}

		public void Resume()
		{
			paused = false;
		}

		/// <summary>
		/// Counts the delay again from zero, also for a job that was done.
		/// </summary>
		public void Restart()
		{
			elapsed = 0f;
			paused = false;
			if (State == SchedulerState.Done) {
				State = SchedulerState.Waiting;
				running.Add(this);
			}
		}

		public void Finish()
		{
			State = SchedulerState.Done;
			running.Remove(this);
		}

		public void FinishWithAction()
		{
			bool wasDone = State == SchedulerState.Done;
			Finish();
			if (!wasDone && jobParams.Action != null) {
				jobParams.Action();
			}
		}

		/// <summary>
		/// Called once a frame by MainThreadDispatcher.
		/// </summary>
		internal static void UpdateAll()
		{
			foreach (var job in running.ToArray()) {
				job.Tick();
			}
		}

		private void Tick()
		{
			if (paused || State == SchedulerState.Done) {
				return;
			}
			State = SchedulerState.Working;
			elapsed += IsFollowTimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
			if (elapsed >= jobParams.Delay) {
				FinishWithAction();
			}
		}
	}
}
