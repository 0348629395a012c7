namespace Jackpot
{
	/// <summary>
	/// One log line: the tag of the logger that wrote it, its level and the formatted message.
	/// </summary>
	public class LoggerReport
	{
		public enum LogLevel
		{
			Debug,
			Info,
			Warn,
			Error
		}

		public LoggerReport(string tag, LogLevel level, string message)
		{
			Tag = tag;
			Level = level;
			Message = message;
		}

		public string Tag { get; private set; }

		public LogLevel Level { get; private set; }

		public string Message { get; private set; }
	}
}
