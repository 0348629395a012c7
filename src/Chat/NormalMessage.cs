using Jackpot.Messaging;

namespace Chat
{
	/// <summary>
	/// A talk a user posted; the name is the author's as known when the talk was stored.
	/// </summary>
	public class NormalMessage : ChatMessage
	{
		public NormalMessage(Talk talk, string userName)
			: base(talk.Id.ToString(), talk.ChannelId, talk.UserId, userName, talk.Message, talk.CreatedAt)
		{
			TalkId = talk.Id;
		}

		public long TalkId { get; private set; }
	}
}
