/*
 * Parameterless callback for a successful achievement report.
 */
namespace Jackpot.Social.GameService
{
	public delegate void SuccessReportAchievementDelegate();
}
