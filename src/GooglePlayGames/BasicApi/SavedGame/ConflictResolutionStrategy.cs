/*
 * Strategies that pick the save with the longest playtime, the original, or the unmerged save.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime,
        UseOriginal,
        UseUnmerged
    }
}
