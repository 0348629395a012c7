using UnityEngine;


using ExitGames.Client.Photon;

/// <summary>
/// Enumerates the existing types of lobbies.
/// </summary>
public enum LobbyType : byte
{
    /// <summary>The standard lobby type.</summary>
    Default = 0,

    /// <summary>This lobby type lists rooms like Default but allows SQL-like filtering.</summary>
    SqlLobby = 2,

    /// <summary>This lobby type is meant for asynchronous games with random matchmaking.</summary>
    AsyncRandomLobby = 3,
}
