/*
 * Callback that receives a MessagingError reported by the server.
 */
namespace Jackpot.Messaging
{
	public delegate void ReceiveServerErrorDelegate(MessagingError error);
}
