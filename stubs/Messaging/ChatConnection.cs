// Stand-in of the chat (messaging) server: one user's connection to it (see ChatServer.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot.Messaging;

namespace ChatServerStandIn
{
	/// <summary>
	/// One user's open connection: the requests it may make, and the events the server pushes to
	/// it (talks by others, members added to its channels, user updates, errors, being closed).
	/// Requests that fail throw ChatServerException.
	/// </summary>
	public class ChatConnection
	{
		internal ChatConnection(string userId)
		{
			UserId = userId;
		}

		public event Action<List<StoredTalk>> TalksReceived;

		public event Action<string, List<User>> ChannelUsersAdded;

		public event Action<List<User>> UsersUpdated;

		public event Action<MessagingErrorKind, string> ServerError;

		public event Action Closed;

		public string UserId { get; private set; }

		/// <summary>
		/// The given channels, created if new, with the user joined to each; the other members
		/// are told of a newcomer.
		/// </summary>
		public List<ChannelState> LoadChannels(string[] channelIds)
		{
			var joined = new List<string>();
			List<ChannelState> result;
			lock (ChatServer.Sync) {
				foreach (string id in channelIds) {
					ChannelData channel;
					if (!ChatServer.Channels.TryGetValue(id, out channel)) {
						channel = new ChannelData();
						ChatServer.Channels.Add(id, channel);
					}
					if (!channel.LastReadIds.ContainsKey(UserId)) {
						channel.LastReadIds.Add(UserId, 0);
						joined.Add(id);
					}
				}
				result = LoadChannelUsers(channelIds);
			}
			User user = GetUsers(new[] { UserId })[0];
			foreach (string id in joined) {
				foreach (var other in Members(id)) {
					other.RaiseChannelUsersAdded(id, new List<User> { user });
				}
			}
			return result;
		}

		/// <summary>
		/// The user's channels among the given ones, with their members.
		/// </summary>
		public List<ChannelState> LoadChannelUsers(string[] channelIds)
		{
			lock (ChatServer.Sync) {
				return channelIds.Where(id => ChatServer.Channels.ContainsKey(id) && ChatServer.Channels[id].LastReadIds.ContainsKey(UserId))
					.Select(id => new ChannelState {
						Id = id,
						LastReadId = ChatServer.Channels[id].LastReadIds[UserId],
						UserIds = ChatServer.Channels[id].LastReadIds.Keys.ToList()
					}).ToList();
			}
		}

		public List<User> GetUsers(string[] userIds)
		{
			lock (ChatServer.Sync) {
				return userIds.Where(ChatServer.Users.ContainsKey).Select(id => ChatServer.Users[id]).ToList();
			}
		}

		/// <summary>
		/// The channel's latest talks, oldest first, at most count of them.
		/// </summary>
		public List<StoredTalk> LoadTalks(string channelId, int count)
		{
			lock (ChatServer.Sync) {
				var talks = Joined(channelId).Talks;
				return talks.Skip(Math.Max(0, talks.Count - count)).ToList();
			}
		}

		/// <summary>
		/// Posts a talk; the other members connected get it at once.
		/// </summary>
		public StoredTalk Talk(string channelId, string body)
		{
			StoredTalk talk;
			lock (ChatServer.Sync) {
				talk = new StoredTalk {
					Id = ChatServer.NextTalkId(),
					ChannelId = channelId,
					UserId = UserId,
					Body = body,
					CreatedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
				};
				Joined(channelId).Talks.Add(talk);
			}
			foreach (var other in Members(channelId)) {
				other.RaiseTalksReceived(new List<StoredTalk> { talk });
			}
			return talk;
		}

		public void MarkLastReadTalk(string channelId, long talkId)
		{
			lock (ChatServer.Sync) {
				var channel = Joined(channelId);
				channel.LastReadIds[UserId] = Math.Max(channel.LastReadIds[UserId], talkId);
			}
		}

		public void Close()
		{
			lock (ChatServer.Sync) {
				ChatConnection current;
				if (ChatServer.Connections.TryGetValue(UserId, out current) && current == this) {
					ChatServer.Connections.Remove(UserId);
				}
			}
		}

		internal void RaiseTalksReceived(List<StoredTalk> talks)
		{
			if (TalksReceived != null) {
				TalksReceived(talks);
			}
		}

		internal void RaiseChannelUsersAdded(string channelId, List<User> users)
		{
			if (ChannelUsersAdded != null) {
				ChannelUsersAdded(channelId, users);
			}
		}

		internal void RaiseUsersUpdated(List<User> users)
		{
			if (UsersUpdated != null) {
				UsersUpdated(users);
			}
		}

		internal void RaiseServerError(MessagingErrorKind kind, string message)
		{
			if (ServerError != null) {
				ServerError(kind, message);
			}
		}

		internal void RaiseClosed()
		{
			if (Closed != null) {
				Closed();
			}
		}

		private ChannelData Joined(string channelId)
		{
			ChannelData channel;
			if (!ChatServer.Channels.TryGetValue(channelId, out channel)) {
				throw new ChatServerException(MessagingErrorKind.InvalidChannelId, "No channel " + channelId + ".");
			}
			if (!channel.LastReadIds.ContainsKey(UserId)) {
				throw new ChatServerException(MessagingErrorKind.NotJoinChannel, "Not a member of " + channelId + ".");
			}
			return channel;
		}

		/// <summary>
		/// The other members of the channel that are connected.
		/// </summary>
		private List<ChatConnection> Members(string channelId)
		{
			lock (ChatServer.Sync) {
				var members = ChatServer.Channels[channelId].LastReadIds.Keys;
				return ChatServer.Connections.Values.Where(connection => connection != this && members.Contains(connection.UserId)).ToList();
			}
		}
	}
}
