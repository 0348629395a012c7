namespace Jackpot.Social.GameService
{
	/// <summary>
	/// The report of one achievement to the platform game service.
	/// </summary>
	public class ReportAchievementContext : Context
	{
		private ReportAchievementContext(string achievementId)
		{
			AchievementId = achievementId;
		}

		public string AchievementId { get; private set; }

		internal SuccessReportAchievementDelegate Success { get; private set; }

		internal FailureReportAchievementDelegate Failure { get; private set; }

		/// <summary>
		/// A report that unlocks the achievement.
		/// </summary>
		public static ReportAchievementContext CreateUnlockContext(string achievementId)
		{
			return new ReportAchievementContext(achievementId);
		}

		public ReportAchievementContext OnSuccessReport(SuccessReportAchievementDelegate success)
		{
			Success = success;
			return this;
		}

		public ReportAchievementContext OnFailureReport(FailureReportAchievementDelegate failure)
		{
			Failure = failure;
			return this;
		}

		public override void Execute()
		{
			PlatformGameService.Instance.Report(this);
		}
	}
}
