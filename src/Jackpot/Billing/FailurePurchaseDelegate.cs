/*
 * Callback signature that receives the PurchaseError of a failed purchase.
 */
namespace Jackpot.Billing
{
	public delegate void FailurePurchaseDelegate(PurchaseError error);
}
