namespace Jackpot.Messaging
{
	/// <summary>
	/// A messaging user: the game's person id, the name shown and the game's own info about the
	/// user (a JSON text).
	/// </summary>
	public class User
	{
		public User(string userId, string name, string info)
		{
			UserId = userId;
			Name = name;
			Info = info;
		}

		public string UserId { get; private set; }

		public string Name { get; private set; }

		public string Info { get; private set; }
	}
}
