using System.Collections.Generic;
using DataModelImplements;
using Jackpot.Messaging;

namespace Chat
{
	/// <summary>
	/// The entries of each channel, oldest first: talks, local notices and activities, ordered by
	/// time (entries of the same second keep the order they came in). At most
	/// ChatConfig.MaxChatMessageCount talks are kept per channel; older ones drop out.
	/// </summary>
	public class ChatContext
	{
		private readonly ChatManager manager;
		private readonly Dictionary<string, List<ChatMessage>> channels = new Dictionary<string, List<ChatMessage>>();
		private int localMessageCount;

		public ChatContext(ChatManager manager)
		{
			this.manager = manager;
		}

		/// <summary>
		/// The channel's entries: the list itself, which the chat screen's list keeps reading as
		/// talks come in; empty for no channel.
		/// </summary>
		public List<ChatMessage> GetTalkList(string channelId)
		{
			return channelId == null ? new List<ChatMessage>() : GetOrCreate(channelId);
		}

		/// <summary>
		/// Stores a talk under its channel, with the author's name as ChatUser knows it, and updates
		/// that channel's unread count. A talk already stored is not added twice; the stored entry
		/// is returned.
		/// </summary>
		public ChatMessage AddTalk(Talk talk)
		{
			ChatMessage message = Store(talk);
			manager.ChatChannelCtrl.UpdateUnreadTalkCount(talk.ChannelId);
			return message;
		}

		public void AddTalks(List<Talk> talks)
		{
			var channelIds = new HashSet<string>();
			foreach (Talk talk in talks)
			{
				Store(talk);
				channelIds.Add(talk.ChannelId);
			}
			foreach (string channelId in channelIds)
			{
				manager.ChatChannelCtrl.UpdateUnreadTalkCount(channelId);
			}
		}

		/// <summary>
		/// Adds a notice at the present time to the channel.
		/// </summary>
		public void AddLocalSystemInfo(string channelId, string message)
		{
			localMessageCount++;
			Insert(GetOrCreate(channelId), new LocalSystemMessage("local_" + localMessageCount, channelId, message, G.Clock.Now));
		}

		/// <summary>
		/// Replaces the user's activity entries in the channel with the given one (none when null).
		/// </summary>
		public void SetActivity(string channelId, string userId, ChatMessage activity)
		{
			List<ChatMessage> list = GetOrCreate(channelId);
			list.RemoveAll(m => m.UserId == userId && !(m is NormalMessage) && !(m is LocalSystemMessage));
			if (activity != null)
			{
				Insert(list, activity);
			}
		}

		/// <summary>
		/// Whether a channel holds an activity of the kind by the user sent at timestamp; timestamp 0
		/// matches any time.
		/// </summary>
		public bool ExistsChatActivity(ChatActivityType activityType, string userId, long timestamp)
		{
			foreach (List<ChatMessage> list in channels.Values)
			{
				foreach (ChatMessage message in list)
				{
					if (message.MatchesActivityType(activityType) && message.UserId == userId && (timestamp == 0 || message.SentAt == timestamp))
					{
						return true;
					}
				}
			}
			return false;
		}

		public void DeleteChannel(string channelId)
		{
			if (channelId != null)
			{
				channels.Remove(channelId);
			}
		}

		public void Dispose()
		{
			channels.Clear();
		}

		private ChatMessage Store(Talk talk)
		{
			List<ChatMessage> list = GetOrCreate(talk.ChannelId);
			foreach (ChatMessage stored in list)
			{
				NormalMessage normal = stored as NormalMessage;
				if (normal != null && normal.TalkId == talk.Id)
				{
					return normal;
				}
			}
			User user = manager.ChatUserCtrl.GetUser(talk.UserId);
			var message = new NormalMessage(talk, user != null ? user.Name : string.Empty);
			Insert(list, message);
			int talkCount = 0;
			foreach (ChatMessage stored in list)
			{
				if (stored is NormalMessage)
				{
					talkCount++;
				}
			}
			if (talkCount > ChatConfig.MaxChatMessageCount)
			{
				list.Remove(list.Find(m => m is NormalMessage));
			}
			return message;
		}

		private List<ChatMessage> GetOrCreate(string channelId)
		{
			List<ChatMessage> list;
			if (!channels.TryGetValue(channelId, out list))
			{
				list = new List<ChatMessage>();
				channels.Add(channelId, list);
			}
			return list;
		}

		private static void Insert(List<ChatMessage> list, ChatMessage message)
		{
			int index = list.Count;
			while (index > 0 && list[index - 1].SentAt > message.SentAt)
			{
				index--;
			}
			list.Insert(index, message);
		}
	}
}
