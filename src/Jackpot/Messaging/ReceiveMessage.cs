namespace Jackpot.Messaging
{
	/// <summary>
	/// The server's reply to a request; each kind of request that gets more than its data back
	/// has its own kind of reply.
	/// </summary>
	public abstract class ReceiveMessage
	{
	}
}
