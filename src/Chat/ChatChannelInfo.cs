namespace Chat
{
	/// <summary>
	/// What the chat keeps about one joined channel: its number (from the id, see ChannelInfo),
	/// whether reads are reported for it, the last talk read and the unread count.
	/// </summary>
	public class ChatChannelInfo
	{
		private readonly ChannelInfo info;
		private readonly ChatContext context;
		private readonly string channelId;

		public ChatChannelInfo(string channelId, bool isReadManaged, ChatContext context)
		{
			this.channelId = channelId;
			this.context = context;
			info = new ChannelInfo(channelId);
			IsReadManaged = isReadManaged;
		}

		public int ChannelNumber
		{
			get { return info.ChannelNumber; }
		}

		/// <summary>
		/// Only read-managed channels (the alliance channel) count unread talks and report reads.
		/// </summary>
		public bool IsReadManaged { get; private set; }

		public long LastReadTalkId { get; set; }

		/// <summary>
		/// Talks of other users newer than LastReadTalkId, as last worked out by
		/// ChatChannel.UpdateUnreadTalkCount.
		/// </summary>
		public int UnreadTalkCount { get; set; }

		/// <summary>
		/// Entries of the kind in this channel posted by other users; the player's own invitation
		/// calls for nobody's action.
		/// </summary>
		public int GetActivityCount(ChatActivityType activityType)
		{
			string self = Model.Instance.D.PlayerService.ID.ToString();
			int count = 0;
			foreach (ChatMessage message in context.GetTalkList(channelId))
			{
				if (message.MatchesActivityType(activityType) && message.UserId != self)
				{
					count++;
				}
			}
			return count;
		}
	}
}
