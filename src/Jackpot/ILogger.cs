namespace Jackpot
{
	/// <summary>
	/// Log writer of one tag. With args the message is a format string; without, it is written as
	/// it is.
	/// </summary>
	public interface ILogger
	{
		void Debug(string message, params object[] args);

		void Info(string message, params object[] args);

		void Warn(string message, params object[] args);

		void Error(string message, params object[] args);
	}
}
