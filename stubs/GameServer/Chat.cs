// Stand-in for the chat (messaging) server, which is not on this machine: users, channels with
// their members and the id of the last talk each read, and the talks, kept for every device and
// reached at /chat (Relay.cs) by the client's stand-in (stubs/Messaging). A channel a client loads
// is created and the user joined to it, standing in for the game server, which joins players to
// their world and alliance channels. A talk reaches the other members connected at once; a newcomer
// to a channel is told to its members; a user's info set by the game server (SetChatUser) is told
// to every connected client. Talk bodies are kept as the client sent them.
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot.Messaging;

namespace GameServer
{
	public sealed partial class Server
	{
		sealed class ChatChannel
		{
			public readonly Dictionary<string, long> LastReadIds = new Dictionary<string, long>();
			public readonly List<Dictionary<string, object>> Talks = new List<Dictionary<string, object>>();
		}

		readonly Dictionary<string, ChatChannel> chatChannels = new Dictionary<string, ChatChannel>();
		readonly Dictionary<string, Dictionary<string, object>> chatUsers = new Dictionary<string, Dictionary<string, object>>();
		readonly Dictionary<string, Session> chatLinks = new Dictionary<string, Session>();
		long lastTalkId;

		static LinkError ChatError(MessagingErrorKind kind, string message)
		{
			return new LinkError((int)kind, message);
		}

		Dictionary<string, object> ChatMessage(Session link, Dictionary<string, object> m)
		{
			string op = (string)m["op"];
			if (op == "maintenance" || op == "connect") {
				if (string.IsNullOrEmpty(m["app"] as string)) throw ChatError(MessagingErrorKind.InvalidAppId, "No app code.");
				if (op == "maintenance") return new Dictionary<string, object> { { "maintenance", false } };	// the stand-in's chat server has no maintenance
				return ChatConnect(link, m["user"] as string, m["key"] as string);
			}
			string user = link.Owner as string;
			if (user == null) throw ChatError(MessagingErrorKind.DisConnected, "Not connected.");
			List<string> ids = m.ContainsKey("ids") ? ((List<object>)m["ids"]).Cast<string>().ToList() : null;
			switch (op) {
			case "load_channels":
				foreach (string id in ids) {
					ChatChannel channel;
					if (!chatChannels.TryGetValue(id, out channel)) chatChannels.Add(id, channel = new ChatChannel());
					if (channel.LastReadIds.ContainsKey(user)) continue;
					channel.LastReadIds.Add(user, 0);
					Log("server: chat user " + user + " joins channel " + id);
					foreach (Session other in ChatMembers(id, link)) other.Send(Session.Event("users_added", "channel", id, "users", new List<object> { chatUsers[user] }));
				}
				return ChannelStates(user, ids);
			case "channel_users":
				return ChannelStates(user, ids);
			case "users":
				return new Dictionary<string, object> { { "users", ids.Where(chatUsers.ContainsKey).Select(id => (object)chatUsers[id]).ToList() } };
			case "talks": {
				List<Dictionary<string, object>> talks = Joined(user, (string)m["channel"]).Talks;
				int count = Convert.ToInt32(m["count"]);
				return new Dictionary<string, object> { { "talks", talks.Skip(Math.Max(0, talks.Count - count)).Cast<object>().ToList() } };
			}
			case "talk": {
				string id = (string)m["channel"];
				var talk = new Dictionary<string, object> {
					{ "id", ++lastTalkId }, { "channel", id }, { "user", user }, { "body", (string)m["body"] }, { "at", Now }
				};
				Joined(user, id).Talks.Add(talk);
				Log("server: chat user " + user + " talks in channel " + id + ": " + m["body"]);
				foreach (Session other in ChatMembers(id, link)) other.Send(Session.Event("talks", "talks", new List<object> { talk }));
				return new Dictionary<string, object> { { "talk", talk } };
			}
			case "mark": {
				ChatChannel channel = Joined(user, (string)m["channel"]);
				channel.LastReadIds[user] = Math.Max(channel.LastReadIds[user], Convert.ToInt64(m["talk"]));
				return null;
			}
			default:
				throw ChatError(MessagingErrorKind.InvalidRequestParameter, "no request " + op);
			}
		}

		// A user's connection; an older one of the same user is closed.
		Dictionary<string, object> ChatConnect(Session link, string user, string key)
		{
			if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(key)) throw ChatError(MessagingErrorKind.AuthenticationError, "No user id or session key.");
			Session old;
			if (chatLinks.TryGetValue(user, out old) && old != link) {
				old.Owner = null;
				old.Send(Session.Event("closed"));
			}
			chatLinks[user] = link;
			link.Owner = user;
			if (!chatUsers.ContainsKey(user)) chatUsers[user] = ChatUser(user, string.Empty, string.Empty);
			Log("server: chat user " + user + " connected");
			return null;
		}

		void ChatClosed(Session link)
		{
			var user = link.Owner as string;
			if (user != null && chatLinks[user] == link) chatLinks.Remove(user);
		}

		static Dictionary<string, object> ChatUser(string id, string name, string info)
		{
			return new Dictionary<string, object> { { "id", id }, { "name", name }, { "info", info } };
		}

		/// <summary>Sets a user's name and info (as the game server does) and tells every connected client.</summary>
		void SetChatUser(string id, string name, string info)
		{
			Dictionary<string, object> user = chatUsers[id] = ChatUser(id, name, info);
			foreach (Session l in chatLinks.Values) l.Send(Session.Event("users_updated", "users", new List<object> { user }));
		}

		// The user's channels among the given ones, with their members.
		Dictionary<string, object> ChannelStates(string user, List<string> ids)
		{
			return new Dictionary<string, object> { { "channels", ids.Where(id => chatChannels.ContainsKey(id) && chatChannels[id].LastReadIds.ContainsKey(user))
				.Select(id => (object)new Dictionary<string, object> {
					{ "id", id }, { "last_read", chatChannels[id].LastReadIds[user] }, { "users", chatChannels[id].LastReadIds.Keys.Cast<object>().ToList() }
				}).ToList() } };
		}

		ChatChannel Joined(string user, string id)
		{
			ChatChannel channel;
			if (!chatChannels.TryGetValue(id, out channel)) throw ChatError(MessagingErrorKind.InvalidChannelId, "No channel " + id + ".");
			if (!channel.LastReadIds.ContainsKey(user)) throw ChatError(MessagingErrorKind.NotJoinChannel, "Not a member of " + id + ".");
			return channel;
		}

		// The other members of the channel that are connected.
		List<Session> ChatMembers(string id, Session self)
		{
			return chatLinks.Where(l => l.Value != self && chatChannels[id].LastReadIds.ContainsKey(l.Key)).Select(l => l.Value).ToList();
		}
	}
}
