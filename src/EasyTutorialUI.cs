/*
 * Shows a paged overlay tutorial whose page data comes from the tutorial service. The static
 * Preload methods fetch a page list. They then queue loads for each page texture and two shared
 * prefabs that are not already held, and call back once every queued load has finished. The static
 * Show methods check that the main tutorial progress has ended and fetch the pages. They build a
 * close callback and push an overlay screen, whose instance is configured by Setup. The screen
 * keeps two image widgets and two description widgets that trade places on each page move, driven
 * by next/prev calls, the back key, taps and a press/drag swipe detector. isStart blocks input
 * until OnActive, isPageScrolling blocks overlapping moves, and isClose lets the close path run
 * once.
 */
using DataModel;
using Daughters;
using UnityEngine;
using System.Collections.Generic;
using System;

/*
 * イージーチュートリアル
 */
public class EasyTutorialUI : UISceneNode
{
    /// <summary>
    /// Upper bounds on the displayed texture size in SetPageInfo. Each axis is clamped on its own,
    /// so a 1024x128 texture is shown at 512x128.
    /// </summary>
    private const int MaxImageWidth = 512;
    private const int MaxImageHeight = 256;
    /// <summary>
    /// Largest accumulated drag time, in seconds, for a release to still count as a swipe. OnDrag
    /// builds that time by adding Time.deltaTime once per drag event.
    /// </summary>
    private const float swipeMaxTime = 0.4f;

    [SerializeField] private UILabel title;
    [SerializeField] private UILabel titleCenter;
    [SerializeField] private UIWidget imageRoot;
    [SerializeField] private UIWidget descriptionRoot;
    [SerializeField] private UILabel pageNo;
    [SerializeField] private UIButtonAOE leftSlider;
    [SerializeField] private UIButtonAOE rightSlider;
    /// <summary>
    /// Duration of the arrow tweens in UpdatePage. Page content uses its own fixed 0.8 second
    /// tween.
    /// </summary>
    [SerializeField] private float sliderMoveDuration = 0.1f;
    [SerializeField] private UILabel touchScreenLabel;
    [SerializeField] private UIPanel panel;
    [SerializeField] private BoxCollider collider;

    /// <summary>
    /// When set, MovePage plays pageSwipeEventName on every page move.
    /// </summary>
    [SerializeField] private bool playSwipeSE = true;
    [SerializeField] private string pageSwipeEventName = "Play_UI_SWIPE";

    /// <summary>
    /// Sorted by PageNo in Setup, so page number n (1-based) is at index n-1. The same indexing
    /// holds for bundlePaths and descriptionIndexes.
    /// </summary>
    private IList<IEasyTutorial> pageInfo;
    private Action closeCallback;

    /// <summary>
    /// Two image widgets that take turns. MovePage treats the one whose x floors to 0 as the
    /// visible one and loads the next page into the other.
    /// </summary>
    private UITexture image1;
    private UITexture image2;
    /// <summary>
    /// Description widgets paired like the images. The UILabel is the first child of each spawned
    /// prefab.
    /// </summary>
    private UIWidget description1Object;
    private UILabel description1;
    private UIWidget description2Object;
    private UILabel description2;

    private Transform image1Trans;
    private Transform image2Trans;
    private Transform desc1Trans;
    private Transform desc2Trans;
    private Transform leftSliderTrans;
    private Transform rightSliderTrans;

    /// <summary>
    /// 1-based current page. It changes in StartMoveAnimation when a move starts, not when the move
    /// finishes.
    /// </summary>
    private int currentPageNo;
    /// <summary>
    /// Set by MovePage and cleared at the end of UpdatePage, which runs when a page tween
    /// completes. While it is true, further moves are ignored.
    /// </summary>
    private bool isPageScrolling;
    /// <summary>
    /// Width of the left arrow sprite. UpdatePage slides the arrows by this many units to show
    /// them.
    /// </summary>
    private int sliderSize;
    /// <summary>
    /// Resolved texture path per page. A page with no Graphic repeats the previous page's path, or
    /// null if no earlier page had one.
    /// </summary>
    private List<string> bundlePaths;
    /// <summary>
    /// For each page, the index of the most recent page at or before it that has a Description. A
    /// first page without one still maps to 0.
    /// </summary>
    private List<int> descriptionIndexes;

    /// <summary>
    /// Panel width taken in Setup. Incoming content starts this far to the side, and outgoing
    /// content leaves by the same distance.
    /// </summary>
    private int sliderAreaWidth;

    /// <summary>
    /// Input gate: set in OnActive and cleared in OnUnspawn. OnClickNext and OnClickPrev return
    /// while it is false.
    /// </summary>
    private bool isStart;

    /// <summary>
    /// Set on the first OnClickClose so that repeated taps cannot run the close callback or
    /// RemoveScreen twice. Reset in Setup and OnUnspawn.
    /// </summary>
    private bool isClose;

    /// <summary>
    /// Close action per built-in tutorial type, marking that tutorial cleared in the tutorial
    /// service. Show(EasyTutorialType, ...) indexes this directly, so a type without an entry
    /// throws KeyNotFoundException.
    /// </summary>
    private static IDictionary<int, Action> baseCallbacks = new Dictionary<int, Action>()
    {
        {(int)EasyTutorialType.GACHA, ()=>
            {
                Model.Instance.D.TutorialService.ClearEasyTutorial(EasyTutorialType.GACHA);
            }
        },
        {(int)EasyTutorialType.ENCHANT, ()=>
            {
                Model.Instance.D.TutorialService.ClearEasyTutorial(EasyTutorialType.ENCHANT);
            }
        },
        {(int)EasyTutorialType.TECHNOLOGY, ()=>
            {
                Model.Instance.D.TutorialService.ClearEasyTutorial(EasyTutorialType.TECHNOLOGY);
            }
        },
        {(int)EasyTutorialType.OBJECTIVE, ()=>
            {
                Model.Instance.D.TutorialService.ClearEasyTutorial(EasyTutorialType.OBJECTIVE);
            }
        },
        {(int)EasyTutorialType.DECK, ()=>
            {
                Model.Instance.D.TutorialService.ClearEasyTutorial(EasyTutorialType.DECK);
            }
        },
        {(int)EasyTutorialType.WORLD_MAP, ()=>
            {
                Model.Instance.D.TutorialService.ClearEasyTutorial(EasyTutorialType.WORLD_MAP);
            }
        },
        {(int)EasyTutorialType.BATTLE, ()=>
            {
               Model.Instance.D.TutorialService.ClearEasyTutorial(EasyTutorialType.BATTLE);
            }
        },
        {(int)EasyTutorialType.RANKING, ()=>
            {
                Model.Instance.D.TutorialService.ClearEasyTutorial(EasyTutorialType.RANKING);
            }
        },
        {(int)EasyTutorialType.ARENA, ()=>
            {
                Model.Instance.D.TutorialService.ClearEasyTutorial(EasyTutorialType.ARENA);
            }
        }

    };

    /// <summary>
    /// Localization keys for the title of each built-in tutorial type. Setup looks them up through
    /// DMUtility.GetDicMappedString.
    /// </summary>
    private static IDictionary<int, string> titleKey = new Dictionary<int, string>()
    {
        {(int)EasyTutorialType.GACHA, "EASY_TUTORIAL_GACHA"},
        {(int)EasyTutorialType.ENCHANT, "EASY_TUTORIAL_KYOUKA"},
        {(int)EasyTutorialType.TECHNOLOGY, "EASY_TUTORIAL_CIVIL"},
        {(int)EasyTutorialType.OBJECTIVE, "EASY_TUTORIAL_OBJECTIVE"},
        {(int)EasyTutorialType.DECK, "EASY_TUTORIAL_DECK"},
        {(int)EasyTutorialType.WORLD_MAP, "EASY_TUTORIAL_MAP"},
        {(int)EasyTutorialType.BATTLE, "EASY_TUTORIAL_BATTLE_ASYNC"},
        {(int)EasyTutorialType.RANKING, "EASY_TUTORIAL_RANKING"},
        {(int)EasyTutorialType.ARENA, "EASY_TUTORIAL_ARENA"},
    };

    /// <summary>
    /// Overlay attribute for the screen manager, so the tutorial is shown over the current screen.
    /// </summary>
    public override UISceneAttributes Attributes { get { return UISceneAttributes.Overlay; } }

    /// <summary>
    /// Each typed Preload method fetches that type's page list and hands it to ExecPreload.
    /// completeCallback fires once the needed assets are available, or at once when there is
    /// nothing to load.
    /// </summary>
    public static void PreloadGacha(Action completeCallback)
    {
        var tutorial = Model.Instance.D.TutorialService.GetEasyTutorialList(EasyTutorialType.GACHA);
        ExecPreload(EasyTutorialType.GACHA, tutorial, completeCallback);
    }

    public static void PreloadEnchant(Action completeCallback)
    {
        var tutorial = Model.Instance.D.TutorialService.GetEasyTutorialList(EasyTutorialType.ENCHANT);
        ExecPreload(EasyTutorialType.ENCHANT, tutorial, completeCallback);
    }

    public static void PreloadTechnology(Action completeCallback)
    {
        var tutorial = Model.Instance.D.TutorialService.GetEasyTutorialList(EasyTutorialType.TECHNOLOGY);
        ExecPreload(EasyTutorialType.TECHNOLOGY, tutorial, completeCallback);
    }

    public static void PreloadObjective(Action completeCallback)
    {
        var tutorial = Model.Instance.D.TutorialService.GetEasyTutorialList(EasyTutorialType.OBJECTIVE);
        ExecPreload(EasyTutorialType.OBJECTIVE, tutorial, completeCallback);
    }

    public static void PreloadDeck(Action completeCallback)
    {
        var tutorial = Model.Instance.D.TutorialService.GetEasyTutorialList(EasyTutorialType.DECK);
        ExecPreload(EasyTutorialType.DECK, tutorial, completeCallback);
    }

    public static void PreloadWorldMap(Action completeCallback)
    {
        var tutorial = Model.Instance.D.TutorialService.GetEasyTutorialList(EasyTutorialType.WORLD_MAP);
        ExecPreload(EasyTutorialType.WORLD_MAP, tutorial, completeCallback);
    }

    public static void PreloadBattle(Action completeCallback)
    {
        var tutorial = Model.Instance.D.TutorialService.GetEasyTutorialList(EasyTutorialType.BATTLE);
        ExecPreload(EasyTutorialType.BATTLE, tutorial, completeCallback);
    }

    public static void PreloadRanking(Action completeCallback)
    {
        var tutorial = Model.Instance.D.TutorialService.GetEasyTutorialList(EasyTutorialType.RANKING);
        ExecPreload(EasyTutorialType.RANKING, tutorial, completeCallback);
    }

    public static void PreloadArena(Action completeCallback)
    {
        var tutorial = Model.Instance.D.TutorialService.GetEasyTutorialList(EasyTutorialType.ARENA);
        ExecPreload(EasyTutorialType.ARENA, tutorial, completeCallback);
    }

    /// <summary>
    /// Event tutorials are looked up by id instead of by type. EasyTutorialType.NONE is passed as
    /// the type.
    /// </summary>
    public static void PreloadEvent(int tutorialId, Action completeCallback)
    {
        var tutorial = Model.Instance.D.TutorialService.GetEventEasyTutorialList(tutorialId);
        ExecPreload(EasyTutorialType.NONE, tutorial, completeCallback);
    }

    /// <summary>
    /// A null page list means there is no tutorial to prepare, so the caller is released at once.
    /// </summary>
    private static void ExecPreload(EasyTutorialType tutorialType, IList<IEasyTutorial> pages, Action completeCallback)
    {
        if (pages == null)
        {
            completeCallback();
            return;
        }

        ExecutePreload(pages, completeCallback);
    }

    /// <summary>
    /// Counts queued loads in required and completed loads in done, and invokes completeCallback
    /// when they match. Requests are first collected as closures and started only after required is
    /// set. Otherwise a load that completes during AddLoadRequest would compare done against 0 and
    /// the callback would never fire.
    /// </summary>
    private static void ExecutePreload(IList<IEasyTutorial> pageInfo, Action completeCallback)
    {
        int required = 0;
        int done = 0;
        Action<Type, string> loadCallback = (t, n) => {
            ++done;
            if (required == done)
            {
                completeCallback.Invoke();
            }
        };

        IList<Action> loadRequests = new List<Action>();
        string currentBundleName = null;

        (pageInfo as List<IEasyTutorial>).Sort((a,b)=>a.PageNo-b.PageNo);

        // Before this loop pageInfo is sorted in place through a cast to List<IEasyTutorial>, so
        // the list must be a List. A page with an empty AssetBundle reuses the latest non-empty
        // one: bundles "A", "", "B" resolve to A, A, B.
        for(int i = 0, imax = pageInfo.Count; i < imax; ++i)
        {
            IEasyTutorial page = pageInfo[i];

            if (string.IsNullOrEmpty(currentBundleName))
            {
                currentBundleName = page.AssetBundle;
            }

            string bundleName = !string.IsNullOrEmpty(page.AssetBundle) && page.AssetBundle != currentBundleName ?
                page.AssetBundle : currentBundleName;
            currentBundleName = bundleName;

            // A page without a Graphic needs no texture, but it still moves the bundle forward for
            // later pages.
            if(string.IsNullOrEmpty(page.Graphic))
            {
                continue;
            }

            string readPath = Utility.ConvAssetBundleName(bundleName, page.Graphic, true);

            // Only paths for which ReserveIfContains returns false get a load request. Each
            // request adds one to required and reports back through loadCallback.
            if (!ResourceManager.ReserveIfContains(readPath))
            {
                loadRequests.Add(()=>
                    {
                      ResourceManager.AddLoadRequest<Texture2D>(
                        readPath,
                        PriorityEnum.Asynchronous,
                        LifeTimeEnum.OnLevelChange,
                        loadCallback
                      );
                    });
            }
        }

        // The two prefabs Setup spawns twice each. They are loaded here too, so that showing the
        // screen does not wait for them.
        string commonImagePrefab = "Prefabs/Common/UI/EasyTutorial/Image";
        if (!ResourceManager.ReserveIfContains(commonImagePrefab))
        {
            loadRequests.Add(() => {
                ResourceManager.AddLoadRequest(
                    commonImagePrefab,
                    PriorityEnum.Asynchronous,
                    LifeTimeEnum.OnLevelChange,
                    loadCallback);
            });
        }

        string commonDescPrefab = "Prefabs/Common/UI/EasyTutorial/Description";
        if (!ResourceManager.ReserveIfContains(commonDescPrefab))
        {
            loadRequests.Add(() => {
                ResourceManager.AddLoadRequest(
                    commonDescPrefab,
                    PriorityEnum.Asynchronous,
                    LifeTimeEnum.OnLevelChange,
                    loadCallback);
            });
        }

        required = loadRequests.Count;

        // Everything was already held, so no callback would ever come from loadCallback; finish
        // now.
        if (required == 0)
        {
            completeCallback();
            return;
        }

        foreach (Action loadStart in loadRequests)
        {
            loadStart();
        }
    }

    /// <summary>
    /// Each typed Show method forwards to Show(EasyTutorialType, ...). An optional closeCallback
    /// runs after the type's clear action when the screen closes.
    /// </summary>
    public static void ShowGacha(Action closeCallback = null)
    {
        Show(EasyTutorialType.GACHA, closeCallback);
    }

    public static void ShowEnchant(Action closeCallback = null)
    {
        Show(EasyTutorialType.ENCHANT, closeCallback);
    }

    public static void ShowTechnology(Action closeCallback = null)
    {
        Show(EasyTutorialType.TECHNOLOGY, closeCallback);
    }

    public static void ShowObjective(Action closeCallback = null)
    {
        Show(EasyTutorialType.OBJECTIVE, closeCallback);
    }

    public static void ShowDeck(Action closeCallback = null)
    {
        Show(EasyTutorialType.DECK, closeCallback);
    }

    public static void ShowWorldMap(Action closeCallback = null)
    {
        Show(EasyTutorialType.WORLD_MAP, closeCallback);
    }

    public static void ShowBattle(Action closeCallback = null)
    {
        Show(EasyTutorialType.BATTLE, closeCallback);
    }

    public static void ShowRanking(Action closeCallback = null)
    {
        Show(EasyTutorialType.RANKING, closeCallback);
    }

    /// <summary>
    /// Unlike the other typed Show methods, this one reports whether the screen was actually
    /// opened.
    /// </summary>
    public static bool ShowArena(Action closeCallback = null)
    {
        return Show(EasyTutorialType.ARENA, closeCallback);
    }

    public static void ShowEventTutorial(int tutorialId, Action closeCallback = null)
    {
        Show(tutorialId, closeCallback);
    }

    public static void ShowResourceNotConsumeEventTutorial(int tutorialId, ResourceNotConsumeEventType eventType, Action closeCallback = null)
    {
        Show(tutorialId, closeCallback, eventType);
    }

    /// <summary>
    /// Returns false without opening anything when the main tutorial progress has not ended or the
    /// type has no pages. Adding closeCallback to the multicast delegate makes it run after the
    /// clear action from baseCallbacks.
    /// </summary>
    private static bool Show(EasyTutorialType tutorialType, Action closeCallback)
    {
        if (!Model.Instance.TutorialModel.IsEndTutorialProgress) { return false; }

        int type = (int)tutorialType;
        IList<IEasyTutorial> pageInfo = Model.Instance.D.TutorialService.GetEasyTutorialList(tutorialType);
        if (pageInfo == null) { return false; }

        Action baseCallback = baseCallbacks[type];

        if (closeCallback != null)
        {
            baseCallback += closeCallback;
        }

        // The screen prefab is spawned asynchronously. Setup runs in the spawn callback, once the
        // EasyTutorialUI component exists.
        UISceneManager.Instance.AddScreen(
            "Prefabs/Common/UI/EasyTutorial/EasyTutorialUI",
            new TransitionOverlayFade(),
            CategoryEnum.Tutorial,
            (go) =>
            {
                EasyTutorialUI ui = go.GetComponent<EasyTutorialUI>();
                ui.Setup(titleKey[type], pageInfo, baseCallback);
            });

        return true;
    }

    /// <summary>
    /// Event version of Show. Its close action marks the dominance tutorial as read, but only while
    /// the start effect is showing and this id is the dominance's event tutorial id.
    /// </summary>
    private static void Show(int tutorialId, Action closeCallback, DataModel.ResourceNotConsumeEventType resourceNotConsumeEventType = DataModel.ResourceNotConsumeEventType.None)
    {
        if (!Model.Instance.TutorialModel.IsEndTutorialProgress) { return; }

        IList<IEasyTutorial> pageInfo = Model.Instance.D.TutorialService.GetEventEasyTutorialList(tutorialId, resourceNotConsumeEventType);
        if (pageInfo == null) { return; }

        Action baseCallback = ()=>
            {
                IDominanceService ds = Model.Instance.D.DominanceService;
                if (ds.IsShowStartEffect && tutorialId == ds.Dominance.EventEasyTutorialId)
                {
                    ds.DominanceData.ReadTutorial();
                }
            };

        if (closeCallback != null)
        {
            baseCallback += closeCallback;
        }

        // The title key is taken from the first page whose Title is not null, in list order before
        // Setup sorts it. If no page has one, the key stays empty.
        string titleKey = string.Empty;
        for(int i = 0, imax = pageInfo.Count; i < imax; ++i)
        {
            if(pageInfo[i].Title != null)
            {
                titleKey = pageInfo[i].Title;
                break;
            }
        }

        UISceneManager.Instance.AddScreen(
            "Prefabs/Common/UI/EasyTutorial/EasyTutorialUI",
            new TransitionOverlayFade(),
            CategoryEnum.Tutorial,
            (go) =>
            {
                EasyTutorialUI ui = go.GetComponent<EasyTutorialUI>();
                ui.Setup(titleKey, pageInfo, baseCallback, resourceNotConsumeEventType);
            });
    }

    /// <summary>
    /// Builds one screen instance from a page list. Both pageInfo and the per-page lookup tables
    /// are fixed here, and MovePage relies on them. The list is sorted in place, so it must be a
    /// List&lt;IEasyTutorial&gt;.
    /// </summary>
    private void Setup(string titleKey, IList<IEasyTutorial> pageInfo, Action closeCallback, ResourceNotConsumeEventType resourceNotConsumeEventType = ResourceNotConsumeEventType.None)
    {
        (pageInfo as List<IEasyTutorial>).Sort((a, b) => a.PageNo - b.PageNo);
        this.pageInfo = pageInfo;
        this.closeCallback = closeCallback;

        title.text = DMUtility.GetDicMappedString(titleKey);

        // Resource-not-consume events show the title centered and hide both the normal title and
        // the page counter.
        bool isCenter = false;
        if (resourceNotConsumeEventType != ResourceNotConsumeEventType.None)
        {
            isCenter = true;
            titleCenter.text = DMUtility.GetDicMappedString(titleKey);
        }

        title.gameObject.SetActive(!isCenter);
        pageNo.gameObject.SetActive(!isCenter);
        titleCenter.gameObject.SetActive(isCenter);

        // The collider is sized to the panel so that presses and drags anywhere reach OnPress and
        // OnDrag. At the end of Setup it is resized again, to the panel's window size.
        UIPanel p = GetComponent<UIPanel>();
        BoxCollider c = collider;
        Vector3 size = c.size;
        size.x = p.width;
        size.y = p.height;
        c.size = size;

        sliderAreaWidth = (int)p.width;

        bundlePaths = new List<string>();
        descriptionIndexes = new List<int>();

        string current = string.Empty;
        string readPath = null;
        int index = 0;
        // Example: pages 1 (graphic g1, text "a"), 2 (no graphic, no text) and 3 (graphic g3, text
        // "b") give bundlePaths [g1, g1, g3] and descriptionIndexes [0, 0, 2].
        for(int i = 0, imax = pageInfo.Count; i < imax; ++i)
        {
            IEasyTutorial page = pageInfo[i];

            if (!string.IsNullOrEmpty(page.AssetBundle))
            {
                current = page.AssetBundle;
            }

            if(!string.IsNullOrEmpty(page.Graphic))
            {
                readPath = Utility.ConvAssetBundleName(current, page.Graphic, true);
            }

            bundlePaths.Add(readPath);

            if(!string.IsNullOrEmpty(page.Description))
            {
                index = i;
            }

            descriptionIndexes.Add(index);
        }

        // 画像用
        GameObject image1Base = ResourceManager.Spawn("Prefabs/Common/UI/EasyTutorial/Image", imageRoot.transform, CategoryEnum.Tutorial);
        // Two image instances from the shared prefab. image2 is parked one panel width to the
        // right, so the first move can slide it in.
        GameObject image2Base = ResourceManager.Spawn("Prefabs/Common/UI/EasyTutorial/Image", imageRoot.transform, CategoryEnum.Tutorial);
        image1 = image1Base.GetComponent<UITexture>();
        image2 = image2Base.GetComponent<UITexture>();
        // One depth above the root widget, so the images draw over it.
        image1.depth = imageRoot.depth + 1;
        image2.depth = imageRoot.depth + 1;
        image2.transform.localPosition = new Vector3(sliderAreaWidth, 0, 0);

        // 説明文用
        GameObject desc1Base = ResourceManager.Spawn("Prefabs/Common/UI/EasyTutorial/Description", descriptionRoot.transform, CategoryEnum.Tutorial);
        // Description pair, set up the same way as the images, with desc2 parked one panel width
        // to the right.
        GameObject desc2Base = ResourceManager.Spawn("Prefabs/Common/UI/EasyTutorial/Description", descriptionRoot.transform, CategoryEnum.Tutorial);
        desc1Base.name = "desc1";
        desc2Base.name = "desc2";
        description1Object = desc1Base.GetComponent<UIWidget>();
        description1 = desc1Base.transform.GetChild(0).GetComponent<UILabel>();
        description2Object = desc2Base.GetComponent<UIWidget>();
        description2 = desc2Base.transform.GetChild(0).GetComponent<UILabel>();
        description1.depth = descriptionRoot.depth + 1;
        description2.depth = descriptionRoot.depth + 1;
        description2Object.transform.localPosition = new Vector3(sliderAreaWidth, 0, 0);

        // アンカー設定
        List<NGUIToolsAOE.AnchorSetting> imageAnchor = new List<NGUIToolsAOE.AnchorSetting>() {
            new NGUIToolsAOE.AnchorSetting(imageRoot.transform, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 0)
        };
        // Each image's top edge is anchored to the top of imageRoot.
        NGUIToolsAOE.SetAnchors(image1, imageAnchor);
        NGUIToolsAOE.SetAnchors(image2, imageAnchor);

        List<NGUIToolsAOE.AnchorSetting> descAnchor = new List<NGUIToolsAOE.AnchorSetting>() {
            new NGUIToolsAOE.AnchorSetting(descriptionRoot.transform, NGUIToolsAOE.AnchorSlot.Top, NGUIToolsAOE.AnchorValue.Top, 0)
        };
        // Each description's top edge is anchored to the top of descriptionRoot.
        NGUIToolsAOE.SetAnchors(description1Object, descAnchor);
        NGUIToolsAOE.SetAnchors(description2Object, descAnchor);

        // コンポーネントの取得
        image1Trans = image1.transform;
        // Cached transforms that MovePage and StartMoveAnimation read and tween on every page
        // change.
        image2Trans = image2.transform;
        desc1Trans = description1Object.transform;
        desc2Trans = description2Object.transform;

        // ページ情報
        currentPageNo = 1;
        // Page 1 is set active and input is not blocked by a move.
        isPageScrolling = false;

        // スライダー
        leftSlider.EnsureInit();
        rightSlider.EnsureInit();
        // Both arrows start disabled at x 0. UpdatePage slides the needed ones out and enables
        // each only when its tween completes. Button sounds are muted, since page moves play their
        // own sound in MovePage.
        leftSlider.isEnabled = false;
        rightSlider.isEnabled = false;
        if (leftSlider.buttonEvent != null) { leftSlider.buttonEvent.isEnabledSound = false; };
        if (rightSlider.buttonEvent != null) { rightSlider.buttonEvent.isEnabledSound = false; };
        leftSliderTrans = leftSlider.transform;
        rightSliderTrans = rightSlider.transform;
        leftSliderTrans.localPosition = Vector3.zero;
        rightSliderTrans.localPosition = Vector3.zero;

        // スライダーのサイズ
        sliderSize = leftSlider.GetComponent<UISprite>().width;

        // ページ表示の更新
        UpdateLabel();

        // スライダーの更新
        UpdatePage();

        // 1ページ目準備
        SetPageInfo(Utility.ConvAssetBundleName(pageInfo[0].AssetBundle, pageInfo[0].Graphic, true), pageInfo[0].Description, image1, description1);

        // 開始
        c.size = (Vector3)p.GetWindowSize();
        // Cleared so that the first close on this instance goes through.
        isClose = false;
    }

    /// <summary>
    /// Places the arrows for currentPageNo. The left arrow is shown at x = sliderSize and hidden at
    /// 0; the right arrow is shown at -sliderSize and hidden at 0. On the last page only the left
    /// arrow shows, on page 1 only the right, and in between both. Arrows are enabled only after
    /// their show tween ends and disabled as soon as they start hiding. A tween starts only if the
    /// rounded position differs, so repeated calls do not restart it. Example with sliderSize 80:
    /// page 1 of 3 moves the left arrow to 0 and the right arrow to -80.
    /// </summary>
    private void UpdatePage()
    {
        Vector3 left = leftSliderTrans.localPosition;
        Vector3 right = rightSliderTrans.localPosition;
        int currentLeft = Mathf.RoundToInt(left.x);
        int currentRight = Mathf.RoundToInt(right.x);
        int baseSize = sliderSize;
        int sizeMinus = -sliderSize;

        // A single-page tutorial returns here and leaves the arrows hidden. With one page,
        // OnClickNext closes and OnClickPrev returns, so no move is pending.
        if (pageInfo.Count == 1)
        {
            return;
        }
        else if (currentPageNo == pageInfo.Count)
        {
            if (currentLeft < baseSize)
            {
                left.x = baseSize;
                Go.to(leftSliderTrans, sliderMoveDuration, new GoTweenConfig()
                    .localPosition(left)
                    .onComplete((_) =>
                    {
                        leftSlider.isEnabled = true;
                    })
                );
            }
            if (currentRight < 0)
            {
                right.x = 0;
                rightSlider.isEnabled = false;

                Go.to(rightSliderTrans, sliderMoveDuration, new GoTweenConfig()
                    .localPosition(right)
                );
            }
        }
        else
        {
            if (currentPageNo == 1)
            {
                if (currentLeft > 0)
                {
                    left.x = 0;
                    leftSlider.isEnabled = false;
                    Go.to(leftSliderTrans, sliderMoveDuration, new GoTweenConfig()
                        .localPosition(left)
                    );
                }
                if (currentRight > sizeMinus)
                {
                    right.x = sizeMinus;
                    Go.to(rightSliderTrans, sliderMoveDuration, new GoTweenConfig()
                        .localPosition(right)
                        .onComplete((_) =>
                        {
                            rightSlider.isEnabled = true;
                        })
                    );
                }
            }
            else
            {
                if (currentLeft < baseSize)
                {
                    left.x = baseSize;
                    Go.to(leftSliderTrans, sliderMoveDuration, new GoTweenConfig()
                        .localPosition(left)
                        .onComplete((_) =>
                        {
                            leftSlider.isEnabled = true;
                        })
                    );
                }

                if (currentRight > sizeMinus)
                {
                    right.x = sizeMinus;
                    Go.to(rightSliderTrans, sliderMoveDuration, new GoTweenConfig()
                        .localPosition(right)
                        .onComplete((_) =>
                        {
                            rightSlider.isEnabled = true;
                        })
                    );
                }
            }
        }

        // Reopens paging once the arrows are set up for the new page.
        isPageScrolling = false;
    }

    /// <summary>
    /// A non-empty path loads the texture from ResourceManager and clamps its size. Example:
    /// 600x300 becomes 512x256, while 400x200 stays as is. An empty or null path clears
    /// mainTexture, which MovePage reads as "no image slide".
    /// </summary>
    private void SetPageInfo(string bundleName, string descriptionText, UITexture pageImage, UILabel description)
    {
        if (!string.IsNullOrEmpty(bundleName))
        {
            Texture2D texture = ResourceManager.Get<Texture2D>(bundleName, CategoryEnum.Tutorial);
            pageImage.mainTexture = texture;
            pageImage.width = MaxImageWidth < texture.width ? MaxImageWidth : texture.width;
            pageImage.height = MaxImageHeight < texture.height ? MaxImageHeight : texture.height;
        }
        else
        {
            pageImage.mainTexture = null;
        }

        description.text = descriptionText;
    }

    /// <summary>
    /// nextPage is 1-based. The hidden widget in each pair is filled with the next page's content,
    /// and only the parts that actually change slide in.
    /// </summary>
    private void MovePage(int nextPage)
    {
        if (isPageScrolling) { return; }
        isPageScrolling = true;

        IEasyTutorial nextPageData = pageInfo[nextPage - 1];

        // A widget counts as shown when its x floors to 0. Tweens end exactly at 0, and the other
        // widget ends one panel width away.
        bool isImageFirst = Mathf.FloorToInt(image1Trans.localPosition.x) == 0;

        bool isDescFirst = Mathf.FloorToInt(desc1Trans.localPosition.x) == 0;

        UITexture nextImage = isImageFirst ? image2 : image1;
        UILabel nextDescription = isDescFirst ? description2 : description1;

        string nextPath =  bundlePaths[nextPage - 1];
        string nextDesc = nextPageData.Description;

        // Moving backward onto a page without its own text must restore the text of the page that
        // supplied it. Example with descriptionIndexes [0, 0, 2]: going from 3 to 2 gives indexes
        // 0 and 2, so page 1's text slides in. Going from 2 to 1 gives 0 and 0, so the text is
        // emptied and the description does not move.
        if(nextPage < currentPageNo)
        {
            int newTextIndex = descriptionIndexes[nextPage - 1];
            int currentTextIndex = descriptionIndexes[currentPageNo - 1];
            if (newTextIndex != currentTextIndex)
            {
                nextDesc = pageInfo[newTextIndex].Description;
            }
            else
            {
                nextDesc = string.Empty;
            }
        }

        // When the next page resolves to the same texture path as the current one, null is passed,
        // so the image stays still. Example: with bundlePaths [g1, g1, g3], moving from 1 to 2
        // keeps g1 on screen.
        SetPageInfo((nextPath == bundlePaths[currentPageNo - 1]) ? null : nextPath, nextDesc, nextImage, nextDescription);

        // Moving forward, incoming content starts one panel width to the right and outgoing
        // content leaves to the left; moving backward mirrors this.
        float nextBaseX = currentPageNo < nextPage ? sliderAreaWidth : -sliderAreaWidth;

        // When both the image and the description slide, only the image tween gets the UpdatePage
        // callback, so UpdatePage runs once per move.
        bool isImageChange = false;
        if (nextImage.mainTexture != null)
        {
            Transform next = isImageFirst ? image2Trans : image1Trans;
            Transform current = isImageFirst ? image1Trans : image2Trans;

            StartMoveAnimation(nextPage, next, current, nextBaseX);
            isImageChange = true;
        }

        // This checks the text just written to the hidden label. An empty string means the current
        // description stays in place.
        if (!string.IsNullOrEmpty(nextDescription.text))
        {
            Transform next = isDescFirst ? desc2Trans : desc1Trans;
            Transform current = isDescFirst ? desc1Trans : desc2Trans;

            StartMoveAnimation(nextPage, next, current, nextBaseX, isImageChange);
        }

        if (playSwipeSE)
        {
            SoundManager.Instance.PlaySE(this.pageSwipeEventName);
        }
    }

    /// <summary>
    /// Snaps next to nextBaseX, then tweens it to x 0 and current to -nextBaseX, both over 0.8
    /// seconds with QuintOut. Example with a width of 720 moving forward: next goes 720 to 0 and
    /// current goes 0 to -720. When it is called for both pairs, setting the page number and label
    /// a second time has no further effect.
    /// </summary>
    private void StartMoveAnimation(int nextPage, Transform next, Transform current, float nextBaseX, bool isSetCallback = false)
    {
        Vector3 nextPos1 = next.localPosition;
        Vector3 nextPos2 = next.localPosition;
        nextPos1.x = nextBaseX;
        next.localPosition = nextPos1;
        nextPos2.x = 0;

        currentPageNo = nextPage;
        UpdateLabel();

        GoTweenConfig nextConfig = new GoTweenConfig()
                .localPosition(nextPos2)
                .setEaseType(GoEaseType.QuintOut);
        // Without a callback, UpdatePage and the clearing of isPageScrolling wait for a tween that
        // carries one.
        if(!isSetCallback)
        {
            nextConfig = nextConfig.onComplete((_) => {
                UpdatePage();
            });
        }

        Go.to(next, 0.8f, nextConfig);

        Vector3 nextCur = current.localPosition;
        nextCur.x = -nextBaseX;

        Go.to(current, 0.8f, new GoTweenConfig()
            .localPosition(nextCur)
            .setEaseType(GoEaseType.QuintOut));
    }

    /// <summary>
    /// Writes the page counter and the tap prompt. The prompt uses the close key on the last page
    /// and the next key on every other page.
    /// </summary>
    private void UpdateLabel()
    {
        pageNo.text = Utility.FormatPageIndex(currentPageNo, pageInfo.Count);

        if (currentPageNo == pageInfo.Count)
        {
            touchScreenLabel.text = DMUtility.GetDicMappedString("EASY_TUTORIAL_CLOSE");
        }
        else
        {
            touchScreenLabel.text = DMUtility.GetDicMappedString("EASY_TUTORIAL_NEXT");
        }
    }

    /// <summary>
    /// Ignored until OnActive. On the last page it closes the screen instead of moving.
    /// </summary>
    public void OnClickNext()
    {
        if (!isStart) { return; }
        isStart = true;

        if (currentPageNo == pageInfo.Count)
        {
            OnClickClose();
        }
        else
        {
            MovePage(currentPageNo + 1);
        }
    }

    /// <summary>
    /// Ignored until OnActive and on page 1.
    /// </summary>
    public void OnClickPrev()
    {
        if (!isStart) { return; }
        isStart = true;

        if (currentPageNo == 1)
        {
            return;
        }
        MovePage(currentPageNo - 1);
    }

    /// <summary>
    /// The close callback runs before the screen is removed. For typed tutorials that means the
    /// clear action runs first, then the caller's callback.
    /// </summary>
    public void OnClickClose()
    {
        if(isClose) { return; }
        isClose = true;

        if (closeCallback != null)
        {
            closeCallback.Invoke();
        }

        UISceneManager.Instance.RemoveScreen();
    }

    /// <summary>
    /// Returns the four spawned widgets to ResourceManager and resets the input and close flags for
    /// the next Setup.
    /// </summary>
    public override void OnUnspawn()
    {
        base.OnUnspawn();
        ResourceManager.Unspawn(image1.gameObject);
        ResourceManager.Unspawn(image2.gameObject);
        ResourceManager.Unspawn(description1Object.gameObject);
        ResourceManager.Unspawn(description2Object.gameObject);
        isClose = false;
        isStart = false;
    }

    /// <summary>
    /// The back key behaves like a tap: it advances, or closes on the last page.
    /// </summary>
    public override void OnBackKey()
    {
        OnClick();
    }

    /// <summary>
    /// Input is accepted only from this point on.
    /// </summary>
    protected override void OnActive()
    {
        isStart = true;

        base.OnActive();
    }

    /// <summary>
    /// Swipe state for one press. dragX is the summed horizontal drag, swipeStart the summed drag
    /// time, and moveDir the first drag direction. isSwipe marks the gesture as already evaluated.
    /// </summary>
    private float dragX = 0.0f;
    private float swipeStart = 0.0f;
    private int moveDir = 0;
    private bool isSwipe = false;

    /// <summary>
    /// NGUI calls this with true on press and false on release. Release is evaluated once: it must
    /// come within swipeMaxTime and cover at least 50 units (2500 is 50 squared). Example: dragX
    /// -80 within 0.2 seconds calls OnClickNext, and +80 calls OnClickPrev. A plain tap has dragX 0
    /// and is left to OnClick.
    /// </summary>
    private void OnPress(bool isPress)
    {
        if(isPress)
        {
            this.dragX = 0.0f;
            this.swipeStart = 0.0f;
            this.moveDir = 0;
            this.isSwipe = false;
        }
        else
        {
            if(this.isSwipe)
            {
                return;
            }

            this.isSwipe = true;

            if(this.swipeStart > swipeMaxTime)
            {
                return;
            }

            if(this.dragX * this.dragX < 2500.0f)
            {
                return;
            }

            if(this.dragX < 0.0f)
            {
                this.OnClickNext();
            }
            else if(this.dragX > 0.0f)
            {
                this.OnClickPrev();
            }
        }
    }

    /// <summary>
    /// The first drag event fixes moveDir; a zero delta counts as rightward. A reversal ends the
    /// gesture early through OnPress(false), which judges the drag so far and sets isSwipe, so the
    /// rest of the drag is ignored.
    /// </summary>
    private void OnDrag(Vector2 delta)
    {
        if(this.isSwipe)
        {
            return;
        }

        float dragX = this.dragX + delta.x;

        if(this.moveDir == 0)
        {
            this.moveDir = (dragX < 0.0f) ? -1 : 1;
        }

        this.swipeStart += Time.deltaTime;

        if((this.moveDir == 1 && dragX < this.dragX)
            || (this.moveDir == -1 && dragX > this.dragX))
        {
            this.OnPress(false);
            return;
        }

        this.dragX = dragX;
    }

    /// <summary>
    /// A tap anywhere on the collider advances, or closes on the last page.
    /// </summary>
    private void OnClick()
    {
        this.OnClickNext();
    }
}
