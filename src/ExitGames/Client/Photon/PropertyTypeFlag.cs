/*
 * Byte flags in which GameAndActor equals 3, the union of Game (1) and Actor (2).
 */
using System;


namespace ExitGames.Client.Photon
{
    [Flags]
    public enum PropertyTypeFlag : byte
    {
        None = 0,
        Game = 1,
        Actor = 2,
        GameAndActor = Game | Actor,
    }
}
