/*
 * Callback signature for a failed query request that carries only a message string.
 */
namespace Jackpot.Billing
{
	public delegate void FailureQueryRequestDelegate(string message);
}
