namespace Jackpot.Messaging
{
	/// <summary>
	/// A failed request or a server-side error, with the request that failed (if any).
	/// </summary>
	public class MessagingError
	{
		internal MessagingError(MessagingErrorKind kind, string message, SendMessageContext context)
		{
			Kind = kind;
			Message = message;
			Context = context;
		}

		public MessagingErrorKind Kind { get; private set; }

		public string Message { get; private set; }

		public SendMessageContext Context { get; private set; }

		public override string ToString()
		{
			return string.Format("MessagingError({0}: {1})", Kind, Message);
		}
	}
}
