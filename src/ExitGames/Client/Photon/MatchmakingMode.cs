/*
 * Byte-sized matchmaking modes numbered 0 to 2, with FillRoom as the default value.
 */
namespace ExitGames.Client.Photon
{
    public enum MatchmakingMode : byte
    {
        FillRoom, SerialMatching, RandomMatching,
    }
}
