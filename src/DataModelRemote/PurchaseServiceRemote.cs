/*
 * Google purchase contract plus request objects for Apple and Google purchases. Google has a
 * pre-purchase call, whose request carries nothing, and a purchase call that sends the signed data
 * and its signature. An Apple purchase sends the receipt and the target transaction id.
 */
using System;
using System.Collections.Generic;
using Sisters;
using DataModel;

namespace DataModelRemote
{

	public interface IGooglePurchaseServiceRemote
	{
		void PrePurchase(GooglePrePurchaseRequest request, Action<GooglePrePurchaseResponse> callback);
		void Purchase(GooglePurchaseRequest request, Action<GooglePurchaseResponse> callback,
			Dictionary<ErrorCode, Action> errorCallback);
	}

	public class ApplePurchaseRequest
	{
		public readonly string Receipt;
		public readonly string TargetTransactionId;
		public ApplePurchaseRequest(string receipt, string targetTransactionId)
		{
			Receipt = receipt;
			TargetTransactionId = targetTransactionId;
		}
	}

	public class GooglePrePurchaseRequest
	{
	}

	public class GooglePurchaseRequest
	{
		public readonly string SignedData;
		public readonly string Signature;
		public GooglePurchaseRequest(string signedData, string signature)
		{
			SignedData = signedData;
			Signature = signature;
		}
	}
}
