/*
 * Callback that receives the GameServiceError of a failed achievement report.
 */
namespace Jackpot.Social.GameService
{
	public delegate void FailureReportAchievementDelegate(GameServiceError error);
}
