/*
 * Shows the player's decks as a horizontally paged scroll list: one panel per unlocked deck, plus
 * one extra panel offering to buy another deck when the scenario allows buying and the deck limit
 * is not reached. Show first runs LoadingCommand to preload the textures and prefabs, then adds
 * the screen and calls Setup, which spawns the panels, sizes the grid cells to the scroll window
 * and moves the scroll view to the favorite deck. The 1-based page field is kept in step with the
 * centered panel by Update, and each page change pushes the favorite index, page label, deck name
 * and button state through OnMoveFinishedInDeckDirect. Panel taps come back to the hero, soldier
 * and purchase handlers here. On unspawn, unsaved deck changes are saved and the panels are
 * returned to the pool.
 */
using Daughters;
using DataModel;
using DataModel.TroopsClasses;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Also serves as a guide objective node: GetGuideTarget and GetTarget hand out targets from the
/// panel for the current page or the favorite deck.
/// </summary>
public class DeckScreen : UISceneNode, IGuideObjectiveNode
{
    /// <summary>
    /// Values start at 1 so the int stored in DeckService.DisplayStatus can be checked with
    /// Enum.IsDefined in Setup; a stored 0 or any other unknown value falls back to Basic.
    /// </summary>
    public enum DeckDisplayType
    {
        Basic = 1,
        Status = 2
    }

    /// <summary>
    /// Orgnize allows editing and buying a deck, SimpleOrgnize allows editing only, and Select
    /// allows neither (see Editable and Buyable).
    /// </summary>
    public enum DeckScenarioType
    {
        Orgnize,
        Select,
        SimpleOrgnize
    }

    /// <summary>
    /// When true, Update plays pageSwipeEventName each time the centered page changes.
    /// </summary>
    [SerializeField]
    private bool enableSwipeSE = true;

    [SerializeField]
    private string pageSwipeEventName = "Play_UI_SWIPE";

    /// <summary>
    /// Starting render queue given to the scroll panel in the Orgnize scenario only; other
    /// scenarios use automatic ordering.
    /// </summary>
    private const int renderQueue = 3007;

    [SerializeField]
    private GameObject ctrlArea;

    [SerializeField]
    private GameObject partsArea;

    [SerializeField]
    private UIScrollViewMod scrollView;

    [SerializeField]
    private UIScrollViewSetPage scrollViewSetPage;

    [SerializeField]
    private GameObject eventList;

    [SerializeField]
    private UITexture background;

    [SerializeField]
    private GameObject deckNameObject;

    [SerializeField]
    private UIButtonAOE nameEditButton;

    [SerializeField]
    private UIInputAOE nameEditInput;

    [SerializeField]
    private UILabel pageLabel;

    [SerializeField]
    private UIButtonAOE batchTrainingButton;

    [SerializeField]
    private UIButtonAOE recommendedButton;

    [SerializeField]
    private UIButtonAOE leftArrowButton;

    [SerializeField]
    private UIButtonAOE rightArrowButton;

    [SerializeField]
    private UIButtonAOE switchButton;

    [SerializeField]
    private UIButtonAOE detailButton;

    /// <summary>
    /// 1-based number of the centered panel. It can be DeckEnablePage + 1 when the buy panel is
    /// centered, so code that indexes decks checks it against DeckEnablePage first.
    /// </summary>
    private int page;

    private DeckScreen.DeckScenarioType deckScenario;

    private DeckScreen.DeckDisplayType displayType;

    /// <summary>
    /// Panel i shows deck i. The last panel may be the buy panel with a null deck. Each panel's
    /// GameObject is named with its 1-based position, which Update parses back into page.
    /// </summary>
    private IList<DeckPanelCtrl> deckPanels;

    private Action onCloseCallback;

    /// <summary>
    /// Set at the end of Setup so the first OnShowing recenters the scroll view instead of
    /// refreshing the active panel.
    /// </summary>
    private bool isInit;

    /// <summary>
    /// True between OnShowing and OnHiding; Update tracks the centered page only while it is set.
    /// </summary>
    private bool isUpdate;

    /// <summary>
    /// Set while the recommend confirmation is open, so OnCheckExistDialog can close it if the user
    /// scrolls onto the buy panel.
    /// </summary>
    private bool isShowDialog;

    private UICenterOnChild centerOnChild;

    public int Page
    {
        get
        {
            return this.page;
        }
    }

    /// <summary>
    /// True for Orgnize and SimpleOrgnize; passed to every panel and controls the name, recommend
    /// and batch training buttons.
    /// </summary>
    private bool Editable
    {
        get
        {
            return this.deckScenario != DeckScreen.DeckScenarioType.Select;
        }
    }

    /// <summary>
    /// Only Orgnize shows the buy panel; the value is also passed on to the hero list, soldier list
    /// and detail dialog opened from here.
    /// </summary>
    private bool Buyable
    {
        get
        {
            return this.deckScenario == DeckScreen.DeckScenarioType.Orgnize;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Routes the close button through OnCloseOverride so the caller's callback runs after the
        // screen is removed.
        base.buttonCloseOverride = new Action(this.OnCloseOverride);
    }

    private void OnEnable()
    {
        // Subscribes in OnEnable and unsubscribes in OnDisable. Delegate.Remove with a newly built
        // delegate still matches, because delegates compare equal by target and method. Drag start
        // disables the member buttons, stopping re-enables them, and both momentum and stopping
        // check for a dialog that should be closed.
        this.scrollView.onDragStarted = (UIScrollView.OnDragNotification)Delegate.Combine(this.scrollView.onDragStarted, new UIScrollView.OnDragNotification(this.OnDragStarted));
        this.scrollView.onStoppedMoving = (UIScrollView.OnDragNotification)Delegate.Combine(this.scrollView.onStoppedMoving, new UIScrollView.OnDragNotification(this.OnStoppedMoving));
        this.scrollView.onMomentumMove = (UIScrollView.OnDragNotification)Delegate.Combine(this.scrollView.onMomentumMove, new UIScrollView.OnDragNotification(this.OnCheckExistDialog));
        this.scrollView.onStoppedMoving = (UIScrollView.OnDragNotification)Delegate.Combine(this.scrollView.onStoppedMoving, new UIScrollView.OnDragNotification(this.OnCheckExistDialog));
    }

    private void OnDisable()
    {
        this.scrollView.onDragStarted = (UIScrollView.OnDragNotification)Delegate.Remove(this.scrollView.onDragStarted, new UIScrollView.OnDragNotification(this.OnDragStarted));
        this.scrollView.onStoppedMoving = (UIScrollView.OnDragNotification)Delegate.Remove(this.scrollView.onStoppedMoving, new UIScrollView.OnDragNotification(this.OnStoppedMoving));
        this.scrollView.onMomentumMove = (UIScrollView.OnDragNotification)Delegate.Remove(this.scrollView.onMomentumMove, new UIScrollView.OnDragNotification(this.OnCheckExistDialog));
        this.scrollView.onStoppedMoving = (UIScrollView.OnDragNotification)Delegate.Remove(this.scrollView.onStoppedMoving, new UIScrollView.OnDragNotification(this.OnCheckExistDialog));
    }

    /// <summary>
    /// Follows the centered panel by its name. For example, while page is 2, if the panel named "3"
    /// becomes centered, page becomes 3, the swipe sound plays, and the labels refresh without
    /// recomputing page from the scroll position.
    /// </summary>
    private void Update()
    {
        if (!this.isUpdate)
        {
            return;
        }
        // Both the cached center component and the scroll view's center component must exist and
        // have a centered object before the name is parsed.
        if (this.centerOnChild != null && this.scrollView.centerOnChild.centeredObject != null)
        {
            int centeredPage = int.Parse(this.centerOnChild.centeredObject.name);
            if (centeredPage != this.page)
            {
                this.page = centeredPage;
                if (this.enableSwipeSE)
                {
                    SoundManager.Instance.PlaySE(this.pageSwipeEventName, null);
                }
                this.OnMoveFinishedInDeckDirect(false);
            }
        }
    }

    /// <summary>
    /// Returns a dictionary key for the header title, not display text.
    /// </summary>
    public override string Name
    {
        get
        {
            if (this.deckScenario == DeckScreen.DeckScenarioType.Orgnize)
            {
                return "DECK_ORGANIZE_ARMY_MAIN_TITLE";
            }

            return "DECK_CHOICE_HEADLINE";
        }
    }

    /// <summary>
    /// Only the Orgnize scenario adds the resources bar and the SubRoot attribute.
    /// </summary>
    public override UISceneAttributes Attributes
    {
        get
        {
            if (this.deckScenario == DeckScreen.DeckScenarioType.Orgnize)
            {
                return UISceneAttributes.ButtonClose | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.SubRoot;
            }

            return UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame;
        }
    }

    public override void OnUnspawn()
    {
        base.OnUnspawn();
        // Pending deck edits are saved here with an empty completion callback, so closing the
        // screen does not wait for the save.
        if (Model.Instance.D.DeckService.IsChanged)
        {
            Model.Instance.D.DeckService.SaveDeck(delegate
                {
                }, true);
        }
        // Each panel is disposed before its GameObject goes back to the pool. Clearing the list
        // and hiding the areas leaves the screen ready for a fresh Setup.
        using (IEnumerator<DeckPanelCtrl> enumerator = this.deckPanels.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DeckPanelCtrl item = enumerator.Current;
                item.OnDispose();
                ResourceManager.Unspawn(item.gameObject);
            }
        }
        this.deckPanels.Clear();
        this.ctrlArea.SetActive(false);
        this.partsArea.SetActive(false);
    }

    /// <summary>
    /// Enables the input's collider and gives it focus, so the name becomes editable only after the
    /// edit button is pressed.
    /// </summary>
    public void OnClickEditName()
    {
        this.nameEditInput.collider.enabled = true;
        this.nameEditInput.isSelected = true;
    }

    /// <summary>
    /// Handles three cases. An empty name shows a dialog and then restores the active deck's
    /// current name. An overlong name shows a dialog and then saves the label's processedText, the
    /// text the label actually renders. Any other value is saved at once. A banner confirms each
    /// save.
    /// </summary>
    public void OnSubmitEditName()
    {
        string value = this.nameEditInput.value;
        if (string.IsNullOrEmpty(value))
        {
            UICommonDialog.Show(DMUtility.GetDicMappedString("INPUT_DIALOG_SHORTAGE_DES"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("INPUT_DIALOG_SHORTAGE_OK"), delegate(int index)
            {
                this.nameEditInput.value = Model.Instance.D.DeckService.ActiveDeck.Name;
            }, true, null);
        }
        else if (this.nameEditInput.IsOverflow)
        {
            UICommonDialog.Show(DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("INPUT_DIALOG_ERROR_OVER_NUMBER_OF_CHARACTERS_OK"), delegate(int index)
            {
                value = this.nameEditInput.label.processedText;
                this.nameEditInput.value = value;
                Model.Instance.D.DeckService.ChangeActiveDeckName(value);
                NotificationBanner.Show(DMUtility.GetDicMappedString("DECK_DIALOG_DECK_NAME_CHANGED"), null, true);
            }, true, null);
        }
        else
        {
            Model.Instance.D.DeckService.ChangeActiveDeckName(value);
            NotificationBanner.Show(DMUtility.GetDicMappedString("DECK_DIALOG_DECK_NAME_CHANGED"), null, true);
        }
    }

    /// <summary>
    /// Toggles between Basic and Status, stores the choice in DisplayStatus so the next Setup
    /// restores it, and applies it to every panel, the buy panel included.
    /// </summary>
    public void OnSwitchInfoClick()
    {
        switch (this.displayType)
        {
            case DeckScreen.DeckDisplayType.Basic:
                this.displayType = DeckScreen.DeckDisplayType.Status;
                break;
            case DeckScreen.DeckDisplayType.Status:
                this.displayType = DeckScreen.DeckDisplayType.Basic;
                break;
        }
        Model.Instance.D.DeckService.DisplayStatus = (int)this.displayType;
        using (IEnumerator<DeckPanelCtrl> enumerator = this.deckPanels.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DeckPanelCtrl current = enumerator.Current;
                current.SwitchDisplay(this.displayType);
            }
        }
    }

    public void OnEffectDetailInfoClick()
    {
        DeckPassiveEffectDetail.Show();
    }

    /// <summary>
    /// Pass true to read page from the scroll position (child index + 1), or false when page is
    /// already set. Orgnize counts the buy panel in the total: DeckEnablePage + 1, clamped to
    /// 1..MAX_DECK_ENABLE_PAGE. For example, 3 unlocked with a maximum of 5 gives 4, and 5 unlocked
    /// gives 5. Other scenarios show DeckEnablePage. Finally the page is re-centered and the arrows
    /// are refreshed.
    /// </summary>
    private void OnMoveFinishedInDeckDirect(bool needUpdatePageNo = true)
    {
        if (needUpdatePageNo)
        {
            this.page = NGUIToolsAOE.CalculateScrollViewCurrentIndex(this.scrollView, this.scrollView.transform.GetChild(0)) + 1;
        }

        int totalPages = 0;
        if (this.deckScenario == DeckScreen.DeckScenarioType.Orgnize)
        {
            totalPages = Mathf.Clamp(Model.Instance.D.DeckService.DeckEnablePage + 1, 1, Model.Instance.D.Constant.MAX_DECK_ENABLE_PAGE);
        }
        else
        {
            totalPages = Model.Instance.D.DeckService.DeckEnablePage;
        }
        // A real deck page becomes the favorite (0-based page - 1), and its name and an enabled
        // button row are shown. On the buy panel the name is cleared, the label reads total/total,
        // and the buttons are disabled.
        if (this.page <= Model.Instance.D.DeckService.DeckEnablePage)
        {
            Model.Instance.D.DeckService.SetFavoriteIndex(this.page - 1);
            this.pageLabel.text = Utility.FormatPageIndex(this.page, totalPages);
            this.nameEditInput.value = Model.Instance.D.DeckService.ActiveDeck.Name;
            this.SetActiveButton(true);
        }
        else
        {
            this.nameEditInput.value = string.Empty;
            this.pageLabel.text = Utility.FormatPageIndex(totalPages, totalPages);
            this.SetActiveButton(false);
            // Closes a common dialog left on top, such as the recommend confirmation, once the buy
            // panel is reached.
            if (UISceneManager.Instance.Current is UICommonDialog)
            {
                UISceneManager.Instance.RemoveScreen(false);
            }
        }
        this.scrollViewSetPage.CenterAt = this.page - 1;
        this.UpdateArrowButton();
    }

    /// <summary>
    /// Acts only while the recommend dialog is flagged and the centered page is past the unlocked
    /// decks; the dialog is removed only if it is the active current screen.
    /// </summary>
    private void OnCheckExistDialog()
    {
        if (!this.isShowDialog || this.page <= Model.Instance.D.DeckService.DeckEnablePage)
        {
            return;
        }
        if (UISceneManager.Instance.Current is UICommonDialog && UISceneManager.Instance.Current.Status == BasicUIState.Active)
        {
            UISceneManager.Instance.RemoveScreen(false);
            this.isShowDialog = false;
        }
    }

    /// <summary>
    /// Index 0 is the negative button and simply clears the flag. On confirm, the centered deck is
    /// made the favorite and filled with the recommended heroes. Hero textures not already held by
    /// ResourceManager are collected as "bundle|sprite" paths. If any are missing, the panel is
    /// rebuilt after they load behind the loading indicator; otherwise it is rebuilt at once.
    /// </summary>
    public void OnClickRecommended()
    {
        this.isShowDialog = true;
        UICommonDialog.Show(DMUtility.GetDicMappedString("DECK_DIALOG_CONFIRM_RECOMMEND"), UICommonDialog.ButtonStyle.Negative, DMUtility.GetDicMappedString("DECK_DIALOG_CONFIRM_RECOMMEND_NO"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("DECK_DIALOG_CONFIRM_RECOMMEND_OK"), delegate(int index)
        {
            if (index == 0)
            {
                this.isShowDialog = false;
                return;
            }
            IDeckService deckService = Model.Instance.D.DeckService;
            // Guards against the page having moved onto the buy panel while the dialog was open.
            if (this.page < 0 || deckService.DeckEnablePage < this.page)
            {
                this.isShowDialog = false;
                return;
            }
            deckService.SetFavoriteIndex(this.page - 1);
            deckService.SetRecommendedDeck();
            IDeck activeDeck = deckService.ActiveDeck;
            // The deck index is read right after SetFavoriteIndex and captured, so the possibly
            // delayed callback rebuilds the same panel.
            int deckIndex = deckService.FavoriteIndex;
            List<string> list = new List<string>();
            IHero[] heroes = activeDeck.GetHeroes();
            if (heroes != null && heroes.Length > 0)
            {
                IHero[] array = heroes;
                for (int i = 0; i < array.Length; i++)
                {
                    IHero hero = array[i];
                    if (hero != null)
                    {
                        string item = string.Format("{0}|{1}", DMUtility.HeroSpriteToAssetBundle(hero.SpriteName), hero.SpriteName);
                        // A true result means the texture is already held, so it is left out of
                        // the load list.
                        if (!ResourceManager.ReserveIfContains(item, null))
                        {
                            list.Add(item);
                        }
                    }
                }
            }
            Action callback = delegate
            {
                this.deckPanels[deckIndex].Setup(activeDeck, deckIndex, new Action<int, int>(this.OnHeroClick), new Action<IHero, int>(this.OnHeroLongTap), new Action<int, int, IHeroSoldier>(this.OnSoldierClick), new Action<int, int>(this.OnSoldierLongTap), this.Editable);
                NotificationBanner.Show(DMUtility.GetDicMappedString("DECK_DIALOG_RECOMMEND_DECK_COMPLETED_DESCRIPTION"), null, true);
            };
            if (list.Count > 0)
            {
                UISceneManager.Instance.ProcessLoadingIndicatorCommand(new DeckScreen.HeroTextureLoadCommand(list), callback, true);
            }
            else
            {
                callback();
            }
            this.isShowDialog = false;
        }, true, null, null, false);
    }

    /// <summary>
    /// Only NOT_ENOUGH_MONEY and OK lead anywhere; other statuses do nothing. With too little
    /// money, the currency purchase dialog opens for the panel's cost and then updates that panel's
    /// currency label. With OK, a confirmation showing ReleaseCost opens, and its positive button
    /// (index 1) buys the deck.
    /// </summary>
    public void OnPurchaseDeckClicked(DeckPanelCtrl panel, int cost)
    {
        BuyDeckStatus buyDeckStatus = Model.Instance.D.DeckService.GetBuyDeckStatus();
        if (buyDeckStatus != BuyDeckStatus.OK)
        {
            if (buyDeckStatus == BuyDeckStatus.NOT_ENOUGH_MONEY)
            {
                SimpleBuyingDialog.ShowVirtualMoney(cost, delegate
                    {
                        panel.UpdateCurrentLabel(Model.Instance.D.PlayerService.VirtualMoney);
                    }, null, null);
            }
        }
        else
        {
            UICommonDialog.Show(string.Format(DMUtility.GetDicMappedString("DECK_DIALOG_CONFIRM_ADD_EXTRA_DECK_DESCRIPTION"), Model.Instance.D.DeckService.ReleaseCost), UICommonDialog.ButtonStyle.Negative, DMUtility.GetDicMappedString("DECK_DIALOG_CONFIRM_ADD_EXTRA_DECK_NO"), UICommonDialog.ButtonStyle.Positive, DMUtility.GetDicMappedString("DECK_DIALOG_CONFIRM_ADD_EXTRA_DECK_OK"), delegate(int index)
            {
                if (index == 1)
                {
                    this.AddDeck();
                }
            }, true, null, null, false);
        }
    }

    /// <summary>
    /// Moves one panel left, clamped to 0..Count-1. page itself changes later, when Update sees the
    /// new centered panel.
    /// </summary>
    public void LeftArrowButtonClick()
    {
        if (this.scrollViewSetPage.CenterAt <= 0)
        {
            return;
        }
        this.scrollViewSetPage.CenterAt = Mathf.Clamp(this.scrollViewSetPage.CenterAt - 1, 0, this.deckPanels.Count - 1);
        this.UpdateArrowButton();
    }

    /// <summary>
    /// Moves one panel right, never past the last panel, which may be the buy panel.
    /// </summary>
    public void RightArrowButtonClick()
    {
        if (this.scrollViewSetPage.CenterAt >= this.deckPanels.Count - 1)
        {
            return;
        }
        this.scrollViewSetPage.CenterAt = Mathf.Clamp(this.scrollViewSetPage.CenterAt + 1, 0, this.deckPanels.Count - 1);
        this.UpdateArrowButton();
    }

    public void OnBatchTrainingSoldierClick()
    {
        BatchTrainingSoldierDialog.Show(null);
    }

    /// <summary>
    /// Order matters here: displayType is settled before panels are spawned because SpawnDeckPanel
    /// applies it, and the panels exist before the grid is sized and positioned. decks must hold at
    /// least DeckEnablePage entries, since the first DeckEnablePage are read by index.
    /// </summary>
    private void Setup(IDeck[] decks, DeckScreen.DeckScenarioType deckSenario, Action callback)
    {
        this.deckScenario = deckSenario;
        this.onCloseCallback = callback;
        this.background.mainTexture = ResourceManager.Get<Texture2D>("ui-background.unity3d|bg-window-hero", CategoryEnum.Deck);
        int displayStatus = Model.Instance.D.DeckService.DisplayStatus;
        // Repairs an invalid stored display status by writing Basic back to the service.
        if (Enum.IsDefined(typeof(DeckScreen.DeckDisplayType), displayStatus))
        {
            this.displayType = (DeckScreen.DeckDisplayType)displayStatus;
        }
        else
        {
            this.displayType = DeckScreen.DeckDisplayType.Basic;
            Model.Instance.D.DeckService.DisplayStatus = (int)this.displayType;
        }
        int deckEnablePage = Model.Instance.D.DeckService.DeckEnablePage;
        this.deckPanels = new List<DeckPanelCtrl>();
        for (int i = 0; i < deckEnablePage; i++)
        {
            this.SpawnDeckPanel(decks[i]);
        }
        // The buy panel is added only when buying is allowed and the unlocked count is below the
        // maximum.
        if (this.Buyable && deckEnablePage < Model.Instance.D.Constant.MAX_DECK_ENABLE_PAGE)
        {
            this.SpawnDeckPanel(null);
        }
        UIGrid grid = this.eventList.GetComponent<UIGrid>();
        UIPanelMod scrollPanel = this.scrollView.GetComponent<UIPanelMod>();
        Vector2 windowSize = scrollPanel.GetWindowSize();
        // Cells match the rounded scroll window size, so each panel fills exactly one page.
        grid.cellWidth = Mathf.Round(windowSize.x);
        grid.cellHeight = Mathf.Round(windowSize.y);
        this.centerOnChild = this.eventList.GetComponent<UICenterOnChild>();
        this.nameEditButton.gameObject.SetActive(this.Editable);
        this.recommendedButton.gameObject.SetActive(this.Editable);
        this.batchTrainingButton.gameObject.SetActive(this.Editable);
        this.ctrlArea.SetActive(true);
        this.partsArea.SetActive(true);
        this.RepositionPanels();
        // EnsureInit runs before buttonEvent is read; the arrow buttons' own click sound is turned
        // off.
        this.leftArrowButton.EnsureInit();
        if (this.leftArrowButton.buttonEvent != null)
        {
            this.leftArrowButton.buttonEvent.isEnabledSound = false;
        }
        this.rightArrowButton.EnsureInit();
        if (this.rightArrowButton.buttonEvent != null)
        {
            this.rightArrowButton.buttonEvent.isEnabledSound = false;
        }
        this.UpdateArrowButton();
        // Starts the view on the favorite deck by moving the transform left and the clip offset
        // right by the same amount. For example, favorite index 2 with a cell width of 1000 gives
        // x = 2000. OnMoveFinishedInDeckDirect(true) then reads page back from this position.
        Vector3 localPosition = this.scrollView.transform.localPosition;
        float x = Model.Instance.D.DeckService.FavoriteIndex * grid.cellWidth;
        localPosition.x = -x;
        this.scrollView.transform.localPosition = localPosition;
        Vector2 clipOffset = scrollPanel.clipOffset;
        clipOffset.x = x;
        scrollPanel.clipOffset = clipOffset;
        this.OnMoveFinishedInDeckDirect(true);
        this.isInit = true;
        UIPanel component3 = base.GetComponent<UIPanel>();
        // Only Orgnize pins the scroll panel's starting render queue; other scenarios leave
        // ordering automatic.
        if (this.deckScenario == DeckScreen.DeckScenarioType.Orgnize)
        {
            scrollPanel.renderQueue = UIPanel.RenderQueue.StartAt;
            scrollPanel.startingRenderQueue = renderQueue;
        }
        else
        {
            scrollPanel.renderQueue = UIPanel.RenderQueue.Automatic;
        }
    }

    /// <summary>
    /// The first showing after Setup recenters the scroll view. Later showings, such as returning
    /// from a hero or soldier list, rebuild the favorite deck's panel because its contents may have
    /// changed.
    /// </summary>
    protected override void OnShowing()
    {
        base.OnShowing();
        if (this.isInit)
        {
            this.isInit = false;
            this.centerOnChild.Recenter();
        }
        else
        {
            this.RefreshActivePanel();
        }
        this.isUpdate = true;
    }

    /// <summary>
    /// The deck tutorial is shown only in Orgnize, which is also the only scenario where
    /// LoadingCommand preloads it.
    /// </summary>
    protected override void OnActive()
    {
        base.OnActive();
        if (this.deckScenario == DeckScreen.DeckScenarioType.Orgnize)
        {
            EasyTutorialUI.ShowDeck(null);
        }
    }

    protected override void OnHiding()
    {
        base.OnHiding();
        this.isUpdate = false;
    }

    /// <summary>
    /// The screen is removed before the caller's optional callback runs.
    /// </summary>
    private void OnCloseOverride()
    {
        UISceneManager.Instance.RemoveScreen(false);
        if (this.onCloseCallback != null)
        {
            this.onCloseCallback();
        }
    }

    /// <summary>
    /// Ignores taps on the buy panel's index, and taps made while this screen is not current or the
    /// scene manager is not idle. The tapped deck is centered and made the favorite before the hero
    /// list opens, so RefreshActivePanel rebuilds that deck when the screen shows again.
    /// </summary>
    private void OnHeroClick(int deckIndex, int memberIndex)
    {
        if (deckIndex >= Model.Instance.D.DeckService.DeckEnablePage)
        {
            return;
        }
        if (!Utility.IsCurrentScreen<DeckScreen>() || UISceneManager.Instance.State != UISceneManager.StateEnum.Idle)
        {
            return;
        }
        this.scrollViewSetPage.CenterAt = deckIndex;
        Model.Instance.D.DeckService.SetFavoriteIndex(deckIndex);
        HeroListScreen.ShowDeckHeroList(deckIndex, memberIndex, this.Buyable);
    }

    /// <summary>
    /// Same guards as OnHeroClick; only opens the hero detail, without changing the favorite deck.
    /// </summary>
    private void OnHeroLongTap(IHero hero, int deckIndex)
    {
        if (deckIndex >= Model.Instance.D.DeckService.DeckEnablePage)
        {
            return;
        }
        if (!Utility.IsCurrentScreen<DeckScreen>() || UISceneManager.Instance.State != UISceneManager.StateEnum.Idle)
        {
            return;
        }
        HeroDetailScreen.ShowHeroDetail(hero, false, null, null);
    }

    /// <summary>
    /// Same guards and favorite update as OnHeroClick, then opens the soldier list for that deck
    /// slot with the tapped soldier.
    /// </summary>
    private void OnSoldierClick(int deckIndex, int memberIndex, IHeroSoldier heroSoldier)
    {
        if (deckIndex >= Model.Instance.D.DeckService.DeckEnablePage)
        {
            return;
        }
        if (!Utility.IsCurrentScreen<DeckScreen>() || UISceneManager.Instance.State != UISceneManager.StateEnum.Idle)
        {
            return;
        }
        this.scrollViewSetPage.CenterAt = deckIndex;
        Model.Instance.D.DeckService.SetFavoriteIndex(deckIndex);
        HomeHorizontalListUI.ShowDeckSoldierList(deckIndex, memberIndex, this.Buyable, heroSoldier);
    }

    /// <summary>
    /// Same guards, then adds the detail dialog prefab and sets it up to view the soldier by id
    /// once it is spawned.
    /// </summary>
    private void OnSoldierLongTap(int soldierId, int deckIndex)
    {
        if (deckIndex >= Model.Instance.D.DeckService.DeckEnablePage)
        {
            return;
        }
        if (!Utility.IsCurrentScreen<DeckScreen>() || UISceneManager.Instance.State != UISceneManager.StateEnum.Idle)
        {
            return;
        }
        UISceneManager.Instance.AddScreen("Prefabs/SceneHome/UI/DetailDialog/DetailDialog", new TransitionBottom(), CategoryEnum.Home, delegate(GameObject go)
            {
                DetailDialog dialog = go.GetComponent<DetailDialog>();
                SoldierViewDetailDialogItem soldierViewDetailDialogItem = dialog.Setup<SoldierViewDetailDialogItem>(this.Buyable);
                soldierViewDetailDialogItem.Setup(soldierId, SoldierDetailDialogItem.Mode.None, false, -1);
            }, false, false);
    }

    /// <summary>
    /// For example, with 4 panels and CenterAt 3, the left arrow is enabled and the right one is
    /// disabled and dimmed.
    /// </summary>
    private void UpdateArrowButton()
    {
        bool canGoLeft = this.scrollViewSetPage.CenterAt > 0;
        bool canGoRight = this.scrollViewSetPage.CenterAt < this.deckPanels.Count - 1;
        this.leftArrowButton.isEnabled = canGoLeft;
        this.leftArrowButton.SetBrightnessImmediate(canGoLeft);
        this.rightArrowButton.isEnabled = canGoRight;
        this.rightArrowButton.SetBrightnessImmediate(canGoRight);
    }

    /// <summary>
    /// Dims and disables the deck action buttons together; used to turn them off while the buy
    /// panel is centered.
    /// </summary>
    private void SetActiveButton(bool isActive)
    {
        this.switchButton.SetBrightnessImmediate(isActive);
        this.detailButton.SetBrightnessImmediate(isActive);
        this.nameEditButton.SetBrightnessImmediate(isActive);
        this.recommendedButton.SetBrightnessImmediate(isActive);
        this.batchTrainingButton.SetBrightnessImmediate(isActive);
        this.switchButton.isEnabled = isActive;
        this.detailButton.isEnabled = isActive;
        this.nameEditButton.isEnabled = isActive;
        this.recommendedButton.isEnabled = isActive;
        this.batchTrainingButton.isEnabled = isActive;
    }

    /// <summary>
    /// Turns the member buttons of every panel on or off; called when dragging starts and stops so
    /// a swipe does not count as a tap.
    /// </summary>
    private void SetMemberButtonsEnable(bool isEnable)
    {
        for (int i = 0; i < this.deckPanels.Count; i++)
        {
            this.deckPanels[i].SetButtonsEnabled(isEnable);
        }
    }

    /// <summary>
    /// The deck index is the panel count before adding, and the GameObject name is the count after
    /// adding, which equals the 1-based page Update parses. A panel past DeckEnablePage gets the
    /// buy controls. For example, with 3 unlocked decks, panels "1" to "3" show decks and panel "4"
    /// is the buy panel.
    /// </summary>
    private void SpawnDeckPanel(IDeck deck)
    {
        GameObject gameObject = ResourceManager.Spawn("Prefabs/Deck/DeckPanel", this.eventList.transform, CategoryEnum.Deck, true);
        DeckPanelCtrl orAddComponent = gameObject.GetComponent<DeckPanelCtrl>();
        orAddComponent.Setup(deck, this.deckPanels.Count, new Action<int, int>(this.OnHeroClick), new Action<IHero, int>(this.OnHeroLongTap), new Action<int, int, IHeroSoldier>(this.OnSoldierClick), new Action<int, int>(this.OnSoldierLongTap), this.Editable);
        orAddComponent.SwitchDisplay(this.displayType);
        this.deckPanels.Add(orAddComponent);
        gameObject.name = this.deckPanels.Count.ToString();
        bool isAddDeckButton = (this.deckPanels.Count <= Model.Instance.D.DeckService.DeckEnablePage) ? false : true;
        int releaseCost = Model.Instance.D.DeckService.ReleaseCost;
        int virtualMoney = Model.Instance.D.PlayerService.VirtualMoney;
        orAddComponent.AddDeckComponentsSetup(isAddDeckButton, releaseCost, virtualMoney, new Action<DeckPanelCtrl, int>(this.OnPurchaseDeckClicked));
    }

    /// <summary>
    /// Rebuilds only the favorite deck's panel from the service's active deck; favoriteIndex must
    /// be a valid panel index.
    /// </summary>
    private void RefreshActivePanel()
    {
        int favoriteIndex = Model.Instance.D.DeckService.FavoriteIndex;
        IDeck activeDeck = Model.Instance.D.DeckService.ActiveDeck;
        this.deckPanels[favoriteIndex].Setup(activeDeck, favoriteIndex, new Action<int, int>(this.OnHeroClick), new Action<IHero, int>(this.OnHeroLongTap), new Action<int, int, IHeroSoldier>(this.OnSoldierClick), new Action<int, int>(this.OnSoldierLongTap), this.Editable);
    }

    /// <summary>
    /// Lays out the grid, resets the scroll view and centers the favorite deck before refreshing
    /// the arrows.
    /// </summary>
    private void RepositionPanels()
    {
        this.eventList.GetComponent<UIGrid>().Reposition();
        this.scrollView.ResetPosition();
        this.scrollViewSetPage.CenterAt = Model.Instance.D.DeckService.FavoriteIndex;
        this.UpdateArrowButton();
    }

    private void OnDragStarted()
    {
        this.SetMemberButtonsEnable(false);
    }

    private void OnStoppedMoving()
    {
        this.SetMemberButtonsEnable(true);
    }

    /// <summary>
    /// The loading indicator stays up until BuyDeck calls back. The former buy panel (the last one)
    /// becomes the favorite, loses its buy controls and is filled with the new active deck. A new
    /// buy panel is spawned while the count is below the maximum. For example, 3 decks plus the buy
    /// panel with a maximum of 5: panel 4 becomes a deck and panel 5 is added. At 5 panels, none is
    /// added.
    /// </summary>
    private void AddDeck()
    {
        UISceneManager.StartIndicator(true);
        Model.Instance.D.DeckService.BuyDeck(delegate
            {
                UISceneManager.StopIndicator();
                UISceneManager.Instance.ResourcesUI.RefreshLabels();
                Model.Instance.D.DeckService.SetFavoriteIndex(this.deckPanels.Count - 1);
                this.deckPanels[this.deckPanels.Count - 1].AddDeckComponentsSetup(false, 0, 0, null);
                this.RefreshActivePanel();
                if (this.deckPanels.Count < Model.Instance.D.Constant.MAX_DECK_ENABLE_PAGE)
                {
                    this.SpawnDeckPanel(null);
                }
                this.eventList.GetComponent<UIGrid>().Reposition();
                // Refreshes the label, name and buttons for the current page, which now counts as
                // an unlocked deck.
                this.OnMoveFinishedInDeckDirect(false);
                this.UpdateArrowButton();
                NotificationBanner.Show(DMUtility.GetDicMappedString("DECK_DIALOG_ADD_EXTRA_DECK_COMPLETED_DESCRIPTION"), null, true);
            });
    }

    /// <summary>
    /// The decks are read once and shared by the preload command and Setup, so the panels show what
    /// was preloaded.
    /// </summary>
    public static void Show(Transition transition, DeckScreen.DeckScenarioType deckSenario = DeckScreen.DeckScenarioType.Orgnize, Action callback = null)
    {
        IDeck[] decks = Model.Instance.D.DeckService.GetDecks();
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(new DeckScreen.LoadingCommand(decks, deckSenario), delegate
            {
                UISceneManager.Instance.AddScreen("Prefabs/Deck/DeckScreen", transition, CategoryEnum.Deck, delegate(GameObject go)
                    {
                        go.GetComponent<DeckScreen>().Setup(decks, deckSenario, callback);
                    }, false, false);
            }, true);
    }

    /// <summary>
    /// Uses the 1-based page, so the guide points at the centered panel.
    /// </summary>
    public object GetGuideTarget()
    {
        return this.deckPanels[this.page - 1].GetGuideTarget();
    }

    /// <summary>
    /// Uses the favorite index instead of page; both normally match after
    /// OnMoveFinishedInDeckDirect.
    /// </summary>
    public override object GetTarget()
    {
        int favoriteIndex = Model.Instance.D.DeckService.FavoriteIndex;
        return this.deckPanels[favoriteIndex].GetTarget();
    }

    /// <summary>
    /// Preloads the assets the screen needs before it is added. Each load it starts adds one to
    /// required, and each completion callback adds one to count; isDone is true when they match.
    /// Assets already held are reserved and not counted.
    /// </summary>
    private class LoadingCommand : ILoadingIndicatorCommand
    {
        private int required;

        private int count;

        private IDeck[] decks;

        private DeckScreen.DeckScenarioType scenario;

        public bool isDone
        {
            get
            {
                return this.required == this.count;
            }
        }

        public LoadingCommand(IDeck[] decks, DeckScreen.DeckScenarioType deckScenario)
        {
            this.decks = decks;
            this.scenario = deckScenario;
        }

        public void Process()
        {
            // A true result means the background is already held, so no load is requested and
            // nothing is counted.
            if (!ResourceManager.ReserveIfContains("ui-background.unity3d|bg-window-hero", null))
            {
                this.required++;
                ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-hero", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, delegate
                    {
                        this.count++;
                    });
            }
            // Hero sprite names are deduplicated across all decks, and required grows by the
            // number of distinct names.
            List<string> list = new List<string>();
            IDeck[] array = this.decks;
            for (int i = 0; i < array.Length; i++)
            {
                IDeck deck = array[i];
                IHero[] heroes = deck.GetHeroes();
                IHero[] array2 = heroes;
                for (int j = 0; j < array2.Length; j++)
                {
                    IHero hero = array2[j];
                    if (hero != null && !list.Contains(hero.SpriteName))
                    {
                        list.Add(hero.SpriteName);
                    }
                }
            }
            this.required += list.Count;
            List<string> item = DMUtility.HeroSpriteListToAssetBundlePathList(list);
            ResourceManager.AddLoadRequest<Texture2D>(item, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, delegate
                {
                    this.count++;
                });
            if (!ResourceManager.ReserveIfContains("ui-units.unity3d|units", null))
            {
                this.required++;
                ResourceManager.AddLoadRequest<GameObject>("ui-units.unity3d|units", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, delegate
                    {
                        this.count++;
                    });
            }
            if (!ResourceManager.ReserveIfContains("Prefabs/Deck/DeckPanel", null))
            {
                this.required++;
                ResourceManager.AddLoadRequest("Prefabs/Deck/DeckPanel", PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, delegate
                    {
                        this.count++;
                    });
            }
            // The tutorial preload is counted only for Orgnize, matching OnActive.
            if (this.scenario == DeckScreen.DeckScenarioType.Orgnize)
            {
                this.required++;
                EasyTutorialUI.PreloadDeck(delegate
                    {
                        this.count++;
                    });
            }
        }
    }

    /// <summary>
    /// Loads the given hero textures; required is fixed to the list length in the constructor, and
    /// each load callback adds one to count.
    /// </summary>
    private class HeroTextureLoadCommand : ILoadingIndicatorCommand
    {
        private int required;

        private int count;

        private List<string> textureList;

        public bool isDone
        {
            get
            {
                return this.required == this.count;
            }
        }

        public HeroTextureLoadCommand(List<string> textureList)
        {
            this.required = textureList.Count;
            this.textureList = textureList;
        }

        public void Process()
        {
            ResourceManager.AddLoadRequest<Texture2D>(this.textureList, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange, delegate
                {
                    this.count++;
                });
        }
    }
}
