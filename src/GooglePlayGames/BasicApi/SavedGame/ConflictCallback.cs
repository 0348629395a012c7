/*
 * Hands over a resolver plus both conflicting saves, each as metadata and raw bytes.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);
}
