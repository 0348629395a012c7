using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot.Messaging;

namespace Chat
{
	/// <summary>
	/// Applies received or sent talks. Authors the chat has not met yet are fetched first, so every
	/// stored talk shows its author's name.
	/// </summary>
	public class ReceiveTalkTask : ReceiveMessageBaseTask
	{
		private readonly List<Talk> talks;
		private readonly Action<List<Talk>> onReceived;

		public ReceiveTalkTask(List<Talk> talks, Action<List<Talk>> onReceived, Action<MessagingError> onError)
			: base(onError)
		{
			this.talks = talks;
			this.onReceived = onReceived;
		}

		protected override void Run()
		{
			ChatUser chatUser = ChatManager.Instance.ChatUserCtrl;
			string[] unknown = talks.Select(t => t.UserId).Distinct().Where(id => chatUser.GetUser(id) == null).ToArray();
			if (unknown.Length == 0)
			{
				Apply();
				return;
			}
			SendMessageContext.GetUserInfo(unknown, users =>
			{
				chatUser.AddUserInfo(users);
				Apply();
			}, Fail).Execute();
		}

		private void Apply()
		{
			onReceived(talks);
			Complete();
		}
	}
}
