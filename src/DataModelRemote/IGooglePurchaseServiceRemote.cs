/*
 * Declares the Google purchase calls: a pre-purchase step and the purchase itself.
 */
using System;
using Sisters;

namespace DataModelRemote
{
    public interface IGooglePurchaseServiceRemote
    {
        void PrePurchase(GooglePrePurchaseRequest request, Action<GooglePrePurchaseResponse> callback);
        /// <summary>
        /// Only Purchase takes an error dictionary, written here with fully qualified type names.
        /// </summary>
        void Purchase(GooglePurchaseRequest request, Action<GooglePurchaseResponse> callback, System.Collections.Generic.Dictionary<Sisters.ErrorCode, System.Action> errorCallback);
    }
}
