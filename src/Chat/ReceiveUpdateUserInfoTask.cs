using System;
using System.Collections.Generic;
using Jackpot.Messaging;

namespace Chat
{
	/// <summary>
	/// Applies pushed user info in its turn among the talks, so a talk received before the change
	/// is stored with the info it was sent with.
	/// </summary>
	public class ReceiveUpdateUserInfoTask : ReceiveMessageBaseTask
	{
		private readonly List<User> users;
		private readonly Action<List<User>> onReceived;

		public ReceiveUpdateUserInfoTask(List<User> users, Action<List<User>> onReceived, Action<MessagingError> onError)
			: base(onError)
		{
			this.users = users;
			this.onReceived = onReceived;
		}

		protected override void Run()
		{
			onReceived(users);
			Complete();
		}
	}
}
