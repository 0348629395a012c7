/*
 * Formats a message with its arguments, tags it with a type's short name and hands it to one
 * shared handler. The handler writes it to Unity's Debug log at a matching level. Get builds a new
 * Logger on every call, and a logger holds nothing but its tag.
 */
namespace Jackpot
{
	/// <summary>
	/// Loggers tagged with a class name. Each line goes as a LoggerReport to the handler, which
	/// writes it to the engine's log.
	/// </summary>
	public class Logger : ILogger
	{
		private static readonly ILoggerHandler handler = new EngineLogHandler();
		private readonly string tag;

		private Logger(string tag)
		{
			this.tag = tag;
		}

		public static ILogger Get<T>()
		{
			// Type.Name carries no namespace, so Get<BillingGoogle>() tags its lines as
			// [BillingGoogle].
			return new Logger(typeof(T).Name);
		}

		public void Debug(string message, params object[] args)
		{
			Report(LoggerReport.LogLevel.Debug, message, args);
		}

		public void Info(string message, params object[] args)
		{
			Report(LoggerReport.LogLevel.Info, message, args);
		}

		public void Warn(string message, params object[] args)
		{
			Report(LoggerReport.LogLevel.Warn, message, args);
		}

		public void Error(string message, params object[] args)
		{
			Report(LoggerReport.LogLevel.Error, message, args);
		}

		private void Report(LoggerReport.LogLevel level, string message, object[] args)
		{
			// Formatting runs only when arguments are given, so a message with literal braces
			// passes unchanged without arguments. With arguments, unescaped braces make
			// string.Format throw a FormatException.
			string text = args != null && args.Length > 0 ? string.Format(message, args) : message;
			handler.HandleLog(new LoggerReport(tag, level, text));
		}

		private class EngineLogHandler : ILoggerHandler
		{
			public void HandleLog(LoggerReport report)
			{
				string line = string.Format("[{0}] {1}", report.Tag, report.Message);
				switch (report.Level) {
				case LoggerReport.LogLevel.Error:
					UnityEngine.Debug.LogError(line);
					break;
				case LoggerReport.LogLevel.Warn:
					UnityEngine.Debug.LogWarning(line);
					break;
				// Debug and Info both end up in Debug.Log.
				default:
					UnityEngine.Debug.Log(line);
					break;
				}
			}
		}
	}
}
