using System.Collections.Generic;

namespace Jackpot.Messaging
{
	/// <summary>
	/// A channel as this client knows it: the id of the last talk the user read, its members and
	/// the talks loaded so far (oldest first).
	/// </summary>
	public class Channel
	{
		internal Channel(string id)
		{
			Id = id;
			UserIds = new List<string>();
			Talks = new List<Talk>();
		}

		public string Id { get; private set; }

		public long LastReadId { get; internal set; }

		public List<string> UserIds { get; internal set; }

		public List<Talk> Talks { get; internal set; }
	}
}
