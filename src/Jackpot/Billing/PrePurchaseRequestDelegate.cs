/*
 * Pre-purchase hook that is handed the product plus continuations to start the purchase or report
 * a PurchaseError.
 */
using System;

namespace Jackpot.Billing
{
	public delegate void PrePurchaseRequestDelegate(PrePurchaseProduct product, Action<PrePurchaseProduct> startPurchase, Action<PurchaseError> failurePrePurchase);
}
