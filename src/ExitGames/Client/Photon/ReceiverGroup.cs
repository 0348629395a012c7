/*
 * Byte-sized receiver groups: Others is 0, All is 1, MasterClient is 2.
 */
namespace ExitGames.Client.Photon
{
    public enum ReceiverGroup : byte
    {
        Others,
        All,
        MasterClient
    }
}
