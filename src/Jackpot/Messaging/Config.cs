namespace Jackpot.Messaging
{
	/// <summary>
	/// Messaging settings.
	/// </summary>
	public class Config
	{
		static Config()
		{
			UseKmsVersion = KmsVersion.V1;
		}

		/// <summary>
		/// Format of talk bodies: V1 sends the message text as it is; Stamp sends a JSON object
		/// with the talk type and the message, so talks and stamps can be told apart.
		/// </summary>
		public static KmsVersion UseKmsVersion {
			get;
			set;
		}
	}
}
