using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using ChatServerStandIn;

namespace Jackpot.Messaging
{
	/// <summary>
	/// The client of the messaging (chat) server: one connection for the user, the channels known
	/// so far, and the events the server pushes. The server is the stand-in (stubs/Messaging) in the
	/// server stand-in's process, which answers whatever uri is given. Replies and pushed events reach
	/// callbacks and events from the main thread's Update, as they would from the network; events
	/// of a connection closed in between are dropped.
	/// </summary>
	public class MessagingService
	{
		private static readonly MessagingService instance = new MessagingService();
		private ChatConnection connection;

		private MessagingService()
		{
			Channels = new Dictionary<string, Channel>();
		}

		public static MessagingService Instance {
			get { return instance; }
		}

		public event ReceiveAddChannelUserDelegate ReceiveAddChannelUserEvent;

		public event ReceiveDeleteChannelUserDelegate ReceiveDeleteChannelUserEvent;

		public event ReceiveUpdateUserInfoDelegate ReceiveUpdateUserInfoEvent;

		public event ReceiveTalksDelegate ReceiveTalksEvent;

		public event DisconnectedDelegate DisconnectedEvent;

		public event ReceiveServerErrorDelegate ReceiveServerError;

		/// <summary>
		/// The channels known on this connection, by id.
		/// </summary>
		public Dictionary<string, Channel> Channels { get; private set; }

		public void IsMaintenance(string uri, string appCode, IsMaintenanceFinishedDelegate onFinished, SendMessageFailedDelegate onFailed)
		{
			MainThreadDispatcher.Initialize();
			try {
				bool result = ChatServer.IsMaintenance(appCode);
				MainThreadDispatcher.Post(() => onFinished(result));
			} catch (ChatServerException e) {
				MainThreadDispatcher.Post(() => onFailed(new MessagingError(e.Kind, e.Message, null)));
			}
		}

		/// <summary>
		/// Connects and authenticates the user with the session key, closing any earlier connection.
		/// </summary>
		public void Initialize(string uri, string appCode, string userId, byte[] sessionKey, ConnectFinishedDelegate onConnected, SendMessageFailedDelegate onFailed)
		{
			MainThreadDispatcher.Initialize();
			Disconnect();
			ChatConnection opened;
			try {
				opened = ChatServer.Connect(appCode, userId, sessionKey);
			} catch (ChatServerException e) {
				MainThreadDispatcher.Post(() => onFailed(new MessagingError(e.Kind, e.Message, null)));
				return;
			}
			connection = opened;
			opened.TalksReceived += talks => Post(opened, () => {
				var received = talks.Select(ToTalk).ToList();
				foreach (var talk in received) {
					Held(talk.ChannelId).Talks.Add(talk);
				}
				if (ReceiveTalksEvent != null) {
					ReceiveTalksEvent(received);
				}
			});
			opened.ChannelUsersAdded += (channelId, users) => Post(opened, () => {
				var channel = Held(channelId);
				channel.UserIds.AddRange(users.Select(user => user.UserId).Except(channel.UserIds).ToList());
				if (ReceiveAddChannelUserEvent != null) {
					ReceiveAddChannelUserEvent(channel, users);
				}
			});
			opened.UsersUpdated += users => Post(opened, () => {
				if (ReceiveUpdateUserInfoEvent != null) {
					ReceiveUpdateUserInfoEvent(users);
				}
			});
			opened.ServerError += (kind, message) => Post(opened, () => {
				if (ReceiveServerError != null) {
					ReceiveServerError(new MessagingError(kind, message, null));
				}
			});
			opened.Closed += () => Post(opened, () => {
				connection = null;
				Channels.Clear();
				if (DisconnectedEvent != null) {
					DisconnectedEvent();
				}
			});
			MainThreadDispatcher.Post(() => onConnected());
		}

		/// <summary>
		/// Closes the connection; this raises no DisconnectedEvent, which tells of the server
		/// closing it.
		/// </summary>
		public void Disconnect()
		{
			if (connection == null) {
				return;
			}
			connection.Close();
			connection = null;
			Channels.Clear();
		}

		internal void Send(SendMessageContext context)
		{
			MainThreadDispatcher.Initialize();
			if (connection == null) {
				MainThreadDispatcher.Post(() => {
					if (connection != null && context.Retry()) {
						Send(context);
					} else {
						context.Fail(MessagingErrorKind.DisConnected, "Not connected.");
					}
				});
				return;
			}
			Action onFinished;
			try {
				onFinished = context.Run(connection);
			} catch (ChatServerException e) {
				MainThreadDispatcher.Post(() => context.Fail(e.Kind, e.Message));
				return;
			}
			MainThreadDispatcher.Post(onFinished);
		}

		/// <summary>
		/// The channel held under this id, added if it is new.
		/// </summary>
		internal Channel Held(string channelId)
		{
			Channel channel;
			if (!Channels.TryGetValue(channelId, out channel)) {
				channel = new Channel(channelId);
				Channels.Add(channelId, channel);
			}
			return channel;
		}

		/// <summary>
		/// The body to send for a text talk, in the format Config.UseKmsVersion selects.
		/// </summary>
		internal static string ToBody(string message)
		{
			if (Config.UseKmsVersion == KmsVersion.V1) {
				return message;
			}
			return JsonSerializer.Serialize(new Dictionary<string, object> { { "type", (int)TalkJsonType.Talk }, { "message", message } });
		}

		/// <summary>
		/// Reads a stored talk's body; a body that is not the JSON form is a plain text talk.
		/// </summary>
		internal static Talk ToTalk(StoredTalk stored)
		{
			var type = TalkJsonType.Talk;
			string message = stored.Body;
			if (Config.UseKmsVersion != KmsVersion.V1 && stored.Body.StartsWith("{")) {
				try {
					using (var json = JsonDocument.Parse(stored.Body)) {
						type = (TalkJsonType)json.RootElement.GetProperty("type").GetInt32();
						message = json.RootElement.GetProperty("message").GetString();
					}
				} catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException || e is FormatException) {
					type = TalkJsonType.Talk;
					message = stored.Body;
				}
			}
			return new Talk(stored.Id, stored.ChannelId, stored.UserId, type, message, stored.CreatedAt);
		}

		private void Post(ChatConnection from, Action action)
		{
			MainThreadDispatcher.Post(() => {
				if (connection == from) {
					action();
				}
			});
		}
	}
}
