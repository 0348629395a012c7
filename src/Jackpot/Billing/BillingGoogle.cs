/*
 * Connects the shared billing flow to GoogleInAppBilling. The constructor subscribes to the
 * plugin's inventory, purchase, cancel and consume events, and Dispose unsubscribes them once.
 * Every kind of query goes through QueryInventory, and OnInventoryQueried tells the answers apart
 * by the identity of the id array it gets back: a re-query's array, the pending product query's
 * array, or neither. Purchases found in any inventory, and direct purchase events, pass through
 * Deliver. Deliver hands each transaction to OnPurchased only once until it is consumed or its
 * purchased request fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jackpot.Billing
{
	/// <summary>
	/// Billing through the Google Play store (GoogleInAppBilling). Queries, re-queries and resumes
	/// are inventory queries; a purchase is finished by consuming it. A purchase whose purchased
	/// request failed stays unconsumed in the store and comes back with the next inventory.
	/// </summary>
	internal class BillingGoogle : AbstractBilling
	{
		/// <summary>
		/// Keyed by array reference, because arrays compare by identity. Each re-query makes its
		/// own one-element array, so two re-queries for the same id get separate entries. The
		/// lookup in OnInventoryQueried succeeds only for the very array that was passed to
		/// QueryInventory.
		/// </summary>
		private readonly Dictionary<string[], Action<Product>> reQueries = new Dictionary<string[], Action<Product>>();
		/// <summary>
		/// Transaction ids already handed to OnPurchased and not yet consumed or failed. OnConsumed
		/// and HandleFailurePurchasedRequestProduct remove an id, which lets a later inventory
		/// deliver that transaction again.
		/// </summary>
		private readonly HashSet<string> delivering = new HashSet<string>();
		/// <summary>
		/// The array of the pending product query, compared by reference and set to null when its
		/// inventory arrives.
		/// </summary>
		private string[] queryIds;

		public BillingGoogle(PrePurchaseRequestDelegate defaultPrePurchaseRequest, PurchasedRequestDelegate defaultPurchasedRequest, SuccessPurchaseDelegate defaultSuccessPurchase, FailurePurchaseDelegate defaultFailurePurchase, RefreshReceiptDelegate defaultRefreshReceipt)
			: base(Jackpot.Logger.Get<BillingGoogle>(), defaultPrePurchaseRequest, defaultPurchasedRequest, defaultSuccessPurchase, defaultFailurePurchase, defaultRefreshReceipt)
		{
			GoogleInAppBilling.InventoryQueried += OnInventoryQueried;
			GoogleInAppBilling.Purchased += Deliver;
			GoogleInAppBilling.PurchaseCancelled += OnPurchaseCancelled;
			GoogleInAppBilling.Consumed += OnConsumed;
		}

		public override void Dispose()
		{
			if (Disposed)
				return;
			Disposed = true;
			GoogleInAppBilling.InventoryQueried -= OnInventoryQueried;
			GoogleInAppBilling.Purchased -= Deliver;
			GoogleInAppBilling.PurchaseCancelled -= OnPurchaseCancelled;
			GoogleInAppBilling.Consumed -= OnConsumed;
		}

		public override void Resume()
		{
			// A fresh empty array matches neither a re-query nor queryIds, so its answer only
			// delivers the purchases that are still pending.
			GoogleInAppBilling.QueryInventory(new string[0]);
		}

		public override Tuple<bool, string> IsBillingSupported()
		{
			bool isSupport = GoogleInAppBilling.IsBillingSupported();
			return Tuple.Create(isSupport, isSupport ? string.Empty : "The store does not support billing.");
		}

		public override void RefreshReceipt()
		{
			// Google purchases carry no receipt to refresh: the inventory gives them again.
			GoogleInAppBilling.QueryInventory(new string[0]);
		}

		protected override void QueryProductsCore(List<string> productIds)
		{
			// A null list becomes an empty array, so the plugin always gets an array.
			queryIds = productIds == null ? new string[0] : productIds.ToArray();
			GoogleInAppBilling.QueryInventory(queryIds);
		}

		protected override void PurchaseCore(PrePurchaseProduct prePurchaseProduct)
		{
			GoogleInAppBilling.Purchase(prePurchaseProduct.Id, prePurchaseProduct.Payload);
		}

		protected override void FinishPurchaseCore(PurchasedProduct purchasedProduct)
		{
			GoogleInAppBilling.Consume(purchasedProduct);
		}

		protected override void ReQueryProductsCore(string productId, Action<Product> completeReQuery)
		{
			var ids = new[] { productId };
			reQueries.Add(ids, completeReQuery);
			GoogleInAppBilling.QueryInventory(ids);
		}

		protected override void HandleFailurePurchasedRequestProduct(PurchasedProduct purchasedProduct)
		{
			// Forgetting the transaction lets the next inventory, for example after Resume,
			// deliver the unconsumed purchase again.
			delivering.Remove(purchasedProduct.TransactionId);
			Logger.Debug("purchase {0} of {1} left unconsumed", purchasedProduct.TransactionId, purchasedProduct.Id);
		}

		private void OnInventoryQueried(string[] productIds, List<Product> products, List<PurchasedProduct> purchases)
		{
			Action<Product> completeReQuery;
			// A re-query's answer passes on only its first product, or null when the store lists
			// none, and returns before the purchases loop.
			if (reQueries.TryGetValue(productIds, out completeReQuery)) {
				reQueries.Remove(productIds);
				completeReQuery(products.FirstOrDefault());
				return;
			}
			// Reference equality keeps an unrelated inventory, such as a resume's, from completing
			// the product query. Clearing queryIds makes a second answer with the same array go
			// unmatched.
			if (ReferenceEquals(productIds, queryIds)) {
				queryIds = null;
				OnQueryProducts(products);
			}
			foreach (var purchase in purchases) {
				Deliver(purchase);
			}
		}

		private void Deliver(PurchasedProduct purchasedProduct)
		{
			// A purchase already on its way to the game's server is not handed over twice.
			if (delivering.Add(purchasedProduct.TransactionId)) {
				OnPurchased(purchasedProduct);
			}
		}

		private void OnPurchaseCancelled(string productId)
		{
			OnPurchaseFailed(productId, PurchaseError.Cancelled(productId));
		}

		private void OnConsumed(PurchasedProduct purchasedProduct)
		{
			// Removing the id before OnPurchaseFinished lets the same transaction be delivered
			// again if a later inventory still lists it.
			delivering.Remove(purchasedProduct.TransactionId);
			OnPurchaseFinished(purchasedProduct);
		}
	}
}
