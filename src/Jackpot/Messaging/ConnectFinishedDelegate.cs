/*
 * Parameterless callback raised when a messaging connect finishes.
 */
namespace Jackpot.Messaging
{
	public delegate void ConnectFinishedDelegate();
}
