namespace Jackpot.Billing
{
	/// <summary>
	/// Entry point of billing: holds the store billing of the platform (Apple on iOS, Google
	/// elsewhere) and runs the query and purchase contexts on it.
	/// </summary>
	public class BillingService
	{
		private static readonly BillingService instance = new BillingService();
		private AbstractBilling billing;

		private BillingService()
		{
			billing = CreateBilling(null, null, null, null, null);
		}

		public static BillingService Instance {
			get { return instance; }
		}

		public bool IsInitialized { get; private set; }

		/// <summary>
		/// Sets the callbacks that purchases use when their context sets none, and those that
		/// handle purchases left unfinished before. failurePurchasedRequest, when given, is told
		/// the message of every failed purchased request.
		/// </summary>
		public void Initialize(PrePurchaseRequestDelegate prePurchaseRequest, PurchasedRequestDelegate purchasedRequest, SuccessPurchaseDelegate successPurchase, FailurePurchaseDelegate failurePurchase, RefreshReceiptDelegate refreshReceipt, FailurePurchasedRequestDelegate failurePurchasedRequest)
		{
			billing.Dispose();
			billing = CreateBilling(prePurchaseRequest, purchasedRequest, successPurchase, failurePurchase, refreshReceipt);
			billing.FailurePurchasedRequest = failurePurchasedRequest;
			IsInitialized = true;
		}

		public bool IsBillingSupported()
		{
			return billing.IsBillingSupported().Item1;
		}

		/// <summary>
		/// Picks up what the store did while the game was away (purchases left unfinished).
		/// </summary>
		public void Resume()
		{
			billing.Resume();
		}

		internal void Execute(QueryContext context)
		{
			if (!billing.CanExecute(context)) {
				context.Fail(QueryError.StillPurchasing());
				return;
			}
			billing.Execute(context);
		}

		internal void Execute(PurchaseContext context)
		{
			var supported = billing.IsBillingSupported();
			PurchaseError error = null;
			if (!supported.Item1) {
				error = PurchaseError.BillingNotSupported(context.Product.Id, supported.Item2);
			} else if (!billing.CanExecute(context)) {
				error = PurchaseError.InvalidOperation(context.Product.Id, "A purchase of this product is running.");
			}
			if (error == null) {
				billing.Execute(context);
			} else if (context.FailurePurchase != null) {
				context.FailurePurchase(error);
			}
		}

		private static AbstractBilling CreateBilling(PrePurchaseRequestDelegate prePurchaseRequest, PurchasedRequestDelegate purchasedRequest, SuccessPurchaseDelegate successPurchase, FailurePurchaseDelegate failurePurchase, RefreshReceiptDelegate refreshReceipt)
		{
			if (Platform.IsIos()) {
				return new BillingIos(prePurchaseRequest, purchasedRequest, successPurchase, failurePurchase, refreshReceipt);
			}
			return new BillingGoogle(prePurchaseRequest, purchasedRequest, successPurchase, failurePurchase, refreshReceipt);
		}
	}
}
