namespace Jackpot.Network
{
	/// <summary>
	/// Settings shared by every request.
	/// </summary>
	public class Config
	{
		private const float DefaultMaxTimeout = 60f;

		static Config()
		{
			Clean ();
		}

		/// <summary>
		/// Upper bound, in seconds, of any request's Timeout; a longer Timeout is cut down to it.
		/// </summary>
		public static float MaxTimeout {
			get;
			set;
		}

		/// <summary>
		/// Puts every setting back to its default (done on reboot).
		/// </summary>
		public static void Clean()
		{
			MaxTimeout = DefaultMaxTimeout;
		}
	}
}
