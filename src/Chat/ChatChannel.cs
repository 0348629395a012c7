using System.Collections.Generic;

namespace Chat
{
	/// <summary>
	/// The joined channels of the chat manager, by channel id.
	/// </summary>
	public class ChatChannel
	{
		private readonly ChatManager manager;
		private readonly Dictionary<string, ChatChannelInfo> channels = new Dictionary<string, ChatChannelInfo>();

		public ChatChannel(ChatManager manager)
		{
			this.manager = manager;
		}

		/// <summary>
		/// A channel already held keeps its state.
		/// </summary>
		public void AddChannel(string channelId, bool isReadManaged = false)
		{
			if (string.IsNullOrEmpty(channelId) || channels.ContainsKey(channelId))
			{
				return;
			}
			channels.Add(channelId, new ChatChannelInfo(channelId, isReadManaged, manager.ChatContextCtrl));
		}

		public void DeleteChannel(string channelId)
		{
			if (channelId != null)
			{
				channels.Remove(channelId);
			}
		}

		/// <summary>
		/// Null for a channel that is not held.
		/// </summary>
		public ChatChannelInfo GetChannel(string channelId)
		{
			ChatChannelInfo channel;
			if (channelId == null || !channels.TryGetValue(channelId, out channel))
			{
				return null;
			}
			return channel;
		}

		public void UpdateLastReadTalkId(string channelId, long lastReadTalkId)
		{
			ChatChannelInfo channel = GetChannel(channelId);
			if (channel != null)
			{
				channel.LastReadTalkId = lastReadTalkId;
			}
		}

		/// <summary>
		/// Counts the stored talks of other users newer than the last read one; a channel that is
		/// not read-managed has none.
		/// </summary>
		public void UpdateUnreadTalkCount(string channelId)
		{
			ChatChannelInfo channel = GetChannel(channelId);
			if (channel == null)
			{
				return;
			}
			int count = 0;
			if (channel.IsReadManaged)
			{
				string self = Model.Instance.D.PlayerService.ID.ToString();
				foreach (ChatMessage message in manager.ChatContextCtrl.GetTalkList(channelId))
				{
					NormalMessage talk = message as NormalMessage;
					if (talk != null && talk.TalkId > channel.LastReadTalkId && talk.UserId != self)
					{
						count++;
					}
				}
			}
			channel.UnreadTalkCount = count;
		}

		public void Dispose()
		{
			channels.Clear();
		}
	}
}
