/*
 * Parameterless callback for a messaging disconnection.
 */
namespace Jackpot.Messaging
{
	public delegate void DisconnectedDelegate();
}
