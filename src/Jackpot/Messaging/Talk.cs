namespace Jackpot.Messaging
{
	/// <summary>
	/// One message posted in a channel. Ids grow with time; CreatedAt is in Unix seconds.
	/// </summary>
	public class Talk
	{
		public Talk(long id, string channelId, string userId, TalkJsonType type, string message, long createdAt)
		{
			Id = id;
			ChannelId = channelId;
			UserId = userId;
			Type = type;
			Message = message;
			CreatedAt = createdAt;
		}

		public long Id { get; private set; }

		public string ChannelId { get; private set; }

		public string UserId { get; private set; }

		public TalkJsonType Type { get; private set; }

		/// <summary>
		/// The text, or the stamp id for a stamp.
		/// </summary>
		public string Message { get; private set; }

		public long CreatedAt { get; private set; }
	}
}
