// Stand-in of the chat (messaging) server's client end: one user's connection to it (see
// ChatServer.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot.Messaging;

namespace ChatServerStandIn
{
	/// <summary>
	/// One user's open connection: the requests it may make, and the events the server pushes to
	/// it (talks by others, members added to its channels, user updates, errors, being closed),
	/// raised on the connection's own thread. Requests that fail throw ChatServerException.
	/// </summary>
	public class ChatConnection
	{
		internal Loopback Link;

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
			return States(ChatServer.Call(Link, "load_channels", "ids", channelIds));
		}

		/// <summary>
		/// The user's channels among the given ones, with their members.
		/// </summary>
		public List<ChannelState> LoadChannelUsers(string[] channelIds)
		{
			return States(ChatServer.Call(Link, "channel_users", "ids", channelIds));
		}

		public List<User> GetUsers(string[] userIds)
		{
			return ChatServer.Each(ChatServer.Call(Link, "users", "ids", userIds), "users", ChatServer.ToUser);
		}

		/// <summary>
		/// The channel's latest talks, oldest first, at most count of them.
		/// </summary>
		public List<StoredTalk> LoadTalks(string channelId, int count)
		{
			return ChatServer.Each(ChatServer.Call(Link, "talks", "channel", channelId, "count", count), "talks", ChatServer.ToTalk);
		}

		/// <summary>
		/// Posts a talk; the other members connected get it at once.
		/// </summary>
		public StoredTalk Talk(string channelId, string body)
		{
			return ChatServer.ToTalk(ChatServer.Call(Link, "talk", "channel", channelId, "body", body)["talk"]);
		}

		public void MarkLastReadTalk(string channelId, long talkId)
		{
			ChatServer.Call(Link, "mark", "channel", channelId, "talk", talkId);
		}

		public void Close()
		{
			Link.Close();
		}

		static List<ChannelState> States(Dictionary<string, object> reply)
		{
			return ChatServer.Each(reply, "channels", o => {
				var c = (Dictionary<string, object>)o;
				return new ChannelState { Id = (string)c["id"], LastReadId = (long)c["last_read"], UserIds = ((List<object>)c["users"]).Cast<string>().ToList() };
			});
		}

		// What the server pushes.
		internal void Received(Dictionary<string, object> message)
		{
			switch ((string)message["ev"]) {
			case "talks":
				if (TalksReceived != null) TalksReceived(ChatServer.Each(message, "talks", ChatServer.ToTalk));
				break;
			case "users_added":
				if (ChannelUsersAdded != null) ChannelUsersAdded((string)message["channel"], ChatServer.Each(message, "users", ChatServer.ToUser));
				break;
			case "users_updated":
				if (UsersUpdated != null) UsersUpdated(ChatServer.Each(message, "users", ChatServer.ToUser));
				break;
			case "error":
				if (ServerError != null) ServerError((MessagingErrorKind)Convert.ToInt32(message["kind"]), (string)message["message"]);
				break;
			case "closed":
				Link.Close();	// the link's end raises Closed
				break;
			}
		}

		internal void RaiseClosed()
		{
			if (Closed != null) {
				Closed();
			}
		}
	}
}
