namespace Jackpot.Messaging
{
	/// <summary>
	/// The server's reply to a talk: whether it took the message.
	/// </summary>
	public class TalkResultReceiveMessage : ReceiveMessage
	{
		public TalkResultReceiveMessage(TalkResultType talkResult)
		{
			TalkResult = talkResult;
		}

		public TalkResultType TalkResult { get; private set; }
	}
}
