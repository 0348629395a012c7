namespace Chat
{
	/// <summary>
	/// A notice made on this device (connecting, disconnected, maintenance); it has no author and
	/// is never sent.
	/// </summary>
	public class LocalSystemMessage : ChatMessage
	{
		public LocalSystemMessage(string messageId, string channelId, string message, long sentAt)
			: base(messageId, channelId, string.Empty, string.Empty, message, sentAt)
		{
		}
	}
}
