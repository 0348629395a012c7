/*
 * Detail screen for one civilization; CivilizationCell pushes it and then calls Init. Init sets
 * the change status (NOT_INITIALIZED in startup mode, otherwise read from player data) and the
 * title. It also starts the background load, anchors the window, and sets up the status bar,
 * footer buttons and effect rows. The left footer button switches between the feature view and the
 * history view, animating the window height between InfoHeight and the root height minus
 * HeaderHeight. The right button is Select in startup mode, Boost or Evolve for the current
 * civilization, and Change for the others; its handlers open CivilizationUIHelper dialogs.
 */
using DataModel;
using System;
using UnityEngine;
using System.Linq;

public class CivilizationDetail : UISceneNode {
    #region Properties

    public override string Name {
        get {
            return titleName;
        }
    }

    /// <summary>
    /// The startup variant differs only by leaving out ResourcesUI.
    /// </summary>
    public override UISceneAttributes Attributes {
        get {
            if (CivilizationUIHelper.IsStartup) {
                return UISceneAttributes.ButtonClose | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.NonLocalizeHeader;
            } else {
                return UISceneAttributes.ButtonClose | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakHeader | UISceneAttributes.WeakFrame | UISceneAttributes.NonLocalizeHeader;
            }
        }
    }

    /// <summary>
    /// MONEY_NOT_ENOUGH and NOT_INITIALIZED count as changeable, so those civilizations reach the
    /// confirm or cost dialog. Any other status disables Change and leads to the in-evolution
    /// error.
    /// </summary>
    private bool CanChange {
        get {
            switch (changeStatus) {
                case ChangeCivilizationStatus.AVAILABLE:
                case ChangeCivilizationStatus.CHARGED:
                case ChangeCivilizationStatus.MONEY_NOT_ENOUGH:
                case ChangeCivilizationStatus.NOT_INITIALIZED:
                    return true;
                default:
                    return false;
            }
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// uiRoot is cached for its activeHeight, which PlayWindowAnimation uses.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        this.uiRoot = NGUIToolsAOE.GetUIRoot().GetComponent<UIRoot>();
    }

    public void Init(ICivilization civilization) {
        this.civilization = civilization;

        if (CivilizationUIHelper.IsStartup) {
            changeStatus = ChangeCivilizationStatus.NOT_INITIALIZED;
        } else {
            changeStatus = Model.Instance.D.City.PlayerCivilization.GetChangeCivilizationStatus(civilization.CivilizationID);
        }

        SetTitleName(civilization.CivilizationMaster.Name);
        LoadBackgroundResource();
        civiInfo.SetActive(true);
        featureInfo.SetActive(true);
        historyInfo.SetActive(false);

        civIcon.spriteName = DMUtility.CivilizationToIconName(civilization.CivilizationID, 1);

        // Both must be set before SetWindowAnchor and any later PlayWindowAnimation use them.
        cachedTransform = transform;
        windowRootWidget = windowRoot.GetComponent<UIWidget>();

        SetWindowAnchor();
        SetupStatusBar();
        SetupFooterButton();
        SetupPassiveLabel();

        featureLabel.text = civilization.CivilizationMaster.FeatureDescription;

        if (CivilizationUIHelper.IsStartup) {
            // In startup mode two background textures are queued for asynchronous loading and kept
            // until the level changes.
            ResourceManager.AddLoadRequest<Texture2D>("ui-background.unity3d|bg-window-hero", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange);
            ResourceManager.AddLoadRequest<Texture2D>("ui-bg-hero-shine.unity3d|ui-bg-hero-shine", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange);
        }

        SoundManager.Instance.PlaySE(civilization.JingleName);

        // The screen opens on the feature view; OnShowing reads this flag.
        this.isHistoryShow = false;
    }

    public void SetTitleName(string name) {
        string titleFormat = DMUtility.GetDicMappedString(TitleKey);
        // Example: mapped text "T" and name "N" give "T -N-".
        titleName = string.Format(TitleFormat, titleFormat, name);
    }

    #endregion

    #region Private Methods

    private void LoadBackgroundResource() {
        // The load is asynchronous, and SetupCiviDetail applies the texture when it completes.
        LoadBackgroundHelper.Load(civilization, this.SetupCiviDetail);
    }

    private void SetupCiviDetail() {
        background.mainTexture = LoadBackgroundHelper.Get(civilization, Daughters.CategoryEnum.Civilization);
        background.Compute();
    }

    /// <summary>
    /// Left, right and bottom follow this screen's edges. Top is anchored to the bottom plus
    /// InfoHeight, so the window is 194 units tall.
    /// </summary>
    private void SetWindowAnchor() {
        var settings = new System.Collections.Generic.List<NGUIToolsAOE.AnchorSetting>() {
            new NGUIToolsAOE.AnchorSetting(cachedTransform, NGUIToolsAOE.AnchorSlot.Left, NGUIToolsAOE.AnchorValue.Left),
            new NGUIToolsAOE.AnchorSetting(cachedTransform, NGUIToolsAOE.AnchorSlot.Right, NGUIToolsAOE.AnchorValue.Right),
            new NGUIToolsAOE.AnchorSetting(cachedTransform, NGUIToolsAOE.AnchorSlot.Bottom, NGUIToolsAOE.AnchorValue.Bottom),
			new NGUIToolsAOE.AnchorSetting(cachedTransform, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Bottom, InfoHeight)
		};
        NGUIToolsAOE.SetAnchors(windowRootWidget, settings);
    }

    private void RemoveWindowAnchor() {
        NGUIToolsAOE.RemoveAnchor(this.windowRootWidget);
    }

    private void SetupStatusBar() {
        if (CivilizationUIHelper.IsStartup) {
            statusBar.SetActive(false);
        } else {
            statusBar.SetActive(true);
            statusBar.Init(civilization);
        }
    }

    private void SetupFooterButton() {
        SetupLeftButton(false);
        SetupRightButton();
    }

    private void SetupLeftButton(bool isBasic) {
        if (isBasic) {
            leftButton.SetButton(CivilizationFooterButton.ButtonType.BasicInfo, CivilizationFooterButton.ButtonState.Default, true);
            leftButton.SetEventDelegate(new EventDelegate(this, "OnBasicInfoButtonClicked"));
        } else {
            leftButton.SetButton(CivilizationFooterButton.ButtonType.History, CivilizationFooterButton.ButtonState.Default, true);
            leftButton.SetEventDelegate(new EventDelegate(this, "OnHistoryButtonClicked"));
        }
    }

    /// <summary>
    /// Startup mode always shows an enabled Select button and stops here.
    /// </summary>
    private void SetupRightButton() {
        if (CivilizationUIHelper.IsStartup) {
            rightButton.SetButton(CivilizationFooterButton.ButtonType.Select, CivilizationFooterButton.ButtonState.Enable, true);
            rightButton.SetEventDelegate(new EventDelegate(this, "OnSelectButtonClicked"));
            return;
        }

        if (civilization.IsCurrent) {
            // While the current civilization is evolving, its button becomes Boost.
            if (CivilizationUIHelper.InEvolve) {
                rightButton.SetButton(CivilizationFooterButton.ButtonType.Boost, CivilizationFooterButton.ButtonState.Enable, true);
                rightButton.SetEventDelegate(new EventDelegate(this, "OnBoostButtonClicked"));
                return;
            }

            // CanEvolve gives an enabled EvolveAvailable button. At max age Evolve is disabled;
            // otherwise it is shown in its default state. All three cases share
            // OnEvolveButtonClicked, which checks max age itself.
            if (civilization.CanEvolve) {
                rightButton.SetButton(CivilizationFooterButton.ButtonType.EvolveAvailable, CivilizationFooterButton.ButtonState.Enable, true);
            } else if (CivilizationUIHelper.IsMaxAge) {
                rightButton.SetButton(CivilizationFooterButton.ButtonType.Evolve, CivilizationFooterButton.ButtonState.Disable, true);
            } else {
                rightButton.SetButton(CivilizationFooterButton.ButtonType.Evolve, CivilizationFooterButton.ButtonState.Default, true);
            }
            rightButton.SetEventDelegate(new EventDelegate(this, "OnEvolveButtonClicked"));
            return;
        }

        // The button is drawn disabled, but it still gets OnChangeButtonClicked, so a tap shows
        // why no change is possible.
        if (civilization.IsLocked || CivilizationUIHelper.InEvolve || !CanChange) {
            rightButton.SetButton(CivilizationFooterButton.ButtonType.Change, CivilizationFooterButton.ButtonState.Disable, true);
        } else {
            rightButton.SetButton(CivilizationFooterButton.ButtonType.Change, CivilizationFooterButton.ButtonState.Enable, true);
        }
        rightButton.SetEventDelegate(new EventDelegate(this, "OnChangeButtonClicked"));
    }

    /// <summary>
    /// Rows beyond the number of current-age effects are hidden, and the table is re-laid out
    /// afterwards.
    /// </summary>
    private void SetupPassiveLabel() {
        var curEffects = civilization.GetEffects(civilization.Age);

        for (int i = 0, cnt = this.effectCtrls.Length; i < cnt; ++i) {
            var effectCtrl = this.effectCtrls[i];
            if (curEffects.Count <= i) {
                effectCtrl.CachedGameObject.SetActive(false);
                continue;
            }
            effectCtrl.CachedGameObject.SetActive(true);
            effectCtrl.Setup(curEffects[i]);
        }

        this.effectTable.repositionNow = true;
    }

    /// <summary>
    /// Example: with activeHeight 1136, opening history animates the height from 194 to 1096 over
    /// 0.2 seconds. Reversing goes from 1096 back to 194 and then calls OnFinishWindowLiftDown.
    /// </summary>
    private void PlayWindowAnimation(bool reverse) {
        // Resetするためアンカーを外す
        RemoveWindowAnchor();

        int begin = reverse ? uiRoot.activeHeight - HeaderHeight : InfoHeight;
        int end = reverse ? InfoHeight : uiRoot.activeHeight - HeaderHeight;
        Action finishAction = null;
        if (reverse) {
            finishAction = this.OnFinishWindowLiftDown;
        }

        UIAnimationUtil.ValueTo(this.cachedTransform, 0.2f, 0, begin, end, this.OnUpdateWindowHeight, finishAction);
    }

    private void OnUpdateWindowHeight(int value) {
        this.windowRootWidget.height = value;
    }

    /// <summary>
    /// Outside startup mode the status bar hidden by OnHistoryButtonClicked is shown again.
    /// </summary>
    private void OnFinishWindowLiftDown() {
        if (CivilizationUIHelper.IsStartup) {
            this.statusBar.SetActive(false);
        } else {
            this.statusBar.SetActive(true);
        }
    }

    #endregion

    #region Change Dialogs

    private void ChangeCivilization() {
        CivilizationUIHelper.ChangeCivilization(this.civilization);
    }

    #endregion

    #region Callback

    /// <summary>
    /// Hiding the history panel here keeps it out of view during the scale-down animation.
    /// </summary>
    protected override void OnHiding() {
        // ScaleDownのアニメーション中に見えるので非表示
        base.OnHiding();

        historyInfo.SetActive(false);
    }

    protected override void OnShowing() {
        // 表示
        base.OnShowing();

        // Restores the history panel if the screen was showing history before it was hidden.
        historyInfo.SetActive(this.isHistoryShow);
    }

    /// <summary>
    /// Expands the window, swaps the feature view for the history text and hides the status bar.
    /// The left button becomes BasicInfo.
    /// </summary>
    public void OnHistoryButtonClicked() {
        this.isHistoryShow = true;

        PlayWindowAnimation(false);
        statusBar.SetActive(false);
        historyInfo.SetActive(true);
        historyInfo.GetComponent<CivilizationHistory>().FillHistoryContent(civilization.CivilizationMaster.DetailsDescription);
        featureInfo.SetActive(false);
        SetupLeftButton(true);
    }

    public void OnEvolveButtonClicked() {
        if (CivilizationUIHelper.IsMaxAge) {
            CivilizationUIHelper.ShowMaxAgeErrorDialog();
        } else {
            ShowEvolveAgeDialog();
        }
    }

    public void OnBoostButtonClicked() {
        ShowShorteningConfirmDialog();
    }

    /// <summary>
    /// Collapses the window back and restores the feature view; the status bar returns when the
    /// animation finishes.
    /// </summary>
    public void OnBasicInfoButtonClicked() {
        this.isHistoryShow = false;

        PlayWindowAnimation(true);
        historyInfo.SetActive(false);
        featureInfo.SetActive(true);
        SetupLeftButton(false);
    }

    /// <summary>
    /// Checks run in this order: locked gives the unlock conditions dialog; evolving or a
    /// non-changeable status gives the error; a free change gives the confirm dialog. Otherwise the
    /// cost dialog opens, and its callback leads on to the confirm dialog.
    /// </summary>
    public void OnChangeButtonClicked() {
        if (civilization.IsLocked) {
            ShowUnlockConditionsDialog();
        } else if (CivilizationUIHelper.InEvolve || !CanChange) {
            ShowInEvolutionErrorDialog();
        } else if (civilization.CanChange) {
            ShowChangeConfirmDialog();
        } else {
            ShowChangeCostDialog();
        }
    }

    public void OnSelectButtonClicked() {
        // A dialog result of 1 is taken as confirmation, and any other value does nothing.
        CivilizationUIHelper.ShowSelectConfirmDialog(civilization.CivilizationMaster.Name, i => {
            if (i == 1) {
                CivilizationUIHelper.SelectCivilization(civilization);
            }
        });
    }

    private void ShowChangeConfirmDialog() {
        CivilizationUIHelper.ShowChangeConfirmDialog(civilization.CivilizationMaster.Name, i => {
            if (i == 1) {
                ChangeCivilization();
            }
        });
    }

    private void ShowEvolveAgeDialog() {
        CivilizationUIHelper.ShowEvolveAgeDialog();

    }

    private void ShowShorteningConfirmDialog() {
        CivilizationUIHelper.ShowShorteningConfirmDialog();
    }

    private void ShowChangeCostDialog() {
        CivilizationUIHelper.ShowChangeCostDialog(civilization, this.ShowChangeConfirmDialog);
    }

    private void ShowUnlockConditionsDialog() {
        CivilizationUIHelper.ShowUnlockConditionsDialog(civilization);
    }

    private void ShowInEvolutionErrorDialog() {
        CivilizationUIHelper.ShowInEvolutionErrorDialog();
    }

    #endregion

    #region Fields
    private const string TitleFormat = "{0} -{1}-";
    private const string TitleKey = "CIVILIZATION_DETAIL_TITLE";
    /// <summary>
    /// Subtracted from the root's active height to get the expanded window height.
    /// </summary>
    private const int HeaderHeight = 40;
    /// <summary>
    /// Collapsed window height; also the top anchor offset set in SetWindowAnchor.
    /// </summary>
    private const int InfoHeight = 194;
    private const int PosiBtnIndex = 1;

    [SerializeField]
    private CivilizationFooterButton leftButton;
    [SerializeField]
    private CivilizationFooterButton rightButton;
    [SerializeField]
    private GameObject civiInfo;
    [SerializeField]
    private CivilizationStatusBar statusBar;
    [SerializeField]
    private GameObject featureInfo;
    [SerializeField]
    private GameObject historyInfo;

    [SerializeField]
    private GameObject windowRoot;

    [SerializeField]
    private UILabel featureLabel;
    [SerializeField]
    private UITextureBackground background;
    [SerializeField]
    private UISprite civIcon;

    [SerializeField]
    private UITable effectTable;
    [SerializeField]
    private CivilizationEffectCtrl[] effectCtrls;

    private string titleName;
    private ICivilization civilization;
    private ChangeCivilizationStatus changeStatus;
    private UITexture backgroundImage;

    private UIRoot uiRoot;

    /// <summary>
    /// Records the current view so that OnShowing can restore the history panel.
    /// </summary>
    private bool isHistoryShow;

    private UIWidget windowRootWidget;
    #endregion
    
    private UnityEngine.Transform cachedTransform;
}
