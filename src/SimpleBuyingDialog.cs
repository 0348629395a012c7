/*
 * Offers short purchase flows that spend game money. ShowResource opens the resource purchase
 * dialog, and confirming it runs BuyResource, which checks the player's status and then buys,
 * reports storage limits, or offers to buy more game money. ShowVirtualMoney asks whether to buy
 * game money and, on confirm, opens the gem shop through BuyVirtualMoney. Every result is passed
 * back through the optional callbacks; when a callback is null, that outcome is silently ignored.
 */
using UnityEngine;
using System;
using Sisters;
using DataModel;
using ResourceSet = DataModel.ResourceSet;

/// <summary>
///     通貨タイプなど指定されたアイテムを軽量に購入するためのダイアログを表示する機能を提供する
/// </summary>
public class SimpleBuyingDialog
{
    /// <summary>
    ///     リソース購入ダイアログを表示する
    /// </summary>
    /// <param name="resource">購入したいリソース</param>
    /// <param name="boughtResourceCallback">リソースを購入した時に呼ばれるコールバック</param>
    /// <param name="boughtVirtualMoneyCallback">ゲームマネーを購入した時に呼ばれるコールバック</param>
    /// <param name="cancelCallback">キャンセルした時に呼ばれるコールバック</param>
    /// <param name="isAutoDestory">自動で外すフラグ</param>
    public static void ShowResource(
        ResourceSet resource,
        Action boughtResourceCallback,
        Action boughtVirtualMoneyCallback = null,
        Action cancelCallback = null,
        bool isAutoDestory = true)
    {
        // The dictionary text is formatted with the total cost as the first argument and the
        // resource total from sum() as the second.
        string message = Model.Instance.D.UIDicMapping.Get("COMMON_DIALOG_CONFIRM_LIGHT_BUY_RESOURCE_DES");
        message = string.Format(message, resource.TotalBuyingCost, resource.sum());
        ShowResource(message, resource, boughtResourceCallback, boughtVirtualMoneyCallback, cancelCallback, isAutoDestory);
    }

    public static void ShowResource(
        string message,
        ResourceSet resource,
        Action boughtResourceCallback,
        Action boughtVirtualMoneyCallback = null,
        Action cancelCallback = null,
        bool isAutoDestory = true)
    {
        // The dialog prefab is added as a screen, and the purchase dialog is set up in the load
        // callback with the resource, its cost and the player's current game money.
        UISceneManager.Instance.AddScreen(
            "Prefabs/SceneHome/UI/ResourcePurchaseDialog",
            new TransitionDialog(),
            Daughters.CategoryEnum.Common,
            delegate(GameObject go) {

            var purchaseDialog = go.GetComponent<ResourcePurchaseDialog>();
            purchaseDialog.Init(
                DMUtility.GetDicMappedString("CITY_BUILDING_CONFIRM_ADD_MULTI_BUILD_CAPACITY_MENU"),
                DMUtility.GetDicMappedString("COMMON_DIALOG_EASY_BUY_RESOURCE_DES"),
                resource,
                resource.TotalBuyingCost,
                Model.Instance.D.PlayerService.VirtualMoney,
                delegate {
                    // The purchase status is checked only when the player confirms, so it reflects
                    // the state at that moment.
                    BuyResource(resource, boughtResourceCallback, boughtVirtualMoneyCallback, cancelCallback);
                },
                false);

            }, false, false);
    }

    /// <summary>
    ///     ゲームマネー購入ダイヤログを表示
    /// </summary>
    /// <param name="cost">購入したいコスト</param>
    /// <param name="boughtVirtualMoneyCallback">ゲームマネーを購入した時に呼ばれるコールバック</param>
    /// <param name="cancelCallback">キャンセルした時に呼ばれるコールバック</param>
    /// <param name="cancelDialogCallback">キャンセルダイヤログのキャンセルボタンを押した時に呼ばれるコールバック</param>
    public static void ShowVirtualMoney(
        int cost,
        Action boughtVirtualMoneyCallback = null,
        Action cancelCallback = null,
        Action cancelDialogCallback = null)
    {
        string message = Model.Instance.D.UIDicMapping.Get("COMMON_DIALOG_CONFIRM_LIGHT_BUY_GEM_DES");
        // The message shows the shortfall. Example: a cost of 500 with 320 game money on hand
        // gives 180.
        message = string.Format(message, cost - Model.Instance.D.PlayerService.VirtualMoney);
        ShowVirtualMoney(message, boughtVirtualMoneyCallback, cancelCallback, cancelDialogCallback);
    }

    public static void ShowVirtualMoney(
        string message,
        Action boughtVirtualMoneyCallback = null,
        Action cancelCallback = null,
        Action cancelDialogCallback = null)
    {
        UICommonDialog.Show(
                message,
                UICommonDialog.ButtonStyle.Negative,
                DMUtility.GetDicMappedString("COMMON_DIALOG_CONFIRM_LIGHT_BUY_GEM_NO"),
                UICommonDialog.ButtonStyle.Positive,
                DMUtility.GetDicMappedString("COMMON_DIALOG_CONFIRM_LIGHT_BUY_GEM_OK"),
                delegate(int type) {

                    // A result of 1 is the positive (OK) button and leads to the shop; any other
                    // result counts as cancelling this dialog.
                    if (type == 1)
                    {
                        BuyVirtualMoney(boughtVirtualMoneyCallback, cancelCallback);
                    }
                    else
                    {
                        if (cancelDialogCallback != null)
                        {
                            cancelDialogCallback();
                        }
                    }
                });
    }

    private static void BuyResource(
        ResourceSet resource,
        Action boughtResourceCallback,
        Action boughtVirtualMoneyCallback = null,
        Action cancelCallback = null)
    {
        // The player service decides whether the purchase is possible; the outcome is only shown
        // to the player, and nothing is bought in this step.
        BuyResourceStatus status = Model.Instance.D.PlayerService.GetStatusBuyResource(resource);

        switch (status)
        {
            // ストレージによって購入できない
            case BuyResourceStatus.NOT_AVAILABLE:
            // Both storage-related statuses show the same storehouse upgrade message, with a
            // callback that does nothing.
            case BuyResourceStatus.CAPACITY_OVER:
                UICommonDialog.Show(
                    DMUtility.GetDicMappedString("COMMON_DIALOG_ERROR_LIGHT_BUY_STOREHOUSE_UPGRADE_DES"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("COMMON_DIALOG_ERROR_LIGHT_BUY_STOREHOUSE_UPGRADE_OK"),
                    delegate(int type) { });
                break;

            // 金が足りない
            case BuyResourceStatus.INOUGH_MONEY:
                // Without enough game money the player is offered the shop; choosing the negative
                // button ends the flow without calling any callback.
                UICommonDialog.Show(
                    DMUtility.GetDicMappedString("COMMON_DIALOG_CONFIRM_LIGHT_BUY_GEM_DES"),
                    UICommonDialog.ButtonStyle.Negative,
                    DMUtility.GetDicMappedString("COMMON_DIALOG_CONFIRM_LIGHT_BUY_GEM_NO"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("COMMON_DIALOG_CONFIRM_LIGHT_BUY_GEM_OK"),
                    delegate(int type) {

                        if (type == 1)
                        {
                            BuyVirtualMoney(boughtVirtualMoneyCallback, cancelCallback);
                        }
                    });
                break;

            // A status that none of these cases handles leaves the flow silent.
            case BuyResourceStatus.AVAILABLE:
                // リソース購入
                Model.Instance.D.PlayerService.BuyResource(resource);
                // リソースカウント再描画
                UISceneManager.Instance.ResourcesUI.RefreshLabels();

                // boughtResourceCallback runs from the notification's callback, after the resource
                // has been bought and the labels refreshed.
                UISceneManager.Instance.ShowNotificationText(
                    "COMMON_DIALOG_COMPLETE_LIGHT_BUY_RESOURCE_DES",
                    delegate() {
                        if (boughtResourceCallback != null) {
                            boughtResourceCallback();
                        }
                    }, true);
                break;
        }
    }

    public static void BuyVirtualMoney(
        Action boughtCallback,
        Action cancelCallback,
        Action errorCallback = null)
    {
        // Opens the shop on its gem category; the three callbacks are passed straight through.
        ShopBase.ShowSimple(boughtCallback, cancelCallback, errorCallback, ShopBase.CategoryType.Gem);
    }

}
