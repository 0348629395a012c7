/*
 * Success callback that receives the Product of a completed purchase.
 */
namespace Jackpot.Billing
{
	public delegate void SuccessPurchaseDelegate(Product product);
}
