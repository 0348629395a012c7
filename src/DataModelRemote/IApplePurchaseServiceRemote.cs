/*
 * Declares a single purchase call that sends an ApplePurchaseRequest and reports through a
 * response callback or per-ErrorCode handlers.
 */
using System;
using System.Collections.Generic;
using Sisters;

namespace DataModelRemote
{
    public interface IApplePurchaseServiceRemote
    {
        void Purchase(ApplePurchaseRequest request, Action<ApplePurchaseResponse> callback, Dictionary<ErrorCode, Action> errorCallback);
    }
}
