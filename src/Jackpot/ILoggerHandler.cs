/*
 * Interface through which a LoggerReport is handed over for handling.
 */
namespace Jackpot
{
	public interface ILoggerHandler
	{
		void HandleLog (LoggerReport report);
	}
}
