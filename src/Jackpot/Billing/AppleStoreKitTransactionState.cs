/*
 * StoreKit transaction states, numbered implicitly from Purchasing at 0 to Deferred at 4.
 */
namespace Jackpot.Billing
{
	public enum AppleStoreKitTransactionState
	{
		Purchasing,
		Purchased,
		Failed,
		Restored,
		Deferred //ファミリー課金申請中
	}
}
