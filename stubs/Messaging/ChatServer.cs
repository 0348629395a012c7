// Stand-in of the chat (messaging) server, which is not on this machine. It runs inside the game's
// process and keeps users, channels, members and talks in memory; Jackpot.Messaging.MessagingService
// talks to it through ChatConnection. A channel the client asks for is created and the user joined
// to it, standing in for the game server, which joins players to their world and alliance channels.
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot.Messaging;

namespace ChatServerStandIn
{
	/// <summary>
	/// The server's state and its entry points: the maintenance check and the connection.
	/// </summary>
	public static class ChatServer
	{
		internal static readonly object Sync = new object();
		internal static readonly Dictionary<string, ChannelData> Channels = new Dictionary<string, ChannelData>();
		internal static readonly Dictionary<string, User> Users = new Dictionary<string, User>();
		internal static readonly Dictionary<string, ChatConnection> Connections = new Dictionary<string, ChatConnection>();
		private static long lastTalkId;
		private static bool inMaintenance;

		/// <summary>
		/// Set only by tests. Going into maintenance tells every connected client.
		/// </summary>
		public static bool InMaintenance {
			get { return inMaintenance; }
			set {
				inMaintenance = value;
				if (value) {
					foreach (var connection in OpenConnections()) {
						connection.RaiseServerError(MessagingErrorKind.Maintenance, "The chat server is under maintenance.");
					}
				}
			}
		}

		public static bool IsMaintenance(string appCode)
		{
			if (string.IsNullOrEmpty(appCode)) {
				throw new ChatServerException(MessagingErrorKind.InvalidAppId, "No app code.");
			}
			return inMaintenance;
		}

		/// <summary>
		/// Opens a connection for the user; an older connection of the same user is closed.
		/// </summary>
		public static ChatConnection Connect(string appCode, string userId, byte[] sessionKey)
		{
			if (IsMaintenance(appCode)) {
				throw new ChatServerException(MessagingErrorKind.Maintenance, "The chat server is under maintenance.");
			}
			if (string.IsNullOrEmpty(userId) || sessionKey == null || sessionKey.Length == 0) {
				throw new ChatServerException(MessagingErrorKind.AuthenticationError, "No user id or session key.");
			}
			ChatConnection old;
			var connection = new ChatConnection(userId);
			lock (Sync) {
				Connections.TryGetValue(userId, out old);
				Connections[userId] = connection;
				if (!Users.ContainsKey(userId)) {
					Users[userId] = new User(userId, string.Empty, string.Empty);
				}
			}
			if (old != null) {
				old.RaiseClosed();
			}
			return connection;
		}

		/// <summary>
		/// Sets a user's name and info (as the game server would) and tells every connected client.
		/// </summary>
		public static void SetUser(string userId, string name, string info)
		{
			var user = new User(userId, name, info);
			lock (Sync) {
				Users[userId] = user;
			}
			foreach (var connection in OpenConnections()) {
				connection.RaiseUsersUpdated(new List<User> { user });
			}
		}

		internal static long NextTalkId()
		{
			return ++lastTalkId;
		}

		internal static List<ChatConnection> OpenConnections()
		{
			lock (Sync) {
				return Connections.Values.ToList();
			}
		}
	}

	/// <summary>
	/// A channel on the server: members with the id of the last talk each read, and the talks.
	/// </summary>
	internal class ChannelData
	{
		public readonly Dictionary<string, long> LastReadIds = new Dictionary<string, long>();
		public readonly List<StoredTalk> Talks = new List<StoredTalk>();
	}

	/// <summary>
	/// A channel as one member sees it.
	/// </summary>
	public class ChannelState
	{
		public string Id;
		public long LastReadId;
		public List<string> UserIds;
	}

	/// <summary>
	/// A talk as the server keeps it: the body is stored as the client sent it.
	/// </summary>
	public class StoredTalk
	{
		public long Id;
		public string ChannelId;
		public string UserId;
		public string Body;
		public long CreatedAt;
	}

	public class ChatServerException : Exception
	{
		public ChatServerException(MessagingErrorKind kind, string message) : base(message)
		{
			Kind = kind;
		}

		public MessagingErrorKind Kind { get; private set; }
	}
}
