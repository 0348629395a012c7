/*
 * Game service failure kinds plus NotImplemented, valued 0 to 5.
 */
namespace Jackpot.Social.GameService
{
	public enum GameServiceErrorType
	{
		FailedAuthentication,
		FailedReportAchievement,
		FailedReportLeaderboard,
		FailedLoadSharedData,
		FailedSaveSharedData,
		NotImplemented
	}
}
