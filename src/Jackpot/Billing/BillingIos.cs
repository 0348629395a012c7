/*
 * Adapts AbstractBilling with core hooks for querying, purchasing, finishing, re-querying and
 * receipt refresh that do nothing. Resume runs a QueryContext whose outcome is only logged at
 * debug level, and IsBillingSupported always reports support. The one state kept here is a list of
 * failed purchased products, where each receipt is stored once.
 */
using System;
using System.Collections.Generic;
using Jackpot;

namespace Jackpot.Billing
{
    internal class BillingIos : AbstractBilling
    {
        /// <summary>
        /// Filled only by HandleFailurePurchasedRequestProduct and never cleared or read elsewhere
        /// in this class.
        /// </summary>
        protected List<PurchasedProduct> FailurePurchasedRequestProducts = new List<PurchasedProduct>();

        public BillingIos(PrePurchaseRequestDelegate defaultPrePurchaseRequest, PurchasedRequestDelegate defaultPurchasedRequest, SuccessPurchaseDelegate defaultSuccessPurchase, FailurePurchaseDelegate defaultFailurePurchase, RefreshReceiptDelegate defaultRefreshReceipt)
            : base(Jackpot.Logger.Get<BillingIos>(), defaultPrePurchaseRequest, defaultPurchasedRequest, defaultSuccessPurchase, defaultFailurePurchase, defaultRefreshReceipt)
        {
        }

        public override void Dispose()
        {
            // Repeated calls return early; the flag is the only thing changed, and nothing is
            // released.
            if (Disposed)
                return;
            Disposed = true;
        }

        public override void Resume()
        {
            new QueryContext()
                .OnQueryRequest((startQuery, failureQuery) =>
                {
                    // Starts the query with null in place of a list of product ids.
                    startQuery(null);
                })
                .OnSuccess(products =>
                {
                    Logger.Debug("no pending products");
                })
                .OnFailure(error =>
                {
                    // A failure is logged but does not throw or retry.
                    Logger.Debug("resumed.");
                })
                .Execute();
        }

        protected override void QueryProductsCore(List<string> productIds)
        {
        }

        public override Tuple<bool, string> IsBillingSupported()
        {
            // No platform check is made: the result is always (true, "").
            bool isSupport = true;
            string message = string.Empty;
            return Tuple.Create(isSupport, message);
        }

        protected override void PurchaseCore(PrePurchaseProduct prePurchaseProduct)
        {
        }

        protected override void FinishPurchaseCore(PurchasedProduct purchasedProduct)
        {
        }

        protected override void ReQueryProductsCore(string productId, Action<Product> completeReQuery)
        {
        }

        protected override void HandleFailurePurchasedRequestProduct(PurchasedProduct purchasedProduct)
        {
            // Matches on receipt equality, so a second failure carrying the same receipt as a
            // stored one is dropped. For example, two failures with receipt "r1" leave a single
            // entry.
            var failureProduct = FailurePurchasedRequestProducts.Find(product => product.Receipt == purchasedProduct.Receipt);
            if (null == failureProduct)
            {
                FailurePurchasedRequestProducts.Add(purchasedProduct);
            }
        }

        public override void RefreshReceipt()
        {
        }
    }
}
