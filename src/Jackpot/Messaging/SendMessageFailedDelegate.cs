/*
 * Callback that receives the MessagingError of a failed send.
 */
namespace Jackpot.Messaging
{
	public delegate void SendMessageFailedDelegate(MessagingError error);
}
