/*
 * View contract that shows connection or timeout errors for a request and its response.
 */
namespace Jackpot.Network
{
	public interface IErrorResponseView
	{
		void DisplayConnectionError (HTTPRequest sender, HTTPResponse response);

		void DisplayTimeoutError (HTTPRequest sender, HTTPResponse response);
	}
}
