/*
 * Shows a confirmation dialog for buying the selected boost items, with their thumbnails and total
 * cost next to the player's current virtual money. Show pushes the prefab and, once it has loaded,
 * stores the caller's callbacks before Setup fills the labels and grids. OK runs the optional
 * validator, then a money pre-check, then the purchase request. Each purchase outcome either opens
 * the virtual-money dialog or removes this screen and runs a callback once the scene manager is
 * Idle again. Cancel and the back key remove the screen and call onCanceled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using UnityEngine;

/// <summary>
/// ブーストアイテム購入確認画面
/// </summary>
public class BoostItemBuyConfirmDialog : UISceneNode
{
    /// <summary>
    /// Thumbnails per inner grid: grid i owns itemThumbnails entries i*5 to i*5+4.
    /// </summary>
    const int OneGridItemNum = 5;
    [SerializeField] private UISmartGrid grid;
    [SerializeField] private UISmartGrid[] thumbnailGrids;
    [SerializeField] private BoostItemCtrl[] itemThumbnails;
    [SerializeField] private UILabel lCost;
    [SerializeField] private UILabelAOE lCurrent;
    [SerializeField] private GameObject goCancelBtn;
    [SerializeField] private GameObject goOkBtn;

    /// <summary>
    /// Sum of all selected items' prices, set in Setup; shown as the cost and passed to the
    /// virtual-money dialog when money runs short.
    /// </summary>
    private int allCost;
    private IList<IMyItem> buyItems;
    private Action onConfirmed;
    private Action onCanceled;
    private Action onBackFromGemShop;
    private Action onError;
    /// <summary>
    /// A null validator skips the check; returning false shows an error dialog and leaves this
    /// dialog open.
    /// </summary>
    private Func<bool> validateCanBuyBoostItem;

    /// <summary>
    /// 名称。
    /// </summary>
    public override string Name { get { return "BoostItemBuyConfirmDialog"; } }

    /// <summary>
    /// 属性。
    /// </summary>
    public override UISceneAttributes Attributes { get { return UISceneAttributes.StrongDialog; } }

    /// <summary>
    /// 表示。
    /// </summary>
    public static void Show(IList<IMyItem> selectedItems, Action onCanceled, Action onConfirmed, Action onBackFromGemShop, Action onError, Func<bool> validateCanBuyBoostItem)
    {
        // Fields are set on the loaded instance before Setup runs, so every handler below reads
        // callbacks supplied here.
        UISceneManager.Instance.AddScreen("Prefabs/Common/UI/BoostItem/BoostItemBuyConfirmDialog", new TransitionDialog(), Daughters.CategoryEnum.PreBattle, (go) =>
        {
            var ctrl = go.GetComponent<BoostItemBuyConfirmDialog>();
            ctrl.onConfirmed = onConfirmed;
            ctrl.onCanceled = onCanceled;
            ctrl.onBackFromGemShop = onBackFromGemShop;
            ctrl.onError = onError;
            ctrl.validateCanBuyBoostItem = validateCanBuyBoostItem;
            ctrl.Setup(selectedItems);
        }, false, false);
    }

    /// <summary>
    /// The screen is removed first, so onCanceled runs with this dialog already gone.
    /// </summary>
    public void OnClickCancel()
    {
        UISceneManager.Instance.RemoveScreen();
        if (onCanceled != null)
        {
            onCanceled();
        }
    }

    public void OnClickOK()
    {
        if (validateCanBuyBoostItem != null && !validateCanBuyBoostItem())
        {
            UICommonDialog.Show(DMUtility.GetDicMappedString("BOOST_ITEM_BUY_ERROR_DIALOG_DOMINANCE_ITEM_PURCHASE_NOT"),
                UICommonDialog.ButtonStyle.Positive,
                DMUtility.GetDicMappedString("BOOST_ITEM_BUY_ERROR_DIALOG_DOMINANCE_ITEM_PURCHASE_NOT_OK"));
            return;
        }
        // On MONEY_NOT_ENOUGH no purchase is sent and this dialog stays open; both virtual-money
        // dialog callbacks lead to BackFromGemShop.
        var buyItemMids = buyItems.Select(x => x.ItemMID).ToList();
        if (Model.Instance.D.ItemService.GetBuyItemStatus(buyItemMids) == BuyItemStatus.MONEY_NOT_ENOUGH)
        {
            SimpleBuyingDialog.ShowVirtualMoney(allCost, () =>
            {
                BackFromGemShop();
            }, () =>
            {
                BackFromGemShop();
            });
            return;
        }
        // Every one of the four BuyItem callbacks stops this indicator before doing anything else.
        UISceneManager.StartIndicator();
        Model.Instance.D.ItemService.BuyItem(buyItems, () =>
        {
            UISceneManager.StopIndicator();
            CloseAndCallback(onConfirmed);
        }, () =>
        {
            UISceneManager.StopIndicator();
            // A shortage reported by the purchase itself takes the same path as the pre-check
            // above.
            SimpleBuyingDialog.ShowVirtualMoney(allCost, () =>
            {
                BackFromGemShop();
            }, () =>
            {
                BackFromGemShop();
            });
        }, () =>
        {
            UISceneManager.StopIndicator();
            // Closing the error dialog removes this screen and runs onError once the scene manager
            // is Idle.
            UICommonDialog.Show(DMUtility.GetDicMappedString("SHOP_ERROR_DIALOG_EVENT_ENDED_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("SHOP_ERROR_DIALOG_EVENT_ENDED_OK"), (index) =>
            {
                CloseAndCallback(onError);
            });
        }, () =>
        {
            UISceneManager.StopIndicator();
            UICommonDialog.Show(DMUtility.GetDicMappedString("SHOP_ERROR_DIALOG_CANT_BUY_LIMIT_ITEM_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("SHOP_ERROR_DIALOG_CANT_BUY_LIMIT_ITEM_OK"), (index) =>
            {
                CloseAndCallback(onError);
            });
        });
    }

    public override void OnBackKey()
    {
        OnClickCancel();
    }

    private void Setup(IList<IMyItem> selectedItems)
    {
        buyItems = selectedItems;
        // Example: prices 100, 250 and 50 give allCost 400.
        allCost = selectedItems.Select(x => x.Price).Sum();
        SetupLabels();

        // Example with 2 grids and 7 items: grid 0 shows thumbnails 0-4, grid 1 shows 5-6 and
        // hides 7-9. A grid whose first index is at or past the item count is hidden whole; items
        // beyond the grids' capacity are never shown.
        for (int i = 0, len = thumbnailGrids.Length; i < len; i++)
        {
            var index = i * OneGridItemNum;
            for (int j = index, jLength = index + OneGridItemNum; j < jLength; j++)
            {
                if (j >= itemThumbnails.Length)
                    continue;
                var thumbnail = itemThumbnails[j];
                if (j < selectedItems.Count)
                {
                    var item = selectedItems[j];
                    thumbnail.Setup(item.Atlas, Daughters.CategoryEnum.PreBattle, item.Graphic);
                    thumbnail.gameObject.SetActive(true);
                }
                else
                {
                    thumbnail.gameObject.SetActive(false);
                }
            }

            if (index < selectedItems.Count)
            {
                thumbnailGrids[i].gameObject.SetActive(true);
                thumbnailGrids[i].Reposition();
            }
            else
            {
                thumbnailGrids[i].gameObject.SetActive(false);
            }
        }

        // The outer grid is laid out only after every inner grid has been shown or hidden.
        grid.Reposition();
    }

    private void SetupLabels()
    {
        lCost.text = allCost.ToString();
        var current = Model.Instance.D.PlayerService.VirtualMoney;
        lCurrent.Label.text = current.ToString();
        // Example: cost 400 against 300 owned shows Warning; equal amounts show Green.
        lCurrent.FontColor = allCost > current ? UILabelAOE.FontColorType.Warning : UILabelAOE.FontColorType.Green;
    }

    /// <summary>
    /// When a NotificationBanner is the current screen, it waits for Idle and removes the top
    /// screen before calling onBackFromGemShop; otherwise it calls it at once and removes nothing.
    /// </summary>
    private void BackFromGemShop()
    {
        // add notificationBanner process
        if ( Utility.IsCurrentScreen<NotificationBanner>() )
        {
            Game.Instance.Launcher.Launch( WaitForScreenIdle( () =>
            {
                UISceneManager.Instance.RemoveScreen();
                if ( onBackFromGemShop != null )
                {
                    onBackFromGemShop();
                }
            } ) );
        }
        else
        {
            if ( onBackFromGemShop != null )
            {
                onBackFromGemShop();
            }
        }
    }

    /// <summary>
    /// Removing comes first; the callback is deferred until UISceneManager's State is back to Idle.
    /// </summary>
    private void CloseAndCallback(Action callback)
    {
        UISceneManager.Instance.RemoveScreen();
        Game.Instance.Launcher.Launch(WaitForScreenIdle(callback));
    }
    
    /// <summary>
    /// Checks once per end of frame and never runs the callback if the state never returns to Idle;
    /// a null callback only ends the wait.
    /// </summary>
    IEnumerator WaitForScreenIdle(Action callback)
    {
        var weof = new WaitForEndOfFrame();
        // バナーチェック
        while (UISceneManager.Instance.State != UISceneManager.StateEnum.Idle)
        {
            yield return weof;
        }

        if (callback != null)
        {
            callback();
        }
    }
}
