/*
 * Two positive outcomes and four negative errors; TimeoutError and InternalError numbers differ
 * from SavedGameRequestStatus, so the two must not be cast into each other.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SelectUIStatus
    {
        SavedGameSelected = 1,
        UserClosedUI = 2,
        InternalError = -1,
        TimeoutError = -2,
        AuthenticationError = -3,
        BadInputError = -4
    }
}
