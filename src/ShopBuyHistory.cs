/*
 * Shows the player's shop purchase log as a scrolling list. Each time the screen starts showing,
 * it clears old cells and any empty-list notice, shows an indicator and asks the shop service for
 * the logs. The callback stores the list and then either fills the list view or spawns the
 * empty-list notice, and stops the indicator. A nested protocol object, set in Awake, serves the
 * list view: it reports how many logs are stored and spawns one cell per index from that log.
 * Hiding the screen empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
using DataModel;


public class ShopBuyHistory : UISceneNode {

    [SerializeField]
    UIJITContent cellList;

    [SerializeField]
    UIPanelMod scrollWidget;
    
    [SerializeField]
    GameObject container;

    [SerializeField]
    UIWidget baseDepth;
    

    /// <summary>
    /// Set only by GetShopUsageLog and null until the first reply arrives; the list protocol reads
    /// it through CategoryListcount and IShopBuyingLogs.
    /// </summary>
    IList<IShopBuyingLog> iShopBuyingLogs;
    /// <summary>
    /// Spawned on first need for an empty result and reused until ClearBlankNortification unspawns
    /// it at the next Initialize.
    /// </summary>
    GameObject blankListWarning;

    public ShopBuyHistory() {
    }

    public int CategoryListcount {
        get { return iShopBuyingLogs.Count; }
    }

    public IList<IShopBuyingLog> IShopBuyingLogs {
        get { return iShopBuyingLogs; }
    }

    protected override void Awake() {
        base.Awake();
        // The protocol must be in place before any Populate call, because the list view gets its
        // length and its cells from it.
        cellList.proto = new ShopBuyHistoryProtocol(this, cellList);
    }

    public override string Name {
        get { return "BUY_HISTORY_SHOP_HISTORY_TITLE"; }
    }

    public override UISceneAttributes Attributes {
        get {
            return UISceneAttributes.ButtonBack
                | UISceneAttributes.ResourcesUI
                | UISceneAttributes.WeakHeader
                | UISceneAttributes.WeakFrame;
        }
    }

    public void OnShopClick() {
        UISceneManager.Instance.RemoveScreen(false);
    }

    protected override void OnShowing() {
        base.OnShowing();
        ShowScreen();
    }

    protected override void OnHidden() {
        base.OnHidden();
        HideScreen();   
    }

    void ShowScreen() {
        Initialize();
    }

    void HideScreen() {
        cellList.Empty();   
    }  

    void Initialize() {
        // Removes a notice left from an earlier empty result, so it cannot show over fresh cells.
        ClearBlankNortification();

        cellList.Empty();
        UISceneManager.StartIndicator(true);
        
        // GetShopUsageLog receives the result, and it is the only place that stops the indicator
        // started above.
        Model.Instance.D.ShopService.GetLogs(GetShopUsageLog);
    }   

    void GetShopUsageLog(IList<IShopBuyingLog> list) {        
        iShopBuyingLogs = list;

        // An empty list leaves the list view unpopulated and shows the blank-log notice instead.
        if (list.Count > 0) {
            cellList.Populate(0,0,0);
        }
        else {
            ShowBlankNotification("SHOP_ERROR_BLANK_SHOP_LOG");
        }
        
        UISceneManager.StopIndicator();
    }
    
    void ShowBlankNotification(string DicKey) {
        
        if(null == blankListWarning) {
            
            blankListWarning = ResourceManager.Spawn("Prefabs/Common/UI/EmptyListNotification", base.transform, Daughters.CategoryEnum.Shop, true);
        }

        EmptyListNotification notification = blankListWarning.GetComponent<EmptyListNotification>();
        notification.AdjustPositionAndDepth(baseDepth, DicKey, true);
    }
    

    void ClearBlankNortification() {
        
        if(null != blankListWarning) {
            ResourceManager.Unspawn(blankListWarning);
            blankListWarning = null;
        }
    }


    class ShopBuyHistoryProtocol : JITContentProtocol {

        ShopBuyHistory parent;
        UIJITContent   listView;

        public ShopBuyHistoryProtocol(ShopBuyHistory parent, UIJITContent listView) {
            this.parent   = parent;
            this.listView = listView;
        }

        public override int Len {
            get { return parent.CategoryListcount; }
        }

        public override UIWidget CellAt(int index) {
            // Out-of-range indices return null instead of spawning a cell; with 3 logs, index 3
            // yields null.
            if( index<0 || Len<=index ) {
                return null;
            }
            GameObject shopHistory = ResourceManager.Spawn("Prefabs/Shop/ShopBuyHistoryCell", listView.transform, Daughters.CategoryEnum.Shop, true);
            shopHistory.GetComponent<ShopBuyHistoryCell>().Setup(parent.IShopBuyingLogs[index]);
            return shopHistory.GetComponent<UIWidget>();
        }

        public override void Retire (UIWidget cell) {
            // Returns the cell to the resource manager; this is the counterpart of the Spawn in
            // CellAt.
            ResourceManager.Unspawn(cell.gameObject);
        }
    }
}
