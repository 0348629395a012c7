using System.Collections.Generic;
using Jackpot.Messaging;
using MiniJSON;
using Sisters;

namespace Chat
{
	/// <summary>
	/// The chat users met so far and the members known for each channel. A user's info is the
	/// game's JSON about them: player_level for ChatUserInfo and, while they wait for an opponent,
	/// friend_battle_invitation. Invitations show as activities of the alliance channel for as
	/// long as their sender is a known member with that invitation in their info.
	/// </summary>
	public class ChatUser
	{
		private readonly ChatManager manager;
		private readonly Dictionary<string, User> users = new Dictionary<string, User>();
		private readonly Dictionary<string, HashSet<string>> channelUsers = new Dictionary<string, HashSet<string>>();

		public ChatUser(ChatManager manager)
		{
			this.manager = manager;
		}

		/// <summary>
		/// Null for a user not met yet.
		/// </summary>
		public User GetUser(string userId)
		{
			User user;
			if (userId == null || !users.TryGetValue(userId, out user))
			{
				return null;
			}
			return user;
		}

		/// <summary>
		/// The user's game info, or null for an unknown user or a user without player_level.
		/// </summary>
		public ChatUserInfo GetChatUser(string userId)
		{
			Dictionary<string, object> info = ReadInfo(GetUser(userId));
			if (info == null || !info.ContainsKey("player_level"))
			{
				return null;
			}
			return new ChatUserInfo(info);
		}

		/// <summary>
		/// Keeps the users and records them as members of the channel.
		/// </summary>
		public void AddChannelUserInfo(Channel channel, List<User> userList)
		{
			HashSet<string> members;
			if (!channelUsers.TryGetValue(channel.Id, out members))
			{
				members = new HashSet<string>();
				channelUsers.Add(channel.Id, members);
			}
			foreach (User user in userList)
			{
				users[user.UserId] = user;
				members.Add(user.UserId);
				UpdateActivity(channel.Id, user);
			}
		}

		/// <summary>
		/// Keeps newer info of users, without changing any channel's members.
		/// </summary>
		public void AddUserInfo(List<User> userList)
		{
			foreach (User user in userList)
			{
				users[user.UserId] = user;
			}
		}

		/// <summary>
		/// Keeps the newer info and renews the users' activities in every channel they belong to.
		/// </summary>
		public void UpdateChannelUserInfo(List<User> userList)
		{
			foreach (User user in userList)
			{
				users[user.UserId] = user;
				foreach (KeyValuePair<string, HashSet<string>> pair in channelUsers)
				{
					if (pair.Value.Contains(user.UserId))
					{
						UpdateActivity(pair.Key, user);
					}
				}
			}
		}

		/// <summary>
		/// The users leave the channel, and their activities there go.
		/// </summary>
		public void DeleteChannelUserInfo(string channelId, List<User> userList)
		{
			HashSet<string> members;
			if (!channelUsers.TryGetValue(channelId, out members))
			{
				return;
			}
			foreach (User user in userList)
			{
				members.Remove(user.UserId);
				manager.ChatContextCtrl.SetActivity(channelId, user.UserId, null);
			}
		}

		/// <summary>
		/// Forgets the channel's members.
		/// </summary>
		public void DeleteChannelUser(string channelId)
		{
			if (channelId != null)
			{
				channelUsers.Remove(channelId);
			}
		}

		public void Dispose()
		{
			users.Clear();
			channelUsers.Clear();
		}

		private void UpdateActivity(string channelId, User user)
		{
			if (manager.GetChatType(channelId) != ChatType.alliance)
			{
				return;
			}
			Dictionary<string, object> info = ReadInfo(user);
			FriendBattleInvitation invitation = info != null ? new PersonChatInfo(info).friend_battle_invitation : null;
			manager.ChatContextCtrl.SetActivity(channelId, user.UserId,
				invitation != null ? new FriendBattleInviteMessage(channelId, user.UserId, user.Name, invitation) : null);
		}

		private static Dictionary<string, object> ReadInfo(User user)
		{
			if (user == null || string.IsNullOrEmpty(user.Info))
			{
				return null;
			}
			return Json.Deserialize(user.Info) as Dictionary<string, object>;
		}
	}
}
