// Stand-in of the chat (messaging) server's client end, which Jackpot.Messaging.MessagingService
// talks to: the server is not on this machine, and its stand-in runs in the server stand-in's
// process (stubs/GameServer/Chat.cs), reached over the loopback (stubs/Loopback) at /chat, so that
// every device on one server shares its users, channels and talks. Requests that fail throw
// ChatServerException.
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot.Messaging;

namespace ChatServerStandIn
{
	/// <summary>
	/// The server's entry points: the maintenance check and the connection.
	/// </summary>
	public static class ChatServer
	{
		public static bool IsMaintenance(string appCode)
		{
			Loopback link = Open(null, null);
			try {
				return (bool)Call(link, "maintenance", "app", appCode)["maintenance"];
			} finally {
				link.Close();
			}
		}

		/// <summary>
		/// Opens a connection for the user; an older connection of the same user is closed.
		/// </summary>
		public static ChatConnection Connect(string appCode, string userId, byte[] sessionKey)
		{
			var connection = new ChatConnection(userId);
			Loopback link = Open(connection.Received, connection.RaiseClosed);
			connection.Link = link;
			try {
				Call(link, "connect", "app", appCode, "user", userId, "key", sessionKey == null ? null : Convert.ToBase64String(sessionKey));
			} catch (ChatServerException) {
				link.Close();
				throw;
			}
			return connection;
		}

		static Loopback Open(Action<Dictionary<string, object>> received, Action closed)
		{
			try {
				return new Loopback("chat", received ?? (m => { }), closed ?? (() => { }));
			} catch (Exception e) {
				throw new ChatServerException(MessagingErrorKind.DisConnected, "No chat server: " + e.Message);
			}
		}

		/// <summary>
		/// A request and its reply: op and the pairs of names and values that follow.
		/// </summary>
		internal static Dictionary<string, object> Call(Loopback link, string op, params object[] pairs)
		{
			var request = new Dictionary<string, object> { { "op", op } };
			for (int i = 0; i < pairs.Length; i += 2) request[(string)pairs[i]] = pairs[i + 1];
			Dictionary<string, object> reply = link.Call(request);
			if (reply == null) {
				throw new ChatServerException(MessagingErrorKind.DisConnected, "The chat server closed the connection.");
			}
			if (reply.ContainsKey("error")) {
				throw new ChatServerException((MessagingErrorKind)Convert.ToInt32(reply["error"]), (string)reply["message"]);
			}
			return reply;
		}

		internal static User ToUser(object user)
		{
			var u = (Dictionary<string, object>)user;
			return new User((string)u["id"], (string)u["name"], (string)u["info"]);
		}

		internal static StoredTalk ToTalk(object talk)
		{
			var t = (Dictionary<string, object>)talk;
			return new StoredTalk { Id = (long)t["id"], ChannelId = (string)t["channel"], UserId = (string)t["user"], Body = (string)t["body"], CreatedAt = (long)t["at"] };
		}

		internal static List<T> Each<T>(Dictionary<string, object> reply, string key, Func<object, T> read)
		{
			return ((List<object>)reply[key]).Select(read).ToList();
		}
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
