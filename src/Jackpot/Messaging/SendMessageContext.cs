using System;
using System.Collections.Generic;
using System.Linq;
using ChatServerStandIn;

namespace Jackpot.Messaging
{
	/// <summary>
	/// One request to the messaging server, built by the static methods and sent by Execute. Its
	/// callback, or the failure callback with the error, is called from the main thread's Update.
	/// </summary>
	public class SendMessageContext : Context
	{
		private readonly SendMessageFailedDelegate onFailed;
		private Func<ChatConnection, Action> request;
		private int retryCount;

		private SendMessageContext(SendMessageFailedDelegate onFailed)
		{
			this.onFailed = onFailed;
		}

		/// <summary>
		/// The server's reply, once it came.
		/// </summary>
		public ReceiveMessage ReceiveMessage { get; private set; }

		public static SendMessageContext Talk(string channelId, string message, TalkFinishedDelegate onFinished, SendMessageFailedDelegate onFailed)
		{
			var context = new SendMessageContext(onFailed);
			context.request = connection => {
				var talk = MessagingService.ToTalk(connection.Talk(channelId, MessagingService.ToBody(message)));
				context.ReceiveMessage = new TalkResultReceiveMessage(TalkResultType.Success);
				MessagingService.Instance.Held(channelId).Talks.Add(talk);
				return () => onFinished(talk);
			};
			return context;
		}

		/// <summary>
		/// Records the last talk the user read; while the client is not connected the request is
		/// tried again up to retryCount times, once per frame.
		/// </summary>
		public static SendMessageContext MarkLastReadTalk(string channelId, long lastReadTalkId, int retryCount, MarkLastReadTalkFinishedDelegate onFinished, SendMessageFailedDelegate onFailed)
		{
			var context = new SendMessageContext(onFailed);
			context.retryCount = retryCount;
			context.request = connection => {
				connection.MarkLastReadTalk(channelId, lastReadTalkId);
				MessagingService.Instance.Held(channelId).LastReadId = lastReadTalkId;
				return () => onFinished();
			};
			return context;
		}

		public static SendMessageContext LoadChannels(string[] channelIds, LoadChannelsFinishedDlegate onFinished, SendMessageFailedDelegate onFailed)
		{
			var context = new SendMessageContext(onFailed);
			context.request = connection => {
				var channels = connection.LoadChannels(channelIds).Select(state => {
					var channel = MessagingService.Instance.Held(state.Id);
					channel.LastReadId = state.LastReadId;
					channel.UserIds = state.UserIds;
					return channel;
				}).ToList();
				return () => onFinished(channels);
			};
			return context;
		}

		public static SendMessageContext LoadChannelUser(string[] channelIds, LoadChannelUserFinishedDelegate onFinished, SendMessageFailedDelegate onFailed)
		{
			var context = new SendMessageContext(onFailed);
			context.request = connection => {
				var channels = connection.LoadChannelUsers(channelIds).Select(state => {
					var channel = MessagingService.Instance.Held(state.Id);
					channel.UserIds = state.UserIds;
					return channel;
				}).ToList();
				return () => onFinished(channels);
			};
			return context;
		}

		public static SendMessageContext GetUserInfo(string[] userIds, GetUserInfoFinishedDelegate onFinished, SendMessageFailedDelegate onFailed)
		{
			var context = new SendMessageContext(onFailed);
			context.request = connection => {
				var users = connection.GetUsers(userIds);
				return () => onFinished(users);
			};
			return context;
		}

		/// <summary>
		/// Loads the channel's latest talks (at most count); the callback gets the channel with
		/// them, as past talks (isFuture false).
		/// </summary>
		public static SendMessageContext LoadTalks(string channelId, int count, LoadTalksDelegate onFinished, SendMessageFailedDelegate onFailed)
		{
			var context = new SendMessageContext(onFailed);
			context.request = connection => {
				var channel = MessagingService.Instance.Held(channelId);
				channel.Talks = connection.LoadTalks(channelId, count).Select(MessagingService.ToTalk).ToList();
				return () => onFinished(new List<Channel> { channel }, false);
			};
			return context;
		}

		public override void Execute()
		{
			MessagingService.Instance.Send(this);
		}

		/// <summary>
		/// Runs the request on the connection and gives back what to call with the result.
		/// </summary>
		internal Action Run(ChatConnection connection)
		{
			return request(connection);
		}

		/// <summary>
		/// Whether a request that could not be sent should be tried again; each call uses a retry.
		/// </summary>
		internal bool Retry()
		{
			return retryCount-- > 0;
		}

		internal void Fail(MessagingErrorKind kind, string message)
		{
			if (onFailed != null) {
				onFailed(new MessagingError(kind, message, this));
			}
		}
	}
}
