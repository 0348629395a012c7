/*
 * Byte-sized join modes numbered 0 to 3, with Default as 0.
 */
namespace ExitGames.Client.Photon
{
    public enum JoinMode : byte
    {
        Default, CreateIfNotExists, JoinOrRejoin, RejoinOnly,
    }
}
