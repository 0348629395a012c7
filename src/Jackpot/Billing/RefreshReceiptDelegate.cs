/*
 * Receipt-refresh hook for a purchased product, with continuations to refresh or cancel.
 */
using System;

namespace Jackpot.Billing
{
	public delegate void RefreshReceiptDelegate(PurchasedProduct purchasedProduct, Action refreshReceipt, Action cancelRefreshReceipt);
}
