using System.Text;

namespace Jackpot.Messaging
{
	/// <summary>
	/// The game session token with which the messaging server authenticates the user.
	/// </summary>
	public class SessionKey
	{
		private readonly string token;

		public SessionKey(string token)
		{
			this.token = token;
		}

		public byte[] ToBytes()
		{
			return Encoding.UTF8.GetBytes(token ?? string.Empty);
		}
	}
}
