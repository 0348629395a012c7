using System;

namespace Jackpot
{
	/// <summary>
	/// What a scheduled job does and when: Action runs once Delay seconds have passed, counted in
	/// game time (slowed or paused with the time scale) when IsFollowTimeScale is set, in real time
	/// otherwise.
	/// </summary>
	public class SchedulerJobParams
	{
		public string Name;
		public float Delay;
		public Action Action;
		public bool IsFollowTimeScale;
	}
}
