/*
 * Callback signature for a failed purchased-request step that carries only a message string.
 */
namespace Jackpot.Billing
{
	public delegate void FailurePurchasedRequestDelegate(string message);
}
