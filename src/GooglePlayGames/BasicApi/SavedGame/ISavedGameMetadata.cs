/*
 * Read-only saved game metadata: cover image URL, description, filename, open state, last modified
 * timestamp and total time played.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
    using System;

    public interface ISavedGameMetadata
    {
        string CoverImageURL { get; }

        string Description { get; }

        string Filename { get; }

        bool IsOpen { get; }

        System.DateTime LastModifiedTimestamp { get; }

        System.TimeSpan TotalTimePlayed { get; }
    }
}
