/*
 * Settles a save conflict by choosing one ISavedGameMetadata entry.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface IConflictResolver
    {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }
}
