/*
 * Hosts one reward list controller in a screen with a background, tabs and an optional sub button.
 * Each static Show method first runs an optional preload command for its list type through the
 * scene manager's loading indicator. It then adds the screen prefab and calls Setup<T> on it once
 * spawned. Setup creates the matching controller and binds it to the list view. It fills the
 * title, sub button and tab labels from the controller's keys, and anchors the scroll area and tab
 * background depending on whether tabs are shown. Button handlers and lifecycle events are
 * forwarded to the controller, which can set tab state back through CtrlTabValue.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using DataModel;

public class RewardScreen : UISceneNode
{
    [SerializeField]
    UITextureBackground background;

    [SerializeField]
    UIJITContent jitContent;

    [SerializeField]
    UITab[] tabList;

    [SerializeField]
    UILabelAOE[] tabTitleList;

    [SerializeField]
    GameObject tabPanel;

    [SerializeField]
    UISmartGrid tabGrid;

    [SerializeField]
    GameObject tabBG;

    [SerializeField]
    GameObject scrollArea;

    [SerializeField]
    GameObject subButton;

    [SerializeField]
    UILabel subButtonLabel;

    RewardListBase listCtrl;
    string titleName;

    /// <summary>
    /// Maps list types to a factory for their preload command; types missing from this map open
    /// without preloading.
    /// </summary>
    static IDictionary<Type, Func<ILoadingIndicatorCommand>> preloadFuncs =
        new Dictionary<Type, Func<ILoadingIndicatorCommand>>()
        {
            { typeof(DominanceRankingRewardList), DominanceRankingRewardList.GetPrelaodCommand },
            { typeof(AllianceDominanceRankingRewardList), AllianceDominanceRankingRewardList.GetPrelaodCommand },
            { typeof(ArenaRewardList), ArenaRewardList.GetPrelaodCommand }
        };

    /// <summary>
    /// Also sets the horizontal anchors: the scroll area spans 540 units centred on its parent,
    /// from -270 to +270.
    /// </summary>
    const int CellHeight = 540;
    const int HeaderHeight = 56;
    const int TabAreaHeight = 128;
    const int TabBodyWidth = 160;
    const int TabBodyHeight = 56;
    const int TabFrameSize = 20;

    public override string Name
    {
        get { return titleName; }
    }

    public override UISceneAttributes Attributes
    {
        get
        {
            return UISceneAttributes.ButtonClose
                 | UISceneAttributes.WeakHeader
                 | UISceneAttributes.WeakFrame
                 | UISceneAttributes.NonLocalizeHeader;
        }
    }

    public static void ShowDominanceRankingRewardList()
    {
        Preload<DominanceRankingRewardList>(() =>
        {
            SetupListView<DominanceRankingRewardList>();
        });
    }

    public static void ShowAllianceDominanceRankingRewardList()
    {
        Preload<AllianceDominanceRankingRewardList>(() =>
        {
            SetupListView<AllianceDominanceRankingRewardList>();
        });
    }

    public static void ShowArenaRewardList()
    {
        Preload<ArenaRewardList>(() =>
        {
            SetupListView<ArenaRewardList>();
        });
    }

    public static void Preload<T>(Action onComplete) where T : RewardListBase
    {
        Type t = typeof(T);
        if (!preloadFuncs.ContainsKey(t))
        {
            onComplete();
            return;
        }

        // The screen is only added from onComplete, which is handed to the scene manager along
        // with the preload command.
        UISceneManager.Instance.ProcessLoadingIndicatorCommand( preloadFuncs[t](), onComplete, true);
    }

    public T Setup<T>() where T : RewardListBase
    {
        Type t = typeof(T);
        // Only the three known list types are built. Any other T leaves listCtrl unassigned on a
        // fresh screen, so the check below throws.
        if (t == typeof(DominanceRankingRewardList))
        {
            listCtrl = new DominanceRankingRewardList();
        }
        else if (t == typeof(AllianceDominanceRankingRewardList))
        {
            listCtrl = new AllianceDominanceRankingRewardList();
        }
        else if (t == typeof(ArenaRewardList))
        {
            listCtrl = new ArenaRewardList();
        }

        if (listCtrl == null)
        {
            throw new UnityException("no initialized setting !! [RankingScreen#Setup]");
        }

        background.mainTexture = ResourceManager.Get<Texture2D>(listCtrl.BackgroundBundleName, Daughters.CategoryEnum.PreBattle);
        // The controller fetches its rows and populates the view here; the tab delegate is
        // registered only afterwards.
        listCtrl.Setup(jitContent);
        listCtrl.SetTabValueCtrlDelegate(CtrlTabValue);
        titleName = DMUtility.GetDicMappedString(listCtrl.Name);

        if (!string.IsNullOrEmpty(listCtrl.SubButtonKey))
        {
            subButton.SetActive(true);
            subButtonLabel.text = DMUtility.GetDicMappedString(listCtrl.SubButtonKey);
        }
        else
        {
            subButton.SetActive(false);
        }

        // A tab is shown only when the controller returns a title key for its index. tabTitleList
        // is indexed in step with tabList, so it must be at least as long.
        for (int i = 0; i < tabList.Length; ++i)
        {
            var tabTitleKey = listCtrl.GetTabTitleKey(i);

            if (string.IsNullOrEmpty(tabTitleKey))
            {
                tabList[i].gameObject.SetActive(false);
            }
            else
            {
                tabList[i].gameObject.SetActive(true);
                tabTitleList[i].Label.text = DMUtility.GetDicMappedString(tabTitleKey);
            }
        }

        var isShowTab = listCtrl.TabNum > 0;
        tabPanel.SetActive(isShowTab);
        // Lays the grid out again after tab visibility has changed.
        tabGrid.Reposition();

        var root = scrollArea.transform;
        var parent = root.parent;

        // The scroll area's top sits 128 below the parent's top when tabs are shown, or 56 with
        // only the header; its bottom rests on the parent's bottom.
        var anchors = new List<NGUIToolsAOE.AnchorSetting>()
                      {
                          new NGUIToolsAOE.AnchorSetting(parent,
                                                         NGUIToolsAOE.AnchorSlot.Left,
                                                         NGUIToolsAOE.AnchorValue.Center,
                                                         -CellHeight / 2),
                          new NGUIToolsAOE.AnchorSetting(parent,
                                                         NGUIToolsAOE.AnchorSlot.Right,
                                                         NGUIToolsAOE.AnchorValue.Center,
                                                         CellHeight / 2),
                          new NGUIToolsAOE.AnchorSetting(parent,
                                                         NGUIToolsAOE.AnchorSlot.Top,
                                                         NGUIToolsAOE.AnchorValue.Top,
                                                         isShowTab? -TabAreaHeight : -HeaderHeight),
                          new NGUIToolsAOE.AnchorSetting(parent,
                                                         NGUIToolsAOE.AnchorSlot.Bottom,
                                                         NGUIToolsAOE.AnchorValue.Bottom,
                                                         0)
                      };

        scrollArea.GetComponent<UIWidget>().SetAnchors(anchors);

        if (isShowTab)
        {
            root = tabBG.transform;
            parent = root.parent;

            // The tab background width grows with the tab count. With 3 tabs it is 160*3+20 = 500,
            // giving anchors at -250 and +250 around the centre; vertically it spans -28 to +28.
            anchors = new List<NGUIToolsAOE.AnchorSetting>()
                      {
                          new NGUIToolsAOE.AnchorSetting(parent,
                                                         NGUIToolsAOE.AnchorSlot.Left,
                                                         NGUIToolsAOE.AnchorValue.Center,
                                                         - (TabBodyWidth * listCtrl.TabNum + TabFrameSize) / 2),
                          new NGUIToolsAOE.AnchorSetting(parent,
                                                         NGUIToolsAOE.AnchorSlot.Right,
                                                         NGUIToolsAOE.AnchorValue.Center,
                                                         (TabBodyWidth * listCtrl.TabNum + TabFrameSize) / 2),
                          new NGUIToolsAOE.AnchorSetting(parent,
                                                         NGUIToolsAOE.AnchorSlot.Top,
                                                         NGUIToolsAOE.AnchorValue.Center,
                                                         - TabBodyHeight / 2),
                          new NGUIToolsAOE.AnchorSetting(parent,
                                                         NGUIToolsAOE.AnchorSlot.Bottom,
                                                         NGUIToolsAOE.AnchorValue.Center,
                                                         TabBodyHeight / 2)
                      };

            tabBG.GetComponent<UIWidget>().SetAnchors(anchors);
            tabBG.GetComponent<UISprite>().height = HeaderHeight;
        }

        // The first tab is selected on every setup, so tabList needs at least one entry.
        tabList[0].Value = true;

        // Returns the controller as T; it is the instance created above whenever T is one of the
        // three known types.
        return listCtrl as T;
    }

    public void OnClickSubButton()
    {
        if (!subButton.activeSelf)
        {
            return;
        }

        listCtrl.OnClickSubButton();
    }

    /// <summary>
    /// A hidden tab ignores clicks, so the controller only receives indexes of tabs that have a
    /// title.
    /// </summary>
    public void OnClickTab1Button()
    {
        if (!tabList[0].gameObject.activeSelf)
        {
            return;
        }

        listCtrl.OnClickTabButton(0);
    }

    public void OnClickTab2Button()
    {
        if (!tabList[1].gameObject.activeSelf)
        {
            return;
        }

        listCtrl.OnClickTabButton(1);
    }

    public void OnClickTab3Button()
    {
        if (!tabList[2].gameObject.activeSelf)
        {
            return;
        }

        listCtrl.OnClickTabButton(2);
    }

    protected override void OnActive()
    {
        base.OnActive();
        listCtrl.OnActive();
    }

    protected override void OnShowing()
    {
        base.OnShowing();
        listCtrl.OnShowing();
    }

    protected override void OnHiding()
    {
        base.OnHiding();
        listCtrl.OnHiding();
    }

    /// <summary>
    /// Retires all cells whenever the screen object is disabled.
    /// </summary>
    void OnDisable()
    {
        jitContent.Empty();
    }

    void CtrlTabValue(int index, bool isValue)
    {
        // The index goes into tabList unchecked, so the controller must pass an index within the
        // tab array.
        tabList[index].Value = isValue;
    }

    /// <summary>
    /// Called by the Show methods once Preload completes; T carries through the spawn callback into
    /// Setup&lt;T&gt;.
    /// </summary>
    static void SetupListView<T>() where T : RewardListBase
    {
        UISceneManager.Instance.AddScreen("Prefabs/Reward/RewardScreen",
                                          new TransitionBottom(),
                                          Daughters.CategoryEnum.PreBattle, (GameObject go) =>
                                          {
                                              go.GetComponent<RewardScreen>().Setup<T>();
                                          });
    }
}
