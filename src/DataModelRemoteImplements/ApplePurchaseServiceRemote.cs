/*
 * Sends an Apple receipt and target transaction id to /apple/purchase. The returned dictionary is
 * wrapped in an ApplePurchaseResponse for the callback. The caller's errorCallback is passed to
 * G.CallAPI unchanged.
 */
using System;
using System.Collections.Generic;

using DataModel;
using DataModelRemote;
using DataModelImplements;

namespace DataModelRemoteImplements
{
	public class ApplePurchaseServiceRemote : IApplePurchaseServiceRemote
	{
		public ApplePurchaseServiceRemote () {
		}
		public void Purchase (ApplePurchaseRequest request, Action<Sisters.ApplePurchaseResponse> callback,
			Dictionary<Sisters.ErrorCode, Action> errorCallback)
		{
			var requestParams = new Dictionary<string, string> {
				{"receipt", request.Receipt},
				{"target_transaction_id", request.TargetTransactionId}
			};
			G.CallAPI ("/apple/purchase", requestParams,
				(Dictionary<string, object> data) => {
					callback (new Sisters.ApplePurchaseResponse (data));
				}, errorCallback, true, false, false);
		}
	}
}
