namespace Chat
{
	/// <summary>
	/// Fixed settings of the chat connection.
	/// </summary>
	public static class ChatConfig
	{
		/// <summary>
		/// Seconds spent disconnected before the next login attempt.
		/// </summary>
		public const float ReconnectTimeInterval = 10f;

		/// <summary>
		/// Talks loaded per channel, and talks kept per channel.
		/// </summary>
		public const int MaxChatMessageCount = 100;
	}
}
