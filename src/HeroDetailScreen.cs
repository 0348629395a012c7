/*
 * Hero detail screen. It fills labels, icons and bonus rows for one hero and hands its buttons to
 * a HeroDetailCtrlBase controller. The two static entry points first run a PreloadCommand behind
 * the loading indicator, so the hero sprite and footer texture exist before the prefab is added.
 * Setup<T> then fills the view, builds the controller and sizes the layout. Sell and enchant work
 * in rounds: the controller raises shouldClose/sellOut, or this screen raises IsEnchant. OnShowing
 * and OnActive act on those flags when the screen comes back into view. The flags trigger
 * callbacks, a hero reload or removal of the screen.
 */
using DataModel;
using Daughters;
using System;
using System.Collections.Generic;
using Sisters;
using UnityEngine;

public class HeroDetailScreen : UISceneNode
{
    /// <summary>
    /// Joined with FooterBGSpriteName as "path|sprite", this forms the resource key. PreloadCommand
    /// and Setup build the same key, so the texture reserved by the preload is the one fetched
    /// later.
    /// </summary>
    private const string FooterBGPath = "ui-bg-footer-hero-detail.unity3d";
    private const string FooterBGSpriteName = "ui-bg-footer-hero-detail";
    /// <summary>
    /// Invoked from OnActive after the controller reports a completed sale, just before the screen
    /// is removed.
    /// </summary>
    public System.Action onSell;
    /// <summary>
    /// Receives the hero reloaded after an enchant round. It is invoked from OnActive.
    /// </summary>
    public System.Action<IHero> onEnchant;

    [SerializeField]
    private Transform detailFrame;

    [SerializeField]
    private UITextureBackground background;

    [SerializeField]
    private UITexture[] footerBG;

    [SerializeField]
    private UITextureAdvance texture;

    [SerializeField]
    private UILabel nameLabel;

    [SerializeField]
    private UIScrollViewMod scrollView;

    [SerializeField]
    private UISprite civIcon;

    [SerializeField]
    private HeroRaritySimple rarity;

    [SerializeField]
    private UILabel levelLabel;

    [SerializeField]
    private GameObject expArea;

    [SerializeField]
    private UILabel expLabel;

    [SerializeField]
    private UIProgressBar expProgressBar;

    [SerializeField]
    private UILabel skillNameLavel;

    [SerializeField]
    private UISprite skillButtonIcon;

    [SerializeField]
    private UISprite skillIcon;

    [SerializeField]
    private UISprite skillIconFrame;

    [SerializeField]
    private UILabel transcendenceCountLabel;

    [SerializeField]
    private UILabel armyLimitLabel;

    [SerializeField]
    private UIWidget boostParamArea;

    [SerializeField]
    private UIGrid boostTargetIconGrid;

    [SerializeField]
    private GameObject boostTargetMilitiaIcon;

    [SerializeField]
    private GameObject boostTargetSpearManIcon;

    [SerializeField]
    private GameObject boostTargetCavalryIcon;

    [SerializeField]
    private GameObject boostTargetArcherIcon;

    [SerializeField]
    private GameObject boostParam1Area;

    [SerializeField]
    private UISprite boostParam1Icon;

    [SerializeField]
    private UILabel boostParam1NameLabel;

    [SerializeField]
    private UILabelAOE boostParam1ValueLabel;

    [SerializeField]
    private GameObject boostParam2Area;

    [SerializeField]
    private UISprite boostParam2Icon;

    [SerializeField]
    private UILabel boostParam2NameLabel;

    [SerializeField]
    private UILabelAOE boostParam2ValueLabel;

    [SerializeField]
    private GameObject boostParam3Area;

    [SerializeField]
    private UISprite boostParam3Icon;

    [SerializeField]
    private UILabel boostParam3NameLabel;

    [SerializeField]
    private UILabelAOE boostParam3ValueLabel;

    [SerializeField]
    private UILabel descriptionLabel;

    [SerializeField]
    private GameObject footerArea;

    [SerializeField]
    private GameObject secretBoxFooterArea;

    [SerializeField]
    private SecretBoxOwnValue ownValue;

    [SerializeField]
    private SecretBoxPayButton secretBoxButton;

    [SerializeField]
    private SecretBoxChangeTicketButton changeTicketButton;

    [SerializeField]
    private UIWidget statusArea;

    [SerializeField]
    private UIWidget[] uiwidgets;

    /// <summary>
    /// Places the skill balloon 32 units below its anchor on the skill button.
    /// </summary>
    private readonly Vector3 SkillBalloonOffset = new Vector3(0f, -32f, 0f);

    private HeroDetailCtrlBase ctrl;
    private string titleName;
    private UISceneAttributes uiAttributes;
    private HeroSkillBalloon balloon;

    /// <summary>
    /// Set in OnEnchantClick, after the level-cap check passes. OnShowing reads it to reload the
    /// hero, and OnActive fires onEnchant and clears it. Setup also clears it.
    /// </summary>
    private bool IsEnchant;
    public override string Name { get { return titleName; } }
    public override UISceneAttributes Attributes { get { return uiAttributes; } }

    /// <summary>
    /// Opens the regular detail view with a HeroDetailCtrl, a bottom transition and the Deck
    /// category. The callbacks are assigned after Setup, once the prefab exists.
    /// </summary>
    public static void ShowHeroDetail(IHero hero, bool hasFooter, Action onSell = null, Action<IHero> onEnchant = null)
    {
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(
            new PreloadCommand(hero),
            () =>
            {
                UISceneManager.Instance.AddScreen(
                    "Prefabs/Deck/HeroDetail",
                    new TransitionBottom(),
                    CategoryEnum.Deck,
                    (go) =>
                    {
                        var screen = go.GetComponent<HeroDetailScreen>();
                        screen.Setup<HeroDetailCtrl>(hero: hero, hasFooter: hasFooter);
                        screen.onSell = onSell;
                        screen.onEnchant = onEnchant;
                    });
            });
    }

    /// <summary>
    /// Opens the gained hero from a secret box result with a fade transition. The returned
    /// SecretBoxResultCtrl gets its own Setup with the full result.
    /// </summary>
    public static void ShowSecretBoxResult(SecretBoxResult secretBoxResult)
    {
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(
            new PreloadCommand(secretBoxResult.GainHero),
            () =>
            {
                UISceneManager.Instance.AddScreen(
                    "Prefabs/Deck/HeroDetail",
                    new TransitionFade(),
                    CategoryEnum.SecretBox,
                    (go) =>
                    {
                        var screen = go.GetComponent<HeroDetailScreen>();
                        var ctrl = screen.Setup<SecretBoxResultCtrl>(hero: secretBoxResult.GainHero, hasFooter: true);
                        ctrl.Setup(secretBoxResult: secretBoxResult);
                    });
            });
    }

    /// <summary>
    /// Order matters: the view is filled first, then the controller is built, then the footers are
    /// shown or hidden from its properties. ResetLayout comes last because it reads the activeSelf
    /// of those areas and of the bonus rows set in StatusSetup. Textures are taken from
    /// ResourceManager under this screen's Category, and the PreloadCommand has already requested
    /// them.
    /// </summary>
    public T Setup<T>(IHero hero, bool hasFooter = true) where T : HeroDetailCtrlBase
    {
        IsEnchant = false;
        // The background arrives asynchronously: its texture is set in the load callback, possibly
        // after Setup returns.
        LoadBackgroundResource(hero.CivilizationMId);

        foreach (var bg in footerBG)
        {
            bg.mainTexture = ResourceManager.Get<Texture2D>(string.Format("{0}|{1}", FooterBGPath, FooterBGSpriteName), Category);
        }

        texture.mainTexture = ResourceManager.Get<Texture2D>(string.Format("{0}|{1}", DMUtility.HeroSpriteToAssetBundle(hero.SpriteName), hero.SpriteName), Category);
        texture.Key = hero.SpriteName;
        civIcon.spriteName = DMUtility.CivilizationToIconName(hero.CivilizationMId);
        nameLabel.text = hero.Name;

        StatusSetup(hero);

        descriptionLabel.text = hero.Description;

        // The controller class is picked by comparing T with the two known controller types. Only
        // these two branches assign ctrl.
        var type = typeof(T);

        if (type == typeof(HeroDetailCtrl))
        {
            ctrl = new HeroDetailCtrl(hero, hasFooter);
        }
        else if (type == typeof(SecretBoxResultCtrl))
        {
            ctrl = new SecretBoxResultCtrl(hero, ownValue, secretBoxButton, changeTicketButton);
        }

        // The Name and Attributes overrides return these cached copies of the controller's values.
        titleName = ctrl.Name;
        uiAttributes = ctrl.Attributes;

        expArea.SetActive(ctrl.VisibleExp);
        footerArea.SetActive(ctrl.VisibleFooter);
        secretBoxFooterArea.SetActive(ctrl.VisibleSecretBoxFooter);

        ResetLayout();
        return ctrl as T;
    }

    /// <summary>
    /// Called from Setup and again from OnShowing after an enchant round, so the status part of the
    /// screen refreshes without rebuilding the rest.
    /// </summary>
    private void StatusSetup(IHero hero)
    {
        levelLabel.text = string.Format("{0} / {1}", hero.Level, hero.CurrentLevelCap);
        expLabel.text = string.Format("{0} / {1}", hero.Exp, hero.NextLevelExp);
        // Experience is shown as a fraction of the amount needed for the next level. For example,
        // Exp 30 with NextLevelExp 120 sets the bar to 0.25.
        expProgressBar.value = (float)hero.Exp / (float)hero.NextLevelExp;
        skillNameLavel.text = hero.Skill.Name;
        skillButtonIcon.spriteName = hero.Skill.HeroSkillCategory.ToButtonName();
        skillIcon.spriteName = DMUtility.SkillIconName(hero.Skill);
        skillIconFrame.spriteName = DMUtility.SkillIconFrameName(hero.Skill);
        transcendenceCountLabel.text = string.Format("{0} / {1}", hero.LevelCapUpCount, hero.MaxLevelCap);
        armyLimitLabel.text = hero.NumberOfSoldier.ToString();
        // SoldierCategory.all lights all four target icons. Any other category lights only the
        // matching icon; for example, cavalry shows the cavalry icon alone.
        switch (hero.SoldierCategory)
        {
            case SoldierCategory.all:
                boostTargetMilitiaIcon.SetActive(true);
                boostTargetSpearManIcon.SetActive(true);
                boostTargetCavalryIcon.SetActive(true);
                boostTargetArcherIcon.SetActive(true);
                break;
            default:
                boostTargetMilitiaIcon.SetActive(hero.SoldierCategory == SoldierCategory.militia);
                boostTargetSpearManIcon.SetActive(hero.SoldierCategory == SoldierCategory.spear_man);
                boostTargetCavalryIcon.SetActive(hero.SoldierCategory == SoldierCategory.cavalry);
                boostTargetArcherIcon.SetActive(hero.SoldierCategory == SoldierCategory.archer);
                break;
        }

        // Each of the three bonus rows is shown or hidden here. ResetLayout later anchors the
        // bonus area to the last visible row.
        SetupBonusParam(boostParam1Area, boostParam1Icon, boostParam1NameLabel, boostParam1ValueLabel, hero.BonusParameter1, hero.Parameter1AddRate);
        SetupBonusParam(boostParam2Area, boostParam2Icon, boostParam2NameLabel, boostParam2ValueLabel, hero.BonusParameter2, hero.Parameter2AddRate);
        SetupBonusParam(boostParam3Area, boostParam3Icon, boostParam3NameLabel, boostParam3ValueLabel, hero.BonusParameter3, hero.Parameter3AddRate);
    }

    private void LoadBackgroundResource(int civilizationId)
    {
        LoadBackgroundHelper.Load(civilizationId, () =>
        {
            background.mainTexture = LoadBackgroundHelper.Get(civilizationId, Category);
            background.Compute();
        });
    }

    #region Sisters
    public void OnSkillClick()
    {
        // A second tap while the balloon hangs from the skill button closes it instead of opening
        // another.
        if (balloon != null && balloon.ParentTransform == skillButtonIcon.transform)
        {
            balloon.Close(true, false);
            balloon = null;
        }
        else
        {
            balloon = CommonBalloonBase.ShowHeroSkill(ctrl.hero.Skill, skillButtonIcon.transform, CommonBalloonBase.ArrowDirection.TopRight, SkillBalloonOffset);

            // The balloon's CommonBalloonBase root is taken off-screen, moved under the skill
            // button and given unit scale, then reactivated. It then moves and scales with the
            // button.
            var ballon = balloon.gameObject.GetComponentInParent<CommonBalloonBase>().gameObject;
            ballon.SetActive(false);
            ballon.transform.parent = skillButtonIcon.gameObject.transform;
            ballon.transform.localScale = Vector3.one;
            ballon.SetActive(true);

            balloon.Open();
        }
    }

    public void OnEnchantClick()
    {
        // When Level has reached CurrentLevelCap (for example 50 of 50), a max-level dialog
        // appears instead. IsEnchant stays false, so no reload or callback follows.
        if (ctrl.hero.CurrentLevelCap <= ctrl.hero.Level)
        {
            var title = DMUtility.GetDicMappedString("MERGE_SET_ERROR_REINFORCE_MAX");
            var ok = DMUtility.GetDicMappedString("MERGE_SET_ERROR_REINFORCE_MAX_OK");
            UICommonDialog.Show(title, UICommonDialog.ButtonStyle.Positive, ok, null);
            return;
        }

        IsEnchant = true;
        ctrl.OnEnchantClick();
    }

    public void OnSellClick()
    {
        ctrl.OnSellClick();
    }

    public void OnSecretBoxClick()
    {
        ctrl.OnSecretBoxClick();
    }

    public override void OnBackKey()
    {
        // Back first closes an open skill balloon and consumes the key. Only a press with no
        // balloon reaches the base handler.
        if (CloseBalloon())
        {
            return;
        }

        base.OnBackKey();
    }

    protected override void OnShowing()
    {
        base.OnShowing();

        // After an enchant the hero is fetched again from DeckService by person_hero_id, and only
        // the status section is redrawn with it.
        if (IsEnchant)
        {
            ctrl.hero = Model.Instance.D.DeckService.GetHeroByID(ctrl.hero.person_hero_id);
            StatusSetup(ctrl.hero);
        }

        // The detail frame is hidden in OnHiding and shown again here on each return.
        detailFrame.gameObject.SetActive(true);
        rarity.SetRarity(ctrl.hero.Rarity);
        // Target icons may have changed in StatusSetup, so the grid is repositioned on each show.
        boostTargetIconGrid.repositionNow = true;
        scrollView.ResetPosition();
        //NOTE: ボタンのローカル座標いじることがあるから、普通の ResetAnchors ではなく ResetAndUpdateAnchors をつかう
        UIWidgetResetAndUpdateAnchors();
    }

    protected override void OnActive()
    {
        base.OnActive();

        // NOTE: ControllerでUnityのSendMessageなどを使ってActiveから呼ぶとデータの整合性がおかしくなる
        if (ctrl.shouldClose)
        {
            if (ctrl.sellOut && onSell != null)
            {
                onSell();
            }
            UISceneManager.Instance.RemoveScreen();
        }

        // onEnchant receives the hero reloaded in OnShowing. Clearing the flag afterwards makes
        // the callback fire once per enchant round.
        if (IsEnchant)
        {
            if (onEnchant != null)
            {
                onEnchant(ctrl.hero);
            }
            IsEnchant = false;
        }
        // Reassigned on every activation, so the close button always goes through CloseButtonPush.
        buttonCloseOverride = CloseButtonPush;
    }

    /// <summary>
    /// After removing the screen, the header gem label is moved by the gap between the server's
    /// VirtualMoney and the number the label shows. For example, a label of 100 and a server value
    /// of 150 request a +50 refresh.
    /// </summary>
    private void CloseButtonPush()
    {
        UISceneManager.Instance.RemoveScreen();
        var currentVirtualMoney = Convert.ToInt32(UISceneManager.Instance.ResourcesUI.labelGem.text);
        var serverVirtualMoney = Model.Instance.D.PlayerService.VirtualMoney;
        UISceneManager.Instance.ResourcesUI.RequestRefreshLabels(HeaderUI.RefreshType.Gem, serverVirtualMoney - currentVirtualMoney);
    }

    protected override void OnHiding()
    {
        base.OnHiding();

        // A balloon left open is closed when the screen hides, and the frame is turned off until
        // OnShowing.
        CloseBalloon();
        detailFrame.gameObject.SetActive(false);
    }

    #region Helpers
    /// <summary>
    /// A type of 0 hides the row. Otherwise the icon, name and signed value are filled in, and the
    /// colour depends on the sign and the type's direction. A positive value is StatusUpLight, but
    /// WarningLight for a minus-direction type; a negative value is the reverse; zero is Default.
    /// For example, +5 on a minus-direction type is shown as WarningLight.
    /// </summary>
    private void SetupBonusParam(GameObject boostArea, UISprite iconSprite, UILabel nameLabel, UILabelAOE valueLabel, HeroBonusParameterType type, double? value)
    {
        if (type == 0)
        {
            boostArea.SetActive(false);
        }
        else
        {
            boostArea.SetActive(true);
            iconSprite.spriteName = type.ToSpriteIconName();
            nameLabel.text = DMUtility.GetDicMappedString(type.GetParamenterName());

            valueLabel.Label.text = DMUtility.UINumberFormatter((double)value, true, 2, true, DMUtility.UINFSignPlusMinus.plusMinus, true);

            if (value != null && value > 0)
            {
                if (type.IsMinusDirection())
                {
                    valueLabel.FontColor = UILabelAOE.FontColorType.WarningLight;
                }
                else
                {
                    valueLabel.FontColor = UILabelAOE.FontColorType.StatusUpLight;
                }
            }
            else if (value != null && value < 0)
            {
                if (type.IsMinusDirection())
                {
                    valueLabel.FontColor = UILabelAOE.FontColorType.StatusUpLight;
                }
                else
                {
                    valueLabel.FontColor = UILabelAOE.FontColorType.WarningLight;
                }
            }
            else
            {
                valueLabel.FontColor = UILabelAOE.FontColorType.Default;
            }
        }
    }

    private void ResetLayout()
    {
        // The bonus area's bottom follows the first hidden row: if row 2 is hidden it anchors to
        // row 1, whatever row 3's state is.
        if (boostParam2Area.activeSelf == false)
        {
            boostParamArea.bottomAnchor.Set(boostParam1Area.transform, 0f, 0f);
        }
        else if (boostParam3Area.activeSelf == false)
        {
            boostParamArea.bottomAnchor.Set(boostParam2Area.transform, 0f, 0f);
        }
        else
        {
            boostParamArea.bottomAnchor.Set(boostParam3Area.transform, 0f, 0f);
        }
        boostParamArea.ResetAnchors();

        // The status area keeps 108 units clear at the bottom when either footer is visible, and
        // 10 otherwise.
        float bottomAnchor = footerArea.activeSelf || secretBoxFooterArea.activeSelf ? 108f : 10f;
        statusArea.bottomAnchor.Set(statusArea.cachedTransform.parent, 0f, bottomAnchor);
        statusArea.ResetAnchors();
    }

    //NOTE: ボタンのローカル座標いじることがあるから、普通の ResetAnchors ではなく ResetAndUpdateAnchors をつかう
    private void UIWidgetResetAndUpdateAnchors()
    {
        foreach (var widget in uiwidgets)
        {
            widget.ResetAndUpdateAnchors();
        }
    }

    /// <summary>
    /// Returns whether a balloon was open. OnBackKey uses this to decide whether the key press was
    /// consumed.
    /// </summary>
    private bool CloseBalloon()
    {
        if (balloon != null)
        {
            balloon.Close(true, false);
            balloon = null;
            return true;
        }

        return false;
    }
    #endregion
    #endregion

    #region Tutorial
    /// <summary>
    /// Tutorial target: the secret box pay button and the change-ticket button, in that order.
    /// </summary>
    public override object GetTarget()
    {
        return new List<UIButtonAOE>() { secretBoxButton.GetTarget(), changeTicketButton.GetTarget() };
    }
    #endregion

    #region PreloadCommand
    /// <summary>
    /// Loading step run before the screen is added. It counts the loads it has to start and reports
    /// done once the same number of completions has come back. If both textures are already held by
    /// ResourceManager, required stays 0 and isDone is true at once. For example, with only the
    /// hero sprite missing, required is 1 and isDone turns true after one LoadComplete.
    /// </summary>
    private class PreloadCommand : ILoadingIndicatorCommand
    {
        private int required;
        private int done;

        private IHero hero;

        public PreloadCommand(IHero hero)
        {
            this.hero = hero;
        }

        public bool isDone { get { return done == required; } }

        public void Process()
        {
            // Same "bundle|sprite" key that Setup uses to fetch the hero texture.
            var key = string.Format("{0}|{1}", DMUtility.HeroSpriteToAssetBundle(hero.SpriteName), hero.SpriteName);
            //NOTE: Space:ResourcesHero の LifeTime は ChangeScene
            if (!ResourceManager.ReserveIfContains(key))
            {
                required++;
                ResourceManager.AddLoadRequest<Texture2D>(key, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            var footerBGKey = string.Format("{0}|{1}", FooterBGPath, FooterBGSpriteName);
            if (!ResourceManager.ReserveIfContains(footerBGKey))
            {
                required++;
                ResourceManager.AddLoadRequest<Texture2D>(footerBGKey, Daughters.PriorityEnum.Asynchronous, Daughters.LifeTimeEnum.OnLevelChange, LoadComplete);
            }
        }

        private void LoadComplete(Type type, string name)
        {
            // Every finished request raises the count toward required, whatever type or name it
            // reports.
            done++;
        }
    }
    #endregion
}
