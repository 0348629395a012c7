/*
 * Runs a two-column boost item picker. Show validates the columns and opens the dialog, and Setup
 * stores the columns and callbacks and titles the labels. OnShowing binds each column to its list
 * view. On OK, chosen items not yet held go through a purchase confirmation first. After that, or
 * straight away if nothing needs buying, ApplyBoostItems reports a SelectedResult and closes the
 * screen. Cancel and the back key close it without reporting anything.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BoostItemSelectDialog : UISceneNode
{
    /// <summary>
    /// An index of -1 marks a column with nothing chosen, and that column's item id is then left
    /// out by GetSelectedItemIds.
    /// </summary>
    public struct SelectedResult
    {
        public int Column1Index;
        public int Column1ItemId;
        public int Column2Index;
        public int Column2ItemId;

        public SelectedResult(int column1Index, int column1ItemId, int column2Index, int column2ItemId)
        {
            Column1Index = column1Index;
            Column1ItemId = column1ItemId;
            Column2Index = column2Index;
            Column2ItemId = column2ItemId;
        }

        public void Reset()
        {
            Column1Index = -1;
            Column1ItemId = 0;
            Column2Index = -1;
            Column2ItemId = 0;
        }

        /// <summary>
        /// Only columns with a non-negative index contribute, so the list holds zero, one or two
        /// ids.
        /// </summary>
        public IList<int> GetSelectedItemIds()
        {
            var selectedItemList = new List<int>();
            if (Column1Index >= 0)
            {
                selectedItemList.Add(Column1ItemId);
            }
            if (Column2Index >= 0)
            {
                selectedItemList.Add(Column2ItemId);
            }
            return selectedItemList;
        }
    }

    [SerializeField]
    private List<UILabel> categoryLabels;

    [SerializeField]
    private List<UIJITContent> dialogColumns;

    [SerializeField]
    private UILabel descriptionLabel;

    private BoostItemColumn[] columns;

    private Action<SelectedResult> callback;

    private Action onBackFromGemShop;


    /// <summary>
    /// Show rejects any other column count, and ApplyBoostItems reads exactly columns 0 and 1.
    /// </summary>
    public static int MaxColumnCount = 2;

    public override UISceneAttributes Attributes
    {
        get
        {
            return UISceneAttributes.StrongDialog;
        }
    }

    /// <summary>
    /// Validation runs before the screen is added, so bad input throws before any prefab loads.
    /// Setup runs in the load callback and stores the columns that OnShowing relies on.
    /// </summary>
    public static void Show(Action<SelectedResult> callback, Action onBackFromGemShop, params BoostItemColumn[] columns)
    {
        Validate(columns);
        UISceneManager.Instance.AddScreen("Prefabs/Common/UI/BoostItem/BoostItemSelectDialog",
            new TransitionDialog(),
            Daughters.CategoryEnum.Common,
            (go) =>
            {
                var dialog = go.GetComponent<BoostItemSelectDialog>();
                dialog.Setup(callback, onBackFromGemShop, columns);
            },
            false);
    }

    public static BoostItemCell.BoostCellParam CreateParam(int id, string label, string atlas, string spriteName, int amount, int price)
    {
        return new BoostItemCell.BoostCellParam(id, label, atlas, spriteName, amount, price);
    }

    public void OnSelectedClickOK()
    {
        // Say column 1 picks a held item (Amount 2) and column 2 an unheld one (Amount 0, Price
        // 30). Only column 2's item is sent to the purchase confirmation.
        var itemToBuy = GetItemsToBuy();
        if (itemToBuy.Count > 0)
        {
            var confirmItems = new List<DataModel.IMyItem>();
            int itemCount = itemToBuy.Count;
            for (var i = 0; i < itemCount; i++)
            {
                var param = itemToBuy[i];
                confirmItems.Add(Model.Instance.D.ItemService.GetItemById(param.ItemId));
            }

            // OnSelectedClickCancel closes this dialog without reporting a result. The lambda
            // refreshes the resource labels, reports the selection and shows a banner.
            BoostItemBuyConfirmDialog.Show(
                confirmItems,
                OnSelectedClickCancel,
                () =>
                {
                    UISceneManager.Instance.ResourcesUI.RefreshLabels();
                    ApplyBoostItems();
                    NotificationBanner.Show("BOOST_ITEM_BUY_COMPLETED_DIALOG");
                },
                onBackFromGemShop, null, null
            );
        }
        else
        {
            // Nothing to buy, so the selection is reported at once.
            ApplyBoostItems();
        }
    }

    public void OnSelectedClickCancel()
    {
        UISceneManager.Instance.RemoveScreen();
    }

    public override void OnUnspawn()
    {
        foreach (var column in dialogColumns)
        {
            column.Empty();
        }
        base.OnUnspawn();
    }

    /// <summary>
    /// Acts like Cancel: the screen closes and the result callback is never called.
    /// </summary>
    public override void OnBackKey()
    {
        OnSelectedClickCancel();
    }

    private static void Validate(BoostItemColumn[] columns)
    {
        // Any column count other than what the dialog lays out is rejected.
        if (columns.Length != MaxColumnCount)
        {
            throw new UnityException("invalid parameter count!!");
        }

        for (int i = 0, count = columns.Length; i < count; i++)
        {
            if (columns[i].Conditions == null)
            {
                throw new UnityException("find no setting row parameter!!");
            }
        }
    }

    private void Setup(Action<SelectedResult> callback, Action onBackFromGemShop, BoostItemColumn[] columns)
    {
        this.callback = callback;
        this.onBackFromGemShop = onBackFromGemShop;
        this.columns = columns;

        // Each label takes the title of the column at the same index, so there must be no more
        // labels than columns.
        for (int i = 0; i < categoryLabels.Count; i++)
        {
            categoryLabels[i].text = columns[i].CategoryTitle;
        }
    }

    protected override void OnShowing()
    {
        base.OnShowing();
        for (int i = 0, count = columns.Length; i < count; i++)
        {
            // Columns are numbered from 1, while list views are matched by 0-based index.
            columns[i].Setup(i + 1, dialogColumns[i]);
        }
    }

    private IList<BoostItemCell.BoostCellParam> GetItemsToBuy()
    {
        List<BoostItemCell.BoostCellParam> itemToBuyList = new List<BoostItemCell.BoostCellParam>();
        for (int i = 0; i < columns.Length; i++)
        {
            var column = columns[i];
            var param = column.GetSelectedParam();
            if (param == null) continue;
            // An Amount above zero means the item is already held, so it is not bought.
            if(param.Amount > 0) continue;

            itemToBuyList.Add(param);
        }
        return itemToBuyList;
    }

    /// <summary>
    /// The result callback runs before the screen is removed.
    /// </summary>
    private void ApplyBoostItems()
    {
        var column1 = columns[0];
        var column2 = columns[1];
        var result = new SelectedResult(column1.SelectedIndex, column1.GetSelectedItemId(), column2.SelectedIndex, column2.GetSelectedItemId());
        callback(result);
        UISceneManager.Instance.RemoveScreen();
    }

}
