namespace Jackpot.Social.GameService
{
	/// <summary>
	/// What failed in the platform game service, and why.
	/// </summary>
	public class GameServiceError
	{
		public GameServiceError(GameServiceErrorType type, string message)
		{
			Type = type;
			Message = message;
		}

		public GameServiceErrorType Type { get; private set; }

		public string Message { get; private set; }

		public override string ToString()
		{
			return string.Format("GameServiceError({0}: {1})", Type, Message);
		}
	}
}
