/*
 * Shows the technology tree screen: five category tabs, a tree controller that draws the chosen
 * category, per-tab badges and recommend markers, and a reset flow. The static Show runs
 * TechnologyPreloadCommand under a loading indicator and, once every counted load has finished,
 * adds the screen prefab, hands over the effect loader and calls PreSetup, which spawns the tree
 * controller and background. OnShowing then calls SetUp, whose coroutine waits for the scene
 * manager before building the tree, so PreSetup must have run first. The static atlases filled by
 * the preload command are read back through GetTechnologyIconAtlas, and entrantCount decides when
 * the shared effect loader is disposed.
 */
using UnityEngine;
using Sisters;
using System.Collections;
using System.Collections.Generic;
using DataModel;

/// <summary>
/// 科技树画面
/// </summary>
public class TechnologyTreeScreen : UISceneNode
{

    #region Inspector

    /// <summary>
    /// One toggle per category tab; SetCategoryButton maps them to Units, Blacksmith,
    /// Fortification, Siege and Research, so the UniqueUnits controls stand for Blacksmith and the
    /// City controls for Research.
    /// </summary>
    [SerializeField]
    private UIToggle toggleUnit;

    [SerializeField]
    private UIToggle toggleUniqueUnits;

    [SerializeField]
    private UIToggle toggleFortification;

    [SerializeField]
    private UIToggle toggleSiege;

    [SerializeField]
    private UIToggle toggleCity;

    /// <summary>
    /// Tab name labels, hidden in PreSetup and faded in and out by ActiveButtonLabelAnim when their
    /// tab becomes selected.
    /// </summary>
    [SerializeField]
    private UIWidget labelUnit;

    [SerializeField]
    private UIWidget labelUniqueUnits;

    [SerializeField]
    private UIWidget labelFortification;

    [SerializeField]
    private UIWidget labelSiege;

    [SerializeField]
    private UIWidget labelCity;

    /// <summary>
    /// Tab icons, white when unselected and tinted from buttonIconColor when selected.
    /// </summary>
    [SerializeField]
    private UISprite iconUnit;

    [SerializeField]
    private UISprite iconUniqueUnits;

    [SerializeField]
    private UISprite iconFortification;

    [SerializeField]
    private UISprite iconSiege;

    [SerializeField]
    private UISprite iconCity;

    /// <summary>
    /// Badges showing how many technologies can be unlocked per category, refreshed by
    /// SetupUnlockableNumber.
    /// </summary>
    [SerializeField]
    private BadgeCtrl badgeUnit;

    [SerializeField]
    private BadgeCtrl badgeUniqueUnits;

    [SerializeField]
    private BadgeCtrl badgeFortification;

    [SerializeField]
    private BadgeCtrl badgeSiege;

    [SerializeField]
    private BadgeCtrl badgeCity;

    /// <summary>
    /// Markers switched on per category when the model reports a recommended technology there.
    /// </summary>
    [SerializeField]
    private UIWidget recommendUnit;

    [SerializeField]
    private UIWidget recommendUniqueUnit;

    [SerializeField]
    private UIWidget recommendFortification;

    [SerializeField]
    private UIWidget recommendSiege;

    [SerializeField]
    private UIWidget recommendCity;
    
    /// <summary>
    /// Moved onto the local position of the selected toggle by SetCategoryButton.
    /// </summary>
    [SerializeField]
    private UISprite selectedCursor;

    [SerializeField]
    private GameObject transitionBackground;

    [SerializeField]
    private UIButtonAOE civilizationButton;

    /// <summary>
    /// Its brightness is re-evaluated every frame in Update, separately from the checks
    /// OnResetClick makes.
    /// </summary>
    [SerializeField]
    private UIButtonAOE resetButton;

    #endregion

    #region Properties And Fields

    /// <summary>
    /// Spawned in PreSetup and returned to the pool in RemoveScene.
    /// </summary>
    private GameObject background;
    /// <summary>
    /// Spawned in PreSetup; ToggleValidate is the only member that allows it to be null, all other
    /// uses assume it exists.
    /// </summary>
    private TechnologyTreeCtrl tree;
    /// <summary>
    /// Set by SetUp and cleared by RemoveScene, so a repeated SetUp or RemoveScene in the same
    /// cycle does nothing.
    /// </summary>
    private bool isInit;
    /// <summary>
    /// The running label fade, kept so it can be completed and removed before a new one starts or
    /// when the scene is removed.
    /// </summary>
    private GoTween currentButtonLabelAnim;

    /// <summary>
    /// Reset to Units in PreSetup on every opening, so the last tab is not remembered between
    /// visits.
    /// </summary>
    private TechnologyTileMeshCategory selectCategory = TechnologyTileMeshCategory.Units;
	/// <summary>
	/// Tint for the selected tab icon; Units and Blacksmith share the same color, and only these
	/// five keys exist, matching the five cases in SetCategoryButton.
	/// </summary>
	private readonly Dictionary<TechnologyTileMeshCategory, Color> buttonIconColor = new Dictionary<TechnologyTileMeshCategory, Color> 
	{ 
		{ TechnologyTileMeshCategory.Units, Utility.ColorFromRGB(125, 113, 0)},
		{ TechnologyTileMeshCategory.Blacksmith, Utility.ColorFromRGB(125, 113, 0)},
		{ TechnologyTileMeshCategory.Fortification,Utility.ColorFromRGB(29, 66, 149)},
		{ TechnologyTileMeshCategory.Siege,Utility.ColorFromRGB(139, 15, 41)},
		{ TechnologyTileMeshCategory.Research,Utility.ColorFromRGB(27, 94, 14)}
	};

    /// <summary>
    /// Fade-out length in seconds of a selected tab's label; with the delay below, the label stays
    /// fully visible for 2 seconds and then fades over 0.5 seconds.
    /// </summary>
    private readonly float SelectedButtonLabelAnim = 0.5f;
    private readonly float SelectedButtonLabelAnimDelay = 2f;

    /// <summary>
    /// Filled by TechnologyPreloadCommand.Process and read by GetTechnologyIconAtlas; being static,
    /// they stay set after the screen closes and are overwritten by the next preload.
    /// </summary>
    private static UIAtlas unitsAtlas;
    private static UIAtlas buildingAtlas;
    private static UIAtlas commonBuildingAtlas;

    /// <summary>
    /// Incremented in PreSetup and decremented in OnUnspawn; when it falls to zero or below, the
    /// effect loader is disposed.
    /// </summary>
    private static int entrantCount;
    
    /// <summary>
    /// 使うエフェクトのパスのリスト
    /// </summary>
    public static List<string> EfPaths = new List<string>()
    {
        "Tmp/effect/TechUnlockEffect/TechUnlockEffect"
    };

    /// <summary>
    /// エフェクトローダー
    /// </summary>
    public UIEffectLoader EfLoader { get; private set; }

    #endregion

    #region Unity MonoBehaviour Functions

    /// <summary>
    /// Installs the same validator on all five toggles so none of them can change state while the
    /// tree is animating.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        toggleUnit.validator = ToggleValidate;
        toggleUniqueUnits.validator = ToggleValidate;
        toggleFortification.validator = ToggleValidate;
        toggleSiege.validator = ToggleValidate;
        toggleCity.validator = ToggleValidate;
    }

    /// <summary>
    /// Tests only whether the Valid bit is present in the reason flags, so the button looks enabled
    /// whenever that bit is set, whatever other bits accompany it.
    /// </summary>
    private void Update()
    {
        TechnologyResetInvalidReason reason = Model.Instance.D.City.TechnologyTree.ResetInvalidReason;

        if ((reason & TechnologyResetInvalidReason.Valid) == TechnologyResetInvalidReason.Valid)
        {
            // 正常時、ボタンを有効化
            resetButton.SetBrightnessImmediate(true);
        }
        else
        {
            // 異常時、ボタンを無効化
            resetButton.SetBrightnessImmediate(false);
        }
    }

    /// <summary>
    /// Combined flags telling the scene manager which common UI this screen uses: close button,
    /// resource bar, frame style and sub-root.
    /// </summary>
    public override UISceneAttributes Attributes
    {
        get { return UISceneAttributes.ButtonClose | UISceneAttributes.ResourcesUI | UISceneAttributes.WeakFrame | UISceneAttributes.SubRoot; }
    }

    /// <summary>
    /// Tears the scene down first, then releases the shared effect loader only when no other
    /// entrant remains, and finally lets the base class finish unspawning.
    /// </summary>
    public override void OnUnspawn()
    {
        RemoveScene();
        isInit = false;

        entrantCount--;
        if (entrantCount <= 0)
        {
            EfLoader.Dispose();
            EfLoader = null;
        }

        base.OnUnspawn();
    }

    /// <summary>
    /// The tree controller gets the back key first; only when it reports it did not handle it does
    /// the base behaviour close the screen.
    /// </summary>
    public override void OnBackKey()
    {
        if (tree.OnBackKey())
        {
            //テクノロジーツリー画面から詳細画面に戻す
            return;
        }
        else
        {
            base.OnBackKey();
        }
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Each tab handler ignores a click on the tab already selected, so the sound and tree change
    /// only happen on a real switch.
    /// </summary>
    public void OnClickUnits()
    {
        if (selectCategory == TechnologyTileMeshCategory.Units)
        {
            return;
        }
        ChangeCategory(TechnologyTileMeshCategory.Units);
    }

    /// <summary>
    /// This tab selects the Blacksmith category.
    /// </summary>
    public void OnClickUniqueUnits()
    {
        if (selectCategory == TechnologyTileMeshCategory.Blacksmith)
        {
            return;
        }
        ChangeCategory(TechnologyTileMeshCategory.Blacksmith);
    }

    public void OnClickFortification()
    {
        if (selectCategory == TechnologyTileMeshCategory.Fortification)
        {
            return;
        }
        ChangeCategory(TechnologyTileMeshCategory.Fortification);
    }

    public void OnClickSiege()
    {
        if (selectCategory == TechnologyTileMeshCategory.Siege)
        {
            return;
        }
        ChangeCategory(TechnologyTileMeshCategory.Siege);
    }

    /// <summary>
    /// This tab selects the Research category.
    /// </summary>
    public void OnClickCity()
    {
        if (selectCategory == TechnologyTileMeshCategory.Research)
        {
            return;
        }
        ChangeCategory(TechnologyTileMeshCategory.Research);
    }

    /// <summary>
    /// Ignored while the tree is animating; otherwise the tree's camera settings are stored before
    /// the civilization screen is shown with a fade.
    /// </summary>
    public void OnCivilizationClick()
    {
        if (tree.IsCategoryChangeAnimation || tree.IsUnlockAnimation)
        {
            return;
        }

        tree.SaveCameraSettings();

        CivilizationSelectScreen.Show(CivilizationUIHelper.Trigger.OtherFunctions, new TransitionFade(), Daughters.CategoryEnum.Civilization);
    }

    /// <summary>
    /// Blocked during tree animations; otherwise checks why a reset might be invalid, shows the
    /// matching error dialog, or opens the reset confirmation dialog.
    /// </summary>
    public void OnResetClick()
    {
        if (tree.IsCategoryChangeAnimation || tree.IsUnlockAnimation)
        {
            return;
        }

        ITechnologyTree tech = Model.Instance.D.City.TechnologyTree;
        // Any value other than exactly Valid enters this block; the bits are tested in order
        // INITIAL_STATE, AGE_INCREASING, SOLDIER_PRODUCE and the first set bit picks the message,
        // and if none of them is set execution falls through to the reset dialog.
        if (tech.ResetInvalidReason != TechnologyResetInvalidReason.Valid)
        {
            if ((tech.ResetInvalidReason & TechnologyResetInvalidReason.INITIAL_STATE) == TechnologyResetInvalidReason.INITIAL_STATE)
            {
                UICommonDialog.Show(
                    DMUtility.GetDicMappedString("TECHNOLOGY_TREE_RESET_NO_TARGET_ERROR"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("TECHNOLOGY_TREE_RESET_NO_TARGET_ERROR_OK"),
                    null);
                return;
            }
            else if ((tech.ResetInvalidReason & TechnologyResetInvalidReason.AGE_INCREASING) == TechnologyResetInvalidReason.AGE_INCREASING)
            {
                UICommonDialog.Show(
                    DMUtility.GetDicMappedString("UI_TECHNOLOGY_TREE_RESET_AGE_EVOLVE_ERROR"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("TECHNOLOGY_TREE_RESET_AGE_EVOLVE_ERROR_OK"),
                    null);
                return;
            }
            else if ((tech.ResetInvalidReason & TechnologyResetInvalidReason.SOLDIER_PRODUCE) == TechnologyResetInvalidReason.SOLDIER_PRODUCE)
            {
                UICommonDialog.Show(
                    DMUtility.GetDicMappedString("UI_TECHNOLOGY_TREE_RESET_PRODUCTION_ERROR"),
                    UICommonDialog.ButtonStyle.Positive,
                    DMUtility.GetDicMappedString("TECHNOLOGY_TREE_RESET_PRODUCTION_ERROR_OK"),
                    null);
                return;
            }
        }


        // Camera settings are stored before another screen is put on top, as in
        // OnCivilizationClick.
        tree.SaveCameraSettings();

        // Adds the reset dialog as a screen and configures it in the spawn callback once the
        // prefab instance exists.
        UISceneManager.Instance.AddScreen("Prefabs/Technology/TechnologyResetDialog", new TransitionDialog(), Daughters.CategoryEnum.Technology,
            obj =>
            {
                TechnologyResetDialog dialog = obj.GetComponent<TechnologyResetDialog>();

                // The reset type is read when the dialog opens, before any reset takes place, and
                // captured for the confirm delegate.
                TechnologyResetType resetType = tech.ResetType;

                // The delegate given to Init clears soldiers, refreshes resource labels only for a
                // MONEY reset, and then makes sure the reset effect prefab is available before
                // starting DelayedEffectDispose.
                dialog.Init(delegate
                {
                    Home.HomeCtrl.Instance.ObjManager.ClearSoldier();

                    if (resetType == TechnologyResetType.MONEY)
                    {
                        UISceneManager.Instance.ResourcesUI.RefreshLabels();
                    }

                    // When the prefab is already held, the effect sequence starts at once;
                    // otherwise it starts from the asynchronous load callback.
                    if (!ResourceManager.ReserveIfContains("Effects.unity3d|Effects/Tech/tree002/tree002_prefab", null))
                    {
                        ResourceManager.AddLoadRequest("Effects.unity3d|Effects/Tech/tree002/tree002_prefab", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.Short,
                            (type, msg) =>
                            {
                                StartCoroutine(DelayedEffectDispose());
                            }
                        );
                    }
                    else
                    {
                        StartCoroutine(DelayedEffectDispose());
                    }


                });
            }
            , false, false);
    }

    #endregion

    #region Public Methods

    protected override void OnShowing()
    {
        base.OnShowing();

        SetUp();

        UISceneManager.Instance.ResourcesUI.AddHeader<TechnologyPointBar>("Prefabs/Technology/TechnologyPointBar").Show(selectCategory);
    }

    protected override void OnHiding()
    {
        base.OnHiding();

        UISceneManager.Instance.ResourcesUI.RemoveHeader(false);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Plays the reset effect, waits one second, refreshes the point bar, waits another second,
    /// refreshes or rebuilds the tree and badges, then shows a completion banner that disposes the
    /// effect.
    /// </summary>
    private IEnumerator DelayedEffectDispose()
    {
        GameObject goHeader = UISceneManager.Instance.ResourcesUI.GetReplacementHeader();
        Transform parent;
        // The effect is parented to the point bar's target when the replacement header exists, and
        // to the UI root otherwise.
        if (null != goHeader)
        {
            parent = goHeader.GetComponent<TechnologyPointBar>().Target;
        }
        else
        {
            parent = NGUIToolsAOE.GetUIRoot().transform;
        }

        UISceneManager.StartIndicator(false);

        Effect resetEffect = new Effect("Effects.unity3d|Effects/Tech/tree002/tree002_prefab", Category);
        resetEffect.Spawn(parent, Vector3.zero);
        resetEffect.Play("tree002_anim", true);

        // 技術点消滅SE
        SoundManager.Instance.PlaySE("Play_UI_CIV_POINT_RESET");

        yield return new WaitForSeconds(1.0f);

        // The point bar is re-shown for the current category after the first second, so its values
        // change while the effect is still playing.
        if (null != goHeader)
        {
            goHeader.GetComponent<TechnologyPointBar>().Show(selectCategory);
        }

        yield return new WaitForSeconds(1.0f);

        // When UpdateTree reports it could not update in place, the tree is disposed and set up
        // again for the current category, with false as the last argument instead of the true used
        // on first setup.
        if (!tree.UpdateTree())
        {
            tree.Dispose();
            tree.Setup(EfLoader, selectCategory, transform, SetupCategoryDetail, false);
        }

        SetupCategoryDetail();

        UISceneManager.StopIndicator();

        // The effect is kept alive until the banner invokes this delegate; the null check makes a
        // second call harmless.
        NotificationBanner.Show("TECHNOLOGY_TREE_RESET_COMPLETE", delegate
        {
            if (resetEffect != null)
            {
                resetEffect.Dispose();
                resetEffect = null;
            }
        }, true);
    }

    private void PreSetup()
    {
        entrantCount++;

        selectCategory = TechnologyTileMeshCategory.Units;
        SetCategoryButton();
        SetupCategoryDetail();

        Texture2D backgroundTex = LoadBackgroundHelper.Get(Model.Instance.D.City.PlayerCivilization.CurrentCivilization, Daughters.CategoryEnum.Technology);

        background = ResourceManager.Spawn("Prefabs/Common/UI/DeepBackground",
            null, Daughters.CategoryEnum.Technology);

        // The background is configured and then deactivated; it stays hidden until
        // DelayedTechnologySetup swaps it with transitionBackground, which gets the same texture
        // below.
        background.GetComponent<DeepBackgroundCtrl>().ShowBackground(backgroundTex, hasResourceUI, true);
        background.SetActive(false);

        transitionBackground.GetComponent<UITextureBackground>().mainTexture = backgroundTex;
        transitionBackground.SetActive(true);
        
        // This runs after SetCategoryButton, so the Units label just activated by
        // ActiveButtonLabelAnim is hidden again; its tween still runs and ends with alpha 0.
        labelUnit.gameObject.SetActive(false);
        labelUniqueUnits.gameObject.SetActive(false);
        labelFortification.gameObject.SetActive(false);
        labelSiege.gameObject.SetActive(false);
        labelCity.gameObject.SetActive(false);

        tree = ResourceManager.Spawn("Prefabs/Technology/TechnologyTreeCtrl", null, Daughters.CategoryEnum.Technology).GetComponent<TechnologyTreeCtrl>();
    }

    /// <summary>
    /// Runs once per setup cycle; it overrides the close button so the scene is removed before the
    /// screen, then starts the indicator and the delayed tree setup.
    /// </summary>
    private void SetUp()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;
              
        buttonCloseOverride = () =>
        {
            RemoveScene();
            UISceneManager.Instance.RemoveScreen(false);
        };

        UISceneManager.StartIndicator(true);
        StartCoroutine(DelayedTechnologySetup());        
    }

    /// <summary>
    /// Polls at the end of each frame until the scene manager state equals exactly the combination
    /// of Idle and KuruKuru, then swaps in the real background and builds the tree.
    /// </summary>
    private IEnumerator DelayedTechnologySetup()
    {
        var weof = new WaitForEndOfFrame();
        while (UISceneManager.Instance.State != (UISceneManager.StateEnum.Idle | UISceneManager.StateEnum.KuruKuru))
        {
            yield return weof;
        }

        background.SetActive(true);
        transitionBackground.SetActive(false);

        // The tree is built inside the callback: tutorial shown, camera reset, then Setup with
        // SetupCategoryDetail as its completion callback.
        tree.SetChangeCategoryAnim(false, () =>
        {            
            EasyTutorialUI.ShowTechnology(null);
            tree.ResetCameraSettings();
            tree.Setup(EfLoader, selectCategory, transform, SetupCategoryDetail, true);
        });        
    }

    private void RemoveScene()
    {
        if (!isInit)
        {
            return;
        }
        isInit = false;
        
        tree.Dispose();

        background.SetActive(false);
        transitionBackground.SetActive(true);

        ResourceManager.Unspawn(tree.gameObject);
        ResourceManager.Unspawn(background);
        if (currentButtonLabelAnim != null)
        {
            currentButtonLabelAnim.complete();
            Go.removeTween(currentButtonLabelAnim);
        }
    }

    /// <summary>
    /// Ignored while the tree animates; otherwise updates the tab visuals, plays the tab sound,
    /// moves the point bar header to the new category if it exists, and tells the tree to switch.
    /// </summary>
    private void ChangeCategory(TechnologyTileMeshCategory category)
    {
        if (tree.IsCategoryChangeAnimation || tree.IsUnlockAnimation)
        {
            return;
        }

        selectCategory = category;
        SetCategoryButton();

        SoundManager.Instance.PlaySE("Play_UI_TABCHANGE_B");

        GameObject goHeader = UISceneManager.Instance.ResourcesUI.GetReplacementHeader();
        if (null != goHeader)
        {
            goHeader.GetComponent<TechnologyPointBar>().ChangeCategory(category);
        }
        tree.ChangeCategory(category);
    }

    /// <summary>
    /// The requested value is ignored; toggles may change when no tree exists yet, or when neither
    /// category-change nor unlock animation is running.
    /// </summary>
    private bool ToggleValidate(bool choice)
    {
        return tree == null || (!tree.IsCategoryChangeAnimation && !tree.IsUnlockAnimation);
    }

    /// <summary>
    /// Clears all five tabs to white and off, then lights up only the selected one and moves the
    /// cursor onto it; a category outside the five leaves showLabel null and no label animates.
    /// </summary>
    private void SetCategoryButton()
    {
        iconUnit.color = Color.white;
        toggleUnit.Set(false);
        iconUniqueUnits.color = Color.white;
        toggleUniqueUnits.Set(false);
        iconFortification.color = Color.white;
        toggleFortification.Set(false);
        iconSiege.color = Color.white;
        toggleSiege.Set(false);
        iconCity.color = Color.white;
        toggleCity.Set(false);

        UIWidget showLabel = null;
        switch (selectCategory)
        {
            case TechnologyTileMeshCategory.Units:
                toggleUnit.value = true;
                showLabel = labelUnit;
                iconUnit.color = buttonIconColor[selectCategory];
                selectedCursor.transform.localPosition = toggleUnit.transform.localPosition;
                break;

            case TechnologyTileMeshCategory.Blacksmith:
                toggleUniqueUnits.value = true;
                showLabel = labelUniqueUnits;
                iconUniqueUnits.color = buttonIconColor[selectCategory];
                selectedCursor.transform.localPosition = toggleUniqueUnits.transform.localPosition;
                break;

            case TechnologyTileMeshCategory.Fortification:
                toggleFortification.value = true;
                showLabel = labelFortification;
                iconFortification.color = buttonIconColor[selectCategory];
                selectedCursor.transform.localPosition = toggleFortification.transform.localPosition;
                break;

            case TechnologyTileMeshCategory.Siege:
                toggleSiege.value = true;
                showLabel = labelSiege;
                iconSiege.color = buttonIconColor[selectCategory];
                selectedCursor.transform.localPosition = toggleSiege.transform.localPosition;
                break;

            case TechnologyTileMeshCategory.Research:
                toggleCity.value = true;
                showLabel = labelCity;
                iconCity.color = buttonIconColor[selectCategory];
                selectedCursor.transform.localPosition = toggleCity.transform.localPosition;
                break;
        }
        ActiveButtonLabelAnim(showLabel);
    }

    /// <summary>
    /// Also handed to tree.Setup as its completion callback, so badges and recommend markers
    /// refresh after each tree build.
    /// </summary>
    private void SetupCategoryDetail()
    {
        SetupUnlockableNumber();
        SetupRecommendIcon();
    }

    /// <summary>
    /// Reads the model's unlockable count per category into the matching badge; the tabs mapped to
    /// Blacksmith and Research use those categories.
    /// </summary>
    private void SetupUnlockableNumber()
    {
        badgeUnit.Value = Model.Instance.D.City.TechnologyTree.GetUnlockableNumber(TechnologyTileMeshCategory.Units);
        badgeUniqueUnits.Value = Model.Instance.D.City.TechnologyTree.GetUnlockableNumber(TechnologyTileMeshCategory.Blacksmith);
        badgeFortification.Value = Model.Instance.D.City.TechnologyTree.GetUnlockableNumber(TechnologyTileMeshCategory.Fortification);
        badgeSiege.Value = Model.Instance.D.City.TechnologyTree.GetUnlockableNumber(TechnologyTileMeshCategory.Siege);
        badgeCity.Value = Model.Instance.D.City.TechnologyTree.GetUnlockableNumber(TechnologyTileMeshCategory.Research);
    }

    private void SetupRecommendIcon()
    {
        ITechnologyTree tech = Model.Instance.D.City.TechnologyTree;
        recommendUnit.gameObject.SetActive(tech.HasRecommendTechnology(TechnologyTileMeshCategory.Units));
        recommendUniqueUnit.gameObject.SetActive(tech.HasRecommendTechnology(TechnologyTileMeshCategory.Blacksmith));
        recommendFortification.gameObject.SetActive(tech.HasRecommendTechnology(TechnologyTileMeshCategory.Fortification));
        recommendSiege.gameObject.SetActive(tech.HasRecommendTechnology(TechnologyTileMeshCategory.Siege));
        recommendCity.gameObject.SetActive(tech.HasRecommendTechnology(TechnologyTileMeshCategory.Research));
    }

    /// <summary>
    /// Finishes any running fade first, whose completion hides the previous label, then shows the
    /// target at full alpha and starts a new fade on it.
    /// </summary>
    private void ActiveButtonLabelAnim(UIWidget target)
    {
        if (target == null)
        {
            return;
        }

        if (currentButtonLabelAnim != null)
        {
            currentButtonLabelAnim.complete();
            Go.removeTween(currentButtonLabelAnim);
        }

		GoTweenConfig cfg = new GoTweenConfig()
			.onUpdate((tw) => 
				{
					// Alpha falls linearly with elapsed over total time; when totalElapsedTime is
					// half of totalDuration, Lerp(1, 0, 0.5) gives 0.5.
					target.alpha = Mathf.Lerp(1, 0, (float)tw.totalElapsedTime / (float)tw.totalDuration);
				})
			.onComplete((tw) => 
				{ 
					target.alpha = 0; 
					target.gameObject.SetActive(false);
				});
		cfg.delay = SelectedButtonLabelAnimDelay;
		target.alpha = 1;
		target.gameObject.SetActive(true);
		// The tween is given the label's transform and a duration but no properties, so it serves
		// only as a timer for the update and completion callbacks.
		currentButtonLabelAnim = Go.to(target.transform, SelectedButtonLabelAnim, cfg);
    }

    /// <summary>
    /// Picks the atlas for a technology's icon: unit and weapon unlocks use the units atlas,
    /// building unlocks use the common or civilization building atlas by CommonBundle, and a null
    /// technology or any other category gives null.
    /// </summary>
    public static UIAtlas GetTechnologyIconAtlas(ITechnology tech)
    {
        if (tech == null)
        {
            return null;
        }

        switch (tech.Category)
        {
            case TechnologyCategory.soldier_unlock:
            case TechnologyCategory.weapon_unlock:
                return unitsAtlas;
            case TechnologyCategory.battle_building_unlock:
            case TechnologyCategory.building_level_unlock:
                if (tech.CommonBundle)
                {
                    return commonBuildingAtlas;
                }
                else
                {
                    return buildingAtlas;
                }
            default:
                return null;
        }
    }  
    
    //====================================================================================
    // TechnologyTreeScreen の表示
    //====================================================================================
    public static void Show(Transition trasition)
    {
        // The screen is added only after the loading indicator command reports done, so the
        // atlases, prefabs and effect loader are ready when PreSetup runs.
        TechnologyPreloadCommand comm = new TechnologyPreloadCommand();
        
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(comm, 
            () => 
            {
                UISceneManager.Instance.AddScreen("Prefabs/Technology/TechnologyScreen",
                    trasition,
                    Daughters.CategoryEnum.Technology,
                    (GameObject go) =>
                    {
                        TechnologyTreeScreen script = go.GetComponent<TechnologyTreeScreen>();
                        // The effect loader created during preload is passed to the screen before
                        // PreSetup, and OnUnspawn later disposes it.
                        script.EfLoader = comm.EfLoader;
                        script.PreSetup();
                    }, false, false);
            }, true
        );
    }

    #endregion

    #region TechnologyTreeScreen Implement Class

    /// <summary>
    /// 科技树画面表示所需资源的读取管理
    /// </summary>
    private class TechnologyPreloadCommand : ILoadingIndicatorCommand
    {


        #region ILoadingIndicatorCommand Properties

        /// <summary>
        /// 表示进度
        /// </summary>
        public bool isDone
        {
            // Starts false because required begins at -1 and count at 0; after Process it turns
            // true once every counted load has reported back and the effect loader exists and is
            // loaded.
            get
            {
                return (required == count && EfLoader != null && EfLoader.IsLoaded);
            }
        }

        #endregion

        #region Properties And Fields

        /// <summary>
        /// Incremented by each load callback that Process counted.
        /// </summary>
        private int count;

        /// <summary>
        /// Stays at -1 until Process resets it, keeping isDone false before loading begins.
        /// </summary>
        private int required = -1;

        public UIEffectLoader EfLoader { get; private set; }

        #endregion

        #region ILoadingIndicatorCommand Methods

        /// <summary>
        /// 读取处理
        /// </summary>
        public void Process()
        {
            // Resources already held are fetched at once and not counted; each one still missing
            // adds one to required, and its callback adds one to count.
            required = 0;

            string bundleName = DMUtility.GetBuildingAssetBundleName();
            string atlasName = DMUtility.GetBuildingAtlasName();
            string path = DMUtility.AssetBundlePathOf(bundleName, atlasName);
            if (!ResourceManager.ReserveIfContains(path))
            {
                required++;
                ResourceManager.AddLoadRequest<GameObject>(path,
                    Daughters.PriorityEnum.Asynchronous,
                    Daughters.LifeTimeEnum.OnLevelChange,
                    (type, name) =>
                    {
                        GameObject go = ResourceManager.Get<GameObject>(name, Daughters.CategoryEnum.Technology);
                        commonBuildingAtlas = go.GetComponent<UIAtlas>();
                        count++;
                    });
            }
            else
            {
                GameObject go = ResourceManager.Get<GameObject>(path, Daughters.CategoryEnum.Technology);
                commonBuildingAtlas = go.GetComponent<UIAtlas>();
            }

            // A second building atlas specific to the player's current civilization, loaded the
            // same way as the common one.
            int id = Model.Instance.D.City.PlayerCivilization.CurrentCivilization.CivilizationID;
            bundleName = DMUtility.GetBuildingAssetBundleName(id);
            atlasName = DMUtility.GetBuildingAtlasName(id);
            path = DMUtility.AssetBundlePathOf(bundleName, atlasName);
            if (!ResourceManager.ReserveIfContains(path))
            {
                required++;
                ResourceManager.AddLoadRequest<GameObject>(path,
                    Daughters.PriorityEnum.Asynchronous,
                    Daughters.LifeTimeEnum.OnLevelChange,
                    (type, name) =>
                    {
                        GameObject go = ResourceManager.Get<GameObject>(name, Daughters.CategoryEnum.Technology);
                        buildingAtlas = go.GetComponent<UIAtlas>();
                        count++;
                    });
            }
            else
            {
                GameObject go = ResourceManager.Get<GameObject>(path, Daughters.CategoryEnum.Technology);
                buildingAtlas = go.GetComponent<UIAtlas>();
            }

            if (!ResourceManager.ReserveIfContains("ui-units.unity3d|units"))
            {
                required++;
                ResourceManager.AddLoadRequest<GameObject>("ui-units.unity3d|units",
                    Daughters.PriorityEnum.Asynchronous,
                    Daughters.LifeTimeEnum.OnLevelChange,
                    (type, name) =>
                    {
                        GameObject go = ResourceManager.Get<GameObject>(name, Daughters.CategoryEnum.Technology);
                        unitsAtlas = go.GetComponent<UIAtlas>();
                        count++;
                    });
            }
            else
            {
                GameObject go = ResourceManager.Get<GameObject>("ui-units.unity3d|units", Daughters.CategoryEnum.Technology);
                unitsAtlas = go.GetComponent<UIAtlas>();
            }

            // The background is always counted, since its helper reports completion by callback in
            // every case.
            required++;
            LoadBackgroundHelper.Load(Model.Instance.D.City.PlayerCivilization.CurrentCivilization,
                () =>
                {
                    count++;
                });

            if (!ResourceManager.ReserveIfContains("Prefabs/Technology/TechnologyTreeCtrl"))
            {
                required++;
                ResourceManager.AddLoadRequest("Prefabs/Technology/TechnologyTreeCtrl", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, CountRM);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Technology/TechnologyTreeCellBase"))
            {
                required++;
                ResourceManager.AddLoadRequest("Prefabs/Technology/TechnologyTreeCellBase", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, CountRM);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Technology/TechnologyTreeCellRoot"))
            {
                required++;
                ResourceManager.AddLoadRequest("Prefabs/Technology/TechnologyTreeCellRoot", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, CountRM);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Technology/TechnologyTreeCellUpgrade"))
            {
                required++;
                ResourceManager.AddLoadRequest("Prefabs/Technology/TechnologyTreeCellUpgrade", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, CountRM);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Technology/TechnologyTreeCellStrengthen"))
            {
                required++;
                ResourceManager.AddLoadRequest("Prefabs/Technology/TechnologyTreeCellStrengthen", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, CountRM);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Technology/TechnologyTreeCellAutoUnlock"))
            {
                required++;
                ResourceManager.AddLoadRequest("Prefabs/Technology/TechnologyTreeCellAutoUnlock", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, CountRM);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Common/UI/DeepBackground"))
            {
                required++;
                ResourceManager.AddLoadRequest("Prefabs/Common/UI/DeepBackground", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, CountRM);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Technology/TechnologyTreeUnlockDialog"))
            {
                required++;
                ResourceManager.AddLoadRequest("Prefabs/Technology/TechnologyTreeUnlockDialog", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, CountRM);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Technology/TechnologyTreeDialog"))
            {
                required++;
                ResourceManager.AddLoadRequest("Prefabs/Technology/TechnologyTreeDialog", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, CountRM);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Technology/TechnologyUnsealedDialog"))
            {
                required++;
                ResourceManager.AddLoadRequest("Prefabs/Technology/TechnologyUnsealedDialog", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, CountRM);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Technology/TechnologyTreeAgeCell"))
            {
                required++;
                ResourceManager.AddLoadRequest("Prefabs/Technology/TechnologyTreeAgeCell", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, CountRM);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Technology/TechnologyAgeBelt"))
            {
                required++;
                ResourceManager.AddLoadRequest("Prefabs/Technology/TechnologyAgeBelt", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, CountRM);
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Technology/TechnologyPointBar"))
            {
                required++;
                ResourceManager.AddLoadRequest("Prefabs/Technology/TechnologyPointBar", Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, CountRM);
            }

            // The tutorial preload is counted unconditionally, like the background.
            required++;
            EasyTutorialUI.PreloadTechnology(() =>
            {
                count++;
            });

            // The effect loader is not counted in required; isDone waits for it separately through
            // EfLoader.IsLoaded.
            EffectManager.Instance.Load(EfPaths, Daughters.CategoryEnum.Shop, loader =>
            {
                EfLoader = loader;
            });
        }

        #endregion

        /// <summary>
        /// Shared load callback for the prefab requests, which need no further handling than being
        /// counted.
        /// </summary>
        private void CountRM(System.Type type, string name)
        {
            count++;
        }
    }

    #endregion

    /// <summary>
    /// Delegates to the tree controller, so it needs PreSetup to have spawned the tree.
    /// </summary>
    public override object GetTarget()
    {
        return tree.GetTarget();
    }
}
