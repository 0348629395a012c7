using System;
using System.Collections.Generic;

namespace Jackpot.Billing
{
	/// <summary>
	/// The purchase and query flow shared by the store platforms. A purchase goes: pre-purchase
	/// request (the game's server), the store's purchase (PurchaseCore), the purchased request (the
	/// game's server delivers the goods), the store's finish (FinishPurchaseCore), a re-query of the
	/// product, then success. The platform class answers the store's side through the On* methods.
	/// One query runs at a time; purchases run one per product.
	/// </summary>
	internal abstract class AbstractBilling : IBilling
	{
		private readonly PrePurchaseRequestDelegate defaultPrePurchaseRequest;
		private readonly PurchasedRequestDelegate defaultPurchasedRequest;
		private readonly SuccessPurchaseDelegate defaultSuccessPurchase;
		private readonly FailurePurchaseDelegate defaultFailurePurchase;
		private readonly RefreshReceiptDelegate defaultRefreshReceipt;
		private readonly Dictionary<string, PurchaseContext> purchases = new Dictionary<string, PurchaseContext>();
		private QueryContext query;

		protected AbstractBilling(ILogger logger, PrePurchaseRequestDelegate defaultPrePurchaseRequest, PurchasedRequestDelegate defaultPurchasedRequest, SuccessPurchaseDelegate defaultSuccessPurchase, FailurePurchaseDelegate defaultFailurePurchase, RefreshReceiptDelegate defaultRefreshReceipt)
		{
			Logger = logger;
			this.defaultPrePurchaseRequest = defaultPrePurchaseRequest;
			this.defaultPurchasedRequest = defaultPurchasedRequest;
			this.defaultSuccessPurchase = defaultSuccessPurchase;
			this.defaultFailurePurchase = defaultFailurePurchase;
			this.defaultRefreshReceipt = defaultRefreshReceipt;
		}

		/// <summary>
		/// Told the message of every failed purchased request, besides the purchase's own failure.
		/// </summary>
		internal FailurePurchasedRequestDelegate FailurePurchasedRequest { get; set; }

		protected ILogger Logger { get; private set; }

		protected bool Disposed { get; set; }

		public abstract void Dispose();

		public abstract void Resume();

		public abstract Tuple<bool, string> IsBillingSupported();

		public abstract void RefreshReceipt();

		protected abstract void QueryProductsCore(List<string> productIds);

		protected abstract void PurchaseCore(PrePurchaseProduct prePurchaseProduct);

		protected abstract void FinishPurchaseCore(PurchasedProduct purchasedProduct);

		protected abstract void ReQueryProductsCore(string productId, Action<Product> completeReQuery);

		protected abstract void HandleFailurePurchasedRequestProduct(PurchasedProduct purchasedProduct);

		public bool CanExecute(QueryContext context)
		{
			return !Disposed && query == null;
		}

		public void Execute(QueryContext context)
		{
			if (context.QueryRequest == null) {
				context.Fail(QueryError.InvalidOperation("No query request is set."));
				return;
			}
			query = context;
			context.QueryRequest(QueryProductsCore, error => FinishQuery(null, error));
		}

		public bool CanExecute(PurchaseContext context)
		{
			return !Disposed && !purchases.ContainsKey(context.Product.Id);
		}

		public void Execute(PurchaseContext context)
		{
			string productId = context.Product.Id;
			purchases[productId] = context;
			var prePurchaseProduct = new PrePurchaseProduct { Id = productId };
			if (defaultPrePurchaseRequest == null) {
				PurchaseCore(prePurchaseProduct);
			} else {
				defaultPrePurchaseRequest(prePurchaseProduct, PurchaseCore, error => FailPurchase(productId, error));
			}
		}

		protected void OnQueryProducts(List<Product> products)
		{
			FinishQuery(products, null);
		}

		/// <summary>
		/// The store made a purchase: from the running purchase of that product, or one left
		/// unfinished before (found on resume), which the default callbacks handle.
		/// </summary>
		protected void OnPurchased(PurchasedProduct purchasedProduct)
		{
			PurchaseContext context = Find(purchasedProduct.Id);
			var purchasedRequest = context != null && context.PurchasedRequest != null ? context.PurchasedRequest : defaultPurchasedRequest;
			if (purchasedRequest == null) {
				FinishPurchaseCore(purchasedProduct);
				return;
			}
			purchasedRequest(purchasedProduct, FinishPurchaseCore, error => OnPurchasedRequestFailed(purchasedProduct, error));
		}

		protected void OnPurchaseFailed(string productId, PurchaseError error)
		{
			FailPurchase(productId, error);
		}

		/// <summary>
		/// The store finished the purchase; the product is queried again so that success gets it
		/// with its price.
		/// </summary>
		protected void OnPurchaseFinished(PurchasedProduct purchasedProduct)
		{
			ReQueryProductsCore(purchasedProduct.Id, product => {
				if (product == null) {
					FailPurchase(purchasedProduct.Id, PurchaseError.FailedOnReQuery(purchasedProduct.Id));
					return;
				}
				PurchaseContext context = Find(purchasedProduct.Id);
				purchases.Remove(purchasedProduct.Id);
				var success = context != null && context.SuccessPurchase != null ? context.SuccessPurchase : defaultSuccessPurchase;
				if (success != null) {
					success(product);
				}
			});
		}

		private void OnPurchasedRequestFailed(PurchasedProduct purchasedProduct, PurchaseError error)
		{
			if (FailurePurchasedRequest != null) {
				FailurePurchasedRequest(error.Message);
			}
			PurchaseContext context = Find(purchasedProduct.Id);
			var refreshReceipt = context != null && context.RefreshReceipt != null ? context.RefreshReceipt : defaultRefreshReceipt;
			// An out-of-date receipt may be refreshed; the store then delivers the purchase again.
			if (error.PurchasedResponseKind == PurchasedResponseKind.ReceiptOutOfDate && refreshReceipt != null) {
				refreshReceipt(purchasedProduct, () => {
					purchasedProduct.RetryRefreshReceiptCount++;
					RefreshReceipt();
				}, () => FailPurchase(purchasedProduct.Id, PurchaseError.FailedOnRefreshReceipt(purchasedProduct.Id)));
				return;
			}
			HandleFailurePurchasedRequestProduct(purchasedProduct);
			FailPurchase(purchasedProduct.Id, error);
		}

		private void FinishQuery(List<Product> products, QueryError error)
		{
			QueryContext context = query;
			query = null;
			if (context == null) {
				return;
			}
			if (error != null) {
				context.Fail(error);
			} else if (context.Success != null) {
				context.Success(products);
			}
		}

		private void FailPurchase(string productId, PurchaseError error)
		{
			PurchaseContext context = Find(productId);
			purchases.Remove(productId);
			var failure = context != null && context.FailurePurchase != null ? context.FailurePurchase : defaultFailurePurchase;
			if (failure != null) {
				failure(error);
			}
		}

		private PurchaseContext Find(string productId)
		{
			PurchaseContext context;
			return purchases.TryGetValue(productId, out context) ? context : null;
		}
	}
}
