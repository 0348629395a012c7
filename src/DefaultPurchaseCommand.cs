/**
 *  @file   DefaultPurchaseCommand.cs
 *  @brief  決済系のコマンドを実行するクラスです.
 */

using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Jackpot.Billing;
using Sisters;
using UnityEngine;

/// <summary>
/// Singleton purchase command that connects the shared BillingService to the base-class callbacks.
/// It saves data before each purchase, lists the purchasable products for the running store, and
/// asks the player before retrying a receipt refresh.
/// </summary>
public class DefaultPurchaseCommand : PurchaseCommandBase
{
	const string ApplicationCacheKey = "BillingCommands";

	private DefaultPurchaseCommand() {
		// BillingService is initialized only once, so later instances reuse the callbacks
		// registered by the first one.
		if(!BillingService.Instance.IsInitialized) {
			BillingService.Instance.Initialize(
				PrePurchaseRequest,
				PurchasedRequest,
				SuccessPurchase,
				FailurePurchase,
				RefreshReceipt,
				null
			);
		}
	}

	public static DefaultPurchaseCommand Instance {
		get {
			// The cached instance is replaced whenever billing is reported unsupported, so in that
			// case every access builds a fresh object.
			if(!ApplicationCache.Instance.Contains(ApplicationCacheKey) || !BillingService.Instance.IsBillingSupported()) {
				var instance = new DefaultPurchaseCommand();
				ApplicationCache.Instance.Set(ApplicationCacheKey, instance);
			}
			return ApplicationCache.Instance.Get<DefaultPurchaseCommand>(ApplicationCacheKey);
		}
	}

	public void Purchase(Product selected, Action OnSuccess, Action<Jackpot.Billing.PurchaseError> OnFail) {
		// The purchase flow runs only from the save callback, after all data is saved. The
		// per-call success and failure handlers first run the shared SuccessPurchase or
		// FailurePurchase, then the caller's action.
		Action action = delegate() {
			var context = new PurchaseContext(selected);
			context.OnSuccessPurchase(
				(p) => {
                    this.SuccessPurchase(p);
					OnSuccess();
				})
				.OnFailurePurchase(
					(e) => {
	                    this.FailurePurchase(e);
						OnFail(e);
					})
	            .OnPurchasedRequest(PurchasedRequest)
				.OnRefreshReceipt(RefreshReceipt)
				.Execute();
		};
		//  大事な処理なので、行う処理の前に全データをセーブいたします.
		DataModelImplements.G.interiorServiceRemote.Save(action, false); 
	}

	public void Resume() {
		BillingService.Instance.Resume();
	}

    public void FinishPendingTransactions() {
        var productIds = new List<string>();
		// Only Google product masters are collected, whatever the platform.
		foreach (GoogleProductMaster master in DataModelImplements.G.purchaseMRepos.GetGoogleProductMasters()) {
			productIds.Add(master.product_id);
		}
        GoogleInAppBilling.QueryInventory(productIds.ToArray());
    }

	public void GetProductList(Action<IList<PurchaseProduct>> OnSuccess, FailureQueryDelegate OnFailure) {
        var saleProduct = new Dictionary<int, string>();
        if(Platform.IsAndroid()) {
            // Maps sale product id to store product id for the sales current at Clock.Now,
            // skipping sales that have no store product. A repeated sale_product_id would make
            // Dictionary.Add throw. On platforms other than Android and iOS the map stays empty.
            foreach (var master in DataModelImplements.G.purchaseMRepos.GetGoogleSaleProductMasters(DataModelImplements.G.Clock.Now)) {
                var products = master.GoogleProduct;
                if(products == null) continue;
                saleProduct.Add(master.sale_product_id, products.product_id);
            }
        } else if(Platform.IsIos()) {
            foreach (var master in DataModelImplements.G.purchaseMRepos.GetAppleSaleProductMasters(DataModelImplements.G.Clock.Now)) {
                var products = master.AppleProduct;
                if(products == null) continue;
                saleProduct.Add(master.sale_product_id, products.product_id);
            }
        }
        // With nothing on sale, the store is not queried and the caller gets an empty list.
        if(saleProduct.Count == 0) {
            OnSuccess(new List<PurchaseProduct>());
            return;
        }
		new QueryContext()
			.OnQueryRequest(
				(startQuery, failureQueryRequest) => {
					// Several sales can share one store product, so the ids are de-duplicated
					// before the query.
					startQuery(new List<string>(saleProduct.Values.Distinct()));
				})
			.OnSuccess(
				(products) => {
					var list = new List<PurchaseProduct>();
                    // Each sale becomes its own wrapper, so sales 10 and 11 both on "gem_a" yield
                    // two entries with the same ID.
                    foreach (var pair in saleProduct) {
                        foreach (var product in products) {
                            if(product.Id == pair.Value) {
                                if(Platform.IsAndroid()) {
        							list.Add(new GooglePurchaseProduct(pair.Key, product));
                                } else {
        							list.Add(new ApplePurchaseProduct(pair.Key, product));
                                }
                            }
						}
					}

                    //  マスターデータのソート
					List<PurchaseProduct> results = new List<PurchaseProduct>();
                    // Results follow the order of the product masters. A wrapper whose ID has no
                    // master is dropped, and a wrapper matched by several masters is added once
                    // per match.
                    if(Platform.IsAndroid()) {
						IList<GoogleProductMaster> masters = DataModelImplements.G.purchaseMRepos.GetGoogleProductMasters();
						for (int i = 0, max1 = masters.Count; i < max1; i++) {
							for (int j = 0, max2 = list.Count; j < max2; j++) {
								if(masters[i].product_id == list[j].ID) {
									results.Add(list[j]);
								}
							}
						}
                    } else {
						IList<AppleProductMaster> masters = DataModelImplements.G.purchaseMRepos.GetAppleProductMasters();
						for (int i = 0, max1 = masters.Count; i < max1; i++) {
							for (int j = 0, max2 = list.Count; j < max2; j++) {
								if(masters[i].product_id == list[j].ID) {
									results.Add(list[j]);
								}
							}
						}
                    }

					OnSuccess(results);
				})
			.OnFailure(OnFailure)
			.Execute();
	}

	protected override void RefreshReceipt(PurchasedProduct purchasedProduct, Action refreshReceipt, Action cancelRefreshReceipt) {
		logger.Debug(String.Format("Context RefreshReceipt: {0}", purchasedProduct.Id));
		// Unlike the base class, this asks the player first and has no editor check. Once
		// RetryRefreshReceiptCount reaches the configured maximum, it cancels without asking.
		if (purchasedProduct.RetryRefreshReceiptCount < Config.MaxRetryRefreshReceiptCount) {
			ConfirmRefreshReceipt(refreshReceipt, cancelRefreshReceipt);
		} else {
			cancelRefreshReceipt();
		}
	}

	protected override void ConfirmRefreshReceipt (Action refreshReceipt, Action cancelRefreshReceipt)
	{
		logger.Debug("Context ConfirmRefreshReceipt.");
		// The loading indicator is hidden while the dialog is open and shown again only when the
		// player chooses to refresh; any other answer cancels.
		UISceneManager.StopIndicator();
		UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_RECEIPT_REFRESH_CONFIRM_DES"),
			                Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_RECEIPT_REFRESH_CONFIRM_OK"),
			                Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_RECEIPT_REFRESH_CONFIRM_NO"),
			                null,
			                UICommonDialog.ButtonType.Positive | UICommonDialog.ButtonType.Negative,
			                (t) => {
				if (t == UICommonDialog.ButtonType.Positive) {
					logger.Debug("refreshReceipt.");
					UISceneManager.StartIndicator(true);
					refreshReceipt();
				}
				else {
					logger.Debug("cancelRefreshReceipt.");
					cancelRefreshReceipt();
				}
			},
			true
		);
	}
}
