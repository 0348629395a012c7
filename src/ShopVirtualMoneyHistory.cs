/*
 * Scene that lists a virtual currency's gain log, its consumption log or its current balance,
 * chosen by three tabs. ChangeCategory records the chosen tab, spawns the holdings panel on first
 * use, clears the list and any empty-list notice, then asks the purchase service for data. The
 * callbacks store the returned logs and populate the just-in-time list, and the nested protocol
 * reads the count and entries back from this scene. DisplayableCategory and DisplayType are
 * expected to be set before the scene shows, because the title, cells, holdings panel and first
 * load all read them.
 */
using System.Collections.Generic;
using DataModel;
using Sisters;
using UnityEngine;

public class ShopVirtualMoneyHistory : UISceneNode
{
    [SerializeField]
    private UIJITContent cellList;

    [SerializeField]
    private UIPanelMod scrollWidget;

    [SerializeField]
    private GameObject container;

    [SerializeField]
    private UIRect balanceArea;

    [SerializeField]
    private UIWidget baseDepth;

    [SerializeField]
    private Transform parentTab;

    [SerializeField]
    private UITab gainTab;

    [SerializeField]
    private UITab usageTab;

    [SerializeField]
    private UITab holdingsTab;

    private DisplayableVirtualMoneyCategory displayableCategory;

    /// <summary>
    /// Spawned on the first category change and kept for reuse; shown only on the Holdings tab and
    /// unspawned in OnUnspawn.
    /// </summary>
    private GameObject holdingsObject;

    /// <summary>
    /// Filled by the purchase-log callback; read through CategoryListcount and IGainMoneyLogs by
    /// the list protocol.
    /// </summary>
    private IList<IGainVirtualMoneyLog> iGainVirtualMoneyLogs;

    private IList<IConsumeVirtualMoneyLog> iConsumeVirtualMoneyLogs;

    /// <summary>
    /// Spawned when a log request returns no entries and unspawned again on every category change.
    /// </summary>
    private GameObject blankListWarning;

    public DisplayableVirtualMoneyCategory DisplayableCategory
    {
        get { return displayableCategory; }
        set
        {
            // The Unknown category is rejected here because the title, the cells and the holdings
            // panel all branch on Gem versus other.
            if (value == DisplayableVirtualMoneyCategory.Unknown)
                throw new UnityException("invalid DisplayableVirtualMoneyCategory");
            displayableCategory = value;
        }
    }

    /// <summary>
    /// Last requested tab; ChangeCategory does nothing when asked for the tab already recorded
    /// here.
    /// </summary>
    public DisplayCategory DisplayType { get; set; }

    /// <summary>
    /// Row count for the list protocol: Holdings and Undefined give 0, as does a tab whose logs
    /// have not arrived yet.
    /// </summary>
    public int CategoryListcount
    {
        get
        {
            if (DisplayType == DisplayCategory.Purchase && iGainVirtualMoneyLogs != null)
                return iGainVirtualMoneyLogs.Count;
            if (DisplayType == DisplayCategory.Usage && iConsumeVirtualMoneyLogs != null)
                return iConsumeVirtualMoneyLogs.Count;
            return 0;
        }
    }

    public IList<IGainVirtualMoneyLog> IGainMoneyLogs
    {
        get { return iGainVirtualMoneyLogs; }
    }

    public IList<IConsumeVirtualMoneyLog> IConsumeMoneyLogs
    {
        get { return iConsumeVirtualMoneyLogs; }
    }

    public enum DisplayCategory
    {
        Undefined,
        Purchase,
        Usage,
        Holdings
    }

    protected override void Awake()
    {
        base.Awake();
        // The protocol keeps a reference back to this scene so it can read the current tab and
        // logs when cells are built.
        cellList.proto = new ShopVirtualMoneyHistoryProtocol(this, cellList);
    }

    public override string Name
    {
        get { return DisplayableCategory == DisplayableVirtualMoneyCategory.Gem ? "BUY_HISTORY_GEM_HISTORY_TITLE" : "BUY_HISTORY_GOBLET_HISTORY_TITLE"; }
    }

    public override UISceneAttributes Attributes
    {
        get { return UISceneAttributes.ButtonBack | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame; }
    }

    public void OnReceiptHistoryClick()
    {
        ChangeCategory(DisplayCategory.Purchase);
    }

    public void OnUseHistoryClick()
    {
        ChangeCategory(DisplayCategory.Usage);
    }

    public void OnHoldingsClick()
    {
        ChangeCategory(DisplayCategory.Holdings);
    }

    public void OnShopClick()
    {
        UISceneManager.Instance.RemoveScreen(false);
    }

    protected override void OnShowing()
    {
        base.OnShowing();
        ShowScreen();
    }

    protected override void OnHidden()
    {
        base.OnHidden();
        HideScreen();
    }

    public override void OnUnspawn()
    {
        base.OnUnspawn();
        if (holdingsObject != null)
        {
            ResourceManager.Unspawn(holdingsObject);
        }
        holdingsObject = null;
    }

    private void ShowScreen()
    {
        // Resetting DisplayType defeats ChangeCategory's same-tab early return, so showing again
        // reloads the tab that was active when hidden. If DisplayType is still Undefined,
        // ChangeCategory returns at once and nothing loads.
        var currentType = DisplayType;
        DisplayType = DisplayCategory.Undefined;
        ChangeCategory(currentType);
    }

    private void HideScreen()
    {
        // All tab toggles are cleared and the list emptied, but DisplayType is kept so ShowScreen
        // can restore it.
        gainTab.Value = false;
        usageTab.Value = false;
        holdingsTab.Value = false;
        if (holdingsObject != null)
        {
            holdingsObject.SetActive(false);
        }
        container.SetActive(false);
        cellList.Empty();
    }

    private void ChangeCategory(DisplayCategory category)
    {
        if (DisplayType == category) return;
        DisplayType = category;

        if (holdingsObject == null)
        {
            // Spawned whatever the tab is, so the SetActive call below always has an object,
            // anchored to the balance area with zero offsets.
            holdingsObject = ResourceManager.Spawn("Prefabs/Shop/ShopVirtualMoneyHistoryHoldings", transform, Daughters.CategoryEnum.Shop, true);
            holdingsObject.GetComponent<UIWidget>().SetAnchor(balanceArea.gameObject, 0, 0, 0, 0);
        }

        ClearBlankNotification();

        // Old cells are removed before the data source changes, so no stale rows remain from the
        // previous tab.
        cellList.Empty();
        holdingsObject.SetActive(category == DisplayCategory.Holdings);
        container.SetActive(category != DisplayCategory.Holdings);

        switch (DisplayType)
        {
            case DisplayCategory.Purchase:
                gainTab.Value = true;
                break;
            case DisplayCategory.Usage:
                usageTab.Value = true;
                break;
            case DisplayCategory.Holdings:
                holdingsTab.Value = true;
                break;
        }

        // The scroll panel's top anchor is retargeted to the tab parent with a -16 absolute offset
        // at relative 0.
        var topAnchor = scrollWidget.topAnchor;
        topAnchor.target = parentTab;
        topAnchor.relative = 0f;
        topAnchor.absolute = -16;

        // The indicator started here is stopped by each of the three callbacks once its data
        // arrives.
        UISceneManager.StartIndicator(true);

        switch (category)
        {
            case DisplayCategory.Purchase:
                Model.Instance.D.PurchaseService.GetGainLogs(DisplayableCategory, GetVirtualMoneyPurchaseLog);
                break;
            case DisplayCategory.Usage:
                Model.Instance.D.PurchaseService.GetConsumeLogs(DisplayableCategory, GetVirtualMoneyUsageLog);
                break;
            case DisplayCategory.Holdings:
                Model.Instance.D.PurchaseService.GetMoneyBalance(DisplayableCategory, GetVirtualMoneyHoldingsLog);
                break;
        }
    }

    private void GetVirtualMoneyPurchaseLog(IList<IGainVirtualMoneyLog> list)
    {
        // Stored before Populate so the protocol's Len and CellAt see the new entries.
        iGainVirtualMoneyLogs = list;
        if (list.Count > 0)
        {
            cellList.Populate(0, 0f, 0f);
        }
        else
        {
            // An empty result leaves the list at zero rows and shows a notice with the
            // purchase-log key instead.
            ShowBlankNortification("SHOP_ERROR_BLANK_BUY_GEM_LOG");
        }
        UISceneManager.StopIndicator();
    }

    private void GetVirtualMoneyUsageLog(IList<IConsumeVirtualMoneyLog> list)
    {
        iConsumeVirtualMoneyLogs = list;
        if (list.Count > 0)
        {
            cellList.Populate(0, 0f, 0f);
        }
        else
        {
            // Same as the purchase case, but with the usage-log key for the empty notice.
            ShowBlankNortification("SHOP_ERROR_BLANK_USE_GEM_LOG");
        }
        UISceneManager.StopIndicator();
    }

    private void GetVirtualMoneyHoldingsLog(IVirtualMoneyBalance balance)
    {
        // holdingsObject already exists here, because ChangeCategory spawns it before sending the
        // balance request.
        var holdings = holdingsObject.GetComponent<ShopVirtualMoneyHistoryHoldings>();
        holdings.Setup(balance, DisplayableCategory);
        UISceneManager.StopIndicator();
    }

    private void ShowBlankNortification(string DicKey)
    {
        // One notification object is reused for repeated empty results until
        // ClearBlankNotification removes it.
        if (null == blankListWarning)
        {
            blankListWarning = ResourceManager.Spawn("Prefabs/Common/UI/EmptyListNotification", transform, Daughters.CategoryEnum.Shop, true);
        }
        blankListWarning.GetComponent<EmptyListNotification>().AdjustPositionAndDepth(baseDepth, DicKey, true);
    }

    private void ClearBlankNotification()
    {
        if (blankListWarning != null)
        {
            ResourceManager.Unspawn(blankListWarning);
            blankListWarning = null;
        }
    }

    /// <summary>
    /// Bridges the just-in-time list to this scene: row count and row content come from the
    /// parent's current tab and stored logs.
    /// </summary>
    private class ShopVirtualMoneyHistoryProtocol : JITContentProtocol
    {
        private readonly ShopVirtualMoneyHistory parent;
        private readonly UIJITContent listView;

        public ShopVirtualMoneyHistoryProtocol(ShopVirtualMoneyHistory parent, UIJITContent listView)
        {
            this.parent = parent;
            this.listView = listView;
        }

        public override int Len
        {
            get { return parent.CategoryListcount; }
        }

        public override UIWidget CellAt(int index)
        {
            // Indexes outside 0 to Len-1 yield no cell.
            if (index < 0 || Len <= index) return null;

            var cellObject = ResourceManager.Spawn("Prefabs/Shop/ShopVirtualMoneyHistoryCell", listView.transform, Daughters.CategoryEnum.Shop, true);

            var cell = cellObject.GetComponent<ShopVirtualMoneyHistoryCell>();

            // Holdings never reaches here with rows, since Len is 0 for that tab.
            if (parent.DisplayType == DisplayCategory.Purchase)
            {
                cell.Setup(parent.IGainMoneyLogs[index], parent.DisplayableCategory);
            }
            else if (parent.DisplayType == DisplayCategory.Usage)
            {
                cell.Setup(parent.IConsumeMoneyLogs[index], parent.DisplayableCategory);
            }

            return cellObject.GetComponent<UIWidget>();
        }

        public override void Retire(UIWidget cell)
        {
            // Cells are returned through ResourceManager, the same way CellAt obtained them.
            ResourceManager.Unspawn(cell.gameObject);
        }
    }
}
