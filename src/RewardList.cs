/*
 * Screen that lists unclaimed rewards and the reward history under two tabs. Show runs a preload
 * command behind a loading indicator before adding the screen; it loads both lists, the cell and
 * receipt-dialog prefabs, and the building atlases. On activation, SetUp fetches one page for the
 * current mode into iRewardList, and the JIT content view spawns RewardCell rows through
 * RewardListProtocol. Claiming one or all rewards calls the reward service, whose result opens the
 * receipt dialog and flags a fresh setup. The waitingResponse flag blocks new requests while one
 * is outstanding.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RewardList : UISceneNode
{
    /// <summary>
    /// Base attributes. Show adds or removes SubRoot on this instance, and the Attributes getter
    /// adds ResourcesUI while the home scene is the root.
    /// </summary>
    private UISceneAttributes sceneAttributes = UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;

    /// <summary>
    /// None is the state after Show and after a claim. OnActive turns it into Unclaimed, and the
    /// tab handlers switch between Unclaimed and Log.
    /// </summary>
    public enum Mode
    {
        Unclaimed = 0,
        Log = 1,
        None = 2
    }

    public Mode mode = Mode.None;

    [SerializeField]
    private UIJITContent contentView;

    [SerializeField]
    private UILabel countLabel;

    [SerializeField]
    private UIWidget depthBase;

    [SerializeField]
    private GameObject receiveAllButton;

    [SerializeField]
    private UITab unclaimedTab;

    [SerializeField]
    private UITab logTab;

    /// <summary>
    /// Empty-list notice. Populate spawns it for an empty list and removes it when items arrive,
    /// and OnHiding removes it too.
    /// </summary>
    private GameObject blankListWarning = null;

    /// <summary>
    /// Items per fetch. SetUp always resets to page 0, so only the first PageSize items are
    /// requested.
    /// </summary>
    private const Int32 PageSize = 100;

    #region ILoadingIndicatorCommand
    /// <summary>
    /// Process starts each request and counts it in required, each completion callback increments
    /// done, and isDone is true once the two counts are equal. Every increment of required happens
    /// before its request is started, so done cannot run ahead of required.
    /// </summary>
    private class PreloadCommand : ILoadingIndicatorCommand
    {
        private int required = 0;
        private int done = 0;
        public bool isDone { get { return required == done; } }
        
        /// <summary>
        /// Holds the bundle name, the asset name and the two joined as "bundle|asset", which is
        /// used as the load key.
        /// </summary>
        private class LoadParameter
        {
            public string bundleName;
            public string assetName;
            public string assetBundlePath;
            public Type loadType;
            
            public LoadParameter(string bundleName, string assetName, Type loadType)
            {
                this.bundleName = bundleName;
                this.assetName = assetName;
                this.assetBundlePath = string.Format("{0}|{1}", bundleName, assetName);
                this.loadType = loadType;
            }
        }
        
        /// <summary>
        /// Pending bundle loads. cacheBundleList mirrors the bundle names in the order they were
        /// added and is passed to the bundle caching call.
        /// </summary>
        private class LoadList
        {
            private List<LoadParameter> list = null;
            public IList<string> cacheBundleList = null;
            
            public LoadList()
            {
                list = new List<LoadParameter>();
                cacheBundleList = new List<string>();
            }
            
            public int Count
            {
                get { return list.Count; }
            }
            
            public void Add(LoadParameter param)
            {
                list.Add(param);
                cacheBundleList.Add(param.bundleName);
            }
            
            /// <summary>
            /// Matches by substring: returns the first entry whose bundle name is contained in the
            /// given name, or null if none matches. A name containing two bundle names therefore
            /// resolves to the one added first.
            /// </summary>
            public LoadParameter GetParam(string cacheBundleName)
            {
                return list.Find(m => cacheBundleName.Contains(m.bundleName));
            }
        }


        public void Process()
        {
            ++required;
            // Both lists are requested from page 0 with int.MaxValue as the page size. The results
            // are discarded, and each callback only counts toward completion.
            Model.Instance.D.RewardService.GetNotOpenedList((_) => ++done, int.MaxValue, 0);
            ++required;
            Model.Instance.D.RewardService.GetOpenedHistory((_) => ++done, int.MaxValue, 0);

            // A prefab that is already present is reserved instead of loaded and adds nothing to
            // required. The others load synchronously and live until the level changes.
            if (!ResourceManager.ReserveIfContains("Prefabs/Reward/RewardCell",default(Daughters.LifeTimeEnum?)))
            {
                ++required;
                ResourceManager.AddLoadRequest("Prefabs/Reward/RewardCell", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Reward/RewardReceiptDialog", default(Daughters.LifeTimeEnum?)))
            {            
                ++required;
                ResourceManager.AddLoadRequest("Prefabs/Reward/RewardReceiptDialog", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Reward/RewardReceiptLine",default(Daughters.LifeTimeEnum?)))
            { 
                ++required;
                ResourceManager.AddLoadRequest("Prefabs/Reward/RewardReceiptLine", Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            var loadList = new LoadList();

            ++required;
            // The thumbnail helper's load also counts toward completion. The cells use the same
            // helper for hero icons.
            LoadThumbnailHelper.Load(() => ++done, false, false);

            // Prepare RewardReceiptDialog's bundles/atlas
            string bundleName = DMUtility.GetBuildingAssetBundleName();
            string atlasName = DMUtility.GetBuildingAtlasName();
            string path = DMUtility.AssetBundlePathOf(bundleName, atlasName);

            // Two building atlases are prepared: the default one and the one for the player's
            // current civilization. A missing one is split at the asset-bundle separator into
            // bundle and asset names and queued rather than loaded at once. The path must
            // therefore contain that separator.
            if (!ResourceManager.ReserveIfContains(path, default(Daughters.LifeTimeEnum?)))
            {
                ++required;
                string[] lp = path.Split(Daughters.Constants.separatorAssetBundle.ToCharArray());
                loadList.Add(new LoadParameter(lp[0], lp[1], typeof(GameObject)));
            }

            int civID = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
            bundleName = DMUtility.GetBuildingAssetBundleName(civID);
            atlasName = DMUtility.GetBuildingAtlasName(civID);
            path = DMUtility.AssetBundlePathOf(bundleName, atlasName);

            if (!ResourceManager.ReserveIfContains(path, default(Daughters.LifeTimeEnum?)))
            {
                ++required;
                string[] lp = path.Split(Daughters.Constants.separatorAssetBundle.ToCharArray());
                loadList.Add(new LoadParameter(lp[0], lp[1], typeof(GameObject)));
            }                        
                        
            // Batch load non-cachable items
            if (loadList.Count > 0)
            {
                // Caches all queued bundles. Then, for each bundle name the cache call reports, it
                // finds the queued entry and requests the asset by its type. Only GameObject
                // entries are queued here. Each request's LoadComplete increments done.
                ResourceManager.CacheAssetBundle(loadList.cacheBundleList, Daughters.CategoryEnum.Reward,
                    (t, n) =>
                    {
                        var param = loadList.GetParam(n);
                        if (param != null)
                        {
                            if (param.loadType == typeof(GameObject))
                                ResourceManager.AddLoadRequest<GameObject>(param.assetBundlePath, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
                            else if (param.loadType == typeof(Texture2D))
                                ResourceManager.AddLoadRequest<Texture2D>(param.assetBundlePath, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
                        }
                    }
                );
            }
        }

        private void LoadComplete(Type t, string n)
        {
            ++done;
        }
    }

    /// <summary>
    /// Runs the preload behind the loading indicator, then adds the screen and resets it. The reset
    /// clears the service's reward list cache, sets mode to None and flags OnActive to run SetUp.
    /// isSubRoot sets or clears the SubRoot attribute.
    /// </summary>
    public static void Show(bool isSubRoot = true)
    {
        var command = new PreloadCommand();

        UISceneManager.Instance.ProcessLoadingIndicatorCommand(command, (() =>
        {
            UISceneManager.Instance.AddScreen("Prefabs/Reward/RewardList", Daughters.CategoryEnum.Reward,
                (go) =>
                {
                    var scr = go.GetComponent<RewardList>();
                    scr.ClearRewardListCache();
                    scr.mode = Mode.None;
                    scr.isOnActiveSetup = true;
                    if (isSubRoot)
                    {
                        scr.sceneAttributes = scr.sceneAttributes | UISceneAttributes.SubRoot;    
                    }
                    else
                    {
                        scr.sceneAttributes = scr.sceneAttributes & ~ UISceneAttributes.SubRoot;    
                    }

                }
            );

        }), true);

    }
    #endregion

    /// <summary>
    /// The page stored by the latest OnResponse. It is null while hidden, and CellAt then returns
    /// no cells.
    /// </summary>
    private List<DataModel.IRewardElement> iRewardList;

    public List<DataModel.IRewardElement> IRewardList
    {
        get
        {
            return iRewardList;
        }
    }

    public UIWidget DepthBase
    {
        get
        {
            return depthBase;
        }
    }

    #region UISceneNode
    public override string Name
    {
        get { return "REWARD_LIST_MAIN_TITLE"; }
    }

    protected override void Awake()
    {
        base.Awake();
        // The protocol reads IRewardList and DepthBase from this screen, so it is attached in
        // Awake, before any population.
        contentView.proto = new RewardListProtocol(this, contentView);
    }

    public override UISceneAttributes Attributes
    {
        get
        {
            if (UISceneManager.Instance.Root.Name == UIHomeScene.HomeName)
            {
                return sceneAttributes | UISceneAttributes.ResourcesUI;
            }
            else
            {
                return sceneAttributes;
            }
        }
    }

    /// <summary>
    /// Resets to the unclaimed tab and empties the content view when the screen is unspawned.
    /// </summary>
    public override void OnUnspawn()
    {
        base.OnUnspawn();
        unclaimedTab.Value = true;
        contentView.Empty();
    }
    #endregion

    #region Behaviours
    #region ButtonsEvent

    /// <summary>
    /// A tap on the tab that is already active is ignored. Otherwise the mode switches and SetUp
    /// refetches.
    /// </summary>
    public void OnUnreceiveTabClick()
    {
        if (mode == Mode.Unclaimed) { return; }

        mode = Mode.Unclaimed;
        SetUp();
    }

    public void OnReceiveTabClick()
    {
        if (mode == Mode.Log) { return; }

        mode = Mode.Log;
        SetUp();
    }
    #endregion

    #region methods
    public void ReceiveReward(long id)
    {
        // The request is ignored outside unclaimed mode or while another one is outstanding.
        // OnDidClaimRewards clears the flag.
        if(mode != Mode.Unclaimed || waitingResponse) return;
        waitingResponse = true;

        UISceneManager.StartIndicator(true);

        Model.Instance.D.RewardService.Retrieve(new List<long> { id }, OnDidClaimRewards);
    }

    public void OnReceiveAllTapped()
    {
        // The Exists check only stops the case where nothing in the list is claimable. Once
        // confirmed, the IDs of every listed reward are sent.
        if (mode != Mode.Unclaimed || waitingResponse || iRewardList.Count == 0)
        {
            return;
        }

        //Check Limited Rewards
        var exists = iRewardList.Exists((DataModel.IRewardElement r) => { return r.IsPossibleToClaime; });
        if (!exists)
        {
            UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("REWARD_ERROR_DIALOG_LIMIT_DES"),
                UICommonDialog.ButtonStyle.Positive,
                Model.Instance.D.UIDicMapping.Get("REWARD_ERROR_DIALOG_LIMIT_OK"),
                null,
                true);
            return;
        }

        Action<int> dgDelegate = (int clicked) =>
        {
            // Only a click value of 1 sends the request. Any other value does nothing.
            if (clicked == 1)
            {
                List<long> temp = new List<long>(iRewardList.Count);

                for (int i = 0; i < iRewardList.Count; i++)
                {
                    temp.Add(iRewardList[i].ID);
                }

                // The flag is set only on confirmation, so dismissing the dialog leaves later
                // requests unblocked.
                waitingResponse = true;

                UISceneManager.StartIndicator(true);

                Model.Instance.D.RewardService.Retrieve(temp, OnDidClaimRewards);
            }
        };

        UICommonDialog.Show(DMUtility.GetDicMappedString("REWARD_DIALOG_BULK_RECEIPT_DES"),
            UICommonDialog.ButtonStyle.Negative,
            DMUtility.GetDicMappedString("REWARD_DIALOG_BULK_RECEIPT_NO"),
            UICommonDialog.ButtonStyle.Positive,
            DMUtility.GetDicMappedString("REWARD_DIALOG_BULK_RECEIPT_OK"),
            dgDelegate, true);
        
    }

    public void ClearRewardListCache()
    {
        Model.Instance.D.RewardService.ClearRewardListCache();
    }

    /// <summary>
    /// The first activation turns None into Unclaimed. SetUp runs only when Show, OnHiding or a
    /// successful claim has set isOnActiveSetup, so other reactivations keep the current rows.
    /// </summary>
    protected override void OnActive()
    {
        base.OnActive();

        if (mode == Mode.None)  { mode = Mode.Unclaimed; }

        if (isOnActiveSetup)
        {
            SetUp();
            isOnActiveSetup = false;
        }
    }
    
    /// <summary>
    /// Drops the data and rows and sets isOnActiveSetup, so the next activation refetches.
    /// </summary>
    protected override void OnHiding()
    {
        base.OnHiding();

        iRewardList = null;
        contentView.Empty();

        receiveAllButton.SetActive(false);

        isOnActiveSetup = true;

        if (blankListWarning != null)
        {
            ResourceManager.Unspawn(blankListWarning);
            blankListWarning = null;
        }
    }

    /// <summary>
    /// Selects the tab for the mode and resets to page 0. If a request is pending it stops there
    /// without fetching. Otherwise it starts the indicator, empties the view and requests the page,
    /// and OnResponse later clears the flag. The test against 0 checks for Unclaimed, and every
    /// other mode fetches the history.
    /// </summary>
    private void SetUp()
    {
        switch (mode)
        {
            case Mode.Unclaimed:
                unclaimedTab.Value = true;
                break;
            case Mode.Log:
                logTab.Value = true;
                break;
        }

        page = 0;
        if (waitingResponse) {  return;  }

        waitingResponse = true;
        UISceneManager.StartIndicator(true);
        contentView.Empty();

        if (mode == Mode.Log)
        {
            receiveAllButton.SetActive(false);
        }

        DataModel.IRewardService s = Model.Instance.D.RewardService;

        if (mode == 0)
        {
            unclaimedTab.Value = true;
            s.GetNotOpenedList(OnResponse, PageSize, page);    
        }
        else
        {
            logTab.Value = true;
            s.GetOpenedHistory(OnResponse, PageSize, page);
        }

    }

    /// <summary>
    /// Sets mode to None so the next activation opens on the unclaimed tab, refreshes the resource
    /// labels and clears the waiting flag before reading the result. When FailedExistence is set
    /// and nothing was retrieved, it shows the limit error and returns. Otherwise it opens the
    /// receipt dialog and flags setup for the next activation.
    /// </summary>
    private void OnDidClaimRewards(DataModel.IRewardRetrieveResult result)
    {
        mode = RewardList.Mode.None;

        UISceneManager.Instance.ResourcesUI.RefreshLabels();
        UISceneManager.StopIndicator();
        waitingResponse = false;

        if (result.FailedExistence == true &&
            result.Retrieved.Count == 0)
        {
            UICommonDialog.Show(Model.Instance.D.UIDicMapping.Get("REWARD_ERROR_DIALOG_LIMIT_DES"),
                UICommonDialog.ButtonStyle.Positive,
                Model.Instance.D.UIDicMapping.Get("REWARD_ERROR_DIALOG_LIMIT_OK"),
                null,
                true);
            return;
        }

        UISceneManager.Instance.AddScreen("Prefabs/Reward/RewardReceiptDialog",
            new TransitionDialog(),
            Daughters.CategoryEnum.Reward,
            (go) =>
            {
                var receiptDialog = go.GetComponent<RewardReceiptDialog>();
                receiptDialog.Setup(result);
            }
        ,false,false);

        isOnActiveSetup = true;
    }


    /// <summary>
    /// Stores the fetched page and rebuilds the view, then stops the indicator and clears the
    /// waiting flag.
    /// </summary>
    private void OnResponse(List<DataModel.IRewardElement> rewardList)
    {
        iRewardList = rewardList;
        Populate();
        UISceneManager.StopIndicator();

        waitingResponse = false;
    }

    /// <summary>
    /// An empty list spawns the empty notice once. A non-empty list removes the notice and
    /// repopulates the view from index 0. In unclaimed mode the count label shows the service's
    /// not-opened count, which can differ from the number of rows fetched, and the receive-all
    /// button is shown.
    /// </summary>
    private void Populate()
    {
        if (iRewardList.Count == 0)
        {
            if (blankListWarning == null)
            {
                blankListWarning = ResourceManager.Spawn("Prefabs/Common/UI/EmptyListNotification", transform, Daughters.CategoryEnum.Reward, true);
                blankListWarning.GetComponent<EmptyListNotification>().AdjustPositionAndDepth(depthBase, "REWARD_DIALOG_EMPTY", true);
            }
        }
        else
        {
            if (blankListWarning != null)
            {
                ResourceManager.Unspawn(blankListWarning);
                blankListWarning = null;
            }

            contentView.Populate(0, 0.0f, 0.0f);
        }

        if (mode == 0)
        {
            int notOpenedListCount = Model.Instance.D.RewardService.GetCountNotOpenedList();
            countLabel.text = notOpenedListCount.ToString();

            receiveAllButton.SetActive(true);
        }
    }
    #endregion
    #endregion

    #region Local Vars
    /// <summary>
    /// Set while a list fetch or claim is outstanding. SetUp, ReceiveReward and OnReceiveAllTapped
    /// all check it.
    /// </summary>
    private bool waitingResponse = false;
    private int page = 0;
    private bool isOnActiveSetup = false;
    #endregion

    #region Protocol
    /// <summary>
    /// Connects the content view to this screen. Len and CellAt read the parent's current list,
    /// CellAt spawns and sets up a RewardCell for an index, and Retire unspawns a row.
    /// </summary>
    private class RewardListProtocol : JITContentProtocol
    {
        private RewardList parent;
        private UIJITContent listView;

        public RewardListProtocol(RewardList parent, UIJITContent listView)
        {
            this.parent = parent;
            this.listView = listView;
        }

        public override int Len
        {
            get
            {
                return parent.IRewardList.Count;
            }
        }

        public override UIWidget CellAt(int index)
        {
            if (parent.IRewardList == null || index < 0 || parent.IRewardList.Count <= index)
            {
                return null;
            }

            var go = ResourceManager.Spawn("Prefabs/Reward/RewardCell", listView.transform, Daughters.CategoryEnum.Reward, true);

            var cell = go.GetComponent<RewardCell>();
            cell.Setup(parent, parent.IRewardList[index]);

            // Shifts the spawned row's depths so its widget sits 4 above the depth base. For
            // example, base 10 and cell depth 2 give a shift of 12, and an already-aligned cell is
            // left alone.
            var depth = parent.DepthBase.depth + 4 - cell.ThisWidget.depth;
            if(depth != 0)
            {
                NGUIToolsAOE.AdjustDepth(go, depth);
            }

            return go.GetComponent<UIWidget>();
        }

        public override void Retire(UIWidget cell)
        {
          ResourceManager.Unspawn(cell.gameObject);
        }
    }
    #endregion
}
