/*
 * Google purchase calls on top of G.CallAPI. PrePurchase posts no parameters to
 * /google/pre_purchase and passes no error handlers. Purchase posts the signed data and signature
 * to /google/purchase with the caller's handlers. Both wrap the returned dictionary in the
 * matching response for the callback. Unlike the reward, secret-box and shop-buy calls, they call
 * G.CallAPI directly rather than after an interior save.
 */
using System;
using System.Collections.Generic;

using Sisters;
using DataModel;
using DataModelRemote;
using DataModelImplements;

namespace DataModelRemoteImplements
{
	public class GooglePurchaseServiceRemote : IGooglePurchaseServiceRemote
	{
		public GooglePurchaseServiceRemote () {
		}
		public void PrePurchase (GooglePrePurchaseRequest request, Action<GooglePrePurchaseResponse> callback)
		{
			var requestParams = new Dictionary<string, string> {
			};
			G.CallAPI ("/google/pre_purchase", requestParams,
				(Dictionary<string, object> data) => {
					callback (new Sisters.GooglePrePurchaseResponse (data));
				}, null, true, false, true);
		}
		public void Purchase (GooglePurchaseRequest request, Action<Sisters.GooglePurchaseResponse> callback,
			Dictionary<Sisters.ErrorCode, Action> errorCallback)
		{
			var requestParams = new Dictionary<string, string> {
				{"signed_data", request.SignedData},
				{"signature", request.Signature}
			};
			G.CallAPI ("/google/purchase", requestParams,
				(Dictionary<string, object> data) => {
					callback (new Sisters.GooglePurchaseResponse (data));
				}, errorCallback, true, false, false);
		}
	}
}
