/*
 * Drives one full-screen hero browser that serves several modes: startup pick, personal list with
 * sorting and selling, deck member choice, avatar choice and enchant target choice. A static Show
 * method passes a PreloadCommand, whose required and done counters track the asset loads, together
 * with a callback. That callback adds the screen prefab and calls Setup with the matching
 * HeroListCtrlBase subclass, which supplies the title, button keys, sort contents, hero list and
 * click handling. OnShowing then runs OpenHeroSelect, which gives the circular scroll view a
 * HeroListProtocol. The view reports the centred cell through OnCoverFlowCenter, which updates the
 * status panel, page counter, arrow brightness and the delayed portrait load with its effects. The
 * static lastViewedHeroIndex is the shared cursor that the arrows, clicks, sort and sell handlers
 * read and move, and OnHiding and OnUnspawn undo the setup.
 */
using DataModel;
using Sisters;
using Daughters;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements IGuideObjectiveNode through GetGuideTarget, which hands the guide the active list
/// controller, while GetTarget exposes the carousel, controller and portrait.
/// </summary>
public class HeroListScreen : UISceneNode, IGuideObjectiveNode
{
    #region define

    /// <summary>
    /// Selects one of the two lazily cached static atlases in GetAtlas; the controller picks one
    /// for the right button sprite through RightButtonAtlas.
    /// </summary>
    public enum AtlasType
    {
        Common
        , Deck
    }

    #endregion

    #region member variable

    /// <summary>画面タイトル</summary>
    string titleName;

    /// <summary>シーン属性</summary>
    UISceneAttributes uiAttributes;

    /// <summary>左ボタン・ラベルキー</summary>
    string leftButtonKey;

    /// <summary>右ボタン・ラベルキー</summary>
    string rightButtonKey;

    /// <summary>ヒーローリスト画面コントロール</summary>
    HeroListCtrlBase listCtrl;

    /// <summary>
    /// Looping tween created in OpenHeroSelect that slides the smoke layer toward smokeAnimEndPos;
    /// DestroySmoke destroys it and puts the layer back at the origin.
    /// </summary>
    GoTween currentSmokeAnim;                   //!< 背景の煙アニメション

    /// <summary>
    /// Static, so it outlives a screen instance; it is filled either by a PreloadCommand load
    /// callback or on first use in GetAtlas.
    /// </summary>
    static UIAtlas commonAtlas;
    static UIAtlas deckAtlas;

    /// <summary>
    /// Set from the start of the WaitLoad delay until HeroTextureShow runs or EffectHide or
    /// AllEffectDispose clears it; while it is set, CenterHeroCheack leaves the portrait alone.
    /// </summary>
    bool isHeroLoading;

    /// <summary> 空コンテンツ時通知オブジェクトのウィジェット </summary>
    UIWidget emptyRoot;
    /// <summary> 空コンテンツ時通知オブジェクト </summary>
    EmptyListNotification emptyNotification;

    /// <summary> ヒーローエフェクト </summary>
    EffectBase heroEffect;
    /// <summary> サムネイルエフェクト </summary>
    EffectBase thumbnailEffect;

    /// <summary>
    /// Guards OpenHeroSelect and CloseHeroSelect so each runs once per show and hide; Setup clears
    /// it so the next OnShowing rebuilds, and Update skips button refreshes while it is false.
    /// </summary>
    bool isAlreadySetUp;

    /// <summary>
    /// The open skill balloon, if any; StatusSkillClick toggles it, and CloseBalloonIfExist clears
    /// it when the centred hero changes or back is pressed.
    /// </summary>
    HeroSkillBalloon balloon;
    /// <summary>
    /// Offset passed to ShowHeroSkill, placing the balloon 32 units above the skill button.
    /// </summary>
    readonly Vector3 SkillBalloonOffset = new Vector3(0f, 32f, 0f);

    /// <summary>
    /// Static cursor into the controller's hero list for the hero at the carousel centre; -1 marks
    /// an empty list. Because it is static, every screen instance shares it.
    /// </summary>
    static int lastViewedHeroIndex = 0;

    //! 背景の煙アニメーションの終了位置
    static Vector3 smokeAnimEndPos = new Vector3( -1280f, 0f, 0f );

    /// <summary>
    /// Read by OpenHeroSelect to decide whether to rebuild the controller data and the carousel. It
    /// is set to true at the end of each open, on unspawn and after a sale.
    /// </summary>
    bool isHeroRecreate = true;
    #endregion

    [SerializeField]
    private Transform SupportingFunction;

    [SerializeField]
    private Color ListBgColor = Color.black;

    [SerializeField]
    private Color SellBgColor = Color.black;

    [SerializeField]
    private UITextureBackground background;
    [SerializeField]
    private UISprite whiteBG;
    [SerializeField]
    private UISprite[] overlayHeroBG;


    /// <summary>
    /// 立ち絵
    /// </summary>
    [SerializeField]
    private UITextureAdvance heroTexture;

    [SerializeField]
    private UIButtonAOE btnArrowLeft;

    [SerializeField]
    private UIButtonAOE btnArrowRight;

    /// <summary>
    /// 中央上部に表示するラベル
    /// </summary>
    [SerializeField]
    UILabel centerTitleLabel;

    [SerializeField]
    GameObject sortButton;

    [SerializeField]
    UISprite sortButtonSprite;

    /// <summary>
    /// Icons for the secondary sort conditions: slot i shows condition i+1 of the controller's
    /// SelectedCells. The same array is handed to PersonHeroListCtrl.
    /// </summary>
    [SerializeField]
    private UISprite[] sortSelectedSprite;

    [SerializeField]
    private GameObject sortDirIconObj;

    [SerializeField]
    private UISprite sortSeparator;

    [SerializeField]
    UILabel sortButtonLabel;

    [SerializeField]
    UISmartGrid sortSelectedGrid;

    [SerializeField]
    private UIButtonAOE leftButton;

    [SerializeField]
    private UISprite leftButtonSprite;

    [SerializeField]
    private UILocalizeAOE leftButtonLabel;

    [SerializeField]
    private UIButtonAOE rightButton;

    [SerializeField]
    private UISprite rightButtonSprite;

    [SerializeField]
    private UILocalizeAOE rightButtonLabel;

    /// <summary>
    /// ぐるぐる回す矢印マークのとなりの、現在何人目を閲覧中であるかの数値
    /// </summary>
    [SerializeField]
    UILabel rotateCountLabel;

    [SerializeField]
    private GameObject goSmoke;

    /// <summary>
    /// 霧
    /// </summary>
    [SerializeField]
    UITexture[] smoke;

    [SerializeField]
    private GameObject detailButton;

    [SerializeField]
    private GameObject goStatus;

    /// <summary>立ち絵が出現する消える時間</summary>
    [SerializeField]
    float effectLoadDelay = 0.2f;
    /// <summary>
    /// Fade-in time of the portrait in HeroTextureShow; the hero effect starts fading out only
    /// after this fade ends.
    /// </summary>
    [SerializeField]
    float heroShowDuration = 1.0f;

    /// <summary>エフェクトの非表示までの時間</summary>
    [SerializeField]
    float heroEffectHideDuration = 1.0f;

    /// <summary>
    /// 立ち絵あたりにある色付きのボタンから出てくる、ステータススキルの名前
    /// </summary>
    [SerializeField]
    UILabel nameLabel;

    /// <summary>
    /// 立ち絵あたりにある色付きのボタンから出てくる、ステータスLv
    /// </summary>
    [SerializeField]
    UILabel level;

    [SerializeField]
    UILabel enhance;

    /// <summary>
    /// 立ち絵あたりにある色付きのボタンから出てくる、ステータス兵力
    /// </summary>
    [SerializeField]
    UILabel soldierNum;

    /// <summary>
    /// 陣営アイコン
    /// </summary>
    [SerializeField]
    UISprite civiIcon;

    [SerializeField]
    UILabel boostTargetTypeLabel;

    [SerializeField]
    UIGrid boostTargetIconGrid;

    [SerializeField]
    GameObject boostTargetMilitiaIcon;

    [SerializeField]
    GameObject boostTargetSpearManIcon;

    [SerializeField]
    GameObject boostTargetCavalryIcon;

    [SerializeField]
    GameObject boostTargetArcherIcon;

    [SerializeField]
    UILabel skillName;

    [SerializeField]
    UISprite skillIcon;

    [SerializeField]
    UISprite skillIconFrame;

    [SerializeField]
    UISprite skillButtonIcon;

    // ユニットの覚醒しているレアリティに該当する分だけ星のスプライトが灯りマークが灯る

    [SerializeField]
    UISmartGrid rarityGrid;

    /// <summary>
    /// Star objects in slot order; ShowStatus activates the first Rarity of them, so a rarity 3
    /// hero lights slots 0 to 2 and hides the rest.
    /// </summary>
    [SerializeField]
    GameObject[] goRarities;

    [SerializeField]
    GameObject goBonus1;

    [SerializeField]
    GameObject goBonus2;

    [SerializeField]
    GameObject goBonus3;

    [SerializeField]
    UISprite bonus1Sprite;

    [SerializeField]
    UISprite bonus2Sprite;

    [SerializeField]
    UISprite bonus3Sprite;

    [SerializeField]
    UILabel bonusLabel1;

    [SerializeField]
    UILabel bonusLabel2;

    [SerializeField]
    UILabel bonusLabel3;

    /// <summary>
    /// それに対応したバフ値（上がるか下がるかの値が入る）
    /// </summary>
    [SerializeField]
    UILabel bonusParam1;

    [SerializeField]
    UILabel bonusParam2;

    [SerializeField]
    UILabel bonusParam3;

    [SerializeField]
    UILabel heroSellSP;

    [SerializeField]
    private GameObject heroSellLabelArea;

    [SerializeField]
    private UITable sellSpTable;

    [SerializeField]
    GameObject levelMax;

    [SerializeField]
    private UILabel totalheroSellSP;


    /// <summary>
    /// Carousel that asks the HeroListProtocol for cells on demand and reports the centred index
    /// through OnCenter.
    /// </summary>
    [SerializeField]
    private UIJITCircularContent circularContent;

    /// <summary>
    /// Setup sets its drag-start callback to EffectHide, so dragging stops the portrait effects and
    /// any pending delayed load.
    /// </summary>
    [SerializeField]
    private UICircularScrollViewMod scrollView;



    #region property

    /// <summary>シーン名</summary>
    public override string Name
    {
        get { return titleName; }
    }

    /// <summary>シーン属性（UISceneAttribute）</summary>
    public override UISceneAttributes Attributes
    {
        get { return uiAttributes; }
    }
    #endregion

    /// <summary> 閲覧中エフェクトパスのリスト </summary>
    public static List<string> HeroListEfPaths = new List<string>(){
        "Tmp/effect/HeroList/hero001_prefab"
        , "Tmp/effect/HeroList/hero002_prefab"
    };

    /// <summary>
    /// Startup mode is the only entry that passes true to PreloadCommand, so every hero portrait in
    /// the pre-data model is also queued before the screen appears.
    /// </summary>
    public static void ShowStartUp()
    {
        lastViewedHeroIndex = 0;
        // The screen prefab is added only inside the callback handed over with the PreloadCommand.
        // Setup runs on the new instance before OnShowing builds the list.
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(new PreloadCommand(true), () =>
        {
            UISceneManager.Instance.AddScreen("Prefabs/Deck/HeroListScreen", new TransitionFade(), CategoryEnum.Deck,
                 (GameObject go) =>
                 {
                     go.GetComponent<HeroListScreen>().Setup<StartUpCtrl>();
                 });
        });
    }

    /// <summary>
    /// Personal hero list with sorting and selling, driven by PersonHeroListCtrl.
    /// </summary>
    public static void ShowHeroList()
    {
        lastViewedHeroIndex = 0;
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(new PreloadCommand(), () =>
        {
            UISceneManager.Instance.AddScreen("Prefabs/Deck/HeroListScreen", new TransitionFade(), CategoryEnum.Deck,
                 (GameObject go) =>
                 {
                     go.GetComponent<HeroListScreen>().Setup<PersonHeroListCtrl>();
                 });
        });
    }

    /// <summary>
    /// deckIndex, memberIndex and showResourceUI travel in this order through Setup's params array,
    /// where the DeckHeroSelectCtrl branch casts them to int, int and bool. Changing the order or
    /// the types breaks those casts.
    /// </summary>
    public static void ShowDeckHeroList(int deckIndex, int memberIndex, bool showResourceUI)
    {
        lastViewedHeroIndex = -1;
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(new PreloadCommand(), () =>
        {
            // Unlike the other entries, this fade is given two colours, black then white.
            UISceneManager.Instance.AddScreen("Prefabs/Deck/HeroListScreen", new TransitionFade(Color.black, Color.white), CategoryEnum.Deck,
                 (GameObject go) =>
                 {
                     go.GetComponent<HeroListScreen>().Setup<DeckHeroSelectCtrl>(deckIndex, memberIndex, showResourceUI);
                 });
        });
    }

    /// <summary>
    /// The callback travels as the first params element and is cast back with as, so a value of
    /// another type reaches the controller as null. This screen is added under the Profile
    /// category.
    /// </summary>
    public static void ShowAvatarSelect(Action<OtherPerson> callback)
    {
        lastViewedHeroIndex = 0;
        UISceneManager.Instance.ProcessLoadingIndicatorCommand(new PreloadCommand(), () =>
        {
            UISceneManager.Instance.AddScreen("Prefabs/Deck/HeroListScreen", new TransitionFade(), CategoryEnum.Profile,
                 (GameObject go) =>
                 {
                     go.GetComponent<HeroListScreen>().Setup<AvatarHeroSelectCtrl>(callback);
                 });
        });
    }

    /// <summary>
    /// A null transition falls back to a plain fade, so a caller may pass its own transition or
    /// none.
    /// </summary>
    public static void ShowEnchantHeroList(Transition transition = null)
    {
        lastViewedHeroIndex = 0;

        if (transition == null)
        {
            transition = new TransitionFade();
        }

        UISceneManager.Instance.ProcessLoadingIndicatorCommand(new PreloadCommand(), () =>
        {
            UISceneManager.Instance.AddScreen(
                "Prefabs/Deck/HeroListScreen",
                transition,
                CategoryEnum.Deck,
                (GameObject go) =>
                {
                    go.GetComponent<HeroListScreen>().Setup<EnchantHeroSelectCtrl>();
                });
        });
    }

    #region unity methods

    /// <summary>
    /// Buttons are refreshed every frame because the controller can change their keys and enabled
    /// state at any time; this is skipped until OpenHeroSelect has run and while no controller is
    /// set.
    /// </summary>
    void Update()
    {
        if (!isAlreadySetUp || listCtrl == null)
        {
            return;
        }
        UpdateLeftButton();
        UpdateRightButton();
    }

    #endregion

    #region public

    /// <summary>
    /// Builds the controller named by T. PersonHeroListCtrl is also wired to the sell-total label
    /// and to SetCircularContent for filter changes. Then the background and smoke textures are
    /// loaded and the carousel is cleared. If no controller is set after the type checks, a
    /// UnityException is thrown. The result is the same controller cast to T, so a caller can
    /// configure it further.
    /// </summary>
    public T Setup<T>(params System.Object[] arg) where T : HeroListCtrlBase
    {
        ResetUI();
        var type = typeof(T);
        if (type == typeof(StartUpCtrl))
        {
            listCtrl = new StartUpCtrl();
        }
        else if (type == typeof(DeckHeroSelectCtrl))
        {
            listCtrl = new DeckHeroSelectCtrl((int)arg[0], (int)arg[1], (bool)arg[2]);
        }
        else if (type == typeof(PersonHeroListCtrl))
        {
            listCtrl = new PersonHeroListCtrl(sortSelectedSprite);
            (listCtrl as PersonHeroListCtrl).totalSellPLabel = totalheroSellSP;
            (listCtrl as PersonHeroListCtrl).filterModeChange = SetCircularContent;
        }
        else if (type == typeof(AvatarHeroSelectCtrl))
        {
            listCtrl = new AvatarHeroSelectCtrl(arg[0] as Action<OtherPerson>);
        }
        else if (type == typeof(EnchantHeroSelectCtrl))
        {
            listCtrl = new EnchantHeroSelectCtrl();
        }
        if (listCtrl == null)
        {
            throw new UnityException("no initialized setting !! [HomeHorizontalListUI#Setup]");
        }

        // Avatar selection keeps the detail button hidden by ResetUI; StatusDetailClick opens
        // nothing for that controller anyway.
        if (type != typeof(AvatarHeroSelectCtrl))
        {
            detailButton.SetActive(true);
        }

        uiAttributes = listCtrl.Attributes;
        titleName = listCtrl.Name;
        lastViewedHeroIndex = 0;
        balloon = null;

        background.mainTexture = ResourceManager.Get<Texture2D>(listCtrl.BackgroundPath, CategoryEnum.Default);

        // BGChange reads listCtrl.IsSellMode, so it must run after the controller is assigned.
        BGChange();

        Texture2D smokeTex = ResourceManager.Get<Texture2D>("ui-bg-smoke.unity3d|ui-bg-smoke", CategoryEnum.Default);
        foreach (var s in smoke)
        {
            s.mainTexture = smokeTex;
        }
        // Cleared so that the next OnShowing runs OpenHeroSelect in full.
        isAlreadySetUp = false;

        // scrollview begin drag callback
        scrollView.onDragStarted = EffectHide;

        ResetSelectedIcons();

        // Drops cells left from an earlier use of this pooled screen; OpenHeroSelect installs a
        // fresh protocol.
        if (circularContent != null && circularContent.proto != null)
        {
            circularContent.Empty();
            circularContent.proto = null;
        }

        return listCtrl as T;
    }
    #endregion

    #region UnityEngine.MonoBehaviour
    /// <summary>
    /// Pool teardown: empties the carousel, disposes the controller, stops the smoke and effects,
    /// and marks the list for rebuilding. Afterwards listCtrl is null, which Update checks before
    /// touching it.
    /// </summary>
    public override void OnUnspawn()
    {
        base.OnUnspawn();

        circularContent.Empty();
        circularContent.proto = null;
        listCtrl.Dispose();
        listCtrl = null;
        DestroySmoke();

        isHeroRecreate = true;

        ResetUI();

        AllEffectDispose();

    }
    #endregion


    #region delegate

    /// <summary>
    /// 左の矢印がクリックされたときに呼ばれる
    /// </summary>
    public void LeftArrowClick()
    {
        // プロトコル取得確認
        if (null == circularContent || !btnArrowLeft.bright)
        {
            return;
        }

        // The cast assumes the protocol installed by OpenHeroSelect or SetCircularContent; a dim
        // arrow has already ended the click above.
        var proto = circularContent.proto as HeroListScreen.HeroListProtocol;

        // The target is the cell left of the one nearest the picking point; from index 0 there is
        // nothing to the left, so the click is dropped.
        var index = CenterCellIndex(circularContent.PickingPoint()) - 1;

        if (index < 0)
        {
            return;
        }
        UIWidget w = proto.GetCellWidget(index);
        // The protocol only tracks spawned cells, so a neighbour that is not spawned yet yields
        // null and nothing moves.
        if (w == null)
        {
            return;
        }
        // Stops the portrait effects and the pending WaitLoad before the carousel moves;
        // OnCoverFlowCenter starts the new ones.
        EffectHide();
        circularContent.Recenter(w);
    }

    /// <summary>
    /// 右の矢印がクリックされたときに呼ばれる
    /// </summary>
    public void RightArrowClick()
    {
        // プロトコル取得確認
        if (null == circularContent || !btnArrowRight.bright)
        {
            return;
        }

        var proto = circularContent.proto as HeroListScreen.HeroListProtocol;

        // Bounded by the controller's hero count. For example, centre index 4 with 5 heroes gives
        // 5, which is rejected.
        var index = CenterCellIndex(circularContent.PickingPoint()) + 1;

        if (index >= listCtrl.GetHeroes().Count)
        {
            return;
        }
        UIWidget w = proto.GetCellWidget(index);
        if (w == null)
        {
            return;
        }
        EffectHide();
        circularContent.Recenter(w);
    }

    /// <summary>
    /// 中央付近セルのインデックスを取得
    /// </summary>
    private int CenterCellIndex(Vector3 pickingPoint)
    {
        // Starts at 0, so when no cell is active the first hero's index is returned.
        int resultIndex = 0;
        float resultMaginitude = float.MaxValue;
        var proto = circularContent.proto as HeroListScreen.HeroListProtocol;
        // Compares squared distances over active cells only, skipping inactive pooled cells. The
        // result is the winning cell's own Index, not its position in CellList, which follows
        // spawn order.
        for (int i = 0; i < proto.CellList.Count; ++i)
        {
            var t = proto.CellList[i].transform;
            if (!t.gameObject.activeInHierarchy)
            {
                continue;
            }

            var m = Vector3.SqrMagnitude(t.position - pickingPoint);
            if (m < resultMaginitude)
            {
                resultMaginitude = m;
                resultIndex = t.GetComponent<HeroListCell>().Index;
            }
        }
        return resultIndex;
    }


    /// <summary>
    /// ソートボタンが押されたとき
    /// </summary>
    public void SortButtonClick()
    {
        // The sort button stays hidden when the controller supplies no sort contents, so a click
        // then does nothing.
        if (!sortButton.activeSelf)
        {
            return;
        }

        SortDialog.Show(OnSortContentDecide, listCtrl.CreateSortDialogContents());
    }

    /// <summary>
    /// ソート設定終了時
    /// </summary>
    public void OnSortContentDecide(SortDialog.SelectedResult result)
    {
        // The controller applies the choice first, so SelectedCells and the re-sorted list are
        // current before the button icons and the counter are rebuilt.
        listCtrl.OnSortContentDecide(result);

        UpdateSortInParts(listCtrl.SelectedCells, listCtrl.DefaultCells);

        lastViewedHeroIndex = 0;
        listCtrl.UpdateHeroList();

        // After a sort the view restarts at the first hero, so the counter reads
        // FormatPageIndex(1, n), or FormatPageIndex(0, 0) for an empty list.
        if (rotateCountLabel.gameObject.activeSelf)
        {
            var heroesCount = listCtrl.GetHeroes().Count;
            if (heroesCount > 0)
            {
                rotateCountLabel.text = Utility.FormatPageIndex(1, heroesCount);
            }
            else
            {
                rotateCountLabel.text = Utility.FormatPageIndex(0, 0);
            }
        }

        // Rebuilds the carousel in the new order, starting from index 0.
        SetCircularContent();
    }

    public void StatusSkillClick()
    {
        // A second tap on the skill button closes the balloon it opened instead of opening another
        // one.
        if (balloon != null && balloon.ParentTransform == skillButtonIcon.transform)
        {
            balloon.Close();
            balloon = null;
            return;
        }

        var data = listCtrl.SelectInfo.GetHeroData(lastViewedHeroIndex);
        balloon = CommonBalloonBase.ShowHeroSkill(data.Hero.Skill, skillButtonIcon.transform, CommonBalloonBase.ArrowDirection.BottomRight, SkillBalloonOffset);
        // The wrapper is deactivated while it is reparented under the skill button and set to unit
        // scale, then reactivated before Open, so it shows at the button's scale.
        GameObject closerWrapper = balloon.gameObject.GetComponentInParent<CommonBalloonBase>().gameObject;
        closerWrapper.SetActive(false);
        closerWrapper.transform.parent = skillButtonIcon.gameObject.transform;
        closerWrapper.transform.localScale = Vector3.one;
        closerWrapper.SetActive(true);
        balloon.Open();
    }

    public void OnHeroSelectClick()
    {
        OnHeroClick(lastViewedHeroIndex);
    }

    public void StatusDetailClick()
    {
        if (listCtrl.SelectInfo == null || listCtrl.SelectInfo.GetHeroData(lastViewedHeroIndex) == null)
        {
            // 死なないコードを書く
            return;
        }

        // Taps are ignored while the scene manager is not idle, for example during a transition.
        if (UISceneManager.Instance.State != UISceneManager.StateEnum.Idle)
        {
            return;
        }
        var data = listCtrl.SelectInfo.GetHeroData(lastViewedHeroIndex);

        if (!(listCtrl is AvatarHeroSelectCtrl))
        {
            // Both list effects are disposed before the detail screen opens; OpenHeroSelect
            // fetches them again.
            heroEffect.Dispose();
            thumbnailEffect.Dispose();
            // OnSellHero and OnEnchantHeroUpdate are how the detail screen reports back, so this
            // list can refresh its data and cursor.
            HeroDetailScreen.ShowHeroDetail(data.Hero, listCtrl.HasDetailFooterButton, OnSellHero, OnEnchantHeroUpdate);
        }
    }

    public void LeftButtonClick()
    {
        if (!leftButton.gameObject.activeSelf)
        {
            return;
        }
        // The controller switches its mode first; the sell price area, background and cell sell
        // icons are then brought in line with the new IsSellMode.
        listCtrl.OnLeftButtonClick();
        HeroSelectCtrl.HeroData heroData = listCtrl.SelectInfo.GetHeroData(lastViewedHeroIndex);
        if (heroData != null)
        {
            IHero hero = heroData.Hero;
            heroSellLabelArea.SetActive(listCtrl.IsSellMode);
            heroSellSP.text = Model.Instance.D.DeckService.GetHeroByID(hero.person_hero_id).Price.ToString();
        }
        BGChange();
        (circularContent.proto as HeroListProtocol).InitializationHeroListCell();
        (circularContent.proto as HeroListProtocol).HeroListCellGrayOut(listCtrl);
    }

    public void RightButtonClick()
    {
        if (!rightButton.gameObject.activeSelf)
        {
            return;
        }
        // Only the personal list gets a sellFinished hook, which rebuilds the carousel from the
        // start once a sale completes.
        listCtrl.OnRightButtonClick();
        if (listCtrl is PersonHeroListCtrl)
        {
            PersonHeroListCtrl PersonhListCtrl = listCtrl as PersonHeroListCtrl;
            PersonhListCtrl.sellFinished = SetCircularContent;
        }
    }

    /// <summary>
    /// An open balloon consumes the back key first. Startup selection cannot be left with back and
    /// shows a banner instead.
    /// </summary>
    public override void OnBackKey()
    {
        if (CloseBalloonIfExist())
        {
            return;
        }
        if (listCtrl is StartUpCtrl)
        {
            ShowDisabledBackKeyBanner();
            return;
        }
        base.OnBackKey();
    }

    #endregion

    /// <summary>
    /// OpenHeroSelect builds the list first. CenterHeroCheack then brings the portrait back in line
    /// with the centred cell when the screen is shown again.
    /// </summary>
    protected override void OnShowing()
    {
        base.OnShowing();
        OpenHeroSelect();
        CenterHeroCheack();
    }

    protected override void OnHiding()
    {
        base.OnHiding();
        CloseHeroSelect();
        AllEffectDispose();
    }

    #region private

    /// <summary>
    /// Hides every optional element and forgets the cached button keys. The next UpdateLeftButton
    /// and UpdateRightButton then compare against null, so a button appears only when the
    /// controller gives a non-empty key.
    /// </summary>
    private void ResetUI()
    {
        goStatus.SetActive(false);
        detailButton.SetActive(false);
        leftButton.gameObject.SetActive(false);
        rightButton.gameObject.SetActive(false);
        centerTitleLabel.gameObject.SetActive(false);
        sortButton.SetActive(false);
        rotateCountLabel.gameObject.SetActive(false);

        CenterHeroHide();

        leftButtonKey = null;
        rightButtonKey = null;
    }

    private void CenterHeroCheack()
    {
        // Returns early until the carousel has cells, a portrait texture is set, setup has run and
        // no delayed load is pending; it only corrects a portrait that is already showing.
        if (circularContent == null || circularContent.Cells.Count == 0 || heroTexture == null || heroTexture.mainTexture == null || !isAlreadySetUp || isHeroLoading)
        {
            return;
        }
        int heroIndex = CenterCellIndex(circularContent.PickingPoint());
        HeroSelectCtrl.HeroData data = listCtrl.SelectInfo.GetHeroData(heroIndex);
        // When the portrait belongs to another hero, the centred hero is loaded at once, without
        // the WaitLoad delay.
        if (heroTexture.mainTexture.name != data.Hero.SpriteName)
        {
            AddLoadHero(data.Hero);
            ShowStatus(data.Hero);
            lastViewedHeroIndex = heroIndex;
        }
        ArrowButtonSetBright();
    }

    /// <summary>
    /// 画面が出現
    /// </summary>
    private void OpenHeroSelect()
    {
        // Skipped entirely when isAlreadySetUp is already true, so a second OnShowing without a
        // hide in between changes nothing.
        if (isAlreadySetUp)
        {
            return;
        }
        isAlreadySetUp = true;

        // The empty-list notice is spawned under this screen and handed, with the root widget, to
        // the controller's SetUp.
        emptyNotification = ResourceManager.Spawn("Prefabs/Common/UI/EmptyListNotification", transform,
                                     CategoryEnum.Deck, false).GetComponent<EmptyListNotification>();
        emptyRoot = GetComponent<UIWidget>();

        // Repeats with no limit (-1 iterations), restarting from the start position each cycle;
        // Go.to below gives each cycle 30 seconds.
        GoTweenConfig tweenConfig = new GoTweenConfig().
            localPosition(smokeAnimEndPos, false).
            setIterations(-1, GoLoopType.RestartFromBeginning);

        currentSmokeAnim = Go.to(goSmoke.transform, 30f, tweenConfig);

        goSmoke.SetActive(true);
        if (isHeroRecreate)
        {
            listCtrl.SetUp(emptyNotification, emptyRoot);
            var heroes = listCtrl.GetHeroes();
            // With no remembered position, the controller's base hero is centred if it has one;
            // otherwise the first hero is centred.
            if (lastViewedHeroIndex <= 0)
            {
                lastViewedHeroIndex = 0;
                IHero h = listCtrl.GetBaseHero();
                if (h != null)
                {
                    lastViewedHeroIndex = heroes.IndexOf(h);
                }
            }

            // Entry 0 of HeroListEfPaths is the portrait effect, loaded earlier by PreloadCommand.
            heroEffect = EffectManager.Instance.Get(HeroListEfPaths).GetResource(HeroListEfPaths[0]);

            circularContent.Empty();

            // Each cell reports taps to OnHeroClick, and OnCenter reports the centred index to
            // OnCoverFlowCenter.
            circularContent.proto = new HeroListProtocol(heroes, circularContent.gameObject.transform, listCtrl, OnHeroClick);
            circularContent.OnCenter = OnCoverFlowCenter;
            // Populate starts at lastViewedHeroIndex, and the first portrait goes through the
            // delayed WaitLoad path.
            if (0 < heroes.Count)
            {
                circularContent.Populate(lastViewedHeroIndex);

                HeroSelectCtrl.HeroData data = listCtrl.SelectInfo.GetHeroData(lastViewedHeroIndex);
                HeroTextureLoad(data.Hero);
                ShowStatus(data.Hero);
                ArrowButtonSetBright();
            }
            else
            {
                // An empty list leaves the cursor at -1, dims both arrows and hides the status and
                // portrait; the counter below then reads FormatPageIndex(0, 0).
                lastViewedHeroIndex = -1;
                btnArrowLeft.bright = false;
                btnArrowRight.bright = false;
                AllEffectDispose();
                goStatus.SetActive(false);
                CenterHeroHide();
            }
            listCtrl.UpdateHeroList();
        }

        if (!string.IsNullOrEmpty(listCtrl.CenterTitleText))
        {
            centerTitleLabel.gameObject.SetActive(true);
            centerTitleLabel.text = listCtrl.CenterTitleText;
        }
        else
        {
            centerTitleLabel.gameObject.SetActive(false);
        }

        // The sort button is shown only when the controller has sort columns; its label and icons
        // come from the current selection.
        MultipleSelectedColumn[] contents = listCtrl.CreateSortDialogContents();
        if (contents != null && contents.Length > 0)
        {
            sortButton.SetActive(true);
            sortButtonSprite.spriteName = listCtrl.SortButtonIconName;
            UpdateSortInParts(listCtrl.SelectedCells, listCtrl.DefaultCells);
        }
        else
        {
            sortButton.SetActive(false);
        }

        UpdateLeftButton();
        UpdateRightButton();

        // The counter is one-based: index 2 in a list of 7 gives FormatPageIndex(3, 7).
        rotateCountLabel.text = Utility.FormatPageIndex(lastViewedHeroIndex + 1, listCtrl.GetHeroes().Count);
        rotateCountLabel.gameObject.SetActive(true);

        listCtrl.OpenHeroList();

        // Entry 1 of HeroListEfPaths plays over the screen only when a hero is centred.
        thumbnailEffect = EffectManager.Instance.Get(HeroListEfPaths).GetResource(HeroListEfPaths[1]);
        if (0 <= lastViewedHeroIndex)
        {
            thumbnailEffect.Play(transform, Vector3.zero, "start");
        }
        isHeroRecreate = true;
    }

    /// <summary>
    /// 画面が消滅
    /// </summary>
    void CloseHeroSelect()
    {
        if (!isAlreadySetUp)
        {
            return;
        }
        isAlreadySetUp = false;

        // The controller is closed first; then the notice is unspawned and the smoke tween
        // destroyed.
        listCtrl.CloseHeroList();

        if (emptyNotification != null)
        {
            ResourceManager.Unspawn(emptyNotification.gameObject);
            emptyNotification = null;
        }
        DestroySmoke();
    }

    void DestroySmoke()
    {
        // Resets the smoke only when a tween exists, so the second call from CloseHeroSelect or
        // OnUnspawn does nothing.
        if (currentSmokeAnim != null)
        {
            currentSmokeAnim.destroy();
            currentSmokeAnim = null;
            goSmoke.transform.localPosition = Vector3.zero;
            goSmoke.SetActive(false);
        }
    }

    /// <summary>画面中央に来たのを通知を受け取る</summary>
    void OnCoverFlowCenter(int centerIndex)
    {
        // Ignores centre events before setup and while the list is empty.
        if (!isAlreadySetUp || listCtrl.GetHeroes().Count == 0)
        {
            return;
        }
        thumbnailEffect.Play(transform, Vector3.zero, "start");

        var data = listCtrl.SelectInfo.GetHeroData(centerIndex);

        // Any skill balloon belongs to the previous hero, so it is closed on every centre event.
        CloseBalloonIfExist();

        if (data == null)
        {
            ShowStatus(null);
            rotateCountLabel.text = Utility.FormatPageIndex(0, 0);

        }
        else
        {
            ShowStatus(data.Hero);
            rotateCountLabel.text = Utility.FormatPageIndex(centerIndex + 1, listCtrl.GetHeroes().Count);
        }
        // Status and counter refresh on every centre event, but the cursor, arrows and portrait
        // change only when the centred index is new.
        if (lastViewedHeroIndex == centerIndex)
        {
            return;
        }
        lastViewedHeroIndex = centerIndex;
        ArrowButtonSetBright();

        // Skipped when GetHeroData returned null above.
        if (data != null)
        {
            HeroTextureLoad(data.Hero);
        }
    }

    /// <summary>
    /// Handles three cases. In sell mode, any tapped cell toggles through the controller. In the
    /// personal list, a tap on the centred hero opens its detail. For other controllers, a tap on
    /// the centred hero selects it, plays the cell effect and a sound. In every mode, an off-centre
    /// tap then scrolls that cell to the centre.
    /// </summary>
    private void OnHeroClick(int index)
    {
        if (UISceneManager.Instance.State != UISceneManager.StateEnum.Idle)
        {
            return;
        }
        var proto = circularContent.proto as HeroListScreen.HeroListProtocol;
        //選択可・不可で流れが変わった
        if (listCtrl is PersonHeroListCtrl && (listCtrl as PersonHeroListCtrl).IsSellMode)
        {
            HeroListCell listCell = proto.GetHeroListCell(index);
            if (listCell != null)
            {
                listCtrl.OnCellClick(listCell);
            }
        }
        else if (listCtrl is PersonHeroListCtrl && !(listCtrl as PersonHeroListCtrl).IsSellMode && lastViewedHeroIndex == index)
        {
            HeroSelectCtrl.HeroData data = listCtrl.SelectInfo.GetHeroData(index);
            HeroDetailScreen.ShowHeroDetail(data.Hero, listCtrl.HasDetailFooterButton, OnSellHero, OnEnchantHeroUpdate);
        }
        else if (lastViewedHeroIndex == index)
        {
            var listCell = proto.GetHeroListCell(index);
            if (listCell != null)
            {
                listCtrl.OnCellClick(listCell);
                // effectStart is optional on a cell, and the selection sound plays only with it.
                if (listCell.effectStart != null)
                {
                    listCell.effectStart();
                    SoundManager.Instance.PlaySE("Play_UI_HERO_CHANGE");
                }
            }
        }

        if (lastViewedHeroIndex != index)
        {
            EffectHide();
            UIWidget w = proto.GetCellWidget(index);
            circularContent.Recenter(w);
        }
    }

    /// <summary>ステータスを表示する</summary>
    private void ShowStatus(IHero hero)
    {
        // Hidden when the controller turns status off or no hero is given, as when
        // OnCoverFlowCenter passes null.
        if (listCtrl.IsStatusShow && hero != null)
        {
            goStatus.SetActive(true);

            UnitStatusManager.HeroStatus status = new UnitStatusManager.HeroStatus(hero);
            nameLabel.text = status.HeroName;
            enhance.text = string.Format("{0} / {1}", hero.LevelCapUpCount, hero.MaxLevelCap);
            level.text = status.Level;

            // The max mark shows once the level reaches the current cap.
            if (hero.CurrentLevelCap <= hero.Level)
            {
                levelMax.SetActive(true);
            }
            else
            {
                levelMax.SetActive(false);
            }

            // With a base hero, the soldier count is compared against it. For example, 1200
            // against 1000 shows 1200(+200) in the up colour, 900 shows 900(-100) in the warning
            // colour, and an equal count shows the bare number in the default colour.
            IHero baseHero = listCtrl.GetBaseHero();
            if (baseHero == null)
            {
                soldierNum.text = status.NumberOfSoldier;
            }
            else
            {
                int soldierDifference = hero.NumberOfSoldier - baseHero.NumberOfSoldier;
                if (soldierDifference == 0)
                {
                    soldierNum.text = string.Format("{0}", hero.NumberOfSoldier);
                }
                else
                {
                    soldierNum.text = string.Format("{0}({1:+0;-0;0})", hero.NumberOfSoldier, soldierDifference);
                }
                SetStatusColor(soldierNum.GetComponent<UILabelAOE>(), soldierDifference);
            }

            civiIcon.spriteName = DMUtility.CivilizationToIconName(hero.CivilizationMId);

            // Cleared first, so categories with no case below, such as all, leave the label empty.
            boostTargetTypeLabel.text = string.Empty;
            switch (hero.SoldierCategory)
            {
                case SoldierCategory.militia:
                    boostTargetTypeLabel.text = DMUtility.GetDicMappedString("HERO_DETAIL_BONUS_PARAMETER_SWORDSMAN");
                    break;
                case SoldierCategory.spear_man:
                    boostTargetTypeLabel.text = DMUtility.GetDicMappedString("HERO_DETAIL_BONUS_PARAMETER_SPEARMAN");
                    break;
                case SoldierCategory.cavalry:
                    boostTargetTypeLabel.text = DMUtility.GetDicMappedString("HERO_DETAIL_BONUS_PARAMETER_CAVALRY");
                    break;
                case SoldierCategory.archer:
                    boostTargetTypeLabel.text = DMUtility.GetDicMappedString("HERO_DETAIL_BONUS_PARAMETER_ARCHER");
                    break;
            }
            // The all category lights every unit icon; otherwise only the matching icon is lit,
            // and the grid is repositioned to close the gaps.
            if (hero.SoldierCategory == SoldierCategory.all)
            {
                boostTargetMilitiaIcon.SetActive(true);
                boostTargetSpearManIcon.SetActive(true);
                boostTargetCavalryIcon.SetActive(true);
                boostTargetArcherIcon.SetActive(true);
            }
            else
            {
                boostTargetMilitiaIcon.SetActive(hero.SoldierCategory == SoldierCategory.militia);
                boostTargetSpearManIcon.SetActive(hero.SoldierCategory == SoldierCategory.spear_man);
                boostTargetCavalryIcon.SetActive(hero.SoldierCategory == SoldierCategory.cavalry);
                boostTargetArcherIcon.SetActive(hero.SoldierCategory == SoldierCategory.archer);
            }
            boostTargetIconGrid.repositionNow = true;


            // Each of the three bonus rows appears only for a set parameter. Its rate is formatted
            // with two decimals and a sign, then coloured by SetStatusColor using the parameter's
            // direction.
            if (hero.BonusParameter1 != HeroBonusParameterType.none)
            {
                goBonus1.SetActive(true);
                bonus1Sprite.spriteName = hero.BonusParameter1.ToSpriteIconName();
                bonusLabel1.text = DMUtility.GetDicMappedString(hero.BonusParameter1.GetParamenterName());
                bonusParam1.text = DMUtility.UINumberFormatter(hero.Parameter1AddRate.Value, true, 2, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
                SetStatusColor(bonusParam1.GetComponent<UILabelAOE>(), hero.Parameter1AddRate, hero.BonusParameter1.IsMinusDirection());

            }
            else
            {
                goBonus1.SetActive(false);
            }
            if (hero.BonusParameter2 != HeroBonusParameterType.none)
            {
                goBonus2.SetActive(true);

                bonus2Sprite.spriteName = hero.BonusParameter2.ToSpriteIconName();
                bonusLabel2.text = DMUtility.GetDicMappedString(hero.BonusParameter2.GetParamenterName());
                bonusParam2.text = DMUtility.UINumberFormatter(hero.Parameter2AddRate.Value, true, 2, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
                SetStatusColor(bonusParam2.GetComponent<UILabelAOE>(), hero.Parameter2AddRate, hero.BonusParameter2.IsMinusDirection());
            }
            else
            {
                goBonus2.SetActive(false);
            }

            if (hero.BonusParameter3 != HeroBonusParameterType.none)
            {
                goBonus3.SetActive(true);

                bonus3Sprite.spriteName = hero.BonusParameter3.ToSpriteIconName();
                bonusLabel3.text = DMUtility.GetDicMappedString(hero.BonusParameter3.GetParamenterName());
                bonusParam3.text = DMUtility.UINumberFormatter(hero.Parameter3AddRate.Value, true, 2, true, DMUtility.UINFSignPlusMinus.plusMinus, true);
                SetStatusColor(bonusParam3.GetComponent<UILabelAOE>(), hero.Parameter3AddRate, hero.BonusParameter3.IsMinusDirection());
            }
            else
            {
                goBonus3.SetActive(false);
            }

            // レアリティの星の数を制御
            for (int i = 0; i < goRarities.Length; i++)
            {
                goRarities[i].SetActive( i < hero.Rarity);
            }
            rarityGrid.Reposition();

            // 最後にスキル
            skillName.text = status.SkillName;

            // Without a skill, the skill button is hidden, though the name label above is still
            // written from status.
            if (hero.Skill != null)
            {
                skillButtonIcon.gameObject.SetActive(true);
                skillButtonIcon.spriteName = status.SkillButtonIcon;
                skillIcon.spriteName = status.SkillIcon;
                skillIconFrame.spriteName = status.SkillIconFrame;
            }
            else
            {
                skillButtonIcon.gameObject.SetActive(false);
            }

            // The price comes from the deck service by hero id, and the table is repositioned so
            // the label fits the new text.
            if (listCtrl.IsSellMode)
            {
                heroSellLabelArea.SetActive(true);
                heroSellSP.text = Model.Instance.D.DeckService.GetHeroByID(hero.person_hero_id).Price.ToString();
                sellSpTable.repositionNow = true;
                sellSpTable.Reposition();
            }
            else
            {
                heroSellLabelArea.SetActive(false);
            }
        }
        else
        {
            goStatus.SetActive(false);
        }
    }

    /// <summary>
    /// Colours a value by its sign, and refrect flips the meaning for parameters where lower is
    /// better. For example, +0.15 gives StatusUpLight, or WarningLight when refrect is true; -0.15
    /// gives the reverse; 0 gives Default. A null label or value leaves the colour unchanged. The
    /// int soldier difference converts implicitly to double?.
    /// </summary>
    private void SetStatusColor(UILabelAOE label, double? param, bool refrect = false)
    {
        if (null == label || !param.HasValue)
        {
            return;
        }
        if (param.HasValue && param.Value > 0)
        {
            if (refrect)
            {
                label.FontColor = UILabelAOE.FontColorType.WarningLight;
            }
            else
            {
                label.FontColor = UILabelAOE.FontColorType.StatusUpLight;
            }
        }
        else if (param.HasValue && param.Value < 0)
        {
            if (refrect)
            {
                label.FontColor = UILabelAOE.FontColorType.StatusUpLight;
            }
            else
            {
                label.FontColor = UILabelAOE.FontColorType.WarningLight;
            }
        }
        else
        {
            label.FontColor = UILabelAOE.FontColorType.Default;
        }
    }

    /// <summary>
    /// 画面外 左
    /// </summary>
    void UpdateLeftButton()
    {
        // bright follows the controller on every call while the button is visible; the label is
        // rewritten only when the key changes.
        if (leftButton.gameObject.activeInHierarchy)
        {
            leftButton.bright = listCtrl.LeftButtonEnable;
        }
        if (leftButtonKey == listCtrl.LeftButtonKey)
        {
            return;
        }
        leftButtonKey = listCtrl.LeftButtonKey;
        // A null or empty key hides the button.
        if (string.IsNullOrEmpty(leftButtonKey))
        {
            leftButton.gameObject.SetActive(false);
        }
        else
        {
            leftButton.gameObject.SetActive(true);
            leftButtonLabel.Key = leftButtonKey;
            leftButton.bright = listCtrl.LeftButtonEnable;
        }
    }

    /// <summary>
    /// 画面外 右
    /// </summary>
    void UpdateRightButton()
    {
        if (rightButton.gameObject.activeInHierarchy)
        {
            rightButton.bright = listCtrl.RightButtonEnable;
        }
        if (rightButtonKey == listCtrl.RightButtonKey)
        {
            return;
        }
        rightButtonKey = listCtrl.RightButtonKey;
        if (string.IsNullOrEmpty(rightButtonKey))
        {
            rightButton.gameObject.SetActive(false);
        }
        else
        {
            rightButton.gameObject.SetActive(true);
            rightButtonLabel.Key = rightButtonKey;
            // Unlike the left button, the right button also takes its atlas and sprite from the
            // controller.
            rightButtonSprite.atlas = GetAtlas(listCtrl.RightButtonAtlas);
            rightButtonSprite.spriteName = listCtrl.RightButtonSpriteName;
            rightButton.bright = listCtrl.RightButtonEnable;
        }
    }

    private void ResetSelectedIcons()
    {
        for (int i = 0; i < sortSelectedSprite.Length; i++)
        {
            sortSelectedSprite[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Element 0 of cellParams is the primary sort and drives the button label, icon and direction.
    /// Elements from 1 onward map to sortSelectedSprite from 0 onward and appear only when their
    /// sprite differs from the default at the same position. The separator shows when at least one
    /// such icon is shown.
    /// </summary>
    private void UpdateSortInParts(SortDialog.SortCellParam[] cellParams, SortDialog.SortCellParam[] defaultParams)
    {
        ResetSelectedIcons();
        sortButtonLabel.text = DMUtility.GetDicMappedString(cellParams[0].Label);
        sortButtonSprite.gameObject.SetActive(true);
        sortButtonSprite.spriteName = cellParams[0].SpriteName;
        // Desc leaves the direction arrow upright, and any other set order rotates it by 180
        // degrees; None leaves the arrow as it was.
        if (cellParams[0].FixedOrder != SortDialog.SortOrder.None)
        {
            sortDirIconObj.SetActive(true);
            if (cellParams[0].FixedOrder == SortDialog.SortOrder.Desc)
            {
                sortDirIconObj.transform.localRotation = Quaternion.identity;
            }
            else
            {
                sortDirIconObj.transform.localRotation = Quaternion.Euler(0 , 0 , 180);
            }
        }

        bool isActiveSprite = false;
        for (int i = 0; i < sortSelectedSprite.Length; i++)
        {
            bool isActive = cellParams[i + 1] != null && (defaultParams[i + 1].SpriteName != cellParams[i + 1].SpriteName);
            sortSelectedSprite[i].gameObject.SetActive(isActive);
            sortSelectedSprite[i].spriteName = isActive ? cellParams[i + 1].SpriteName : string.Empty;
            if (!isActiveSprite)
            {
                isActiveSprite = isActive;
            }
        }
        sortSeparator.gameObject.SetActive(isActiveSprite);
        sortSelectedGrid.Reposition();
    }

    /// <summary>
    /// Fetches each atlas on first use and caches it in a static field; a type with no case returns
    /// null.
    /// </summary>
    UIAtlas GetAtlas(AtlasType type)
    {
        switch (type)
        {
            case AtlasType.Common:
                if (null == commonAtlas)
                {
                    commonAtlas = ResourceManager.Get<GameObject>("Prefabs/Atlas/ui-CommonAtlas", CategoryEnum.Default).GetComponent<UIAtlas>();
                }
                return commonAtlas;
            case AtlasType.Deck:
                if (null == deckAtlas)
                {
                    deckAtlas = ResourceManager.Get<GameObject>("Prefabs/Atlas/ui-DeckAtlas", CategoryEnum.Default).GetComponent<UIAtlas>();
                }
                return deckAtlas;
            default:
                return null;
        }
    }

    /// <summary>
    /// Sell mode switches the backdrop colour and uses the deck atlas sell overlay; list mode uses
    /// the common atlas list overlay. It runs on setup and after the left button changes mode.
    /// </summary>
    private void BGChange()
    {
        UIAtlas atlas = null;
        string spriteName = string.Empty;
        if (listCtrl.IsSellMode)
        {
            whiteBG.color = SellBgColor;
            atlas = GetAtlas(AtlasType.Deck);
            spriteName = "overlay-hero-sell";
        }
        else
        {
            whiteBG.color = ListBgColor;
            atlas = GetAtlas(AtlasType.Common);
            spriteName = "overlay-hero-list";
        }
        foreach (var s in overlayHeroBG)
        {
            s.atlas = atlas;
            s.spriteName = spriteName;
        }
    }

    /// <summary>
    /// 立ち絵の読み込みを指示する
    /// </summary>
    /// <param name="hero">表示するヒーロー</param>
    private void HeroTextureLoad(IHero hero)
    {
        // Started by name, so that EffectHide and AllEffectDispose can cancel a pending load
        // through the string overload of StopCoroutine.
        StartCoroutine("WaitLoad", hero);
    }

    private IEnumerator WaitLoad(IHero hero)
    {
        // Set before the wait, so CenterHeroCheack does not load the same portrait during the
        // delay.
        isHeroLoading = true;
        yield return new WaitForSeconds(effectLoadDelay);
        AddLoadHero(hero);
    }

    private void AddLoadHero(IHero hero)
    {
        // Clears the old portrait and restores the hero effect to full alpha, since the previous
        // HeroTextureShow faded it to zero, before replaying it on the portrait.
        CenterHeroHide();
        if (heroEffect != null && heroEffect.Target != null)
        {
            heroEffect.Target.GetComponent<UIWidget>().alpha = 1.0f;
        }
        heroEffect.Play(heroTexture.gameObject.transform, Vector3.zero, "start");

        // The path is bundle and sprite joined by a bar, built the same way in HeroTextureShow so
        // that its Get finds the loaded texture.
        string path = string.Format("{0}|{1}", DMUtility.HeroSpriteToAssetBundle(hero.SpriteName), hero.SpriteName);
        if (!ResourceManager.ReserveIfContains(path))
        {
            ResourceManager.AddLoadRequest<Texture2D>(
                path
                , PriorityEnum.Asynchronous
                , LifeTimeEnum.OnLevelChange
                , (type, name) =>
                {
                    // Unity's overloaded null check skips the show if this screen was destroyed
                    // before the load finished.
                    if (this != null)
                    {
                        HeroTextureShow(hero);
                    }
                });
        }
        else
        {
            HeroTextureShow(hero);
        }

    }

    /// <summary>
    /// A null mainTexture also makes CenterHeroCheack return early until a new portrait is set.
    /// </summary>
    private void CenterHeroHide()
    {
        heroTexture.mainTexture = null;
        heroTexture.Key = string.Empty;
        heroTexture.GetComponent<UIWidget>().alpha = 0.0f;
    }

    /// <summary>
    /// 立ち絵を表示する
    /// </summary>
    /// <param name="hero">表示するヒーロー</param>
    private void HeroTextureShow(IHero hero)
    {
        string path = string.Format("{0}|{1}", DMUtility.HeroSpriteToAssetBundle(hero.SpriteName), hero.SpriteName);
        // The texture is looked up under this screen's Category.
        heroTexture.mainTexture = ResourceManager.Get<Texture2D>(path, Category);
        heroTexture.Key = hero.SpriteName;
        // Runs in a chain: the portrait fades in over heroShowDuration, then the hero effect fades
        // out over heroEffectHideDuration and is stopped.
        Action fadeInEnd = () =>
        {
            if (this != null)
            {
                Action fadeOutEnd = () =>
                {
                    heroEffect.Stop();
                };
                UIAnimationUtil.FadeOut(heroEffect.Target.GetComponent<UIWidget>(), heroEffectHideDuration, 0f, GoEaseType.Linear, fadeOutEnd);
            }
        };
        UIAnimationUtil.FadeIn(heroTexture.GetComponent<UIWidget>(), heroShowDuration, 0f, GoEaseType.Linear, fadeInEnd);
        SoundManager.Instance.PlaySE("Play_UI_HEROLIST_APPEAR");
        // Clears the flag set in WaitLoad, so CenterHeroCheack may act again.
        isHeroLoading = false;
    }

    /// <summary>一覧を先頭から作り直す</summary>
    private void SetCircularContent()
    {
        // Used after sorting, after filter changes through filterModeChange, and after a sale
        // through sellFinished.
        circularContent.Empty();
        lastViewedHeroIndex = 0;
        if (listCtrl.GetHeroes().Count > 0)
        {
            goStatus.SetActive(true);
            circularContent.proto = new HeroListProtocol(listCtrl.GetHeroes(), circularContent.gameObject.transform, listCtrl, OnHeroClick);
            circularContent.Populate(lastViewedHeroIndex);

            HeroSelectCtrl.HeroData data = listCtrl.SelectInfo.GetHeroData(lastViewedHeroIndex);
            HeroTextureLoad(data.Hero);
            ShowStatus(data.Hero);
            ArrowButtonSetBright();
        }
        else
        {
            btnArrowLeft.bright = false;
            btnArrowRight.bright = false;
            AllEffectDispose();
            goStatus.SetActive(false);
            CenterHeroHide();
        }
    }


    public override object GetTarget()
    {
        return new List<object>
        {
            circularContent
            , listCtrl
            , heroTexture,
        };
    }

    /// <summary>表示前非同期ロードコマンド</summary>
    class PreloadCommand : ILoadingIndicatorCommand
    {
        /// <summary>
        /// required counts every load issued, and done counts completion callbacks; isDone holds
        /// only when the two are exactly equal.
        /// </summary>
        int required;
        int done;

        /// <summary>完了フラグ</summary>
        public bool isDone
        {
            get { return done == required; }
        }

        /// <summary>
        /// In startup mode, required grows by one per hero in the pre-data model. All sprites go in
        /// one request whose callback adds one to done on each call, so completion needs one
        /// callback per hero.
        /// </summary>
        public PreloadCommand(bool isStartup = false)
        {
            required = 0;

            if (isStartup)
            {
                // プリロード
                List<string> temp = new List<string>();
                foreach (IHero hero in Model.Instance.PreDataModel.HeroList)
                {
                    temp.Add(hero.SpriteName);
                    required++;
                }

                List<string> assetbundlePathList = DMUtility.HeroSpriteListToAssetBundlePathList(temp);
                ResourceManager.AddLoadRequest<Texture2D>(assetbundlePathList, PriorityEnum.Asynchronous, LifeTimeEnum.OnLevelChange,
                    (Type type, string name) =>
                    {
                        ++done;
                    });
            }
        }

        /// <summary>表示前処理</summary>
        public void Process()
        {
            // Three UI textures, each finishing through LoadComplete.
            required += 3;

            ResourceManager.AddLoadRequest<Texture2D>(
                new List<string>() { "ui-background.unity3d|bg-window-hero", "ui-bg-hero-shine.unity3d|ui-bg-hero-shine", "ui-bg-smoke.unity3d|ui-bg-smoke" }
                , PriorityEnum.Asynchronous
                , LifeTimeEnum.OnLevelChange
                , LoadComplete);

            // The thumbnail helper counts as one load.
            ++required;
            LoadThumbnailHelper.Load(() =>
            {
                ++done;
            });

            // The atlases and the notice prefab are counted only when ReserveIfContains returns
            // false and a load is actually requested; the atlas callbacks also fill the static
            // caches that GetAtlas reads. For example, with both atlases already held, the notice
            // missing and two balloon parts, Process requires 3 + 1 + 1 + 2 + 1 = 8.
            if (!ResourceManager.ReserveIfContains("Prefabs/Atlas/ui-CommonAtlas"))
            {
                ++required;
                ResourceManager.AddLoadRequest<GameObject>("Prefabs/Atlas/ui-CommonAtlas", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange, (type, name) =>
                    {
                        var atlas = ResourceManager.Get<GameObject>(name);
                        commonAtlas = atlas.GetComponent<UIAtlas>();
                        ++done;
                    });
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Atlas/ui-DeckAtlas"))
            {
                ++required;
                ResourceManager.AddLoadRequest<GameObject>("Prefabs/Atlas/ui-DeckAtlas", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange, (type, name) =>
                {
                    var atlas = ResourceManager.Get<GameObject>(name);
                    deckAtlas = atlas.GetComponent<UIAtlas>();
                    ++done;
                });
            }

            if (!ResourceManager.ReserveIfContains("Prefabs/Common/UI/EmptyListNotification"))
            {
                ++required;
                ResourceManager.AddLoadRequest("Prefabs/Common/UI/EmptyListNotification", PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange, LoadComplete);
            }

            IList<string> skillBalloonParts = CommonBalloonBase.GetPartsPrefabPathList<HeroSkillBalloon>();
            // One count per balloon part prefab, all completing through LoadComplete.
            required += skillBalloonParts.Count;
            ResourceManager.AddLoadRequest(skillBalloonParts, PriorityEnum.Synchronous, LifeTimeEnum.OnLevelChange, LoadComplete);

            // Both effects in HeroListEfPaths load as one unit and are counted once.
            ++required;
            EffectManager.Instance.Load(HeroListScreen.HeroListEfPaths, CategoryEnum.Deck,
                (UIEffectLoader loader) =>
                {
                    ++done;
                });
        }

        /// <summary>
        /// Shared completion callback for loads whose result needs no handling.
        /// </summary>
        void LoadComplete(Type type, string name)
        {
            ++done;
        }
    }

    /// <summary>JITContentProtocol</summary>
    private class HeroListProtocol : JITContentProtocol
    {
        /// <summary>
        /// ヒーローリストセルプレハブ格納用Parent
        /// </summary>
        private Transform container;
        /// <summary>
        /// Len reads this list's Count, so CellAt only builds cells for indexes inside it.
        /// </summary>
        private IList<IHero> heroes;
        /// <summary>
        /// Holds only cells that are currently spawned: CellAt adds them and Retire removes them.
        /// </summary>
        private List<UIWidget> cellList = new List<UIWidget>();
        private HeroListCtrlBase ctlBase;

        public System.Action<int> onCellClick;

        public HeroListProtocol(IList<IHero> heroes, Transform container,
                                         HeroListCtrlBase ctlBase, System.Action<int> onCellClick)
        {
            this.heroes = heroes;
            this.container = container;
            this.onCellClick = onCellClick;
            this.ctlBase = ctlBase;
        }

        public List<UIWidget> CellList
        {
            get { return cellList; }
        }

        /// <summary>
        /// Out-of-range indexes return null. Otherwise a pooled cell is spawned, given its index,
        /// hero, controller and click handler, then recorded.
        /// </summary>
        public override UIWidget CellAt(int index)
        {
            if (index < 0 || Len <= index) return null;
            GameObject go =  ResourceManager.Spawn("Prefabs/Deck/HeroListCell", container, CategoryEnum.Deck, true);
            HeroListCell cell = go.GetComponent<HeroListCell>();
            cell.Index = index;
            cell.Setup(heroes[index], ctlBase, this.onCellClick);
            UIWidget uiw = go.GetComponent<UIWidget>();
            cellList.Add(uiw) ;
            return uiw;
        }

        /// <summary>
        /// セルの数
        /// </summary>
        public override int Len
        {
            get { return heroes.Count; }
        }

        public override void Retire(UIWidget cell)
        {
            cellList.Remove(cell);
            ResourceManager.Unspawn(cell.gameObject);
        }

        public UIWidget GetCellWidget(int index)
        {
            // Null when no spawned cell has that index.
            return cellList.Find(c => c.GetComponent<HeroListCell>().Index == index);
        }

        public HeroListCell GetHeroListCell(int index)
        {
            UIWidget cell = cellList.Find(c => c.GetComponent<HeroListCell>().Index == index);

            return cell != null ? cell.GetComponent<HeroListCell>() : null;
        }

        /// <summary>
        /// Matches by person_hero_id, so it finds the cell of a hero whose object was replaced
        /// after an update.
        /// </summary>
        public HeroListCell GetHeroListCell(IHero h)
        {
            return cellList.Find(c => c.GetComponent<HeroListCell>().Hero.person_hero_id == h.person_hero_id).GetComponent<HeroListCell>();
        }

        /// <summary>
        /// Hides the sell mark on every spawned cell.
        /// </summary>
        public void InitializationHeroListCell()
        {
            foreach (UIWidget obj in CellList)
            {
                obj.GetComponent<HeroListCell>().SellIconActive(false);
            }
        }

        public void HeroListCellGrayOut(HeroListCtrlBase ctl)
        {
            foreach (UIWidget obj in CellList)
            {
                obj.GetComponent<HeroListCell>().ThumbnailGrayOut(ctl);
            }
        }
    }

    /// <summary>エフェクトを止める（切り替え中）</summary>
    void EffectHide()
    {
        // Stops the effects but keeps them for reuse, and cancels a pending delayed load.
        isHeroLoading = false;
        if (heroEffect != null)
        {
            heroEffect.Stop();
        }

        if (thumbnailEffect != null)
        {
            thumbnailEffect.Stop();
        }
        StopCoroutine("WaitLoad");
    }

    /// <summary>エフェクトを破棄する</summary>
    void AllEffectDispose()
    {
        // Disposes rather than stops; OpenHeroSelect fetches both effects again on the next show.
        isHeroLoading = false;
        if (heroEffect != null)
        {
            heroEffect.Dispose();
        }
        if (thumbnailEffect != null)
        {
            thumbnailEffect.Dispose();
        }
        StopCoroutine("WaitLoad");
    }

    /// <summary>
    /// Refreshes the data after a sale and clamps the cursor: when viewing index 4 of 5 and a sale
    /// leaves 4 heroes, it moves to 3; an empty list gives -1.
    /// </summary>
    private void OnSellHero()
    {
        isHeroRecreate = true;

        listCtrl.SelectInfo.UpdateHeroData(listCtrl.GetHeroes());

        if (lastViewedHeroIndex >= listCtrl.GetHeroes().Count)
        {
            lastViewedHeroIndex = listCtrl.GetHeroes().Count - 1;
        }
    }


    private void OnEnchantHeroUpdate(IHero item)
    {
        // Fetches the hero again by id, so the status panel and its carousel cell show the
        // enhanced values.
        IHero newHero = Model.Instance.D.DeckService.GetHeroByID(item.person_hero_id);

        listCtrl.SelectInfo.UpdateHeroData(newHero);

        ShowStatus(newHero);
        var proto = circularContent.proto as HeroListScreen.HeroListProtocol;
        proto.GetHeroListCell(newHero).UpdateHeroData(newHero);
    }
    /// <summary>
    /// ヒーローカードの両脇の矢印ボタンのバランスを整える
    /// </summary>
    void ArrowButtonSetBright()
    {
        // The left arrow lights above index 0 and the right arrow below the last index: index 0 of
        // 5 gives left off and right on, and with one hero both are off.
        btnArrowLeft.bright = lastViewedHeroIndex > 0;
        btnArrowRight.bright = lastViewedHeroIndex < listCtrl.GetHeroes().Count - 1;
    }

    bool CloseBalloonIfExist()
    {
        // Returns true only when an active balloon was closed, which lets OnBackKey consume the
        // key.
        if (balloon == null || !balloon.isActiveAndEnabled)
        {
            return false;
        }
        balloon.Close();
        balloon = null;
        return true;
    }

    public object GetGuideTarget()
    {
        return listCtrl;
    }
    #endregion
}
