/*
 * Holds one product and its per-purchase callbacks, which are set through chained On… methods that
 * each return the same context. Execute passes the context to BillingService.Instance. Each setter
 * overwrites any earlier value, and passing null clears it.
 */
namespace Jackpot.Billing
{
	/// <summary>
	/// The purchase of one product. Callbacks left unset fall back to those given to
	/// BillingService.Initialize.
	/// </summary>
	public class PurchaseContext : Context
	{
		public PurchaseContext(Product product)
		{
			Product = product;
		}

		public Product Product { get; private set; }

		internal SuccessPurchaseDelegate SuccessPurchase { get; private set; }

		internal FailurePurchaseDelegate FailurePurchase { get; private set; }

		internal PurchasedRequestDelegate PurchasedRequest { get; private set; }

		internal RefreshReceiptDelegate RefreshReceipt { get; private set; }

		/// <summary>
		/// Returns this so that calls chain, e.g. new
		/// PurchaseContext(p).OnSuccessPurchase(s).OnFailurePurchase(f).Execute().
		/// </summary>
		public PurchaseContext OnSuccessPurchase(SuccessPurchaseDelegate successPurchase)
		{
			SuccessPurchase = successPurchase;
			return this;
		}

		public PurchaseContext OnFailurePurchase(FailurePurchaseDelegate failurePurchase)
		{
			FailurePurchase = failurePurchase;
			return this;
		}

		public PurchaseContext OnPurchasedRequest(PurchasedRequestDelegate purchasedRequest)
		{
			PurchasedRequest = purchasedRequest;
			return this;
		}

		public PurchaseContext OnRefreshReceipt(RefreshReceiptDelegate refreshReceipt)
		{
			RefreshReceipt = refreshReceipt;
			return this;
		}

		public override void Execute()
		{
			BillingService.Instance.Execute(this);
		}
	}
}
