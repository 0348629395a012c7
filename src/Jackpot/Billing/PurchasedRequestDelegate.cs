/*
 * Post-purchase hook that is handed the purchased product plus continuations to finish or report a
 * PurchaseError.
 */
using System;

namespace Jackpot.Billing
{
	public delegate void PurchasedRequestDelegate(PurchasedProduct purchasedProduct, Action<PurchasedProduct> finishPurchase, Action<PurchaseError> failurePurchasedRequest);
}
