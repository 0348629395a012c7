/**
 *  @file   PurchaseCommandBase.cs
 */

using System;
using Jackpot;
using Jackpot.Billing;
using Sisters;
using DataModel;
using DataModelRemote;

/// <summary>
/// Shared purchase callbacks handed to BillingService: a pre-purchase step, server verification of
/// the completed purchase, success and failure handling, and the decision whether to retry a
/// receipt refresh. Subclasses override them as needed.
/// </summary>
public abstract class PurchaseCommandBase
{
	protected ILogger logger;

	public PurchaseCommandBase() {
		logger = Logger.Get<PurchaseCommandBase>();
	}

	/// <summary>
	/// Prepurchase request.
	/// </summary>
	protected virtual void PrePurchaseRequest(PrePurchaseProduct prePurchaseProduct, Action<PrePurchaseProduct> startPurchase, Action<PurchaseError> failurePrePurchase) {
		// On Android a payload is first fetched from the server and stored on the pre-purchase
		// product before the purchase starts. Other platforms start the purchase at once.
		if (Platform.IsAndroid()) {
			DataModelImplements.G.googlePurchaseServiceRemote.PrePurchase(new GooglePrePurchaseRequest(), (response) => {
				prePurchaseProduct.Payload = response.payload;
				startPurchase (prePurchaseProduct);
			});
		}
		else {
			startPurchase (prePurchaseProduct);
		}
	}

	protected virtual void PurchasedRequest(PurchasedProduct purchasedProduct, Action<PurchasedProduct> finishPurchase, Action<PurchaseError> failurePurchasedRequest) 
	{
		//  エディターの処理のみ, resumeの時にリトライされることなく処理を完了してしまうため決済完了させる処理を追加.
		if (Platform.IsEditor()) {
			finishPurchase(purchasedProduct);
			return;
		}
		/// 特殊な事情により、xxxServiceRemote経由では動かないため、こちらを使用する
		if (Platform.IsIos()) {
			DataModelImplements.G.purchaseService.ApplePurchase(
				purchasedProduct.Receipt, purchasedProduct.TransactionId,
				(AppStoreResult response) => {
					// A receipt the server has already processed also counts as finished, so a
					// replayed transaction still completes on the client.
					if(response.result_code == StoreResultCode.processed_successfully || response.result_code == StoreResultCode.already_processed) {
                        finishPurchase(purchasedProduct);
                    } else {
                        // Any other result code is converted to PurchasedResponseKind by its
                        // numeric value, so the two enums must keep matching numbers.
                        PurchasedResponseKind responseKind = (PurchasedResponseKind)response.result_code;
                        PurchaseError purchaseError = PurchaseError.FailedOnPurchasedRequest(purchasedProduct.Id, response.message, responseKind);
                        failurePurchasedRequest(purchaseError);
                    }
				}, 
				() => {
					PurchaseError purchaseError = PurchaseError.FailedOnPurchasedRequest(purchasedProduct.Id, "Apple purchased Server Request Error.");
					failurePurchasedRequest(purchaseError);
				}
			);
		}
		else {
			// Android and every other non-iOS platform verify the signed data and signature
			// instead.
			DataModelImplements.G.purchaseService.GooglePurchase(
				purchasedProduct.SignedData, purchasedProduct.Signature,
				() => {
					finishPurchase(purchasedProduct);
				}, 
				() => {
					PurchaseError purchaseError = PurchaseError.FailedOnPurchasedRequest(purchasedProduct.Id, "Google purchased Server Request Error.");
					failurePurchasedRequest(purchaseError);
				}
			);
		}
	}

	protected virtual void SuccessPurchase(Product product) {
		// Labels are refreshed only when the scene UI exists, so no UI is needed for a purchase to
		// complete.
		if(UISceneManager.Instance != null && UISceneManager.Instance.ResourcesUI != null) {
			UISceneManager.Instance.ResourcesUI.RefreshLabels();
		}
		// Analytics purchase events are sent only in release builds outside review mode, and Price
		// is parsed as a double for them.
		if(!Model.Instance.IsReview && AppConfig.IsReleaseBuild) {
			//  Tenjin
			Tenjin.getInstance("YOUR_TENJIN_API_KEY").Transaction(product.Id, product.CurrencyCode, 1, double.Parse(product.Price));
			//  Party Track
			Partytrack.sendPayment(product.Id, 1, product.CurrencyCode, double.Parse(product.Price));
		}
		logger.Debug(String.Format("Success Purchase: {0}", product.Id));
	}

	protected virtual void FailurePurchase(PurchaseError error) {
		logger.Debug(String.Format("PurchaseCommands:FailurePurchase"));
		// Deferred purchases and server verification failures are logged separately; every other
		// error is logged with its full text.
		if (error.IsDeferredOnPlatformPurchase) {
			logger.Debug(String.Format("Deferred Purchase: {0}", error.ProductId));
		} else if (error.IsFailedOnPurchasedRequest) {
			if (error.PurchasedResponseKind == PurchasedResponseKind.ReceiptOutOfDate) {
				logger.Debug("PurchaseCommands-ReceiptOutOfDate: {0}", error.ProductId);
			}
			else {
				logger.Debug("PurchaseCommands-RequestFail: {0}", error.ProductId);
			}
		}
		else {
			logger.Debug(String.Format("Failure Purchase: {0}", error.ToString()));
		}
	}

	protected virtual void RefreshReceipt(PurchasedProduct purchasedProduct, Action refreshReceipt, Action cancelRefreshReceipt) {
		// In the editor this does nothing and calls neither callback. Elsewhere, with a maximum of
		// 3, counts 0 to 2 refresh and a count of 3 cancels.
		if (!Platform.IsEditor()) {
			logger.Debug(String.Format("PurchaseCommands-RefreshReceipt: {0}", purchasedProduct.Id));
			if (purchasedProduct.RetryRefreshReceiptCount < Config.MaxRetryRefreshReceiptCount) {
				refreshReceipt();
			}
			else {
				cancelRefreshReceipt();
			}
		}
	}

	protected virtual void ConfirmRefreshReceipt (Action refreshReceipt, Action cancelRefreshReceipt)
	{
		// This only logs; neither callback is called here.
		logger.Debug("PurchaseCommands-ConfirmRefreshReceipt.");
	}
}
