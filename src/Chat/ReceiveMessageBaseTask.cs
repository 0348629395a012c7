using System;
using Jackpot.Messaging;

namespace Chat
{
	/// <summary>
	/// One piece of pushed data (talks, user info) that the chat manager applies in arrival order
	/// from its Update: Start is called once, and the task is dropped when IsComplete. A task that
	/// has to ask the server first completes when the answer or the error has come.
	/// </summary>
	public abstract class ReceiveMessageBaseTask
	{
		private readonly Action<MessagingError> onError;

		protected ReceiveMessageBaseTask(Action<MessagingError> onError)
		{
			this.onError = onError;
		}

		public bool IsRunning { get; private set; }

		public bool IsComplete { get; private set; }

		public void Start()
		{
			if (IsRunning)
			{
				return;
			}
			IsRunning = true;
			Run();
		}

		protected abstract void Run();

		protected void Complete()
		{
			IsComplete = true;
		}

		/// <summary>
		/// Reports the error and ends the task without applying its data.
		/// </summary>
		protected void Fail(MessagingError error)
		{
			IsComplete = true;
			if (onError != null)
			{
				onError(error);
			}
		}
	}
}
