// Stand-in for the Google Play in-app billing bridge: the store is not on this machine and answers
// unpaid (see the class comment); only a test's own call may set it otherwise.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jackpot.Billing
{
	/// <summary>
	/// Stands in for the bridge to the Google Play store's billing, which is not on this machine.
	/// The store answers at once, as a store where nothing gets paid: an inventory query lists the
	/// products asked for, without price, and the purchases not yet consumed (none); a purchase is
	/// cancelled. Only a test may set PurchaseAnswer to have purchases made.
	/// </summary>
	public static class GoogleInAppBilling
	{
		private static readonly List<PurchasedProduct> owned = new List<PurchasedProduct>();

		/// <summary>
		/// For tests only: given the product id and payload, returns the purchase the store makes,
		/// or null when the player cancels. Unset, every purchase is cancelled.
		/// </summary>
		public static Func<string, string, PurchasedProduct> PurchaseAnswer;

		internal static event Action<string[], List<Product>, List<PurchasedProduct>> InventoryQueried;

		internal static event Action<PurchasedProduct> Purchased;

		internal static event Action<string> PurchaseCancelled;

		internal static event Action<PurchasedProduct> Consumed;

		public static bool IsBillingSupported()
		{
			return true;
		}

		/// <summary>
		/// Lists the given products and every purchase not yet consumed.
		/// </summary>
		public static void QueryInventory(string[] productIds)
		{
			var products = productIds.Select(id => new Product(id, "0", string.Empty, string.Empty)).ToList();
			if (InventoryQueried != null) {
				InventoryQueried(productIds, products, owned.ToList());
			}
		}

		public static void Purchase(string productId, string payload)
		{
			PurchasedProduct purchase = PurchaseAnswer == null ? null : PurchaseAnswer(productId, payload);
			if (purchase == null) {
				if (PurchaseCancelled != null) {
					PurchaseCancelled(productId);
				}
				return;
			}
			owned.Add(purchase);
			if (Purchased != null) {
				Purchased(purchase);
			}
		}

		public static void Consume(PurchasedProduct purchasedProduct)
		{
			owned.RemoveAll(purchase => purchase.TransactionId == purchasedProduct.TransactionId);
			if (Consumed != null) {
				Consumed(purchasedProduct);
			}
		}
	}
}
