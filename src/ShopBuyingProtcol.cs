/*
 * Drives one shop purchase from confirmation to result. Confirm opens a purchase dialog for
 * virtual merchandise, handing it the cost and callbacks, or goes straight to Buy for physical
 * merchandise. For a virtual item, Buy checks its status first and then asks the shop service to
 * buy it, passing one handler per failure reason. A physical item may first pass age and
 * permission dialogs before the platform billing purchase starts. Success paths show a completion
 * notice and then call buyingCallback; some failures call errorCallback once their dialog closes.
 */
using System;
using UnityEngine;

using DataModel;
using DataModel.ShopClasses;
using Jackpot.Billing;


public class ShopBuyingProtcol : IDisposable {

    /// <summary>
    /// Holds the merchandise as given, and the two fields below hold its casts. Dispose sets it to
    /// null, after which Confirm and Buy throw.
    /// </summary>
    IMerchandise product;
    /// <summary>
    /// Unit cost, passed to both the status check and the buy request.
    /// </summary>
    int previewCost;
    /// <summary>
    /// Guards Dispose so that a second call does nothing.
    /// </summary>
    bool isAlreadyDispose;    

    VirtualMerchandise virtualCommodity;
    PhysicalMerchandise physicalCommodity;

    /// <summary>
    /// Invoked through Finish after the completion notice; it may be null, in which case nothing
    /// runs.
    /// </summary>
    Action buyingCallback;
    /// <summary>
    /// Invoked through ErrorFinish after the dialogs for period end, purchase limit or billing
    /// error; it may be null.
    /// </summary>
    Action errorCallback;

    public ShopBuyingProtcol(IMerchandise product, int previewCost
                             , Action buyingCallback = null, Action errorCallback = null) {
        this.product = product;
        // The as cast yields null on a type mismatch. A product of neither type leaves both fields
        // null, and then Confirm and Buy do nothing.
        virtualCommodity = product as VirtualMerchandise;
        physicalCommodity = product as PhysicalMerchandise;
        this.previewCost = previewCost;
        this.buyingCallback = buyingCallback;
        this.errorCallback = errorCallback;
    }


    public int PreviewCost {
        get { return previewCost; }
    }

    public void Confirm() {

        if (product == null) {
            // A null product here also covers a disposed instance, because Dispose clears it.
            throw new Exception("product is null..");
        }

        if (virtualCommodity != null) {

            // Virtual goods get a purchase dialog. It is set up, once its object is loaded, with
            // this object's cost and both callbacks.
            UISceneManager.Instance.AddScreen("Prefabs/Shop/ShopPurchaseDialog"
                                              , new TransitionDialog()
                                              , Daughters.CategoryEnum.Shop
                                              , delegate (GameObject go) {
                ShopPurchaseDialog dialog = go.GetComponent<ShopPurchaseDialog>();
                dialog.Setup(virtualCommodity, previewCost, buyingCallback, errorCallback);
            }, false, false);
        }
        else if (physicalCommodity != null) {
            Buy();
        }
    }


    public void Buy() {
                
        if (product == null) {
            throw new Exception("product is null..");
        }
        
        if (virtualCommodity != null) {
            // Quantity of one; it also scales the shortfall shown in the money-shortage message.
            int total = 1;

            // Only OK sends a buy request. Every other listed status shows its dialog without
            // calling Buy, and a status not listed in the switch does nothing.
            BuyStatus checkStatus = Model.Instance.D.ShopService.GetStatusBuy(virtualCommodity.product.ID, previewCost, 1);
            string text = null;
            switch (checkStatus) {
            case BuyStatus.OK:
                // Every handler passed below stops this indicator, and the success handler does so
                // through ShowNotification.
                UISceneManager.StartIndicator(true);

                Model.Instance.D.ShopService.Buy(virtualCommodity.product.ID, previewCost, total
                                                 , BuyVirtualComplete
                                                 , OnOutOfPeriod
                                                 , OnNotInAlliance
                                                 , OnNotMasterOfAlliance
                                                 , OnDuplicatedEmblems
                                                 , OnEmblemNotExchangable
                                                 , OnAlliancePointNotEnough
                                                 , OnInPurchaseLimit
                                                 , OnProofPointNotEnough
                                                 );
                break;
            case BuyStatus.MONEY_NOT_ENOUGH:
                text = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_SHORTAGE_GEM_DES");
                // The placeholder receives the shortfall. With cost 300, quantity 1 and 120 in
                // virtual money, the message shows 180.
                text = string.Format(text, previewCost*total - Model.Instance.D.PlayerService.VirtualMoney);

                SimpleBuyingDialog.ShowVirtualMoney(text, null, null, null);
                break;
            case BuyStatus.SOCIAL_POINT_NOT_ENOUGH:
                text = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_SHORTAGE_ALLIANCE_POINT_DES");
                
                // Closing this dialog does nothing further, and neither callback runs.
                UICommonDialog.Show(text, UICommonDialog.ButtonType.Positive, delegate (UICommonDialog.ButtonType t) {}, true);
                break;
            // These statuses reuse the same handlers that the service is given for those failures.
            case BuyStatus.PROOF_POINT_NOT_ENOUGH: OnProofPointNotEnough(); break;
            case BuyStatus.ALLIANCE_POINT_NOT_ENOUGH: OnAlliancePointNotEnough(); break;
            case BuyStatus.END_OF_PERIOD: OnOutOfPeriod(); break;
            }   
        }
        else if (physicalCommodity != null) {

            // Physical goods go through the age dialogs only when the player service requires
            // them; otherwise billing starts right away.
            if (Model.Instance.D.PlayerService.IsAdultConfirmRequired) {
                ConfirmIsAdult();
            }
            else {
                StartPurchase();
            }
        }
    }


    void ConfirmIsAdult() {
        // Positive moves on to the permission question. Any other button sets PersonData.IsAdult
        // and starts the purchase. The final delegate removes the current screen.
        UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_CONFIRM_IS_ADULT_DES"),
                            Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_CONFIRM_IS_ADULT_YES"),
                            Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_CONFIRM_IS_ADULT_NO"),
                            null,
                            UICommonDialog.ButtonType.Positive | UICommonDialog.ButtonType.Negative,
                            delegate(UICommonDialog.ButtonType t) {
                                if (t == UICommonDialog.ButtonType.Positive) {
                                    ConfirmIsPermitted();
                                } else {
                                    Model.Instance.D.PersonData.IsAdult = true;
                                    StartPurchase();
                                }},
                            true,
                            null,
                            delegate() {
                                UISceneManager.Instance.RemoveScreen(false);
                            });
    }


    void ConfirmIsPermitted() {
        UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_CONFIRM_IS_PERMITTED_DES"),
                            Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_CONFIRM_IS_PERMITTED_YES"),
                            Model.Instance.D.UIDicMapping.Get("SHOP_DIALOG_CONFIRM_IS_PERMITTED_NO"),
                            null,
                            UICommonDialog.ButtonType.Positive | UICommonDialog.ButtonType.Negative,
                            delegate(UICommonDialog.ButtonType t) {
                                // Positive starts the purchase. Otherwise a notice is shown,
                                // nothing is bought, and no callback runs.
                                if (t == UICommonDialog.ButtonType.Positive) {
                                    StartPurchase();
                                } else {
                                    UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("ERROR_DIALOG_PURCHASE_PERMITTION_REQUIRED"),
                                                        UICommonDialog.ButtonStyle.Positive,
                                                        Model.Instance.D.UIDicMapping.Get("ERROR_DIALOG_PURCHASE_PERMITTION_REQUIRED_OK"),
                                                        delegate(int type) {},
                                                        true);
                                }
                            },
                            true);
    }
    

    void StartPurchase() {
        // Without billing support, or with a null at any level of the product chain, this returns
        // with no indicator, dialog or callback.
        if(BillingService.Instance.IsBillingSupported()) {

            if (physicalCommodity == null || physicalCommodity.product == null || physicalCommodity.product.Product == null) {
                return;
            }

            UISceneManager.StartIndicator(true);
            // The purchase command reports back through BuyPurchaseComplete or OnPurchaseError,
            // and each of them stops the indicator.
            DefaultPurchaseCommand.Instance.Purchase(physicalCommodity.product.Product, BuyPurchaseComplete, OnPurchaseError);
        }
    }

    void BuyVirtualComplete(BuyResponse response) {   
        ShowNotification();
    }

    void BuyPurchaseComplete() {        
        ShowNotification();
    }

    /// <summary>
    /// Shared success path for virtual and billing purchases. It picks the completion text key by
    /// category, and for the two point categories it also refreshes the point bar with the current
    /// balance.
    /// </summary>
    void ShowNotification() {
        UISceneManager.StopIndicator();

        // Stays empty for a category the switch does not list.
        string text = string.Empty;
        switch (product.Category) {
        case ShopBase.CategoryType.Gem:      text = "SHOP_DIALOG_COMPLETE_BUY_GEM_DES"; break;
        case ShopBase.CategoryType.Item:     text = "SHOP_DIALOG_COMPLETE_BUY_ITEM_DES"; break;
        case ShopBase.CategoryType.Point:
                                             text = "SHOP_DIALOG_COMPLETE_EXCHANGE_DES";
                                             ShopPointBar.Refresh(Model.Instance.D.AllianceService.MyAlliance.CurrentAlliancePoint);
                                             break;
        case ShopBase.CategoryType.Sale:     text = "SHOP_DIALOG_COMPLETE_BUY_SALE_DES"; break;
        case ShopBase.CategoryType.ProofPoint:
                                             text = "SHOP_DIALOG_COMPLETE_EXCHANGE_DES";
                                             ShopPointBar.Refresh(Model.Instance.D.PlayerService.ProofPoint);
                                             break;
        }

        // Finish is passed as the notice's callback; Finish is where buyingCallback runs.
        UISceneManager.Instance.ShowNotificationText(text, Finish, true);
        UISceneManager.Instance.ResourcesUI.RefreshLabels();
    }

    void Finish()   {

        if( null==buyingCallback ) {
            return;
        }

        buyingCallback();
    }

    void ErrorFinish()   {

        if( null==errorCallback ) {
            return;
        }

        errorCallback();
    }

    /// <summary>
    /// Only this handler, OnInPurchaseLimit and OnPurchaseError call errorCallback, through
    /// ErrorFinish, when their dialog closes. The other failure handlers close without any
    /// callback.
    /// </summary>
    void OnOutOfPeriod() {
        UISceneManager.StopIndicator();

        var text = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_DIALOG_EVENT_ENDED_DES");
        var close = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_DIALOG_EVENT_ENDED_OK");

        UICommonDialog.Show(text, UICommonDialog.ButtonStyle.Positive, close, 
                            delegate (int t) { ErrorFinish(); }, true);
    }

    void OnInPurchaseLimit() {
        UISceneManager.StopIndicator();

        var text = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_DIALOG_CANT_BUY_LIMIT_ITEM_DES");
        var close = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_DIALOG_CANT_BUY_LIMIT_ITEM_OK");

        UICommonDialog.Show(text, UICommonDialog.ButtonStyle.Positive, close, 
                            delegate (int t) { ErrorFinish(); }, true);
    }

    void OnNotInAlliance() {
        UISceneManager.StopIndicator();

        var text = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_DIALOG_NOT_ALLIANCE_DES");
        var close = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_DIALOG_NOT_ALLIANCE_OK");
        
        UICommonDialog.Show(text, UICommonDialog.ButtonStyle.Positive, close, 
                            delegate (int t) { }, true);
    }

    void OnNotMasterOfAlliance() {
        UISceneManager.StopIndicator();

        var text = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_DIALOG_NOT_ALLIANCE_MASTER_DES");
        var close = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_DIALOG_NOT_ALLIANCE_MASTER_OK");
        
        UICommonDialog.Show(text, UICommonDialog.ButtonStyle.Positive, close, 
                            delegate (int t) { }, true);
    }

    void OnDuplicatedEmblems() {
        UISceneManager.StopIndicator();

        var text = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_DIALOG_DUPLICATE_ALLIANCE_DES");
        var close = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_DIALOG_DUPLICATE_ALLIANCE_OK");
        
        UICommonDialog.Show(text, UICommonDialog.ButtonStyle.Positive, close, 
                            delegate (int t) { }, true);
    }

    void OnEmblemNotExchangable() {
        UISceneManager.StopIndicator();

        var text = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_DIALOG_CANT_CHANGE_EMBLEM_DES");
        var close = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_DIALOG_CANT_CHANGE_EMBLEM_OK");
        
        UICommonDialog.Show(text, UICommonDialog.ButtonStyle.Positive, close, 
                            delegate (int t) { }, true);
    }

    void OnAlliancePointNotEnough() {
        UISceneManager.StopIndicator();

        var text = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_SHORTAGE_ALLIANCE_POINT_DES");
        var close = Model.Instance.D.UIDicMapping.Get("SHOP_ERROR_SHORTAGE_ALLIANCE_POINT_OK");
        
        UICommonDialog.Show(text, UICommonDialog.ButtonStyle.Positive, close, 
                            delegate (int t) { }, true);
    }

    /// <summary>
    /// Unlike the others, this handler reads its texts through DMUtility and passes no close
    /// delegate.
    /// </summary>
    void OnProofPointNotEnough() {
        UISceneManager.StopIndicator();

        var text = DMUtility.GetDicMappedString("SHOP_ERROR_DIALOG_HERO_TESTAMENT_CANT_BUY_DES");
        var close = DMUtility.GetDicMappedString("SHOP_ERROR_DIALOG_HERO_TESTAMENT_CANT_BUY_DES_NO");
        
        UICommonDialog.Show(text, UICommonDialog.ButtonStyle.Positive, close, null, true);
    }

    void OnPurchaseError(PurchaseError error) {
        UISceneManager.StopIndicator();

        string message = null;
        string okButtonTitle = null;

        // A fixed code shown in every purchase error message, whichever branch below is taken.
        int code = 1021;

        // The checks run in order and the first flag that matches picks the texts. For example, an
        // error that is both cancelled and deferred shows the cancel text.
        if (error.IsCancelled)
        {
            message        = DataModelImplements.G.uiDicMapping.Get("SHOP_PURCHASE_CANCEL");
            okButtonTitle  = DataModelImplements.G.uiDicMapping.Get("SHOP_PURCHASE_CANCEL_OK");
        }
        else if (error.IsBillingNotSupported)
        {
            message        = DataModelImplements.G.uiDicMapping.Get("SHOP_PURCHASE_NOT_SUPPORTED");
            okButtonTitle  = DataModelImplements.G.uiDicMapping.Get("SHOP_PURCHASE_NOT_SUPPORTED_OK");
        }
        else if (error.IsDeferredOnPlatformPurchase)
        {
            message        = DataModelImplements.G.uiDicMapping.Get("SHOP_PURCHASE_WAITING_FOR_PERMISSION");
            okButtonTitle  = DataModelImplements.G.uiDicMapping.Get("SHOP_PURCHASE_WAITING_FOR_PERMISSION_OK");
        }
        else if (error.IsMaintenanceAppServer)
        {
            message        = DataModelImplements.G.uiDicMapping.Get("ERROR_DIALOG_PURCHASE_MAINTENANCE");
            okButtonTitle  = DataModelImplements.G.uiDicMapping.Get("ERROR_DIALOG_PURCHASE_MAINTENANCE_OK");
        }
        else if (error.IsFailedOnRefreshReceipt)
        {
            message        = DataModelImplements.G.uiDicMapping.Get("SHOP_ERROR_RECEIPT_REFRESH_FAIL_DES");
            okButtonTitle  = DataModelImplements.G.uiDicMapping.Get("SHOP_ERROR_RECEIPT_REFRESH_FAIL_OK");
        }
        else
        {
            message        = DataModelImplements.G.uiDicMapping.Get("ERROR_DIALOG_PURCHASE_FAILURE");
            okButtonTitle  = DataModelImplements.G.uiDicMapping.Get("ERROR_DIALOG_PURCHASE_FAILURE_RELOAD");
        }
        
        // Builds the message, a newline, then the localized error-code label and the code.
        string text = string.Format("{0}\n {1}: {2}", message, Model.Instance.D.UIDicMapping.Get("ERROR_DIALOG_ERROR_CODE"), code);
        
        // If either lookup gave null, the overload that takes a button type is used, so no custom
        // button title is needed. Both paths call ErrorFinish on close.
        if(null!= message && null!= okButtonTitle)
        {
            UICommonDialog.Show(text, UICommonDialog.ButtonStyle.Positive, okButtonTitle, delegate (int type) { ErrorFinish(); }, true);
        }
        else
        {
            UICommonDialog.Show(text, UICommonDialog.ButtonType.Positive, delegate (UICommonDialog.ButtonType type) { ErrorFinish(); }, true);
        }
    }

    /// <summary>
    /// Later calls return at once because of the flag. The first call clears product and stops the
    /// indicator even if no purchase is running.
    /// </summary>
    public void Dispose() {

        if( isAlreadyDispose ) {
            return;
        }
        isAlreadyDispose = true;

        product = null;
        
        UISceneManager.StopIndicator();
    }
}
