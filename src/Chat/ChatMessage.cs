namespace Chat
{
	/// <summary>
	/// One entry of a channel's list as the chat screen shows it. MessageId is the talk id for
	/// talks and a non-numeric id for entries made on this device. SentAt is in Unix seconds.
	/// </summary>
	public abstract class ChatMessage
	{
		protected ChatMessage(string messageId, string channelId, string userId, string userName, string message, long sentAt)
		{
			MessageId = messageId;
			ChannelId = channelId;
			UserId = userId;
			UserName = userName;
			Message = message;
			SentAt = sentAt;
		}

		public string MessageId { get; private set; }

		public string ChannelId { get; private set; }

		public string UserId { get; private set; }

		public string UserName { get; private set; }

		public string Message { get; private set; }

		public long SentAt { get; private set; }

		/// <summary>
		/// Whether this entry is an activity of the given kind; plain talks are none.
		/// </summary>
		public virtual bool MatchesActivityType(ChatActivityType activityType)
		{
			return false;
		}
	}
}
